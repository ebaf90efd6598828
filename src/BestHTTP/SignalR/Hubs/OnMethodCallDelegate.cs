/*
 * Callback that receives a hub, a method name and that method's arguments.
 */
namespace BestHTTP.SignalR.Hubs
{
    public delegate void OnMethodCallDelegate(Hub hub, string method, params object[] args);
}
