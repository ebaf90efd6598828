/*
 * Initializes the AppsFlyer SDK with its developer key and app ID when the component starts.
 */
using UnityEngine;

namespace CYDAVIK.DalneTia.AppInit
{
    public class AppsFlyerController : MonoBehaviour
    {
        void Start()
        {           
            AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY");
            AppsFlyer.setAppID("YOUR_APP_ID");
        }
    }
}
