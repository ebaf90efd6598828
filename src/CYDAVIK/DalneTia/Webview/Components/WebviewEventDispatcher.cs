/*
 * Sends audio and recording events from the app to the loaded web page as JavaScript calls, and
 * submits in-app purchase receipts to the server. Each event method builds a JavaScript call
 * string and passes it through PostEventToSite to the webview held by the UnityWebviewController
 * singleton. SendIAPGetRequest posts the receipt and starts the WaitForRequest coroutine. That
 * coroutine reads the server's JSON reply and, on success, forwards analytics events to Facebook,
 * AppsFlyer and any Adjust subscribers before either loading a scene or starting a login.
 * Subscribers to the static AdjustEventAction are shared by every instance.
 */
using CYDAVIK.DalneTia.Facebook;
using CYDAVIK.DalneTia.Webview;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace CYDAVIK.DalneTia.Webview.Components
{

    public class WebviewEventDispatcher : MonoBehaviour
    {
        /// <summary>
        /// The server's reply to a purchase. Every field is a string, and success is acted on only
        /// when it equals exactly "TRUE".
        /// </summary>
        class iap_site_response : SiteToUnityCall
        {
            [JsonProperty("success")]
            public string success;
            [JsonProperty("error")]
            public string error;
            [JsonProperty("goto")]
            public string go_to;

            [JsonProperty("facebookLogEvent")]
            public string m_facebookLogEvent;

            [JsonProperty("logAdjustEvent")]
            public string m_logAdjustEvent;

            [JsonProperty("setAppsFlyerCustomerID")]
            public string m_appsflyerCustomerID;

            [JsonProperty("trackAppsFlyerEventWithParameters")]
            public string m_trackAppsflyerEvent;

            [JsonProperty("login")]
            public iap_site_response_loginCred m_loginCreds;
        }

        class iap_site_response_loginCred
        {
            [JsonProperty("email")]
            public string m_email;
            [JsonProperty("password")]
            public string m_password;
        }

        /// <summary>
        /// Shape of the receipt string given to SendIAPGetRequest: the store payload and the
        /// transaction id, read from the keys Payload and TransactionID.
        /// </summary>
        class iap_purchaseJSON : SiteToUnityCall
        {
            [JsonProperty("Payload")]
            public string payload;

            [JsonProperty("TransactionID")]
            public string transactionID;
        }

        #region Custom Events
        private static event Action<string> m_adjustEventAction;
        /// <summary>
        /// Add removes the handler before adding it, so subscribing the same delegate twice still
        /// leaves one copy, and it fires once per event.
        /// </summary>
        public static event Action<string> AdjustEventAction
        {
            add
            {
                m_adjustEventAction -= value;
                m_adjustEventAction += value;

            }

            remove
            {
                m_adjustEventAction -= value;
            }
        }
        #endregion
        /// <summary>
        /// Every event method funnels through here. The string is run as script in the page, so it
        /// must be a complete JavaScript expression.
        /// </summary>
        private void PostEventToSite(string javascript)
        {
            UnityWebviewController.instance.m_Webview.EvaluatingJavaScript(javascript);
            Debug.Log("javascript event: " + javascript);
        }
        /// <summary>
        /// eventString must carry its own JavaScript quotes. For example, uniqueID 7 with
        /// "'playing'" gives WebviewToSiteAudioMessage(7, 'playing', 'nil').
        /// </summary>
        private string FormatSimpleAudioEvent(int uniqueID, string eventString)
        {
            string JSMessage = "WebviewToSiteAudioMessage(";
            JSMessage += uniqueID + ", " + eventString + ", 'nil')";

            return JSMessage;
        }
        public void AudioLoadedEvent(int soundID, float soundDuration)
        {
            SetCustomeDebugLog(string.Format("AudioLoadedEvent: {0} : {1}", soundID, soundDuration));

            string JSMessage = "WebviewToSiteAudioMessage(";
            // InvariantCulture keeps '.' as the decimal separator. Under a comma culture, 2.5
            // would print as 2,5 and the page would receive four arguments instead of three. Sound
            // 3 at 2.5 seconds gives WebviewToSiteAudioMessage(3, 'loaded', 2.5).
            JSMessage += soundID + ", 'loaded', " + soundDuration.ToString(System.Globalization.CultureInfo.InvariantCulture) + ")";

            PostEventToSite(JSMessage);
        }
        public void AudioPositionEvent(int soundID, float soundPosition)
        {
            // Uses the same format as the loaded event, with the position as the third argument
            // and no debug log.
            StringBuilder JSMessage = new StringBuilder("WebviewToSiteAudioMessage(");
            JSMessage.Append(soundID).Append(", 'position', ").Append(soundPosition.ToString(System.Globalization.CultureInfo.InvariantCulture)).Append(")");

            PostEventToSite(JSMessage.ToString());
        }
        public void AudioPlayingEvent(int soundID)
        {
            SetCustomeDebugLog(string.Format("AudioPlayingEvent: {0} : {1} ", soundID, string.Empty));

            PostEventToSite(FormatSimpleAudioEvent(soundID, "'playing'"));
        }
        public void AudioStoppedEvent(int soundID)
        {
            SetCustomeDebugLog(string.Format("AudioStoppedEvent: {0}", soundID));

            PostEventToSite(FormatSimpleAudioEvent(soundID, "'stopped'"));
        }
        public void AudioPausedEvent(int soundID)
        {
            SetCustomeDebugLog(string.Format("AudioPausedEvent: {0}", soundID));

            PostEventToSite(FormatSimpleAudioEvent(soundID, "'paused'"));
        }
        public void AudioDoneEvent(int soundID)
        {
            SetCustomeDebugLog(string.Format("AudioDoneEvent: {0}", soundID));

            // Two calls go out in order, first 'done' and then 'complete', both with 'nil' as the
            // third argument.
            PostEventToSite(FormatSimpleAudioEvent(soundID, "'done'"));

            string JSMessage = "WebviewToSiteAudioMessage(";
            JSMessage += soundID + ", 'complete', 'nil')";

            PostEventToSite(JSMessage);
        }

        public void RecordingAvailableForPlayback()
        {
            string JSMessage = "eflRecordingAvailable()";
            PostEventToSite(JSMessage);
        }
        public void RecordingNotAvailableForPlayback()
        {
            string JSMessage = "eflRecordingNotAvailable()";
            PostEventToSite(JSMessage);
        }
        public void RecordedPlaybackDone()
        {
            string JSMessage = "eflPlayAudioDone()";
            PostEventToSite(JSMessage);
        }

        public void SendIAPGetRequest(string memberId, string receipt)
        {
            // receipt must be JSON with Payload and TransactionID keys. Text that is not JSON
            // makes this throw before any request is built.
            var ipaJSON = Newtonsoft.Json.JsonConvert.DeserializeObject<iap_purchaseJSON>(receipt);

            WWWForm form = new WWWForm();
            Debug.Log("WebviewEventDispatcher: Sending memberid: " + memberId);
            Debug.Log("WebviewEventDispatcher: Sending receipt data: " + ipaJSON.payload);
            Debug.Log("WebviewEventDispatcher: Sending transaction id: " + ipaJSON.transactionID);

            form.AddField("member_Id", memberId);
            form.AddField("receipt-data", ipaJSON.payload);
            form.AddField("transaction_id", ipaJSON.transactionID);

            Dictionary<string, string> headers = form.headers;
            // The request carries the webview controller's user agent rather than Unity's default.
            headers["User-Agent"] = UnityWebviewController.instance.userAgent;

            // Supplying form data makes WWW send a POST to the server's purchase endpoint. The
            // reply is handled asynchronously by WaitForRequest.
            WWW process_purchase_request = new WWW(AppData.ServerURI + "/xml/service/ela/process_purchase.php", form.data, headers);

            StartCoroutine(WaitForRequest(process_purchase_request));
        }
        private IEnumerator WaitForRequest(WWW www)
        {
            // Suspends the coroutine until the request finishes, whether or not it succeeds.
            yield return www;

            Debug.Log("WebviewEventDispatcher: WWW response received.");
            if (www.error == null)
            {
                Debug.Log("WebviewEventDispatcher: WWW without error.");

                // A reply without a success key leaves success null. In that case nothing below
                // runs and the progress indicator is left as it is.
                iap_site_response newResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<iap_site_response>(www.text);
                if (newResponse.success != null)
                {
                    Debug.Log("WebviewEventDispatcher: DalneTia success: " + newResponse.success);
                    // The comparison is case-sensitive, so "true" counts as failure. On a match,
                    // analytics are forwarded in this order: Facebook, AppsFlyer customer id,
                    // AppsFlyer event, Adjust. Each runs only when its key is present, and all run
                    // before the goto or login step.
                    if (newResponse.success == "TRUE")
                    {
                        //Checks for IAP fb log event


                        #region "Facebook Log"
                        if (newResponse.m_facebookLogEvent != null)
                        {
                            Debug.Log("WebviewEventDispatcher: m_facebookLogEvent: " + newResponse.m_facebookLogEvent);
                            FacebookManager.LogEvent(newResponse.m_facebookLogEvent);
                        }
                        #endregion

                        #region "Appsflyer Logs"
                        if (newResponse.m_appsflyerCustomerID != null)
                        {
                            Debug.Log("WebviewEventDispatcher: m_appsflyerCustomerID: " + newResponse.m_appsflyerCustomerID);
                            UnityWebviewController.instance.m_appCallParser.AppsFlyerCustomerIDAsString(newResponse.m_appsflyerCustomerID);
                        }

                        if (newResponse.m_trackAppsflyerEvent != null)
                        {
                            Debug.Log("WebviewEventDispatcher: m_trackAppsflyerEvent: " + newResponse.m_trackAppsflyerEvent);
                            UnityWebviewController.instance.m_appCallParser.AppsFlyerEventAsString(newResponse.m_trackAppsflyerEvent);
                        }
                        #endregion

                        #region "Adjust Logs"
                        if (newResponse.m_logAdjustEvent != null)
                        {
                            Debug.Log("WebviewEventDispatcher: m_logAdjustEvent: " + newResponse.m_logAdjustEvent);

                            // The Adjust event reaches only handlers added through
                            // AdjustEventAction. With no subscribers, it is dropped.
                            if (m_adjustEventAction != null)
                            {
                                m_adjustEventAction(newResponse.m_logAdjustEvent);
                            }
                        }
                        #endregion

                        //Checks for iap login after goto <goto, login>
                        if (!string.IsNullOrEmpty(newResponse.go_to))
                        {
                            Debug.Log("WebviewEventDispatcher: go_to: " + newResponse.go_to);

                            // The plog cookie for the site root decides the target scene. If it is
                            // null, empty or "0", the user goes to LoginPage instead of the goto
                            // scene. Goto takes precedence over login credentials because the
                            // coroutine ends here.
                            var current_Plog = UnityWebviewController.instance.m_Webview.GetCookie(WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.SiteRootUrl), "plog");
                            if (current_Plog == null || current_Plog == string.Empty || current_Plog == "0") {
                                Transmitter.instance.Send( new LoadSceneSC( "LoginPage", null, false ) );
                            } else {
                                Transmitter.instance.Send( new LoadSceneSC( newResponse.go_to, null, false ) );
                            }
                            yield break;
                        }

                        // Both email and password must be non-empty. Otherwise, as with a success
                        // reply that has neither goto nor login, the coroutine falls through
                        // without hiding the progress indicator.
                        if (newResponse.m_loginCreds != null && !string.IsNullOrEmpty(newResponse.m_loginCreds.m_email) && !string.IsNullOrEmpty(newResponse.m_loginCreds.m_password))
                        {
                            Debug.Log("WebviewEventDispatcher: m_email: " + newResponse.m_loginCreds.m_email);
                            Debug.Log("WebviewEventDispatcher: m_password: <hidden>");

                            UnityWebviewController.instance.m_appCallParser.CallLogin(newResponse.m_loginCreds.m_email, newResponse.m_loginCreds.m_password);
                            yield break;
                        }
                    }
                    else
                    {
                        // Any success value other than "TRUE" hides the progress indicator and
                        // ends the purchase handling.
                        Debug.Log("DalneTia success FAILED, canceling process");
                        LoadingIndicatorHandler.instance.ShowProgressIndicator(false, null);
                    }
                }

            }

            // Checked separately from the success path, so a transport error always hides the
            // progress indicator.
            if (www.error != null)
            {
                Debug.LogError("WWW Error: " + www.error);
                LoadingIndicatorHandler.instance.ShowProgressIndicator(false, null);
            }
        }

        private void SetCustomeDebugLog(string inDebugLog)
        {
        }
    }
}
