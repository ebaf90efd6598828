/*
 * Extension methods on WindowsManager that open popups by broadcasting a ShowMessageSC through
 * Transmitter; none of them uses the wndManager argument. Each one pairs a layout name with a
 * window type and, optionally, an argument list, callback or flag. OpenPasswordPopup can skip the
 * password popup for master accounts and forward the follow-up command directly. The
 * subscription-expired popup is assembled from literal texts with a callback that routes to the
 * account scene.
 */
namespace CYDAVIK.DalneTia.Popups
{
    using CYDAVIK.Core.Synapse.V1;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public static class WindowsManagerExtensions
    {
        public static void OpenChangeUserPopup(this WindowsManager wndManager)
        {
            // Passes null where other methods pass an argument list, so the window receives no
            // arguments.
            Transmitter.instance.Send(new ShowMessageSC("Popup_ChangeUser_Generic", typeof(ChangeUserPopup), null));
        }

        /// <summary>
        /// Builds the argument list with the follow-up command first and the password type second.
        /// PasswordPopUpWindow receives them in that order.
        /// </summary>
        public static void OpenPasswordPopup(this WindowsManager wndManager, SynapseCommand commandToSendAfterModal, RequiredPasswordType type, bool forcePasswordValidation = false)
        {
            List<object> arguments = new List<object> {
                commandToSendAfterModal,
                type
            };
            // The popup is skipped only for a master account without forced validation. With
            // forcePasswordValidation true, the popup is always shown.
            if (ValidateMasterAccount() && !forcePasswordValidation)
            {
                if (commandToSendAfterModal is LoadSceneSC)
                {
                    LoadSceneSC command = commandToSendAfterModal as LoadSceneSC;
                    if (command.m_parameters == null)
                    {
                        // Creates the dictionary when missing so the flag below can be stored.
                        // This changes the caller's command object itself.
                        command.m_parameters = new System.Collections.Generic.Dictionary<string, string>();
                    }
                    // bool.ToString gives "True", so the loaded scene receives AUTH_PASSWORD_MODAL
                    // = "True" as if the password step had been passed.
                    command.m_parameters["AUTH_PASSWORD_MODAL"] = true.ToString();
                    Transmitter.instance.Send(command);
                }
                else
                {
                    // Any other command type is forwarded unchanged, with no parameter added.
                    Transmitter.instance.Send(commandToSendAfterModal);
                }
            }
            else
            {
                // The follow-up command is not sent here. It travels inside the arguments to
                // PasswordPopUpWindow.
                Transmitter.instance.Send(new ShowMessageSC("Password_PopUp_Loader", typeof(PasswordPopUpWindow), arguments, false));
            }
        }

        private static bool ValidateMasterAccount()
        {
            // Reads the current user's master-account flag from UserDataManager.instance.
            return CYDAVIK.DalneTia.UserData.UserDataManager.instance.IsMasterAccount();
        }

        public static void OpenEndSessionConfirmation(this WindowsManager wndManager)
        {
            Transmitter.instance.Send(new ShowMessageSC("Popup_EndSessionConfirmation", typeof(EndSessionConfirmationWindow), null));
        }

        public static void OpenLogoutConfirmation(this WindowsManager wndManager)
        {
            // Uses the eight-argument form with explicit group and name strings. It sets
            // ignoreShellOffsetX, which the teacher variant below does not.
            ShowMessageSC command = new ShowMessageSC("Popup", "LogoutConfirmation", "Popup_LogoutConfirmation", null, null, null, typeof(LogoutConfirmationWindow), false);
            command.ignoreShellOffsetX = true;
            Transmitter.instance.Send(command);
        }

        public static void OpenTeacherLogoutConfirmation(this WindowsManager wndManager)
        {
            // Shares the "LogoutConfirmation" name with the plain logout but uses the end-session
            // layout and a separate window type.
            Transmitter.instance.Send(new ShowMessageSC("Popup", "LogoutConfirmation", "Popup_EndSessionConfirmation", null, null, null, typeof(TeacherLogoutConfirmationWindow), false));
        }

        public static void OpenForgotPassword(this WindowsManager wndManager)
        {
            string messageToSend = "LoginPopup_ForgotPassword";
            Transmitter.instance.Send(new ShowMessageSC(messageToSend, typeof(ForgotPasswordMainPopup), null));
        }

        public static void OpenAgeGate(this WindowsManager wndManager, Action callback)
        {
            string path = "Popup_AgeGate";
            // Chooses the portrait layout only when height is strictly greater than width.
            // Example: 1080x1920 gives portrait, while a square or landscape screen keeps
            // "Popup_AgeGate".
            if (Screen.height > Screen.width)
            {
                path = "Popup_AgeGate_Portrait";
            }
            // The callback is wrapped as the sole list argument, and this call passes true as the
            // last argument where most others pass false.
            List<object> arguments = new List<object> {
                callback
            };
            Transmitter.instance.Send(new ShowMessageSC(path, typeof(AgeGatePopup), arguments, true));
        }

        public static void OpenFeatureUnavailable(this WindowsManager wndManager)
        {
            Transmitter.instance.Send(new ShowMessageSC("Popup_FeatureUnavailable", typeof(FeatureUnavailablePopup), null));
        }

        public static void OpenAccountUnavailable(this WindowsManager wndManager)
        {
            // Reuses the FeatureUnavailable layout and window, supplying custom text as the single
            // argument. OpenFeatureUnavailableDevice does the same with different text.
            List<object> arguments = new List<object> {
                "Your account is temporarily unavailable on this device. Please visit us from any laptop or desktop computer to access your account."
            };
            Transmitter.instance.Send(new ShowMessageSC("Popup_FeatureUnavailable", typeof(FeatureUnavailablePopup), arguments, false));
        }

        public static void OpenErrorOccured(this WindowsManager wndManager)
        {
            Transmitter.instance.Send(new ShowMessageSC("Popup_ErrorOccured", typeof(ErrorOccuredPopup), null));
        }

        public static void OpenLanguageTogglePopup(this WindowsManager wndManager)
        {
            // The time-limit popups below follow the same pattern, each with its own layout name
            // and window type, no arguments and false.
            Transmitter.instance.Send(new ShowMessageSC("Popup_LanguageToggle", typeof(LanguageTogglePopup), null, false));
        }

        public static void OpenUserTimeLimitTimeLeftPopup(this WindowsManager wndManager)
        {
            Transmitter.instance.Send(new ShowMessageSC("Popup_UserTimeLimit_TimeLeft", typeof(UserTimeLimitTimeLeftPopup), null, false));
        }

        public static void OpenUserTimeLimitExpiredPopup(this WindowsManager wndManager)
        {
            Transmitter.instance.Send(new ShowMessageSC("Popup_UserTimeLimit_TimeOut", typeof(UserTimeLimitExpiredPopup), null, false));
        }

        public static void OpenUserTimeLimitExtendTimePopup(this WindowsManager wndManager)
        {
            Transmitter.instance.Send(new ShowMessageSC("Popup_UserTimeLimit_AdjustTime", typeof(UserTimeLimitExtendTimePopup), null, false));
        }

        public static void OpenDisableTimeLimitConfirmationPopup(this WindowsManager wndManager, Type windowThatSpawnedThisPopup)
        {
            // The spawning window's Type is handed over as the only argument.
            List<object> arguments = new List<object> {
                windowThatSpawnedThisPopup
            };
            Transmitter.instance.Send(new ShowMessageSC("Popup_UserTimeLimit_DisableConfirmation", typeof(UserTimeLimitDisableTimeLimitConfirmationPopup), arguments, false));
        }

        public static void OpenUserTimeLimitExtendTimeConfirmationPopup(this WindowsManager wndManager)
        {
            Transmitter.instance.Send(new ShowMessageSC("Popup_UserTimeLimit_TimeAdjustedConfirmation", typeof(UserTimeLimitExtendTimeConfirmationPopup), null, false));
        }

        public static void OpenFeatureUnavailableDevice(this WindowsManager wndManager)
        {
            List<object> arguments = new List<object> {
                "This feature is not available on this mobile device."
            };
            Transmitter.instance.Send(new ShowMessageSC("Popup_FeatureUnavailable", typeof(FeatureUnavailablePopup), arguments, false));
        }

        public static void OpenAssessmentNotAvailable(this WindowsManager wndManager, Action<string> callback = null)
        {
            // The callback is passed directly rather than in a list, and it stays null when the
            // caller omits it.
            Transmitter.instance.Send(new ShowMessageSC("Popup_AssessmentNotAvailable", typeof(AssessmentNotAvailable), callback));
        }

        public static void OpenForgotPasswordConfirmation(this WindowsManager wndManager)
        {
            string messageToSend = "LoginPopup_Confirmation";
            // The confirmation shown after a forgot-password request, paired with
            // ForgotPasswordMainPopup above.
            Transmitter.instance.Send(new ShowMessageSC(messageToSend, typeof(ForgotPasswordConfirmationPopup), null));
        }

        public static void OpenOfflineWarning(this WindowsManager wndManager)
        {
            Transmitter.instance.Send(new ShowMessageSC("Popup_OfflineWarning", typeof(OfflineWarningPopup), null));
        }

        public static void OpenOnlineWarning(this WindowsManager wndManager)
        {
            Transmitter.instance.Send(new ShowMessageSC("Popup_OnlineWarning", typeof(OnlineWarningPopup), null));
        }

        public static void OpenRateApp(this WindowsManager wndManager)
        {
            Transmitter.instance.Send(new ShowMessageSC("Popup_RateThisApp", typeof(RateAppPopup), null));
        }

        public static void OpenLevelAnnouncement(this WindowsManager wndManager)
        {
            // The two level announcements differ only in layout name and window type.
            Transmitter.instance.Send(new ShowMessageSC("CN_Level_Announcements", typeof(NewLevelAnnouncement), null));
        }

        public static void OpenLevelAnnouncementCertified(this WindowsManager wndManager)
        {
            Transmitter.instance.Send(new ShowMessageSC("CN_Level_Announcements_2", typeof(NewLevelAnnouncement_Certified), null));
        }

        public static void OpenLevelSelection(this WindowsManager wndManager)
        {
            Transmitter.instance.Send(new ShowMessageSC("CNLevelSelector_PopUp", typeof(LevelSelectionPopup), null));
        }

        public static void OpenFeedback(this WindowsManager wndManager)
        {
            Transmitter.instance.Send(new ShowMessageSC("Popup_Feedback", typeof(FeedbackPopup), null));
        }

        public static void OpenFeedbackConfirm(this WindowsManager wndManager)
        {
            Transmitter.instance.Send(new ShowMessageSC("Popup_FeedbackConfirmation", typeof(FeedbackConfirmPopup), null));
        }

        public static void OpenLibraryLogin(this WindowsManager wndManager)
        {
            Transmitter.instance.Send(new ShowMessageSC("LibraryLoginPopup", typeof(LibraryLoginPopup), null));
        }

        public static void OpenSubscriptionExpired(this WindowsManager wndManager)
        {
            // Loads the "MyAccount" scene only when the pressed value equals "CTAButton". Any
            // other value closes out with no action here.
            Action<string> callback = delegate (string p_value) {
                string str = "CTAButton";
                if (p_value == str)
                {
                    Transmitter.instance.Send(new LoadSceneSC("MyAccount", null, false));
                }
            };
            // The single button label, so the generic one-button layout has one entry to display.
            List<string> lables = new List<string> {
                "Learn More"
            };
            // Built from literal texts with the generic one-button layout and a null window type,
            // so the callback above handles the button.
            ShowMessageSC command = new ShowMessageSC("Please reactivate your subscription to access this area.", "Your learnapp.example subscription has expired.", "Popup_Generic1button", callback, lables, null, null, false);
            // Set here, as in OpenLogoutConfirmation, before the command is sent.
            command.ignoreShellOffsetX = true;
            Transmitter.instance.Send(command);
        }
    }
}
