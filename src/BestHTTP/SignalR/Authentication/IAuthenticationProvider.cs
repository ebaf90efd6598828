/*
 * Authenticates a SignalR connection. The connection starts authentication and learns the outcome
 * through the succeeded or failed events. The provider can also adjust each outgoing HTTP request
 * according to its request type. IsPreAuthRequired tells whether authentication comes before
 * negotiation.
 */
using BestHTTP.SignalR.Messages;
using BestHTTP.SignalR.Transports;

namespace BestHTTP.SignalR.Authentication
{
    public interface IAuthenticationProvider
    {
        event OnAuthenticationSuccededDelegate OnAuthenticationSucceded;
        event OnAuthenticationFailedDelegate OnAuthenticationFailed;

        /// <summary>
        /// Tell the connection that it should call the authenticator before Negotiations can be performed.
        /// </summary>
        bool IsPreAuthRequired { get; }

        /// <summary>
        /// Called by the connection logic to authenticate the user. For example it can start a login process in a facebook authenticator.
        /// </summary>
        void StartAuthentication();

        void PrepareRequest(HTTPRequest request, RequestTypes type);
    }
}
