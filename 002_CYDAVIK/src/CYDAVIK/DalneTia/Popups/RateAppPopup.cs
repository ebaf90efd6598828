using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.AppData;
using UnityEngine;

namespace CYDAVIK.DalneTia.Popups
{
    /// <summary>
    /// Asks the user to rate the app; the call-to-action button opens the app's page in its store
    /// (the store link of the app data config).
    /// </summary>
    public class RateAppPopup : ELAWindow, ISynapseListener<LoadSceneSC>
    {
        private const string CTA_BUTTON_NAME = "CTAButton";
        private const string RATE_BUTTON_NAME = "RateButton";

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

            base.OnWindowButtonPressed(buttonName);
        }

        public void HandleSC(LoadSceneSC command)
        {
            CloseWindowImediately();
        }
    }
}
