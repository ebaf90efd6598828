/*
 * Handles the general-purpose calls from the webview site. It parses their JSON into nested
 * payload classes, then drives the webview through UnityWebviewController.instance.m_Webview,
 * loads scenes through Transmitter, prints or saves images through MobilePluginControl, toggles
 * the spinner, and reports to AppsFlyer. The age gate works in two steps: DisplayAgeGateWithNavTo
 * stores its payload in m_displayAgeGateWithNavTo and sends OpenAgeGateSC with AgeGateCallback.
 * The callback later reads that payload and clears it. Several AppsFlyer and keyboard calls have
 * variants that take the raw value instead of JSON.
 */
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.Core.Synapse.V1;
using System.Collections.Generic;
using CYDAVIK.Core.Mobile.V1;
using CYDAVIK.Analytics.V1;
using CYDAVIK.WebServices.V1;
using UnityEngine;
using CYDAVIK.UI.V1;
using Newtonsoft.Json;
using System;
using System.Text.RegularExpressions;

namespace CYDAVIK.DalneTia.Webview.Components
{
    public class UnityWebviewAppCallsGeneric : MonoBehaviour
    {
        // Generic JSONs
        #region Classes
        private class goBack : SiteToUnityCall
        {

        }
        private class goLogin : SiteToUnityCall
        {

        }

        private class printFileFromURL : SiteToUnityCall
        {
            [JsonProperty("imageUrl")]
            public string imageUrl;
        }

        private class displayAgeGateWithNavTo : SiteToUnityCall
        {
            [JsonProperty("url")]
            public string url;

            /// <summary>
            /// The JSON key "openBrowser" maps to openInBrowser. AgeGateCallback uses it to choose
            /// between the external browser and an in-app scene load.
            /// </summary>
            [JsonProperty("openBrowser")]
            public bool openInBrowser;
        }

        private class showKeyboard : SiteToUnityCall
        {

        }
        private class showKeyboardWithOffset : SiteToUnityCall
        {
            [JsonProperty("yPosition")]
            public int yPosition;
        }
        private class hideKeyboard : SiteToUnityCall
        {

        }
        private class showSpinner : SiteToUnityCall
        {

        }
        private class hideSpinner : SiteToUnityCall
        {

        }

        private class saveFileFromURL : SiteToUnityCall
        {
            [JsonProperty("imageURL")]
            public string imageURL;
        }
        private class cleanCache : SiteToUnityCall
        {

        }
        private class clearAllCookies : SiteToUnityCall
        {

        }
        private class clearCookie : SiteToUnityCall
        {
            [JsonProperty("cookieName")]
            public string cookieName;
        }
        private class refreshWebView : SiteToUnityCall
        {

        }
        private class openUrlInBrowser : SiteToUnityCall
        {
            [JsonProperty("url")]
            public string url;
        }
        private class openUrlInApp : SiteToUnityCall
        {
            [JsonProperty("url")]
            public string url;
            [JsonProperty("fullScreen")]
            public string fullScreen;
        }

        private class appsflyerEvent : SiteToUnityCall
        {
            [JsonProperty("eventName")]
            public string eventName;
            [JsonProperty("url")]
            public string url;
        }
        private class appsflyerCustomerID : SiteToUnityCall
        {
            [JsonProperty("customer_id")]
            public string customerID;
        }
        private class appsflyerCurrencyCode : SiteToUnityCall
        {
            [JsonProperty("currency_code")]
            public string currencyCode;
        }
        #endregion

        /// <summary>
        /// Holds the age-gate payload from DisplayAgeGateWithNavTo until AgeGateCallback runs, and
        /// is null again after it. A second call before the callback replaces the stored payload.
        /// </summary>
        private displayAgeGateWithNavTo m_displayAgeGateWithNavTo;
        
