/*
 * Shows the confirmation popup after a password-reset email has been requested. The Unity path
 * uses a prefab chosen per device type, and the webview path uses a generic one-button prefab.
 * InitWindow ignores the title and message it is passed. It fills child text objects whose names
 * match fixed keys, then wires every child button to OnClick with that button's name. Any button
 * press closes the window. When the view starts, it is reported, and the email-sent custom event
 * is passed on only when there is no session token.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CYDAVIK.DalneTia.Popups;

namespace CYDAVIK.DalneTia.Popups
{
    public class ForgotPasswordConfirmationPopup : BaseForgotPasswordPopup
    {
        #region Private memeber variables
        private const string ADDITIONAL_CONTENT_NAME = "Popups/ForgotPasswordConfirmationPopUpAdditionalContent";
        private const string EMAIL_SENT_EVENT = "@login:forgotPassword:emailSent";

        private readonly string m_prefabPathUnity = "!PrefabsForBuildOnly/Login/LoginPopup_Confirmation_{0}";
        private readonly string m_prefabPathWebview = "!PrefabsForBuildOnly/Popups/Popup_Generic1button";

        protected override string PrefabPathUnity
        {
            get
            {
                // The {0} slot takes QualityManager.DeviceTypeString, so each device type loads
                // its own confirmation prefab.
                return string.Format(m_prefabPathUnity, CYDAVIK.Core.V1.Settings.QualityManager.DeviceTypeString);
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


        #region Public methods
        public override string ChangeMessage(string p_label)
        {
            return "An email has been sent to your inbox with a link that will allow you to reset your password.";
        }
        #endregion


        #region Protected methods
        protected override void InitComponents()
        {
            // Only the additional content path is set here; the texts and buttons are filled later
            // in InitWindow.
            m_additionalContentJson = ADDITIONAL_CONTENT_NAME;
        }

        protected override void InitWindow(string title, string message, string windowsStyle, Action<string> externalCallBack, List<string> lables, List<Texture2D> images, bool blockClose = false)
        {
            this.externalCallBack = externalCallBack;

            //set dynamic content
            Dictionary<string, string> m_dynamicContent = new Dictionary<string, string>()
            {
                { "title", "Forgot Password" },
                { "message", "An email has been sent to your inbox with a link that will allow you to reset your password." },
                { "label_0", "OK"}
            };

            //populate content with strings and resize
            TMPro.TextMeshProUGUI[] m_contentClone = GetComponentsInChildren<TMPro.TextMeshProUGUI>();
            // Only text objects named exactly "title", "message" or "label_0" receive text; every
            // other child text is left unchanged.
            foreach (TMPro.TextMeshProUGUI m_child in m_contentClone)
            {
                if (m_dynamicContent.ContainsKey(m_child.name))
                {
                    m_child.text = m_dynamicContent[m_child.name];
                    // Translation is refreshed after the new text is assigned, so the localized
                    // form replaces the English string just set.
                    if (m_child.GetComponent<CYDAVIK.Core.V1.Localization.TextToTranslate_Popups>() != null)
                        m_child.GetComponent<CYDAVIK.Core.V1.Localization.TextToTranslate_Popups>().RefreshDumpKeyAndTranslate();
                }
            }

            UnityEngine.UI.Button[] m_buttonList = GetComponentsInChildren<UnityEngine.UI.Button>();
            foreach (UnityEngine.UI.Button m_button in m_buttonList)
            {
                // The lambda captures the loop variable, which is scoped to each iteration in C# 5
                // and later, so every listener reports its own button's name.
                m_button.onClick.AddListener(() => OnClick(m_button.name));
            }
        }

        public override void OnWindowButtonPressed(string buttonName)
        {
            // Every button, including OK, simply closes the popup.
            CloseWindow();
        }

        public override void StartAnalyticsView()
        {
            AnalyticsReportView();
            SelectCustomEvent(EMAIL_SENT_EVENT);
        }

        public override void SelectCustomEvent(string p_custom)
        {
            string custom = string.Empty;
            // A logged-in user has a token, so an empty string goes to the base method instead of
            // the email-sent event.
            if (string.IsNullOrEmpty(CYDAVIK.AppSession.V1.AppSessionManager.instance.GetToken()))
                custom = p_custom;
            base.SelectCustomEvent(custom);
        }
        #endregion
    }
}
