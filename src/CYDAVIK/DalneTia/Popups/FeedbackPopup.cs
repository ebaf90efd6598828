/*
 * Collects a feedback message and two toggle choices, sends them to the "popup_response" endpoint,
 * and opens a confirmation popup on success. Start records the Unix timestamp, tracker cookie and
 * user agent into m_arguments and caches UI parts. The text and toggle callbacks update fields,
 * and the CTA button merges both into a FeedbackPayload. Start must run before the CTA press,
 * because PresendFeedback reads the three keys Start adds. Update raises the header and background
 * while the message field has focus.
 */
namespace CYDAVIK.DalneTia.Popups
{
    using CYDAVIK.Analytics.V1;
    using CYDAVIK.WebServices.V1;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using TMPro;
    using UnityEngine;

    public class FeedbackPopup : Window
    {
        private readonly string EVENT_NAME = "feedback";
        private Dictionary<string, string> m_arguments = new Dictionary<string, string>();
        private bool m_ToggleResponse;
        private bool m_ToggleDoNotNotify;
        /// <summary>
        /// Starts at 1, so a payload sent without touching the reply toggle asks for a reply;
        /// m_noshow starts at 0.
        /// </summary>
        private int m_requestedReply = 1;
        private bool m_KeyboardFlag;
        private string m_message;
        private int m_noshow;
        private RectTransform m_ComponentsContainer;
        private RectTransform m_Background;
        private TMP_InputField m_MessageField;
        private const string RATE_RESPOND_ENDPOINT = "popup_response";
        private const string USER_AGENT_KEY_NAME = "user_agent";
        private const string UI_COMPONENTS_CONTAINER = "Content/UIPanel/Header";
        private const string UI_BACKGROUND = "Content/UIPanel/bg";
        private const string UI_MESSAGE_FIELD = "Content/UIPanel/Header/PasswordInput";
        public const string USER_AGENT = "UNITY";
        public const string ADDITIONAL_CONTENT_NAME = "Popups/FeedbackInputAdditionalContent";

        private void PresendFeedback()
        {
            FeedbackPayload payload = new FeedbackPayload {
                m_timestamp = this.m_arguments["timestamp"],
                m_noShow = this.m_noshow,
                m_trackerCookie = this.m_arguments["tracker_cookie"],
                m_requestReply = this.m_requestedReply,
                m_userAgent = this.m_arguments["user_agent"]
            };
            FeedbackPayload payload2 = payload;
            payload2.m_message = this.m_message;
            // The body is a single "arguments" entry holding a JSON array of the event name and
            // the payload, e.g. ["feedback",{"noshow":0,"requested_reply":1,...}].
            Dictionary<string, string> arguments = new Dictionary<string, string> {
                { 
                    "arguments",
                    JsonConvert.SerializeObject(new object[] { this.EVENT_NAME, payload2 })
                }
            };
            // The reply arrives later in OnResponseCalled, but TrackSendButton runs right away, so
            // the send event is logged even if the request fails.
            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<object>>("popup_response", arguments, new Action<CYDAVIKWebServicesResponse<object>>(this.OnResponseCalled), null, null);
            this.TrackSendButton();
        }

        private void OnResponseCalled(CYDAVIKWebServicesResponse<object> obj)
        {
            if (obj.m_success)
            {
                WindowsManagerExtensions.OpenFeedbackConfirm(WindowsManager.instance);
            }
            else
            {
                // On failure only an error is logged; no confirmation or retry follows.
                Debug.LogError("Somethign went wrong when sending feedback request to API.");
            }
        }

        public override void OnWindowButtonPressed(string buttonName)
        {
            switch (buttonName)
            {
                case "CTAButton":
                    this.PresendFeedback();
                    break;

                case "CloseButton":
                    AnalyticsReceiver.instance.LogClickEvent("native feedback:native input prompt:native close", null, null);
                    break;
            }
            // Runs for every button, including after the CTA has started its request.
            base.OnWindowButtonPressed(buttonName);
        }

        public override void OnWindowInputTextChanged(string inputTextname, string inputTextChanged)
        {
            // The input name is ignored, so any input field replaces the whole stored message.
            this.m_message = inputTextChanged;
        }