        public void PrintImageFromURL(string jsonUnityCall)
        {
            UnityWebviewAppCallsGeneric.printFileFromURL printFileFromURLObject = JsonConvert.DeserializeObject<UnityWebviewAppCallsGeneric.printFileFromURL>(jsonUnityCall);

            Debug.Log("AppData.ServerURI = " + AppData.ServerURI + "\nprintFileFromURLObject.imageUrl = " + printFileFromURLObject.imageUrl);
            // Text that passes the base64 check is sent to the printer as inline data. Anything
            // else is treated as a relative path appended to AppData.ServerURI. For example,
            // "/img/a.png" has length 10, which is not a multiple of 4, so it is printed by URL. A
            // path such as "img/a/b1" (length 8, all allowed characters) would be sent as inline
            // data.
            if (IsBase64String(printFileFromURLObject.imageUrl))
            {
                MobilePluginControl.instance.SendToPrinter(printFileFromURLObject.imageUrl);
            }
            else
            {
                MobilePluginControl.instance.SendToPrinter_URL(AppData.ServerURI + printFileFromURLObject.imageUrl);
            }
        }

        /// <summary>
        /// Trims, then requires a length that is a multiple of 4 and only letters, digits, '+' and
        /// '/', followed by at most three '='. "QUJD" passes, and "QUJ" fails on length. An empty
        /// or all-whitespace string passes, and a null string throws on Trim.
        /// </summary>
        public bool IsBase64String(string s)
        {
            s = s.Trim();
            return (s.Length % 4 == 0) && Regex.IsMatch(s, @"^[a-zA-Z0-9\+/]*={0,3}$", RegexOptions.None);
        }

        public void DisplayAgeGateWithNavTo(string jsonUnityCall)
        {
            m_displayAgeGateWithNavTo = JsonConvert.DeserializeObject<UnityWebviewAppCallsGeneric.displayAgeGateWithNavTo>(jsonUnityCall);

            // Hides the webview and clears the controller's autoShowWhenLoadComplete before the
            // age gate opens.
            UnityWebviewController.instance.m_Webview.Hide();
            UnityWebviewController.instance.autoShowWhenLoadComplete = false;

            Transmitter.instance.Send(new OpenAgeGateSC(AgeGateCallback));
        }

        /// <summary>
        /// Called by the age gate. An openInBrowser payload opens AppData.ServerURI plus the url in
        /// the system browser. Otherwise the url is used as a scene name. The stored payload is
        /// cleared afterwards.
        /// </summary>
        void AgeGateCallback()
        {
            if (m_displayAgeGateWithNavTo.openInBrowser)
            {
                Application.OpenURL(AppData.ServerURI + m_displayAgeGateWithNavTo.url);
            }
            else
            {
                NavigateFromAgeGate(m_displayAgeGateWithNavTo.url);
            }
            m_displayAgeGateWithNavTo = null;
        }

        void NavigateFromAgeGate(string navURL)
        {
            Transmitter.instance.Send(new LoadSceneSC(navURL));
        }

        public void Back()
        {
            Transmitter.instance.Send(new NativeBackButtonPressedSC());
        }

        public void GoLogin()
        {
            Transmitter.instance.Send(new LoadSceneSC("LoginPage"));
        }

        public void ShowSpinner()
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
        }

        public void HideSpinner()
        {
            // The indicator is hidden before the try block, so a failure in the analytics step
            // below still leaves it hidden.
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);

            try
            {
                // Reads the pageArea cookie for the site root domain, together with the webview's
                // current URL.
                string cookiePageArea   = UnityWebviewController.instance.m_Webview.GetCookie(WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.SiteRootUrl), "pageArea");
                string urlToParse       = UnityWebviewController.instance.m_Webview.currentUrl;

