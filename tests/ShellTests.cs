// The shell tests: the shell's nav bar and options panel with the parent password gate, and the helpers the web view,
// shell popup, time-limit and language tests share; each from the start, after a login through the app.
using System.Linq;
using CYDAVIK.AppSession.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.Shell;
using CYDAVIK.DalneTia.UserData;
using Host;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
	public class ShellTests
	{
		/// <summary>From the start through the login page to the go-to scene, then (the student home page having
		/// tests of its own) to a web page through the app's own scene-load command, where the shell shows. beforeLogin runs
		/// on the filled login form.</summary>
		public static void LogInToAWebPage(System.Action beforeLogin = null)
		{
			App.LogIn(beforeLogin);
			Assert.True(Player.RunUntil(() => Shell.instance != null, 300), "no shell");
			Transmitter.instance.Send(new LoadSceneSC("/html5/abc/path_section"));
			Assert.True(Player.RunUntil(() => Shell.instance.isActive && !Loading(), 300), "no shell on the web page");
			Settle();
		}

		/// <summary>Runs frames until no scene is loading and the web view has loaded nothing new for 30 frames.</summary>
		public static void Settle()
		{
			int loaded = -1, still = 0;
			Assert.True(Player.RunUntil(() =>
			{
				int now = CYDAVIK.DalneTia.Webview.UnityWebviewController.instance.m_Webview.LoadedUrls.Count;
				still = now == loaded && !Loading() ? still + 1 : 0;
				loaded = now;
				return still >= 30;
			}, 600), "the web view does not settle");
		}

		public static bool Loading()
		{
			return CYDAVIK.Core.V1.Scenes.SceneLoader.instance.IsLoadingProcessActive;
		}

		public static string Text(string name)
		{
			return Driver.Find(name).GetComponent<TMP_Text>().text;
		}

		public static bool Shown(string name)
		{
			return GameObject.Find(name) != null;
		}

		[Fact]
		public void NavBarShowsTheChildAndItsButtonsGoWhereTheySay()
		{
			try
			{
				LogInToAWebPage(() => Driver.Server.State.Member("1001")["firstname"] = "Alexandrinaberta");
			}
			finally
			{
				Driver.Server.State.Member("1001")["firstname"] = "Sam";
			}
			Assert.Equal("Alexandrinaber", Text("AvatarNameText"));
			Assert.Equal("120", Text("TicketsText"));
			Assert.True(Shown("ChangeUserButton") && Shown("SearchButton") && Shown("HomeButton"));
			Assert.False(Shown("NewSessionButton") || Shown("LanguageButton"));

			var loads = App.Record<LoadSceneSC>();
			var backs = App.Record<NativeBackButtonPressedSC>();
			foreach (string button in new[] { "AvatarButton", "SearchButton", "HomeButton", "BackButton" })
			{
				Driver.Click(Driver.Find(button));
				Player.Frames(40);
			}
			// the scene mapper turns Search and the go-to location into what they stand for
			Assert.Equal(new[] { "AboutMe", "/html5/abc/search", "StudentHomepageMain" }, loads.Select(l => l.m_scene).Take(3).ToArray());
			Assert.NotEmpty(backs);

			Transmitter.instance.Send(new LogoutSC());
			Player.Frames(2);
			Assert.False(Shell.instance.isActive);
		}

		/// <summary>Types the password into the open password popup and confirms it.</summary>
		public static void EnterPassword(string password)
		{
			Assert.True(Player.RunUntil(() => Shown("PasswordInputField"), 100), "no password popup");
			Driver.Type(Driver.Find("PasswordInputField"), password);
			Driver.Click(Driver.Find("ConfirmButton"));
			Player.Frames(60);
		}

		private static void Option(string button)
		{
			Player.Wait(1f);
			Driver.Click(Driver.Find("OptionsButton"));
			Player.Frames(2);
			Driver.Click(Driver.Find(button));
			Player.Frames(30);
		}

		[Fact]
		public void OptionsPanelOpensClosesAndAsksTheParentPasswordBeforeTheParentPages()
		{
			LogInToAWebPage();
			Driver.Click(Driver.Find("OptionsButton"));
			Assert.True(Shown("ParentButton") && Shown("TimeLimitButton") && Shown("OptionPanelBlocker"));
			Assert.False(Shown("TeacherButton"));
			Driver.Click(Driver.Find("OptionPanelBlocker"));
			Assert.False(Shown("ParentButton") || Shown("OptionPanelBlocker"));

			var loads = App.Record<LoadSceneSC>();
			Option("ParentButton");
			EnterPassword("not-it");
			Assert.True(Shown("ErrorText"));
			Assert.Equal("That password is not right. Please try again.", Text("ErrorText"));
			Assert.Empty(loads);
			EnterPassword("garden42");
			Assert.Equal("ParentDashHome", Assert.Single(loads).m_scene);
			Assert.Equal("True", loads[0].m_parameters["AUTH_PASSWORD_MODAL"]);
			Assert.Null(Object.FindObjectOfType<CYDAVIK.DalneTia.Popups.PasswordPopUpWindow>());
			Assert.True(Player.RunUntil(() => App.ActiveScene() == "ParentDashHome" && !Loading(), 300), "no ParentDashHome");
			Assert.False(Shell.instance.isActive);

			LogInToAWebPage();
			loads = App.Record<LoadSceneSC>();
			Option("TimeLimitButton");
			EnterPassword("garden42");
			Option("PrivacyButton");
			Option("PrintablesButton");
			Assert.Equal(new[] { "ParentTimeLimitPage", "/html5/privacy_policy", "/html5/abc/printables" }, loads.Select(l => l.m_scene).ToArray());

			var webview = CYDAVIK.DalneTia.Webview.UnityWebviewController.instance.m_Webview;
			string domain = CYDAVIK.DalneTia.Webview.UnityWebviewController.m_primaryDomain;
			ShellOptionPanel.instance.OnImageSettingsPressed();
			Assert.Equal("high", webview.GetCookie(domain, "speedsetting"));
			ShellOptionPanel.instance.OnImageSettingsPressed();
			Assert.True(string.IsNullOrEmpty(webview.GetCookie(domain, "speedsetting")));
		}

		[Fact]
		public void ForAStudentTheTeacherOptionAndForAnAssessmentAccountTheAssessmentsOptionAskThePasswordFirst()
		{
			try
			{
				LogInToAWebPage(() =>
				{
					Driver.Server.State.Member("1001")["type_of_user"] = "student";
					Driver.Server.State.Account["has_assessment_access"] = true;
				});
			}
			finally
			{
				Driver.Server.State.Member("1001")["type_of_user"] = "child";
				Driver.Server.State.Account["has_assessment_access"] = false;
			}
			var loads = App.Record<LoadSceneSC>();
			Option("AssessmentsButton");
			EnterPassword("garden42");
			Option("TeacherButton");
			EnterPassword("garden42");
			Assert.True(Player.RunUntil(() => loads.Count == 2, 100), "no teacher homepage");
			// the scene mapper turns both names into what they show
			Assert.Equal(new[] { "/html5/parents/assessment_center", "StudentHomepageMain" }, loads.Select(l => l.m_scene).ToArray());
			Assert.Equal("1000", UserDataManager.instance.GetCurrentUser().m_id);
			Assert.True(App.Eventually(App.AtHome, 600), "the teacher's homepage does not show");
		}

		[Fact]
		public void PersistentPagesPutAwayTheSceneTheyReplaceAndTheShellShowsBackFromAboutMeAndTheParentDashboard()
		{
			App.LogIn();
			Transmitter.instance.Send(new LoadSceneSC("AboutMe"));
			Assert.True(Player.RunUntil(() => Shown("AboutMeUI") && !CYDAVIK.UI.V1.LoadingIndicatorHandler.instance.IsShowing(), 300), "About Me does not finish loading");
			new Driver(System.Console.Out).Execute("back");
			Assert.True(App.Eventually(App.AtHome, 300), "back on About Me does not go home");
			Player.Frames(5);
			Assert.False(Shown("AboutMeUI"));
			Assert.Equal("StudentHomepageMain", App.ActiveScene());

			Transmitter.instance.Send(new LoadSceneSC("ParentDashHome"));
			Assert.True(Player.RunUntil(() => App.ActiveScene() == "ParentDashHome" && !Loading(), 300), "no ParentDashHome");
			Assert.False(Shell.instance.isActive);
			Transmitter.instance.Send(new LoadSceneSC("StudentHomepageMain"));
			Assert.True(App.Eventually(App.AtHome, 300), "not back home");
			Player.Frames(5);
			Assert.True(Shell.instance.isActive);
		}

		[Fact]
		public void TheTeacherAccountsLoginReachesTheClassLogin()
		{
			App.Start(3, paid: true);
			Assert.True(App.Eventually(() => App.ActiveScene() == "NonMemberHomePage", 600), "no NonMemberHomePage");
			App.SubmitLogin("teacher@example.com", "chalk42");
			Assert.True(App.Eventually(() => App.ActiveScene() == "TeacherLanding", 900), "no class login");
		}
	}
}
