// The shell's popups: change user (the family, the current child marked) and the logout it leads to, feature
// unavailable, feedback, forgotten password, teacher logout, level selection; each opened the way the app opens it.
using System.Linq;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.Popups;
using Host;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
	public class ShellPopupTests
	{
		[Fact]
		public void ChangeUserListsTheFamilyWithTheCurrentChildAndItsLogoutAsksFirst()
		{
			ShellTests.LogInToAWebPage();
			Driver.Click(Driver.Find("ChangeUserButton"));
			Assert.True(Player.RunUntil(() => GameObject.FindObjectsOfType<TextMeshProUGUI>().Count(t => t.name == "Username" && t.text.Length > 0) == 3, 200), "no family");
			var names = GameObject.FindObjectsOfType<TextMeshProUGUI>().Where(t => t.name == "Username").Select(t => t.text).OrderBy(n => n).ToArray();
			Assert.Equal(new[] { "Mia", "Pat", "Sam" }, names);
			Transform sam = GameObject.FindObjectsOfType<TextMeshProUGUI>().First(t => t.name == "Username" && t.text == "Sam").transform.parent;
			Assert.True(sam.Find("Selected").gameObject.activeSelf);
			Assert.Equal("Change user", ShellTests.Text("title"));

			Driver.Click(Driver.Find("LogoutButton"));
			Assert.True(Player.RunUntil(() => ShellTests.Shown("ConfirmButton"), 100), "no logout confirmation");
			Player.Frames(2);
			Assert.Equal("Log out", ShellTests.Text("TitleText"));
			Assert.Equal("Are you sure you want to exit the app?", ShellTests.Text("MessageText"));
			Assert.False(ShellTests.Shown("AvatarButton_ChangeuserParent"));
			Driver.Click(Driver.Find("ConfirmButton"));
			Assert.True(Player.RunUntil(() => App.ActiveScene() == "NonMemberHomePage", 600), "no NonMemberHomePage after logout");
		}

		[Fact]
		public void PickingAnotherChildInChangeUserSwitchesTheUserTheNavBarAndTheHomepage()
		{
			App.LogIn();
			Driver.Click(Driver.Find("ChangeUserButton"));
			Assert.True(Player.RunUntil(() => GameObject.FindObjectsOfType<TextMeshProUGUI>().Any(t => t.name == "Username" && t.text == "Mia"), 200), "no family");
			new Driver(System.Console.Out).Execute("click AvatarButton_Changeuser(Clone)#2");
			Assert.True(App.Eventually(() => CYDAVIK.StudentHomepage.V1.StudentHomepageControl.homepagePayload != null
				&& CYDAVIK.StudentHomepage.V1.StudentHomepageControl.homepagePayload.m_child.m_id == "1002" && App.AtHome(), 600), "the homepage does not follow Mia");
			Assert.Equal("1002", CYDAVIK.DalneTia.UserData.UserDataManager.instance.GetCurrentUser().m_id);
			Assert.True(Player.RunUntil(() => ShellTests.Text("AvatarNameText") == "Mia", 100), "the nav bar does not show Mia");
		}

		[Fact]
		public void FeatureUnavailableAndFeedbackPopupsShowAndAnswer()
		{
			ShellTests.LogInToAWebPage();
			WindowsManager.instance.OpenFeatureUnavailableDevice();
			Assert.True(Player.RunUntil(() => ShellTests.Shown("Header"), 100), "no feature-unavailable popup");
			Assert.Equal("This feature is not available on this mobile device.", Driver.Find("Header").transform.Find("Text").GetComponent<TextMeshProUGUI>().text);
			Assert.Equal("Not available", ShellTests.Text("title"));
			Player.Frames(2);
			Driver.Click(Driver.Find("CloseButton"));
			Player.Frames(2);
			Assert.False(ShellTests.Shown("Header"));
			// a button the account may not use asks for the popup without a message: the view's own shows
			Transmitter.instance.Send(new OpenPopupSC("POPUP_FEATURE_UNAVAILABLE"));
			Assert.True(Player.RunUntil(() => ShellTests.Shown("Header"), 100), "no feature-unavailable popup");
			Assert.Equal("This feature is not available right now.", Driver.Find("Header").transform.Find("Text").GetComponent<TextMeshProUGUI>().text);
			Player.Frames(2);
			Driver.Click(Driver.Find("CloseButton"));

			int responses = Driver.Server.State.PopupResponses.Count(r => r == "feedback");
			WindowsManager.instance.OpenFeedback();
			Assert.True(Player.RunUntil(() => ShellTests.Shown("PasswordInput"), 100), "no feedback popup");
			Assert.Equal("Feedback", ShellTests.Text("title"));
			Assert.Equal("Tell us what you think of the app.", ShellTests.Text("message"));
			Driver.Type(Driver.Find("PasswordInput"), "More songs please");
			Driver.Click(Driver.Find("CTAButton"));
			Assert.True(Player.RunUntil(() => ShellTests.Shown("message") && !ShellTests.Shown("PasswordInput"), 200), "no feedback confirmation");
			Assert.Equal("Thank you!", ShellTests.Text("title"));
			Assert.Equal("Your feedback has been sent.", ShellTests.Text("message"));
			Assert.Equal(responses + 1, Driver.Server.State.PopupResponses.Count(r => r == "feedback"));
		}

		[Fact]
		public void ForgotPasswordFromThePasswordPopupRefusesAnUnknownEmailAndMailsTheAccountOne()
		{
			ShellTests.LogInToAWebPage();
			Driver.Click(Driver.Find("OptionsButton"));
			Driver.Click(Driver.Find("ParentButton"));
			Assert.True(Player.RunUntil(() => ShellTests.Shown("ForgotPasswordButton"), 100), "no password popup");
			Driver.Click(Driver.Find("ForgotPasswordButton"));
			Assert.True(Player.RunUntil(() => ShellTests.Shown("SendButton"), 100), "no forgot-password popup");
			Assert.False(ShellTests.Shown("PasswordInputField"));
			Driver.Type(Driver.Find("EmailInput"), "someone@example.com");
			Driver.Click(Driver.Find("SendButton"));
			Assert.True(Player.RunUntil(() => ShellTests.Shown("ErrorText"), 100), "an unknown email was not refused");
			Driver.Type(Driver.Find("EmailInput"), "parent@example.com");
			Driver.Click(Driver.Find("SendButton"));
			Assert.True(Player.RunUntil(() => ShellTests.Shown("CTAButton"), 100), "no confirmation");
			Assert.False(ShellTests.Shown("SendButton"));
			Assert.Contains("password_reset_mail", Driver.Server.RequestLog);
		}

		[Fact]
		public void ForATeacherAccountChangeUserAsksToLogOutOfTheStudentAndGoesBackToTheTeacher()
		{
			try
			{
				ShellTests.LogInToAWebPage(() => Driver.Server.State.Account["master_account_type"] = "teacher");
			}
			finally
			{
				Driver.Server.State.Account["master_account_type"] = "parent";
			}
			var loads = App.Record<LoadSceneSC>();
			Driver.Click(Driver.Find("ChangeUserButton"));
			Assert.True(Player.RunUntil(() => ShellTests.Shown("ConfirmButton"), 100), "no teacher logout confirmation");
			Player.Frames(2);
			Assert.Equal("End session", ShellTests.Text("TitleText"));
			Assert.Equal(TeacherLogoutConfirmationWindow.END_SESSION_TEXT, ShellTests.Text("MessageText"));
			Driver.Click(Driver.Find("ConfirmButton"));
			Assert.True(Player.RunUntil(() => loads.Count > 0, 200), "no go-to load");
			Assert.Equal("1000", CYDAVIK.DalneTia.UserData.UserDataManager.instance.GetCurrentUser().m_id);
		}

		[Fact]
		public void LevelSelectionShowsTheChosenLevelsStartButtonAndMovesThePathThere()
		{
			ShellTests.LogInToAWebPage();
			var loads = App.Record<LoadSceneSC>();
			WindowsManager.instance.OpenLevelSelection();
			Assert.True(Player.RunUntil(() => ShellTests.Shown("Level2Toggle"), 100), "no level selection");
			Assert.False(ShellTests.Shown("Level2Button"));
			Driver.Click(Driver.Find("Level2Toggle"));
			Assert.True(ShellTests.Shown("Level2Button") && ShellTests.Shown("Highlight2"));
			Assert.False(ShellTests.Shown("Level3Button"));
			Driver.Click(Driver.Find("Level2Button"));
			Assert.True(Player.RunUntil(() => loads.Any(l => l.m_scene == "/html5/abc/path_section"), 200), "no path page");
			Assert.Equal(2, (int)Driver.Server.State.Member("1001")["path_info"]["level"]);
			Driver.Server.State.Member("1001")["path_info"]["level"] = 3;
		}

		[Fact]
		public void ALibraryAccountGetsNewSessionInsteadOfChangeUserWhichAsksFirstAndGoesBackToTheLibraryAccount()
		{
			try
			{
				// A library's own account is shared at the desk: going back to it asks no password.
				App.LogIn(() => { Driver.Server.State.Account["master_account_type"] = "library"; Driver.Server.State.Member("1000")["requires_password"] = false; });
				Assert.False(ShellTests.Shown("ChangeUserButton"));
				Driver.Click(Driver.Find("NewSessionButton"));
				Assert.True(Player.RunUntil(() => ShellTests.Shown("ConfirmButton"), 100), "no new-session confirmation");
				Assert.Contains("New session", Driver.Tree());
				Driver.Click(Driver.Find("CancelButton"));
				Player.Frames(30);
				Assert.False(ShellTests.Shown("ConfirmButton"));

				var loads = App.Record<LoadSceneSC>();
				Driver.Click(Driver.Find("NewSessionButton"));
				Assert.True(Player.RunUntil(() => ShellTests.Shown("ConfirmButton"), 100), "no new-session confirmation");
				Driver.Click(Driver.Find("ConfirmButton"));
				Assert.True(App.Eventually(() => CYDAVIK.DalneTia.UserData.UserDataManager.instance.GetCurrentUser().m_id == "1000", 300), "not back to the library account");
				Assert.True(Player.RunUntil(() => loads.Count > 0, 100), "no go-to load");
				Assert.False(CYDAVIK.StudentHomepage.V1.StudentHomepageControl.instance.m_changingUser);
			}
			finally
			{
				Driver.Server.State.Account["master_account_type"] = "parent";
				Driver.Server.State.Member("1000")["requires_password"] = true;
			}
		}

		[Fact]
		public void TheLoginPopupKeyOnTheHomepageShowsTheLevelAnnouncementOnceAndTheRateAppPopup()
		{
			try
			{
				App.LogIn(() => Driver.Server.State.Account["popup"] = "cn_path_upgrade_level1");
				// Back from the background on the homepage: the session is validated again and the reply's popup shown.
				Driver driver = new Driver(System.Console.Out);
				driver.Execute("pause");
				Assert.True(App.Eventually(() => ShellTests.Shown("CTAButtonRight"), 300), "no level announcement");
				Assert.True(App.Eventually(() => Driver.Server.State.PopupResponses.Contains("china_level_1"), 300), "the announcement is not marked seen");
				Assert.Equal("", (string)Driver.Server.State.Account["popup"]);
				var loads = App.Record<LoadSceneSC>();
				Driver.Click(Driver.Find("CTAButtonRight"));
				Assert.True(Player.RunUntil(() => loads.Any(l => l.m_scene == "/html5/abc/path_section"), 100), "no path page");
				Assert.True(Player.RunUntil(() => !ShellTests.Shown("CTAButtonRight"), 100), "the announcement stays");

				Driver.Server.State.Account["popup"] = "message_popup_rate";
				ShellTests.Settle();
				Driver.Click(Driver.Find("HomeButton"));
				Assert.True(App.Eventually(App.AtHome, 300), "not back home");
				driver.Execute("pause");
				Assert.True(App.Eventually(() => ShellTests.Shown("RateButton"), 300), "no rate-app popup");
				Assert.Equal("Rate this app", ShellTests.Text("title"));
				Assert.Equal("Enjoying the app? Please rate it in the store.", ShellTests.Text("message"));
				Driver.Click(Driver.Find("RateButton"));
				Assert.True(App.Eventually(() => Driver.Server.State.PopupResponses.Contains("rate_app"), 300), "the rate-app popup is not answered");
				Assert.Equal("", (string)Driver.Server.State.Account["popup"]);
				Assert.True(App.Eventually(() => !ShellTests.Shown("RateButton"), 300), "the rate-app popup stays");
				int validations = Driver.Server.RequestLog.Count(k => k == "member_revalidate");
				driver.Execute("pause");
				Assert.True(App.Eventually(() => Driver.Server.RequestLog.Count(k => k == "member_revalidate") > validations, 300), "no validation after the second pause");
				Player.Frames(60);
				Assert.False(ShellTests.Shown("RateButton"));
			}
			finally
			{
				Driver.Server.State.Account["popup"] = "";
			}
		}
	}
}
