/*
 * Shows the parent how much play time is left and asks for the parent password before the limit
 * can be adjusted or turned off. InitAndShowWidow finds the child components by name, hooks
 * translation and input events, clears the password field and sends RequestUserTimeLeftSC. The
 * count then arrives through HandleSC and is redrawn again whenever localization refreshes the
 * panel. The adjust and disable buttons go through ValidatePassword, which checks the password
 * through Parent.ValidatePassword and opens the next popup only on a valid answer. The popup
 * closes itself once a follow-up time-limit popup registers as open, and Update recolors the input
 * outline each frame from the error and focus state.
 */
using CYDAVIK.DalneTia.Models.Parent;
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.Core.Utils.V2;
using System.Collections.Generic;
using CYDAVIK.DalneTia.Client.Endpoints;
using CYDAVIK.WebServices.V1;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Text;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Localization;

namespace CYDAVIK.DalneTia.Popups
{
    public class UserTimeLimitTimeLeftPopup : ELAWindow, ISynapseListener<WindowRegisteredOpenSC>,
        ISynapseListener<UserTimeLimitTimeLeftSC>, ISynapseListener<ResponseUserTimeLeftSC>
    {
        private const string ERROR_TEXT_OBJECT_NAME                             = "ErrorText";
        private const string PASSWORD_INPUT_OBJECT_NAME                         = "PasswordInputField";
        /// <summary>
        /// Unlike the other names, this is a path from the popup root, because it is looked up with
        /// transform.Find rather than WindowsUtils.FindELAChild.
        /// </summary>
        private const string BLOCKER_OBJECT_NAME                                = "Content/UIPanel/Footer/Blocker";
        private const string TIME_LEFT_TEXT_OBJECT_NAME                         = "SectionText";
        private const string INPUTFIELD_OUTLINE_OBJECT_NAME                     = "Outline";
        private const string ADDITIONAL_CONTENT_NAME                            = "Popups/UserTimeLimitTimeLeftPopupAdditionalContent";
        private const string LF_HANDLER_OBJECT_NAME                             = "UIPanel";

        /// <summary>
        /// Last count received from either time-left message, split by 60 in FormatTimeLeft; it
        /// stays 0 until the first message arrives.
        /// </summary>
        private int userTimeLeft;
        private TextMeshProUGUI timeLeftText;
        private global::Core.Localization.LinguaFranca.Runtime.LFHandlerComponent lFHandler;
        /// <summary>
        /// Set when a password check is sent and cleared by its callback; while set, further button
        /// presses are ignored rather than queued.
        /// </summary>
        private bool requestInProgress = false;
        /// <summary>
        /// Outline colors for the error, focused and idle states, given as hex strings to FromHex
        /// in Update.
        /// </summary>
        private string inputFieldOutlineErrorColor = "F84900FF";
        private string inputFieldOutlineActiveColor = "1F9DE9FF";
        private string inputFieldOutlineInactiveColor = "AEAEAEFF";
        /// <summary>
        /// The first format takes two arguments and the second takes one, so a translated version
        /// must keep the same placeholders or AppendFormat throws a FormatException.
        /// </summary>
        private string timeLeftStringFormatWithHours = "{0} hr {1} min";
        private string timeLeftStringFormatWithoutHours = "{0} min";
        private TextMeshProUGUI errorText;
        private InputField userInputField;
        private GameObject buttonsBlocker;
        private TextToTranslate_Popups timeLeftTextTranslation;
        private Image inputFieldOutline;

        public override void InitAndShowWidow(string title,
            string message,
            string windowsStyle,
            Action<string> externalCallBack,
            List<string> lables,
            List<Texture2D> images,
            bool blockCollect = true)
        {
            inputFieldOutline = WindowsUtils.FindELAChild<Image>(gameObject, INPUTFIELD_OUTLINE_OBJECT_NAME);
            if (inputFieldOutline == null)
            {
                Debug.LogError("inputFieldOutline is null on Popup_UserTimeLimit_TimeOut prefab. Check that the gameobject named Outline exists and that it has an Image component on it.");
            }
            inputFieldOutline.color = inputFieldOutline.color.FromHex(inputFieldOutlineInactiveColor);
            

            lFHandler = WindowsUtils.FindELAChild<global::Core.Localization.LinguaFranca.Runtime.LFHandlerComponent>(gameObject, LF_HANDLER_OBJECT_NAME);
            if (lFHandler == null)
            {
                Debug.LogError("LF_HANDLER_OBJECT_NAME is null on Popup_UserTimeLimit_TimeLeft prefab. Check that the gameobject named UIPanel exists and that it has a LFHandlerComponent component on it.");
            }
            // Unsubscribed again in OnDestroy.
            lFHandler.TextTranslated += OnTextTranslated;

            timeLeftText = WindowsUtils.FindELAChild<TextMeshProUGUI>(gameObject, TIME_LEFT_TEXT_OBJECT_NAME);
            if (timeLeftText == null)
            {
                Debug.LogError("timeLeftText is null on Popup_UserTimeLimit_TimeLeft prefab. Check that the gameobject named SectionText exists and that it has a TextMeshProUGUI component on it.");
            }
            else
            {
                // Optional: when it is absent, FormatTimeLeft skips the translation refresh and
                // fills the untranslated format.
                timeLeftTextTranslation = timeLeftText.gameObject.GetComponent<TextToTranslate_Popups>();
                if (timeLeftTextTranslation == null)
                {
                    Debug.LogError("timeLeftTextTranslation is null on gameobject: " + TIME_LEFT_TEXT_OBJECT_NAME + ". Check that the gameobject named " + TIME_LEFT_TEXT_OBJECT_NAME + " exists and that it has a TextToTranslate_Popups component on it.");
                }

            }

            errorText = WindowsUtils.FindELAChild<TextMeshProUGUI>(gameObject, ERROR_TEXT_OBJECT_NAME);
            if (errorText == null)
            {
                Debug.LogError("errorText is null on Popup_UserTimeLimit_TimeLeft prefab. Check that the gameobject named ErrorText exists and that it has a TextMeshProUGUI component on it.");
            }
            // Starts hidden; ValidatePassword shows it after a wrong password or a failed request,
            // and Update reads it to choose the outline color.
            errorText.gameObject.SetActive(false);

            var blockerParent = gameObject.transform.Find(BLOCKER_OBJECT_NAME);
            if (blockerParent != null)
            {
                buttonsBlocker = blockerParent.gameObject;
                if (buttonsBlocker == null)
                {
                    Debug.LogError("buttonsBlocker is null on Popup_UserTimeLimit_TimeLeft prefab. Check that the gameobject named " + BLOCKER_OBJECT_NAME + " exists.");
                }
            }

            userInputField = WindowsUtils.FindELAChild<InputField>(gameObject, PASSWORD_INPUT_OBJECT_NAME);
            if (userInputField == null)
            {
                Debug.LogError("userInputField is null on Popup_UserTimeLimit_TimeLeft prefab. Check that the gameobject named " + PASSWORD_INPUT_OBJECT_NAME + " exists and that it has a InputField component on it.");
            }
            // The listener is attached before the field is cleared, so a clear that changes the
            // text also resets the blocker through OnInputFieldValueChanged.
            userInputField.onValueChanged.AddListener(OnInputFieldValueChanged);
            userInputField.text = string.Empty;
           
            // The answer comes back as ResponseUserTimeLeftSC, so the time-left text is not filled
            // during initialization itself.
            Transmitter.instance.Send(new RequestUserTimeLeftSC());

            m_additionalContentJson = ADDITIONAL_CONTENT_NAME;
            base.InitAndShowWidow(title, message, windowsStyle, externalCallBack, lables, images, blockCollect);
        }

        /// <summary>
        /// A visible error wins over focus, and focus wins over idle. The error text stays visible
        /// until the next check starts, so the outline stays in the error color even while the
        /// field is focused.
        /// </summary>
        private void Update()
        {
            if (errorText.gameObject.activeSelf)
            {
                inputFieldOutline.color = inputFieldOutline.color.FromHex(inputFieldOutlineErrorColor);
            }
            else if (userInputField.isFocused)
            {
                inputFieldOutline.color = inputFieldOutline.color.FromHex(inputFieldOutlineActiveColor);
            }
            else
            {
                inputFieldOutline.color = inputFieldOutline.color.FromHex(inputFieldOutlineInactiveColor);
            }
        }

        public void HandleSC(ResponseUserTimeLeftSC command)
        {
            userTimeLeft = command.userTimeLimitTimeLeft;
            UpdateTimeLeftText();
        }

        private void OnTextTranslated(object sender, EventArgs e)
        {
            UpdateTimeLeftText();
        }

        /// <summary>
        /// The only caller of FormatTimeLeft, which reads timeLeftText without a null check of its
        /// own.
        /// </summary>
        private void UpdateTimeLeftText()
        {
            if (timeLeftText != null)
            {
                timeLeftText.text = FormatTimeLeft(userTimeLeft);
            }
            else
            {
                Debug.LogError("timeLeftText is null on UserTimeLimitTimeLeftPopup prefab. Check that the gameobject named TimeLeftText exists and that it has a TextMeshProUGUI component on it.");
            }
        }

        /// <summary>
        /// Splits the count into a quotient and a remainder of 60 and picks the format by whether
        /// the quotient is non-zero. Example: 125 gives minutesLeft 2 and secondsLeft 5, which fill
        /// both placeholders. 45 gives 0 and 45, and only 45 fills the one-placeholder format.
        /// </summary>
        private string FormatTimeLeft(int timeLeft)
        {
            StringBuilder fullTime = new StringBuilder();

            int minutesLeft = timeLeft / 60;
            int secondsLeft = timeLeft - minutesLeft * 60;

            if (minutesLeft > 0)
            {
                // The chosen format is written into the component first so that the translation
                // refresh acts on it. The format is then read back from timeLeftText.text, so
                // whatever the refresh leaves there is what gets filled.
                timeLeftText.text = timeLeftStringFormatWithHours;
            }
            else
            {
                timeLeftText.text = timeLeftStringFormatWithoutHours;
            }
            if (timeLeftTextTranslation != null)
            {
                timeLeftTextTranslation.RefreshDumpKeyAndTranslate();
            }

            if (minutesLeft > 0)
            {
                fullTime.AppendFormat(timeLeftText.text, minutesLeft, secondsLeft);
            }
            else
            {
                fullTime.AppendFormat(timeLeftText.text, secondsLeft);
            }

            return fullTime.ToString();
        }

        /// <summary>
        /// Handled the same way as the reply message, for the other message that carries
        /// userTimeLimitTimeLeft.
        /// </summary>
        public void HandleSC(UserTimeLimitTimeLeftSC command)
        {
            userTimeLeft = command.userTimeLimitTimeLeft;
            UpdateTimeLeftText();
        }

        /// <summary>
        /// Closes when the expired, extend-time or disable-confirmation popup registers as open.
        /// </summary>
        public void HandleSC(WindowRegisteredOpenSC command)
        {
            System.Type windowType = command.window.GetType();
            if (windowType == typeof(UserTimeLimitExpiredPopup) || windowType == typeof(UserTimeLimitExtendTimePopup) || windowType == typeof(UserTimeLimitDisableTimeLimitConfirmationPopup))
            {
                CloseWindow();
            }
        }

        /// <summary>
        /// One character is enough to hide the footer blocker; only the length matters, not the
        /// content.
        /// </summary>
        private void OnInputFieldValueChanged(string value)
        {
            if (userInputField.text.Length >= 1)
            {
                SetBlockerState(false);
            }

            else
            {
                SetBlockerState(true);
            }
        }

        private void SetBlockerState(bool enabled)
        {
            buttonsBlocker.SetActive(enabled);
        }

        public override void StartAnalyticsView()
        {
            AnalyticsReportView();
        }

        /// <summary>
        /// Adjust and disable both go through ValidatePassword. Forgot password opens a web page
        /// without any check, and unknown names fall through to the base window.
        /// </summary>
        public override void OnWindowButtonPressed(string buttonName)
        {
            switch (buttonName)
            {
                case "AdjustTimeLimitButton":
                    ValidatePassword(OpenExtendTimePopup);
                    break;
                case "DisableTimeLimitButton":
                    ValidatePassword(OpenDisableTimeLimitConfirmationPopup);
                    break;
                case "ForgotPasswordButton":
                    OnForgotPasswordButtonWasClicked();
                    break;
                default:
                    base.OnWindowButtonPressed(buttonName);
                    break;
            }
        }

        private void OpenDisableTimeLimitConfirmationPopup()
        {
            WindowsManager.instance.OpenDisableTimeLimitConfirmationPopup(this.GetType());
        }

        private void OpenExtendTimePopup()
        {
            WindowsManager.instance.OpenUserTimeLimitExtendTimePopup();
        }

        private void OnForgotPasswordButtonWasClicked()
        {
            Application.OpenURL("https://www.learning-site.example/reset-password");
        }

        /// <summary>
        /// The text is captured when the button is pressed, so edits made while waiting do not
        /// change what is checked. successCallback runs only when the answer is valid.
        /// </summary>
        private void ValidatePassword(Action successCallback)
        {
            if (requestInProgress)
            {
                return;
            }

            // Hides the previous error so the outline leaves the error color while the new check
            // is pending.
            errorText.gameObject.SetActive(false);
            requestInProgress = true;

            var password = userInputField.text;

            var success = new Action<ValidatePassword>((ValidatePassword payload) => {
                // Unity's overloaded equality makes this true once the popup is destroyed, so a
                // late reply does nothing instead of touching destroyed components.
                if (this == null)
                {
                    return;
                }

                if (payload.valid)
                {
                    if (successCallback != null)
                    {
                        successCallback();
                    }
                }
                else
                {
                    errorText.gameObject.SetActive(true);
                }
                // Cleared only after successCallback has run, so a press during the opening of the
                // next popup is still ignored.
                requestInProgress = false;
            });

            // A failed request is logged and shows the same error text as a wrong password.
            var failure = new Action<IEndpointError>((error) => {
                if (this == null)
                {
                    return;
                }

                Debug.LogError("ValidatePassword had an error: " + error);
                errorText.gameObject.SetActive(true);
                requestInProgress = false;
            });

            CYDAVIK.DalneTia.Client.Endpoints.Parent.ValidatePassword(password, success, failure);
        }

        /// <summary>
        /// Detaches the handler so the LFHandlerComponent no longer calls into this destroyed
        /// popup.
        /// </summary>
        protected override void OnDestroy()
        {
            if (lFHandler != null)
            {
                lFHandler.TextTranslated -= OnTextTranslated;
            }

            base.OnDestroy();
        }
    }
}
