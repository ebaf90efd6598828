/*
 * Confirmation popup that switches the session back to the account master user. Confirm calls
 * ChangeUser with an empty password and closes the window. ChangeUser sends a user_change request
 * only when the current user is not already the master, and it flags the student homepage as
 * changing user. OnChangeUser updates user data on success; on every response it loads the user's
 * go-to scene and clears the flag.
 */
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.DalneTia.Models.UserDataPayload;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.WebServices.V1;
using UnityEngine;
using CYDAVIK.StudentHomepage.V1;
using System.Collections.Generic;
using CYDAVIK.AppSession.V1;

namespace CYDAVIK.DalneTia.Popups
{
    public class StartNewSessionConfirmationWindow : Window
    {
        private const string CHANGE_USER_ENDPOINT = "user_change";

        public override void OnWindowButtonPressed(string buttonName)
        {
            switch (buttonName)
            {
                case (cancelButtonName):
                    {

                        break;
                    }
                case (CloseButtonName):
                    {

                        break;
                    }
                case (confirmButtonName):
                    {
                        ChangeUser();
                        // The window closes right after the request is sent, without waiting for
                        // the response.
                        CloseWindow();

                        break;
                    }
                default:
                    {
                        Debug.LogError("LogoutConfirmationWindow No command for button name = " + buttonName);
                        break;
                    }
            }

            base.OnWindowButtonPressed(buttonName);
        }

        public void ChangeUser (string szPassword = "")
        {
            UserDataManager.instance.GetAccountMasterID();

            var lAccountMasterID       = UserDataManager.instance.GetAccountMasterID();
            var lPassward = szPassword;
            // Builds a JSON-style array string from the master ID and the password; for example,
            // ID 42 with an empty password gives ["42",""].
            var lArguments      = new Dictionary<string, string>  { { "arguments", "["+'"'+ lAccountMasterID+'"' + ',' + '"' + lPassward +'"'+"]" } };

            // When the master is already the current user, no request is sent and the homepage
            // flag is left untouched.
            if ( UserDataManager.instance.GetCurrentUser().m_id != lAccountMasterID )
            {
                WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<UserDataModel>>(CHANGE_USER_ENDPOINT, lArguments, OnChangeUser, null, null);
                StudentHomepageControl.instance.m_changingUser = true;
            }
        }


        /// <summary>
        /// Competion for SetUpUserConfiguration
        /// </summary>
        /// <param name="p_type">p_type</param>
        private void OnChangeUser( CYDAVIKWebServicesResponse<UserDataModel> p_type)
        {
            Debug.LogWarning("-------OnChangeUser (CYDAVIKWebServicesResponse<UserDataModel> p_type)");

            // Runs before the success check, so it also happens on failed responses.
            LastSessionControl.instance.ChangeUser();

			if (p_type.m_success)
			{
				// User data is replaced and the shell regenerated only when the response succeeded
				// and carries both a payload and user info; other outcomes are only logged.
				if (p_type.m_payload != null && p_type.m_payload.m_userInfo != null)
				{
					UserDataManager.instance.UpdateUserDataModel(p_type.m_payload);

					Shell.Shell.instance.Regenerate();
				}
				else
				{
					Debug.LogError("Change user fail payload is null");
				}
			}
			else
			{
				Debug.LogError("Change User fail");
			}

			// The scene load and the flag reset happen on every response, whether or not it
			// succeeded.
			Transmitter.instance.Send(new LoadSceneSC(UserDataManager.instance.GetUserGoToLocation()));

            StudentHomepageControl.instance.m_changingUser = false;
        }
    }
}
