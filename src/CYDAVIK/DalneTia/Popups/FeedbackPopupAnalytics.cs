/*
 * Maps three feedback event kinds to event-name strings and logs them through AnalyticsReceiver.
 * Key-value parameters are attached only to the send event.
 */
namespace CYDAVIK.DalneTia.Popups
{
    using CYDAVIK.Analytics.V1;
    using System.Collections.Generic;

    public class FeedbackPopupAnalytics
    {
        public readonly string RESPONSE_REQUESTED_KVP_KEY = "feedbackResponseRequested";
        public readonly string DONT_SHOW_AGAIN_KEY = "feedbackDontShowAgain";
        public static readonly Dictionary<FeedbackCustomEvent, string> FEEDBACK_EVENT_STRINGS = new Dictionary<FeedbackCustomEvent, string> { 
            { 
                FeedbackCustomEvent.FEEDBACK_INPUT_LOAD,
                "@feedbackInputPromptLoad"
            },
            { 
                FeedbackCustomEvent.FEEDBACK_INPUT_SEND,
                "@feedbackInputPromptSend"
            },
            { 
                FeedbackCustomEvent.FEEDBACK_CONFIRMATION,
                "@feedbackConfirmationPop"
            }
        };

        public void SendFeedbackPopupCustomEvent(FeedbackCustomEvent p_eventType, Dictionary<string, string> parameters = null)
        {
            // Each defined enum value has an entry; a cast value outside the enum throws
            // KeyNotFoundException.
            CustomAnalyticsEvent something = new CustomAnalyticsEvent(FEEDBACK_EVENT_STRINGS[p_eventType], null, null, null);
            // Parameters passed with the load or confirmation event are dropped.
            if ((p_eventType == FeedbackCustomEvent.FEEDBACK_INPUT_SEND) && (parameters != null))
            {
                something.kvp = parameters;
            }
            AnalyticsReceiver.instance.LogEvent(something);
        }

        public enum FeedbackCustomEvent
        {
            FEEDBACK_INPUT_LOAD,
            FEEDBACK_INPUT_SEND,
            FEEDBACK_CONFIRMATION
        }
    }
}
