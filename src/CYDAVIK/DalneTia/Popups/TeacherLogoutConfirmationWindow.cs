/*
 * Confirmation popup for ending a teacher session, which switches the active account through a web
 * request. InitAndShowWidow must run first, because it creates the analytics object that every
 * named button path in OnWindowButtonPressed uses. Cancel and close only record a declined prompt.
 * Confirm records acceptance, shows the progress indicator and calls the teacher_change endpoint.
 * OnUserChanged then updates UserDataManager, regenerates the shell and requests the next scene on
 * success; in either outcome it clears the homepage's changing-user flag and hides the indicator.
 */
using System.Collections.Generic;
using CYDAVIK.DalneTia.Models.UserDataPayload;
using CYDAVIK.DalneTia.TeacherLanding;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.StudentHomepage.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using TMPro;

namespace CYDAVIK.DalneTia.Popups
{	
	public class TeacherLogoutConfirmationWindow : Window
	{
		public const string END_SESSION_TEXT = "You are about to end your session. Are you sure you want to do this?";
		public const string LOG_OUT_TEXT = "Are you sure you want to exit the app?";

		private TeacherLandingAnalytics m_analyticsManager;

		private void Start()
		{
		    // Sets the first TextMeshProUGUI found under this window to END_SESSION_TEXT; if there
		    // is no such child, the text is left as it was.
		    TextMeshProUGUI message = transform.GetComponentInChildren<TextMeshProUGUI>();
		    if (message != null)
		    {
		        message.text = END_SESSION_TEXT;
		    }
		}

		public override void InitAndShowWidow(string title, string message, string windowsStyle, System.Action<string> externalCallBack, List<string> lables, List<UnityEngine.Texture2D> images, bool blockerClose = true)
		{
			base.InitAndShowWidow(title, message, windowsStyle, externalCallBack, lables, images, blockerClose);

			m_analyticsManager = new TeacherLandingAnalytics();
			m_analyticsManager.SendAnalyticsChangeUserPageView();
			m_analyticsManager.SendTeacherCustomEvent(TeacherLandingAnalytics.TeacherCustomEventType.CHANGE_USER_LOGOUT_PROMPT);
		}

		public override void OnWindowButtonPressed(string buttonName)
		{
			switch (buttonName)
			{
			case "CancelButton":
				m_analyticsManager.SendAnalyticsChangeUserLogoutPrompt(false);
				break;
			case "CloseButton":
				m_analyticsManager.SendAnalyticsChangeUserLogoutPrompt(false);
				break;
			case "ConfirmButton":
				
				m_analyticsManager.SendAnalyticsChangeUserLogoutPrompt(true);

				LoadingIndicatorHandler.instance.ShowProgressIndicator();
				
				UnityEngine.Debug.Log("Changing teacher: " + UserDataManager.instance.GetAccountMasterID());

				Dictionary<string, string> parameters = new Dictionary<string, string>();
				// Builds a two-element JSON array string from the master ID and an empty string;
				// for example, ID 42 gives ["42",""].
				parameters.Add("arguments", "[" + '"' + UserDataManager.instance.GetAccountMasterID() + '"' + "," + '"' + '"'+ "]");

				WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<UserDataModel>>("teacher_change", parameters, OnUserChanged);
				break;
			default:
				UnityEngine.Debug.LogError("LogoutConfirmationWindow No command for button name = " + buttonName);
				break;
			}
			// Runs for every button name, including unknown ones, so the base window handling
			// always comes after the analytics and request work above.
			base.OnWindowButtonPressed(buttonName);
		}

		private void OnUserChanged(CYDAVIKWebServicesResponse<UserDataModel> p_type)
		{
			if (p_type.m_success)
			{
				UserDataModel userData = p_type.m_payload;
				AccountData accountData = p_type.m_payload.m_userInfo;
				UserDataManager.instance.UpdateActiveUser(accountData);
				UserDataManager.instance.UpdateUserDataModel(userData);

                CYDAVIK.DalneTia.Shell.Shell.instance.Regenerate();
                
                Transmitter.instance.Send(new LoadSceneSC(UserDataManager.instance.GetUserGoToLocation()));
            }
            else
			{
				UnityEngine.Debug.LogError("Change User fail");
			}
			// Reset on both success and failure so the homepage is no longer marked as mid-change;
			// the indicator shown on confirm is then hidden.
			StudentHomepageControl.instance.m_changingUser = false;

			LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
		}
	}

}
