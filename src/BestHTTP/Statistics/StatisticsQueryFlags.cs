/*
 * Combinable statistics flags: for example, Connections | Cookies is 5, and All sets every bit.
 */
using System;

namespace BestHTTP.Statistics
{ 
    [Flags]
    public enum StatisticsQueryFlags : byte
    {
        Connections = 1,
        Cache = 2,
        Cookies = 4,
        All = 255,
    }
}
