/*
 * Reports a lost connection by sending "false" to the connectivity manager.
 */
using CYDAVIK.Core.ConnectivityManager;

namespace CYDAVIK.WebServices.V1
{
    public class ELAWebServicesWrapper : WebServicesWrapper
    {
        protected override void HandleOffline()
        {
            ConnectivityManager.Instance.OnConnectivityEvent("false");
        }
    }
}
