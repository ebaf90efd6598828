/*
 * Callback that receives the authentication provider after authentication succeeds.
 */
namespace BestHTTP.SignalR.Authentication
{
    public delegate void OnAuthenticationSuccededDelegate(IAuthenticationProvider provider);   
}
