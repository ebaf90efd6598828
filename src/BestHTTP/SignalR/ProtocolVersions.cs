/*
 * SignalR protocol versions 2.0 to 2.2, stored in one byte.
 */
namespace BestHTTP.SignalR
{
    public enum ProtocolVersions : byte
    {
        Protocol_2_0,
        Protocol_2_1,
        Protocol_2_2,
    }
}
