/*
 * Asks for a password before logging out by opening the password popup with a logout command, then
 * reports the logout button click to analytics.
 */
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.AppSession.V1;
using UnityEngine;

namespace CYDAVIK.DalneTia.TeacherLanding
{
	[ButtonHandlerClass("TeacherLandingLogoutButton")]
	public class TeacherLandingLogoutButton : ButtonHandler
	{
		public override void OnButtonClicked(GameObject sender)
		{
			// The trailing true is passed to the popup unchanged.
			WindowsManager.instance.OpenPasswordPopup(new LogoutSC(), RequiredPasswordType.LOGOUT, true);

			var pageManager = FindObjectOfType<TeacherLandingPage>();
			TeacherLandingAnalytics analytics = new TeacherLandingAnalytics();
			analytics.SendAnalyticsLogoutButtonClicked(pageManager.IsLinkedAccount());
		}
	}
}
