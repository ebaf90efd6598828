/*
 * The app's side of the Adjust SDK (the SDK component itself sits next to it on the root object
 * and starts from its own settings). A successful login is tracked with the sign-in event token
 * from the app config; the site asks for other events through the logAdjustEvent app call, whose
 * JSON names the event token as the Facebook app call names its event (FacebookManager.ReadEventName).
 */
using CYDAVIK.AppSession.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.DalneTia.Facebook;
using UnityEngine;

namespace CYDAVIK.Adjust.V1
{
    public class AdjustController : MonoBehaviour, ISynapseListener<LoginSuccessSC>
    {
        public static AdjustController instance
        {
            get;
            private set;
        }

        void Awake()
        {
            instance = this;
        }

        public void HandleSC(LoginSuccessSC command)
        {
            if (AppData.AdjustKeys != null && !string.IsNullOrEmpty(AppData.AdjustKeys.signInKey))
            {
                TrackEvent(AppData.AdjustKeys.signInKey);
            }
        }

        public static void LogAdjustEvent(string eventData)
        {
            string eventToken = FacebookManager.ReadEventName(eventData);
            if (string.IsNullOrEmpty(eventToken))
            {
                Debug.LogWarning("AdjustController: no event token in " + eventData);
                return;
            }

            TrackEvent(eventToken);
        }

        private static void TrackEvent(string eventToken)
        {
            Debug.Log("AdjustController: tracking event " + eventToken);
            com.adjust.sdk.Adjust.trackEvent(new com.adjust.sdk.AdjustEvent(eventToken));
        }
    }
}
