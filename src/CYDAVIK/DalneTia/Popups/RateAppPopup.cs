using System.Collections.Generic;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using UnityEngine;

namespace CYDAVIK.DalneTia.Popups
{
    /// <summary>
    /// Asks the user to rate the app; the call-to-action button opens the app's page in its store
    /// (the store link of the app data config). Any button answers the popup (popup_response), so it is not shown again.
    /// </summary>
    public class RateAppPopup : ELAWindow, ISynapseListener<LoadSceneSC>
    {
        private const string CTA_BUTTON_NAME = "CTAButton";
        private const string RATE_BUTTON_NAME = "RateButton";
        private const string RATE_RESPOND_ENDPOINT = "popup_response";
        private const string EVENT_NAME = "rate_app";

        public override void StartAnalyticsView()
        {
            if (m_popUpContent != null)
            {
                AnalyticsReportView();
            }
        }

        public override void OnWindowButtonPressed(string buttonName)
        {
            switch (buttonName)
            {
                case CTA_BUTTON_NAME:
                case RATE_BUTTON_NAME:
                    string storeUrl;
                    if (AppData.StoreURL != null && AppData.StoreURL.TryGetValue(AppData.Store, out storeUrl) && !string.IsNullOrEmpty(storeUrl))
                    {
                        Application.OpenURL(storeUrl);
                    }
                    break;
            }

            Dictionary<string, string> parameters = new Dictionary<string, string>
            {
                { "arguments", JsonConvert.SerializeObject(new object[] { EVENT_NAME, new Dictionary<string, object>() }) }
            };
            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<object>>(RATE_RESPOND_ENDPOINT, parameters, OnResponseCalled);

            base.OnWindowButtonPressed(buttonName);
        }

        private void OnResponseCalled(CYDAVIKWebServicesResponse<object> response)
        {
            Debug.Log("RateAppPopup: response from popup_response: " + JsonConvert.SerializeObject(response));
        }

        public void HandleSC(LoadSceneSC command)
        {
            CloseWindowImediately();
        }
    }
}