                // If the URL is the full URL with http, just get the relative part
                if (urlToParse.StartsWith(WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.SiteRootUrl)))
                {
                    // Strips the site root so only the relative part remains. With a root R, the
                    // URL R + "/games/list" becomes "/games/list".
                    urlToParse = urlToParse.Substring(WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.SiteRootUrl).Length);
                }

                // Analytics are updated only when the AnalyticsTranslator singleton exists. Any
                // exception in this block is logged, and nothing is stored.
                if(MonoBehaviourSingleton<AnalyticsTranslator>.instance != null)
                {
                    MonoBehaviourSingleton<AnalyticsTranslator>.instance.SetWebviewCookieAreaAndURL(cookiePageArea, urlToParse);
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                Debug.LogError("Cannot Save Cookie of Area and URL");
            }
        }
        /// <summary>
        /// The url goes to Application.OpenURL unchanged, without the ServerURI prefix that
        /// AgeGateCallback adds.
        /// </summary>
        public void OpenUrlInBrowser(string jsonUnityCall)
        {
            UnityWebviewAppCallsGeneric.openUrlInBrowser openUrlInBrowserObject = JsonConvert.DeserializeObject<UnityWebviewAppCallsGeneric.openUrlInBrowser>(jsonUnityCall);

            Debug.Log("UnityWebviewAppCallsGeneric: OpenUrlInBrowser with url: " + openUrlInBrowserObject.url);

            Application.OpenURL(openUrlInBrowserObject.url);
        }

        public void OpenUrlInApp(string jsonUnityCall)
        {
            UnityWebviewAppCallsGeneric.openUrlInApp openUrlInAppObject = JsonConvert.DeserializeObject<UnityWebviewAppCallsGeneric.openUrlInApp>(jsonUnityCall);
            // The url field is used as the scene name for LoadSceneSC.
            Transmitter.instance.Send(new LoadSceneSC(openUrlInAppObject.url));
        }
        public void RefreshWebview()
        {
            UnityWebviewController.instance.m_Webview.Reload();
        }
        public void ClearCache()
        {
            UnityWebviewController.instance.m_Webview.CleanCache();
        }
        public void ClearCookies()
        {
            // A null cookie name is passed here, and ClearCookie passes the name from the JSON
            // instead.
            UnityWebviewController.instance.m_Webview.CleanCookie(null);
        }
        public void ClearCookie(string jsonUnityCall)
        {
            UnityWebviewAppCallsGeneric.clearCookie clearCookieObject = JsonConvert.DeserializeObject<UnityWebviewAppCallsGeneric.clearCookie>(jsonUnityCall);
            UnityWebviewController.instance.m_Webview.CleanCookie(clearCookieObject.cookieName);
        }

        public void AppsFlyerEvent(string jsonUnityCall)
        {
            UnityWebviewAppCallsGeneric.appsflyerEvent appsFlyerEventObject = JsonConvert.DeserializeObject<UnityWebviewAppCallsGeneric.appsflyerEvent>(jsonUnityCall);
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // Sends only the event name, with an empty value dictionary.
            AppsFlyer.trackRichEvent(appsFlyerEventObject.eventName, dic);
        }

        /// <summary>
        /// Takes the event name directly instead of JSON, and also sends an empty value dictionary.
        /// </summary>
        public void AppsFlyerEventAsString(string eventName)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            AppsFlyer.trackRichEvent(eventName, dic);
        }

        public void AppsFlyerCustomerID(string jsonUnityCall)
        {
            UnityWebviewAppCallsGeneric.appsflyerCustomerID appsFlyerCustomerIDObject = JsonConvert.DeserializeObject<UnityWebviewAppCallsGeneric.appsflyerCustomerID>(jsonUnityCall);
            AppsFlyer.setCustomerUserID(appsFlyerCustomerIDObject.customerID);
        }

        /// <summary>
        /// Takes the customer ID directly instead of parsing JSON.
        /// </summary>
        public void AppsFlyerCustomerIDAsString(string customerID)
        {
            AppsFlyer.setCustomerUserID(customerID);
        }

        public void AppsFlyerCurrencyCode(string jsonUnityCall)
        {
            UnityWebviewAppCallsGeneric.appsflyerCurrencyCode appsflyerCurrencyCodeObject = JsonConvert.DeserializeObject<UnityWebviewAppCallsGeneric.appsflyerCurrencyCode>(jsonUnityCall);
            AppsFlyer.setCurrencyCode(appsflyerCurrencyCodeObject.currencyCode);
        }

        public void SaveToDevice(string jsonUnityCall)
        {
            // Deserializes with the printFileFromURL class, so the path is read from the JSON key
            // "imageUrl". string.Empty is passed as the second argument.
            UnityWebviewAppCallsGeneric.printFileFromURL saveFileFromURLObject = JsonConvert.DeserializeObject<UnityWebviewAppCallsGeneric.printFileFromURL>(jsonUnityCall);
            MobilePluginControl.instance.SaveImageToLocalDrive(saveFileFromURLObject.imageUrl, string.Empty);
        }

        /// <summary>
        /// Takes the show or hide choice as a bool directly, not as JSON.
        /// </summary>
        public void ShowHideKeyboard(bool bShow)
        {
            TouchscreenKeyboardControl.instance.ShowHideKeyboard(bShow);
        }
    }
}
