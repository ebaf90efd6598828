/*
 * Lets a library patron log in with email and password, open the forgot-password popup, or open
 * the patron welcome page. Every window button is reported to analytics and then dispatched by
 * name, and any unrecognized button closes the window. A login is broadcast as CallLoginSC only
 * when both fields are filled and no earlier request is pending. The pending flag is cleared only
 * by a login-failure message. A validated session or a login success closes the window and loads
 * the page named in the reply.
 */
using System;
using System.Collections.Generic;

using CYDAVIK.UI.V1;
using CYDAVIK.AppSession.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Analytics.V1;

using TMPro;
using UnityEngine;

namespace CYDAVIK.DalneTia.Popups
{
    public class LibraryLoginPopup : ELAWindow, ISynapseListener<ValidatedSessionSC>, ISynapseListener<CallLoginFailedSC>
    {
        /// <summary>
        /// These names must match the window's child objects, since button callbacks and input
        /// lookups compare against them.
        /// </summary>
        public const string FORGOT_PASSWORD_BUTTON_NAME = "ForgotPasswordButton";
        public const string LOGIN_BUTTON_NAME = "LoginButton";
        public const string EMAIL_INPUT_NAME = "EmailInputField";
        public const string PASSWORD_INPUT_NAME = "PasswordInputField";
        public const string CLICK_HERE_NAME = "ClickHereButton";
        public const string ADDITIONAL_CONTENT_NAME = "Popups/LibraryLoginPopupAdditionalContent";
        public const string FORM_ADD_TAG = "FormInteraction";

        /// <summary>
        /// Set when a login is sent and cleared only by CallLoginFailedSC, so repeated presses do
        /// not send duplicate requests.
        /// </summary>
        private bool m_requestInProgress;
        private TMP_InputField m_passwordInput;
        private TMP_InputField m_emailInput;
        /// <summary>
        /// Ensures the form-interaction analytics click fires at most once per popup instance.
        /// </summary>
        private bool m_notifiedFormInput;

        public void Start()
        {
            this.m_passwordInput = WindowsUtils.FindELAChild<TMP_InputField>(this.gameObject, PASSWORD_INPUT_NAME);
            this.m_emailInput = WindowsUtils.FindELAChild<TMP_InputField>(this.gameObject, EMAIL_INPUT_NAME);
            // Only the email field is watched, so typing a password alone does not count as form
            // interaction.
            this.m_emailInput.onValueChanged.AddListener(this.OnFormInput);

            if(this.m_passwordInput == null || this.m_emailInput == null)
            {
                Debug.LogError("Password input object or email input object were not found as children of this game object.");
            }
        }

        public override void InitAndShowWidow(string title, string message, string windowsStyle, Action<string> externalCallBack, List<string> lables, List<Texture2D> images, bool blockClose = true)
        {
            // Set before the base call so that it is already in place when the base window
            // initializes.
            this.m_additionalContentJson = ADDITIONAL_CONTENT_NAME;
            base.InitAndShowWidow(title, message, windowsStyle, externalCallBack, lables, images, blockClose);
        }

        public override void StartAnalyticsView()
        {
            this.AnalyticsReportView();
        }

        private void OnLoginButtonPressed()
        {
            if(this.m_requestInProgress == false)
            {
                string pass = this.m_passwordInput.text;
                string email = this.m_emailInput.text;
                // If either field is empty, nothing is sent and the flag stays clear, so the user
                // can simply try again.
                if(!string.IsNullOrEmpty(pass) && !string.IsNullOrEmpty(email))
                {
                    this.m_requestInProgress = true;
                    Transmitter.instance.Send(new CallLoginSC(email, pass));
                }
            }
        }

        private void OnFormInput(string stringValue)
        {
            if(this.m_notifiedFormInput == false)
            {
                this.AnalyticsReportClick(FORM_ADD_TAG);
                this.m_notifiedFormInput = true;
            }
        }

        private void OnForgotPasswordButtonPressed()
        {
            Transmitter.instance.Send(new ShowMessageSC("LoginPopup_ForgotPassword", typeof(ForgotPasswordMainPopup), null));
            // The forgot-password popup is requested first, then this window closes.
            this.CloseWindow();
        }

        private void OnClickHereButtonWasPressed()
        {
            // Opens the patron welcome page with its query string as given, then closes this
            // window.
            Transmitter.instance.Send(new LoadSceneSC("/html5/librarian/patron_welcome?pop=0", null, false));
            this.CloseWindow();
        }

        public override void OnWindowButtonPressed(string buttonName)
        {
            //Send Analytics event
            this.AnalyticsReportClick(buttonName);
            // Login keeps the window open while the request is pending; the other two named
            // buttons and any unknown name close it.
            switch(buttonName)
            {
                 case LOGIN_BUTTON_NAME:
                    OnLoginButtonPressed(); 
                    break;
                case FORGOT_PASSWORD_BUTTON_NAME:
                    OnForgotPasswordButtonPressed();
                    break;
                case CLICK_HERE_NAME:
                    OnClickHereButtonWasPressed();
                    break;
                default:
                    this.CloseWindow();
                    break;
            }
        }

        /// <summary>
        /// Closes first, then loads the go-to page from the session payload. A null command or
        /// payload only closes the window.
        /// </summary>
        public void HandleSC(ValidatedSessionSC command)
        {
            this.CloseWindow();

            if(command != null && command.userDataPayload != null)
            {
                Transmitter.instance.Send(new LoadSceneSC(command.userDataPayload.GetGoTo(), null, false));
            }
        }

        /// <summary>
        /// Works like the validated-session handler, but takes the go-to page from the login
        /// response.
        /// </summary>
        public void HandleSC(LoginSuccessSC command)
        {
            this.CloseWindow();
            if(command != null && command.LoginResponse != null)
            {
                Transmitter.instance.Send(new LoadSceneSC(command.LoginResponse.GetGoTo(), null, false));
            }
        }

        /// <summary>
        /// Allows another login attempt; the fields keep what was typed.
        /// </summary>
        public void HandleSC(CallLoginFailedSC command)
        {
            this.m_requestInProgress = false;
        }
    }
}
