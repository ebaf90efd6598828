using UnityEngine;

namespace CYDAVIK.DalneTia.Webview.Components
{
    /// <summary>
    /// Reads the calls the site sends through the webview and hands them to the app-call handlers.
    /// </summary>
    public abstract class AppCallParser : MonoBehaviour
    {
        public abstract void IdentifyUnityCall(string rawMessage);

        public abstract void AppsFlyerCustomerIDAsString(string customerID);

        public abstract void AppsFlyerEventAsString(string eventName);

        public abstract void CallLogin(string inEmail, string inPassword);
    }
}
