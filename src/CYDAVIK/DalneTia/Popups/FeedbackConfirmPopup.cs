/*
 * Confirmation window that, on Start, sets its additional-content resource and logs the
 * confirmation analytics event. Any button press logs the same close click and then defers to the
 * base window.
 */
namespace CYDAVIK.DalneTia.Popups
{
    using CYDAVIK.Analytics.V1;
    using UnityEngine;

    public class FeedbackConfirmPopup : Window
    {
        public const string ADDITIONAL_CONTENT_NAME = "Popups/FeedbackConfirmationAdditionalContent";

        private void Start()
        {
            base.m_additionalContentJson = "Popups/FeedbackConfirmationAdditionalContent";
            new FeedbackPopupAnalytics().SendFeedbackPopupCustomEvent(FeedbackPopupAnalytics.FeedbackCustomEvent.FEEDBACK_CONFIRMATION, null);
        }

        public override void OnWindowButtonPressed(string buttonName)
        {
            // Logged for every button name, not only a close button.
            AnalyticsReceiver.instance.LogClickEvent("native feedback:native input prompt:native close", null, null);
            base.OnWindowButtonPressed(buttonName);
        }
    }
}