        public override void OnWindowToggleChanged(string toggleName, bool toggleValue)
        {
            switch (toggleName)
            {
                // "ToggleDoNotNotify" is stored in m_ToggleResponse and mapped to m_noshow as true
                // to 1, false to 0.
                case "ToggleDoNotNotify":
                    this.m_ToggleResponse = toggleValue;
                    if (!this.m_ToggleResponse)
                    {
                        this.m_noshow = 0;
                    }
                    else
                    {
                        this.m_noshow = 1;
                    }
                    break;

                // "ToggleResponse" is stored in m_ToggleDoNotNotify and mapped to m_requestedReply
                // the same way.
                case "ToggleResponse":
                    this.m_ToggleDoNotNotify = toggleValue;
                    if (!this.m_ToggleDoNotNotify)
                    {
                        this.m_requestedReply = 0;
                    }
                    else
                    {
                        this.m_requestedReply = 1;
                    }
                    break;
            }
        }

        private void Start()
        {
            base.m_additionalContentJson = "Popups/FeedbackInputAdditionalContent";
            // Seconds since the Unix epoch in UTC, truncated by the int cast; 90.7 seconds becomes
            // "90".
            TimeSpan span = DateTime.UtcNow - new DateTime(1970, 1, 1);
            int totalSeconds = (int) span.TotalSeconds;
            string str = totalSeconds.ToString();
            this.m_arguments.Add("timestamp", str);
            this.m_arguments.Add("tracker_cookie", AnalyticsTranslator.instance.GetTrackerCookie());
            this.m_arguments.Add("user_agent", AnalyticsTranslator.instance.GetUserAgent());
            new FeedbackPopupAnalytics().SendFeedbackPopupCustomEvent(FeedbackPopupAnalytics.FeedbackCustomEvent.FEEDBACK_INPUT_LOAD, null);
            // Each lookup throws if the path is missing, since GetComponent is then called on
            // null.
            Transform transform = base.transform.Find("Content/UIPanel/Header");
            this.m_ComponentsContainer = transform.GetComponent<RectTransform>();
            transform = base.transform.Find("Content/UIPanel/bg");
            this.m_Background = transform.GetComponent<RectTransform>();
            transform = base.transform.Find("Content/UIPanel/Header/PasswordInput");
            this.m_MessageField = transform.GetComponent<TMP_InputField>();
        }

        private void TrackSendButton()
        {
            FeedbackPopupAnalytics analytics = new FeedbackPopupAnalytics();
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            // Any value other than 1 is reported as "no", for both flags.
            if (this.m_requestedReply == 1)
            {
                parameters.Add(analytics.RESPONSE_REQUESTED_KVP_KEY, "yes");
            }
            else
            {
                parameters.Add(analytics.RESPONSE_REQUESTED_KVP_KEY, "no");
            }
            if (this.m_noshow == 1)
            {
                parameters.Add(analytics.DONT_SHOW_AGAIN_KEY, "yes");
            }
            else
            {
                parameters.Add(analytics.DONT_SHOW_AGAIN_KEY, "no");
            }
            analytics.SendFeedbackPopupCustomEvent(FeedbackPopupAnalytics.FeedbackCustomEvent.FEEDBACK_INPUT_SEND, parameters);
        }

        private void Update()
        {
            if (this.m_ComponentsContainer != null)
            {
                if (this.m_MessageField != null)
                {
                    // Acts only when focus changes, so positions are set once per focus gain or
                    // loss.
                    if (this.m_MessageField.isFocused != this.m_KeyboardFlag)
                    {
                        this.m_KeyboardFlag = this.m_MessageField.isFocused;
                        if (this.m_KeyboardFlag)
                        {
                            // Float division; on a 1920-pixel-high screen the parts move up by
                            // 384.
                            float y = Screen.height / 5f;
                            this.m_ComponentsContainer.localPosition = new Vector3(0f, y, 0f);
                            this.m_Background.localPosition = new Vector3(0f, y, 0f);
                        }
                        else
                        {
                            this.m_ComponentsContainer.localPosition = new Vector3(0f, 0f, 0f);
                            this.m_Background.localPosition = new Vector3(0f, 0f, 0f);
                        }
                    }
                }
            }
        }
    }
}
