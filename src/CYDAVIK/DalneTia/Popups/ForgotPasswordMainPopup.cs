/*
 * Collects an email address and sends a password-reset request through WebServicesWrapper. On a
 * successful boolean response it opens the confirmation popup and closes itself; otherwise it
 * shows an inline error. InitComponents must run before any input, because it finds the error
 * container, the email text and the input field. The input listener then clears the error state on
 * every edit. The support section holds a TextMeshPro link: a click is hit-tested against the
 * pointer to find "support_button". That link routes by login state and platform to a support
 * scene or a web page, behind an age gate on Android.
 */
using CYDAVIK.Analytics.V1;
using CYDAVIK.AppSession.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace CYDAVIK.DalneTia.Popups
{
    public class ForgotPasswordMainPopup : BaseForgotPasswordPopup 
    {
        #region Private memeber variables
        private const string ADDITIONAL_CONTENT_NAME = "Popups/ForgotPasswordPopUpAdditionalContent";
        private const string CUSTOMER_SUPPORT_URL = "/html5/customer-support";
        private const string EMAIL_INPUT_ERROR_BLANK = "Please enter an email address";
        /// <summary>
        /// Shown for any failed or non-boolean response, not only for an address that is unknown.
        /// </summary>
        private const string EMAIL_INPUT_ERROR_INCORRECT = "This email address is not associated with an DalneTia.com member";

        private readonly string m_prefabPathUnity = "!PrefabsForBuildOnly/Login/Popup_ForgotPassword";
        /// <summary>
        /// Used only outside the paywall, with {0} filled by the device type string; inside the
        /// paywall the shared m_prefabPathUnity prefab is used.
        /// </summary>
        private readonly string m_prefabPathUnityOutsidePaywall = "!PrefabsForBuildOnly/Login/LoginPopup_ForgotPassword_{0}";
        private readonly string m_prefabPathWebview = "!PrefabsForBuildOnly/Login/Popup_ForgotPassword";
        private readonly string m_sendButtonName = "SendButton";
        private readonly string m_supportButtonName = "SupportButton";
        private readonly string m_SupportSection = "SupportSection";

        /// <summary>
        /// Applied to the email text while an error is shown; m_emailDefaultColor restores it.
        /// </summary>
        private readonly Color m_errorColor = Color.red;

        /// <summary>
        /// Either the error text object itself or its parent; this is what gets shown and hidden.
        /// </summary>
        private GameObject m_errorContainer;
        /// <summary>
        /// Captured once in InitComponents and restored on every edit and on success.
        /// </summary>
        private Color m_emailDefaultColor;
        /// <summary>
        /// The Text whose content OnSendButton reads as the email address.
        /// </summary>
        private Text m_emailText;
        private InputField m_emailInput;
        #endregion


        #region Public methods
        protected override string PrefabPathUnity
        {
            get
            {
                if (!IsInsidePayWall())
                    return string.Format(m_prefabPathUnityOutsidePaywall, CYDAVIK.Core.V1.Settings.QualityManager.DeviceTypeString);
                else
                    return m_prefabPathUnity;
            }
        }

        protected override string PrefabPathWebView
        {
            get
            {
                return m_prefabPathWebview;
            }
        }
        #endregion


        #region Protected methods
        protected override void InitComponents()
        {
            string m_emailTextName = "EmailText";
            string m_errorName = "ErrorText";

            // The true argument includes inactive children, so the error text is found even if it
            // starts hidden.
            TextMeshProUGUI[] m_textArray = GetComponentsInChildren<TextMeshProUGUI>(true);
            foreach(TextMeshProUGUI m_text in m_textArray)
            {
                if (m_text.name == m_errorName)
                {
                    // If the error text has its own LayoutElement, that object is toggled;
                    // otherwise its parent is toggled instead.
                    if (m_text.GetComponent<LayoutElement>())
                        m_errorContainer = m_text.gameObject;
                    else
                        m_errorContainer = m_text.transform.parent.gameObject;
                    // The error starts hidden whatever state the prefab has.
                    m_errorContainer.SetActive(false);
                }
            }

            Text[] m_simpleTextArray = GetComponentsInChildren<Text>(true);
            foreach (Text m_text in m_simpleTextArray)
            {
                if (m_text.name == m_emailTextName)
                {
                    m_emailText = m_text;
                    m_emailDefaultColor = m_emailText.color;
                    // Only the first Text named "EmailText" is used.
                    break;
                }
            }

            // The prefab must contain an InputField, because the listener is attached without a
            // null check.
            m_emailInput = GetComponentInChildren<InputField>();
            m_emailInput.onValueChanged.AddListener(InputValueChanged);

            m_additionalContentJson = ADDITIONAL_CONTENT_NAME;
        }

        public override void StartAnalyticsView()
        {
            AnalyticsReportView();
            AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("login:forgotPasswordPop"));
            SelectCustomEvent(string.Empty);
        }

        public override void OnWindowButtonPressed(string buttonName)
        {
            if (buttonName == m_sendButtonName)
            {
                // The request is sent before the click is reported; the request's result arrives
                // later in OnSendButtonComplete.
                OnSendButton();
                AnalyticsReportClick(buttonName);
            }
            else if(buttonName == m_SupportSection)
            {
                OnSupportSectionClicked();
            }
            else // close button 
            {
                // Any name other than the send button or the support section falls through to the
                // base handler.
                base.OnWindowButtonPressed(buttonName);
            }
        }

        private void OnSupportSectionClicked()
        {
            Camera contentCamera = null;
            // Takes the first child named "ContentCamera" that actually has a Camera.
            foreach (Transform m_object in Extensions.FindChildrenWithName(transform, "ContentCamera", true))
            {
                if (m_object.GetComponent<Camera>() != null)
                {
                    contentCamera = m_object.GetComponent<Camera>();
                    break;
                }
            }

            Button supportSectionButton = null;
            foreach (Transform m_object in Extensions.FindChildrenWithName(transform, m_SupportSection, true))
            {
                if (m_object.GetComponent<Button>() != null)
                {
                    supportSectionButton = m_object.GetComponent<Button>();
                    break;
                }
            }

            // If either the camera or the support button is missing, the click does nothing.
            if(contentCamera != null && supportSectionButton != null)
            {
                TextMeshProUGUI supportSectionButtonText = supportSectionButton.GetComponentInChildren<TextMeshProUGUI>();

                if (supportSectionButtonText != null)
                {
                    // Hit-tests the pointer against the text's links through the content camera
                    // and returns the link index, or -1 when the pointer is over no link.
                    int _inter = TMP_TextUtilities.FindIntersectingLink(supportSectionButtonText, UnityEngine.Input.mousePosition, contentCamera);
                    if (_inter != -1)
                    {
                        TMP_LinkInfo _linkInfo = supportSectionButtonText.textInfo.linkInfo[_inter];
                        string _id = _linkInfo.GetLinkID();
                        if (_id != null)
                        {
                            switch (_id)
                            {
                                // Only the "support_button" link id is handled; clicks on any
                                // other link are ignored.
                                case "support_button":
                                    OnSupportButton();
                                    AnalyticsReportClick(m_supportButtonName);
                                    break;
                            }
                        }
                    }
                }
            }
        }

        private void OnSendButton()
        {
            // Trimming means whitespace-only input counts as blank.
            string m_email = m_emailText.text.Trim();

            if(string.IsNullOrEmpty(m_email))
            {
                // A blank entry shows the blank-address message in red and sends no request.
                SetErrorComponents(m_errorColor, true, true);
                return;
            }

            string m_functionId = "user_reset_account_password";
            Dictionary<string, string> m_parameters = new Dictionary<string, string>()
            {
                { "arguments", JsonConvert.SerializeObject(new string[] { m_email }) }
            };

            // The call returns at once; the outcome is handled in OnSendButtonComplete.
            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<object>>(m_functionId, m_parameters, OnSendButtonComplete);
        }

        private void InputValueChanged(string p_value)
        {
            m_emailText.color = m_emailDefaultColor;
            m_errorContainer.SetActive(false);
        }


        private void OnSendButtonComplete(CYDAVIKWebServicesResponse<object> response)
        {
            // Success needs both the success flag and a payload whose runtime type is bool.
            if (response.m_success && response.m_payload.GetType() == typeof(bool))
            {
                SetErrorComponents(m_emailDefaultColor, false, false);
                // The confirmation popup is opened before this one closes.
                WindowsManager.instance.OpenForgotPasswordConfirmation();
                CloseWindow();
            }
            else
            {
                SetErrorComponents(m_errorColor, true, false);
            }
        }

        private void OnSupportButton()
        {
            // Logged in means the session token is non-empty.
            bool m_isLoggedIn = !string.IsNullOrEmpty(AppSessionManager.instance.GetToken());

            if(m_isLoggedIn)
            {
                // Logged-in users go to the CustomerSupport scene with AUTH_PASSWORD_MODAL set to
                // "true".
                Dictionary<string, string> parameters = new Dictionary<string, string>() { { "AUTH_PASSWORD_MODAL", "true" } };
                // Only WebGL and Android are handled; on any other platform the support link does
                // nothing.
                if (Application.platform == RuntimePlatform.WebGLPlayer)
                {
                    Transmitter.instance.Send(new LoadSceneSC("CustomerSupport", parameters));
                }
                else if (Application.platform == RuntimePlatform.Android)
                {
                    // On Android, the scene load runs only from the age gate's callback.
                    WindowsManager.instance.OpenAgeGate(() =>
                    {
                        Transmitter.instance.Send(new LoadSceneSC("CustomerSupport", parameters));
                    });
                }
            }
            else
            {
                if (Application.platform == RuntimePlatform.WebGLPlayer)
                {
                    LoadCustomerSupportPage();
                }
                else if (Application.platform == RuntimePlatform.Android)
                {
                    WindowsManager.instance.OpenAgeGate(() =>
                    {
                        LoadCustomerSupportPage();
                    });
                }
            }
        }

        private void LoadCustomerSupportPage()
        {
            string m_customerSupportUrl = CYDAVIK.Core.V1.AppData.AppData.ServerURI + CUSTOMER_SUPPORT_URL;
            Debug.LogFormat("CustomerSupportUrl: {0}", m_customerSupportUrl);
            Application.OpenURL(m_customerSupportUrl);
        } 

        /// <summary>
        /// color tints the email text, value shows or hides the error, and blank picks between the
        /// two messages.
        /// </summary>
        private void SetErrorComponents(Color color, bool value, bool blank)
        {
            m_emailText.color = color;
            m_errorContainer.SetActive(value);

            // When hiding, the message text is left as it was.
            if (value == false)
                return;

            string m_errorText;
            if (blank)
                m_errorText = EMAIL_INPUT_ERROR_BLANK;
            else
                m_errorText = EMAIL_INPUT_ERROR_INCORRECT;
            m_errorContainer.GetComponentInChildren<TextMeshProUGUI>().text = m_errorText;

            // Translation is refreshed after the message text is assigned.
            if (m_errorContainer.GetComponentInChildren<CYDAVIK.Core.V1.Localization.TextToTranslate_Popups>() != null)
                m_errorContainer.GetComponentInChildren<CYDAVIK.Core.V1.Localization.TextToTranslate_Popups>().RefreshDumpKeyAndTranslate();
        }
        #endregion
    }
}
