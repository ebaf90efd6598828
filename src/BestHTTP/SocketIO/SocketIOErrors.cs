/*
 * Socket.IO error codes, numbered from 0 in declaration order, so UnknownSid is 1 and Custom is 6;
 * reordering the members changes every later code.
 */
namespace BestHTTP.SocketIO
{
    public enum SocketIOErrors
    {
        UnknownTransport = 0, //server received an unknown transport
        UnknownSid, //server received an unknown sid
        BadHandshakeMethod, //client initiated with an http method other than GET
        BadRequest, //invalid/malformed request
        Internal, //internal server exception
        User, //user generated error
        Custom //user specified custom error
    }
}
