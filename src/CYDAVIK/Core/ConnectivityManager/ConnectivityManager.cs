/*
 * Tracks whether the app is online and reacts with popups and Synapse broadcasts. CheckConnection
 * runs two HTTP probes in sequence, first TEST_URL and then AppData.ServerURI, and their outcomes
 * set the shared HasConnection flag. RetryConnection can instead wait briefly after an Android
 * native check. OnConnectivityEvent sets the flag from a string. Every real change of the flag
 * sends a ConnectionChangeStatusSC, which HandleSC turns into an offline or online popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.AppData;
using UnityEngine;

using CYDAVIK.UI.V1;
using CYDAVIK.DalneTia.Popups;

namespace CYDAVIK.Core.ConnectivityManager
{
    public class ConnectivityManager : MonoBehaviour, ISynapseListener<ConnectionChangeStatusSC>
    {
        const float RETRY_SECONDS = 3f;

        const string TEST_URL = "http://www.learningsite.example";
        private AndroidJavaObject m_currentActivity;
        private AndroidJavaObject m_pluginObject;

        private string m_serverURL;

        private bool _hasConnection = true;
        public bool HasConnection
        {
            get{
                return _hasConnection;
            }
			set
			{
				// Assigning the current value is ignored, so ConnectionChangeStatusSC goes out
				// only on a real change. Because the field starts true, a first assignment of true
				// sends nothing.
				if (value == _hasConnection)
				{
					return;
				}
                _hasConnection = value;

				CYDAVIK.Core.Synapse.V1.Transmitter.instance.Send(new ConnectionChangeStatusSC
				{
					HasConnection = _hasConnection
				});

			}
        }

        public static ConnectivityManager Instance;

        protected virtual void Awake()
        {
            // The most recent Awake wins, so a second instance replaces the static reference.
            Instance = this;

            // On other platforms both Java objects stay null, which makes CheckNativeConnection do
            // nothing.
            if (Application.platform == RuntimePlatform.Android)
            {
				AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				m_currentActivity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");

                m_pluginObject = new UnityEngine.AndroidJavaObject("com.cydavik.unityplugins.NativeWrapper");
            }
        }

        public bool m_isOffline;

        public void CheckNativeConnection(bool forcePopup)
        {
			if (Application.platform == RuntimePlatform.Android && m_pluginObject != null)
			{
				m_pluginObject.Call("isNetworkConnected", new object[] { m_currentActivity });
			}
        }

        public void RetryConnection(bool forcecheck = false)
        {
            if(forcecheck)
            {
                CheckConnection();
                return;
            }

            // Started by name, so StopCoroutine("Retry") can cancel it.
            StartCoroutine("Retry");
        }

        IEnumerator Retry(){

            LoadingIndicatorHandler.instance.ShowProgressIndicator(true);

            CheckNativeConnection(false);

            // After the wait, HasConnection is read as it stands. Outside Android nothing here has
            // updated it, so the popup reflects the last known state.
            yield return new WaitForSeconds(3f);

            if(!HasConnection){
                OpenPopup("POPUP_OFFLINE_WARNING");
            }

            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
        }

		//ISynapseListener members
		public virtual void HandleSC(ConnectionChangeStatusSC command)
		{
				// The loading indicator is hidden for either state before the popup matching the
				// new state opens.
				LoadingIndicatorHandler.instance.ShowProgressIndicator(false);

				if (!command.HasConnection)
				{
                    OpenPopup("POPUP_OFFLINE_WARNING");
				}
				else
				{
                    OpenPopup("POPUP_ONLINE_WARNING");
				}
		}

        public void CheckConnection()
        {
            // The server address is read at call time and kept for the second probe.
            m_serverURL = AppData.ServerURI;

            StartCoroutine(CheckURLConnection(TEST_URL, InternetCallback));
        }

        void InternetCallback(bool success)
        {
            if (success)
            {
                // The server probe starts only after the internet probe succeeds. Its request is
                // already issued when InternetConnectionSC(true) is sent.
                StartCoroutine(CheckURLConnection(m_serverURL, ServerCallback));

				CYDAVIK.Core.Synapse.V1.Transmitter.instance.Send(new Synapse.V1.InternetConnectionSC(true));
            }
            else
            {
				CYDAVIK.Core.Synapse.V1.Transmitter.instance.Send(new Synapse.V1.InternetConnectionSC(false));

                ErrorCallback("Internet connection not found");
            }
        }

        void ServerCallback(bool success)
        {
            if (success)
            {
                // Setting the flag may send ConnectionChangeStatusSC before
                // ServerConnectionSC(true) goes out.
                SuccessCallback();

				CYDAVIK.Core.Synapse.V1.Transmitter.instance.Send(new Synapse.V1.ServerConnectionSC(true));
            }
            else
            {
				CYDAVIK.Core.Synapse.V1.Transmitter.instance.Send(new Synapse.V1.ServerConnectionSC(false));
				
                ErrorCallback("Server connection not found");
            }
        }

        void SuccessCallback()
        {
            HasConnection = true;
        }

        void ErrorCallback(string error)
        {
            // Both probe failures end here: the flag is set to false, the indicator is hidden and
            // the offline popup is shown.
            HasConnection = false;

			LoadingIndicatorHandler.instance.ShowProgressIndicator(false);

            OpenPopup("POPUP_OFFLINE_WARNING");
        }

        private void OpenPopup(string p_popup)
        {
			// Hiding every message window first leaves the requested popup as the only one open.
			Transmitter.instance.Send(new HideAllMessageWindowsSC());
            Transmitter.instance.Send(new CYDAVIK.DalneTia.Popups.OpenPopupSC(p_popup));
        }

        public IEnumerator CheckURLConnection(string url, Action<bool> callback)
        {
            using (WWW m_www = new WWW(url))
            {
                yield return m_www;

                Debug.Log("Checking Connection");

                // An empty response body counts as a failure even when the request finished
                // without error.
                bool success = m_www.isDone && m_www.error == null && m_www.bytesDownloaded > 0;

                if (callback != null)
                    callback(success);
                else
                    Debug.LogError("Callback cannot be null!");
            }
        }

        // This should be registered to onConnectivityChange
        public void OnConnectivityEvent(string value){
            // Only the exact string "true" sets a connection. Any other non-empty text, such as
            // "True", clears it, and null or empty input changes nothing.
            if(!string.IsNullOrEmpty(value)){
                if(value == "true"){
                    HasConnection = true;
                }
                else
                {
                    HasConnection = false;
                }
            }
        }
    }
}
