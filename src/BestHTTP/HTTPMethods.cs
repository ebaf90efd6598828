/*
 * Lists the HTTP verbs a request can use, stored in one byte.
 */
using BestHTTP.Extensions;

namespace BestHTTP
{    
    /// <summary>
    /// Http request methods
    /// </summary>
    public enum HTTPMethods : byte {
        Get,
        Head,
        Post,
        Put,
        Delete,
        Patch
    }    

}
