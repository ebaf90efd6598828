/*
 * The app's side of the Adjust SDK (the SDK component itself sits next to it on the root object
 * and starts from its own settings). A successful login is tracked with the sign-in event token
 * from the app config; the site asks for other events through the logAdjustEvent app call, whose
 * JSON names the event token under "eventName" (a plain string is taken as the token itself).
 */
using CYDAVIK.AppSession.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.AppData;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace CYDAVIK.Adjust.V1
{
    public class AdjustController : MonoBehaviour, ISynapseListener<LoginSuccessSC>
    {
        private const string EVENT_NAME_KEY = "eventName";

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
            string eventToken = ReadEventToken(eventData);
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

        private static string ReadEventToken(string eventData)
        {
            if (string.IsNullOrEmpty(eventData))
            {
                return null;
            }

            string trimmed = eventData.Trim();
            if (!trimmed.StartsWith("{"))
            {
                return trimmed;
            }

            try
            {
                JToken token = JObject.Parse(trimmed)[EVENT_NAME_KEY];
                return token != null ? token.ToString() : null;
            }
            catch (Newtonsoft.Json.JsonException e)
            {
                Debug.LogWarning("AdjustController: unreadable event data: " + e.Message);
                return null;
            }
        }
    }
}
