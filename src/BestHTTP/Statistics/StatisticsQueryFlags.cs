/*
 * Combinable statistics flags: for example, Connections | Cookies is 5, and All sets every bit.
 */
using System;

namespace BestHTTP.Statistics
{ 
    [Flags]
    public enum StatisticsQueryFlags : byte
    {
        Connections = (byte)1,
        Cache = (byte)2,
        Cookies = (byte)4,
        All = (byte)255,
    }
}
