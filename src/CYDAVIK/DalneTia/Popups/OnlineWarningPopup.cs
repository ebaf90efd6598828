using CYDAVIK.Core.ConnectivityManager;
using UnityEngine;

namespace CYDAVIK.DalneTia.Popups
{
    /// <summary>
    /// Tells the user that the connection is back; closing it leaves the offline mode
    /// that the offline warning popup turned on.
    /// </summary>
    public class OnlineWarningPopup : ELAWindow
    {
        public override void StartAnalyticsView()
        {
            if (m_popUpContent != null)
            {
                AnalyticsReportView();
            }
        }

        public override void OnWindowButtonPressed(string buttonName)
        {
            if (ConnectivityManager.Instance != null)
            {
                ConnectivityManager.Instance.m_isOffline = false;
            }

            base.OnWindowButtonPressed(buttonName);
        }
    }
}
