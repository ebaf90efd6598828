/*
 * The app's side of the Facebook SDK: initializes it, reports app launches (which Facebook also
 * counts as installs) and logs the app events the site asks for. An event request is the app-call
 * JSON with the event under "eventName", or the event name itself.
 */
using Facebook.Unity;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace CYDAVIK.DalneTia.Facebook
{
    public class FacebookManager : MonoBehaviour
    {
        private const string EVENT_NAME_KEY = "eventName";

        public static FacebookManager instance
        {
            get;
            private set;
        }

        void Awake()
        {
            instance = this;

            if (!FB.IsInitialized)
            {
                FB.Init(OnInitComplete);
            }
        }

        private void OnInitComplete()
        {
            Debug.Log("FacebookManager: initialized = " + FB.IsInitialized);
            LogLaunchAndInstall();
        }

        public static void LogLaunchAndInstall()
        {
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
            }
            else
            {
                Debug.LogWarning("FacebookManager: SDK not initialized, launch not logged.");
            }
        }

        public static void LogEvent(string eventData)
        {
            string eventName = ReadEventName(eventData);
            if (string.IsNullOrEmpty(eventName))
            {
                Debug.LogWarning("FacebookManager: no event name in " + eventData);
                return;
            }

            if (!FB.IsInitialized)
            {
                Debug.LogWarning("FacebookManager: SDK not initialized, event not logged: " + eventName);
                return;
            }

            FB.LogAppEvent(eventName);
        }

        /// <summary>
        /// The event name of an app call's event data: its "eventName" when it is JSON, else the text itself.
        /// </summary>
        internal static string ReadEventName(string eventData)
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
                Debug.LogWarning("FacebookManager: unreadable event data: " + e.Message);
                return null;
            }
        }
    }
}
