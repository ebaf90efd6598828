using System;
using System.Collections.Generic;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.Models.Parent;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.WebServices.V1;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.DalneTia.Popups
{
    /// <summary>
    /// Asks for a password before a protected action. Arguments: the command to send once the
    /// password is accepted, and the RequiredPasswordType.
    /// Parent, teacher and logout passwords are checked with the server (the master account's password);
    /// a change-user password is handed on inside the GetPasswordSC, and the user change checks it.
    /// </summary>
    public class PasswordPopUpWindow : ELAWindow, ISynapseListener<LoadSceneSC>
    {
        public const string AUTH_PASSWORD_MODAL = "AUTH_PASSWORD_MODAL";

        private const string PASSWORD_INPUT_OBJECT_NAME = "PasswordInputField";
        private const string ERROR_TEXT_OBJECT_NAME = "ErrorText";
        private const string CONFIRM_BUTTON_NAME = "ConfirmButton";
        private const string SUBMIT_BUTTON_NAME = "SubmitButton";
        private const string FORGOT_PASSWORD_BUTTON_NAME = "ForgotPasswordButton";

        private SynapseCommand m_commandAfterPassword;
        private RequiredPasswordType m_passwordType = RequiredPasswordType.PARENTS;
        private bool m_requestInProgress;

        public override void HandleArguments(List<object> arguments)
        {
            if (arguments == null)
            {
                return;
            }

            if (arguments.Count > 0)
            {
                m_commandAfterPassword = arguments[0] as SynapseCommand;
            }

            if (arguments.Count > 1 && arguments[1] is RequiredPasswordType)
            {
                m_passwordType = (RequiredPasswordType)arguments[1];
            }
        }

        public override void InitAndShowWidow(string title, string message, string windowsStyle, Action<string> externalCallBack, List<string> lables, List<Texture2D> images, bool blockClose = false)
        {
            ShowError(false);
            base.InitAndShowWidow(title, message, windowsStyle, externalCallBack, lables, images, blockClose);
        }

        public override void OnWindowButtonPressed(string buttonName)
        {
            switch (buttonName)
            {
                case CONFIRM_BUTTON_NAME:
                case SUBMIT_BUTTON_NAME:
                    AnalyticsReportClick(buttonName);
                    SubmitPassword();
                    return;

                case FORGOT_PASSWORD_BUTTON_NAME:
                    WindowsManager.instance.OpenForgotPassword();
                    break;
            }

            base.OnWindowButtonPressed(buttonName);
        }

        public void HandleSC(LoadSceneSC command)
        {
            CloseWindowImediately();
        }

        private string GetTypedPassword()
        {
            TMP_InputField passwordInputTMP = WindowsUtils.FindELAChild<TMP_InputField>(gameObject, PASSWORD_INPUT_OBJECT_NAME);
            if (passwordInputTMP != null)
            {
                return passwordInputTMP.text;
            }

            InputField passwordInput = WindowsUtils.FindELAChild<InputField>(gameObject, PASSWORD_INPUT_OBJECT_NAME);
            if (passwordInput != null)
            {
                return passwordInput.text;
            }

            return string.Empty;
        }

        private void SubmitPassword()
        {
            if (m_requestInProgress)
            {
                return;
            }

            string password = GetTypedPassword();

            if (string.IsNullOrEmpty(password))
            {
                ShowError(true);
                return;
            }

            ShowError(false);

            if (m_passwordType == RequiredPasswordType.CHANGE_USER)
            {
                GetPasswordSC passwordCommand = m_commandAfterPassword as GetPasswordSC;
                if (passwordCommand != null)
                {
                    passwordCommand.m_password = password;
                }
                SendCommandAndClose();
                return;
            }

            m_requestInProgress = true;
            UserDataManager.instance.MasterUserData.ValidatePassword(password, OnPasswordValidated, OnPasswordValidationError);
        }

        private void OnPasswordValidated(ValidatePassword payload)
        {
            if (this == null)
            {
                return;
            }

            m_requestInProgress = false;

            if (payload != null && payload.valid)
            {
                SendCommandAndClose();
            }
            else
            {
                ShowError(true);
            }
        }

        private void OnPasswordValidationError(IEndpointError error)
        {
            if (this == null)
            {
                return;
            }

            Debug.LogError("PasswordPopUpWindow: password validation failed: " + error);
            m_requestInProgress = false;
            ShowError(true);
        }

        private void SendCommandAndClose()
        {
            SynapseCommand command = m_commandAfterPassword;
            m_commandAfterPassword = null;

            CloseWindowImediately();

            if (command == null)
            {
                return;
            }

            LoadSceneSC loadSceneCommand = command as LoadSceneSC;
            if (loadSceneCommand != null)
            {
                if (loadSceneCommand.m_parameters == null)
                {
                    loadSceneCommand.m_parameters = new Dictionary<string, string>();
                }
                loadSceneCommand.m_parameters[AUTH_PASSWORD_MODAL] = true.ToString();
            }

            Transmitter.instance.Send(command);
        }

        private void ShowError(bool show)
        {
            foreach (Transform child in GetComponentsInChildren<Transform>(true))
            {
                if (child.name == ERROR_TEXT_OBJECT_NAME)
                {
                    child.gameObject.SetActive(show);
                    return;
                }
            }
        }
    }
}
