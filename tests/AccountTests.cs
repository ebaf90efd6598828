// The account tests: splash and kill switch, log in, session restore, log out, version wipe, analytics, placeholder
// pages; each from the start, through the app's own scenes and the server stand-in.
using System.Linq;
using CYDAVIK.AppSession.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.Killswitch;
using Host;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class AccountTests
	{
		private const string EMAIL = "parent@example.com";
		private const string PASSWORD = "garden42";

		/// <summary>From the start to the non-member home page (splash video ended, server init answered); paid sets the
		/// server stand-in's account paid.</summary>
		private static void StartToHomePage(bool keepData = false, bool paid = false)
		{
			App.Start(3, keepData, paid);
			Assert.True(Player.RunUntil(() => App.ActiveScene() == "NonMemberHomePage", 600), "no NonMemberHomePage");
		}

		private static string ErrorText()
		{
			return Driver.Find("ErrorText").GetComponent<TextMeshProUGUI>().text;
		}

		[Fact]
		public void SplashWaitsForServerInitThenGoesToTheNonMemberHomePage()
		{
			App.Start(0);
			var inits = App.Record<UpdateAfterServerInitSC>();
			Assert.True(Player.RunUntil(() => App.ActiveScene() == "NonMemberHomePage", 600), "no NonMemberHomePage");
			Assert.True(Assert.Single(inits).success);
			Assert.Contains("[button] Go to login Server Ok", Driver.Tree());
		}

		[Fact]
		public void RestrictiveKillSwitchForThisVersionShowsTheUpdatePopupAndTheAppStays()
		{
			// also with a build number after the version
			foreach (string version in new[] { "1.0.0", "1.0.0 (45)" })
			{
				Player.Version = version;
				App.Start(0);
				JObject killSwitch = (JObject)Driver.Server.State.Seed["kill_switch"];
				killSwitch["restrictive"] = new JArray(new JObject { ["identifier"] = "old", ["title"] = "Update", ["message"] = "Please update.", ["app_version_min"] = "1.0.0" });
				try
				{
					var messages = App.Record<ShowMessageSC>();
					Player.Frames(300);
					Assert.True(KillSwitch.hasRestrictive);
					Assert.Contains(messages, m => m.windowStyle == "Popup_KillSwitchRestrictive");
					Assert.Equal("InitBeforeLoginSplashPage", App.ActiveScene());
				}
				finally
				{
					killSwitch["restrictive"] = new JArray();
					KillSwitch.hasRestrictive = false;
					Player.Version = "1.0.0";
				}
			}
		}

		[Fact]
		public void LoginStoresTheSessionAndRunsTheAfterLoginChainToTheGoToScene()
		{
			StartToHomePage(paid: true);
			var loads = App.Record<LoadSceneSC>();
			App.SubmitLogin(EMAIL, PASSWORD);
			Assert.True(Player.RunUntil(() => loads.Any(l => l.m_scene == "StudentHomepageMain"), 600), "no go-to scene");
			Assert.Equal(new[] { "LoginPage", "IntermediaryRotationScene", "InitAfterLogin", "StudentHomepageMain" }, loads.Select(l => l.m_scene).Distinct().ToArray());
			Assert.False(string.IsNullOrEmpty(PlayerPrefs.GetString(AppSessionManager.TOKEN_PLAYER_PREFS)));
			Assert.False(string.IsNullOrEmpty(PlayerPrefs.GetString(AppSessionManager.CONTENT_HASH_PLAYER_PREFS)));
			Assert.True(Player.RunUntil(() => PlayerPrefs.HasKey("LoadingSceneFacts"), 200), "facts not fetched");
		}

		[Fact]
		public void TheUnpaidAccountsLoginLandsOnTheSubscriptionPageWhoseButtonGoesToTheMarketingPage()
		{
			StartToHomePage();
			App.SubmitLogin(EMAIL, PASSWORD);
			Assert.True(Player.RunUntil(() => App.ActiveScene() == "SubscriptionPage" && !CYDAVIK.Core.V1.Scenes.SceneLoader.instance.IsLoadingProcessActive, 900), "no subscription page");
			Assert.True(CYDAVIK.DalneTia.UserData.UserDataManager.instance.IsExpiredAccount());
			Player.Frame();
			System.IO.StringWriter said = new System.IO.StringWriter();
			Driver typed = new Driver(said);
			Assert.True(typed.Execute("click Buy subscription!"));
			Assert.Equal("no active object 'Buy subscription!'", said.ToString().Trim());
			Assert.True(typed.Execute("wait x"));
			Assert.Contains("'x'", said.ToString().Split('\n')[1]);
			typed.Execute("click Buy subcription!");
			Assert.True(Player.RunUntil(() => App.ActiveScene() == "MarketingPage", 100), "no marketing page");
		}

		[Fact]
		public void OutsideTheUSMarketTheLoginPageOpensItsInternationalView()
		{
			string assets = Player.AssetsRoot;
			string copy = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "cydavik-tests", System.Guid.NewGuid().ToString("N"));
			foreach (string file in System.IO.Directory.GetFiles(assets, "*", System.IO.SearchOption.AllDirectories))
			{
				string to = System.IO.Path.Combine(copy, System.IO.Path.GetRelativePath(assets, file));
				System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(to));
				System.IO.File.Copy(file, to);
			}
			string config = System.IO.Path.Combine(copy, "Resources", "AppDataConfig.json");
			System.IO.File.WriteAllText(config, System.IO.File.ReadAllText(config).Replace("\"market\": \"US\"", "\"market\": \"CN\""));
			try
			{
				Player.AssetsRoot = copy;
				StartToHomePage();
				new Driver(System.Console.Out).Execute("click Go to login Server Ok");
				Assert.True(Player.RunUntil(() => GameObject.Find("LoginUI_Tablet_INTL(Clone)") != null, 200), "no international login view");
				Assert.NotNull(Driver.Find("LoginButton"));
			}
			finally
			{
				Player.AssetsRoot = assets;
			}
		}

		[Fact]
		public void WrongPasswordShowsTheIncorrectTextAndEmptyFieldsAreCaughtBeforeAnyRequest()
		{
			StartToHomePage();
			App.SubmitLogin(EMAIL, "wrong-one");
			Assert.True(Player.RunUntil(() => ErrorText().Contains("incorrect"), 200), "no error text");
			Assert.False(CYDAVIK.UI.V1.LoadingIndicatorHandler.instance.IsShowing());
			Assert.Equal("LoginPage", App.ActiveScene());

			int logins = Driver.Server.RequestLog.Count(r => r == "member_login");
			Driver.Type(Driver.Find("InputFieldEmail"), "");
			Driver.Type(Driver.Find("InputFieldPassword"), "");
			Driver.Click(Driver.Find("LoginButton"));
			Assert.Equal("Please enter an email address and password.", ErrorText());
			Driver.Type(Driver.Find("InputFieldEmail"), EMAIL);
			Assert.Equal("Please enter a password.", ErrorText());
			Player.Frames(20);
			Assert.Equal(logins, Driver.Server.RequestLog.Count(r => r == "member_login"));
		}

		[Fact]
		public void ForgotPasswordOnTheLoginPageMailsTheAccountWithoutASessionAndConfirms()
		{
			StartToHomePage();
			new Driver(System.Console.Out).Execute("click Go to login Server Ok");
			Assert.True(Player.RunUntil(() => ShellTests.Shown("ForgotPasswordButton"), 200), "no login form");
			Player.Frames(20);
			Driver.Click(Driver.Find("ForgotPasswordButton"));
			Assert.True(Player.RunUntil(() => ShellTests.Shown("SendButton"), 100), "no forgot-password popup");
			Driver.Type(Driver.Find("EmailInput"), EMAIL);
			Driver.Click(Driver.Find("SendButton"));
			Assert.True(Player.RunUntil(() => ShellTests.Shown("CTAButton"), 100), "no confirmation");
			Assert.Contains("password_reset_mail", Driver.Server.RequestLog);
		}

		[Fact]
		public void SecondStartOnAFreshServerRevalidatesTheKeptSessionAndATokenItDoesNotKnowLogsOut()
		{
			StartToHomePage(paid: true);
			App.SubmitLogin(EMAIL, PASSWORD);
			Assert.True(Player.RunUntil(() => App.ActiveScene() == "InitAfterLogin", 600));
			Player.Frames(100);

			// the paid flag is not kept: a start restores the session to the subscription page
			App.Start(3, true);
			var loads = App.Record<LoadSceneSC>();
			Assert.True(Player.RunUntil(() => loads.Any(l => l.m_scene == "SubscriptionPage"), 900), "no subscription page after restore");
			Assert.DoesNotContain(loads, l => l.m_scene == "StudentHomepageMain" || l.m_scene == "LoginPage" || l.m_scene == "NonMemberHomePage");

			App.Start(3, true, true);
			loads = App.Record<LoadSceneSC>();
			Assert.True(Player.RunUntil(() => loads.Any(l => l.m_scene == "StudentHomepageMain"), 900), "no go-to scene after restore");
			Assert.DoesNotContain(loads, l => l.m_scene == "LoginPage" || l.m_scene == "NonMemberHomePage");
			Assert.Contains("member_revalidate", Driver.Server.RequestLog);

			System.IO.File.Delete(System.IO.Path.Combine(Player.PersistentDataPath, StandIn.Server.Server.StateFileName));
			StartToHomePage(true);
			Assert.False(PlayerPrefs.HasKey(AppSessionManager.TOKEN_PLAYER_PREFS));
		}

		[Fact]
		public void LogoutClearsTheSessionAndTheBackKeyOnAnEmptyStackAsksToEndTheSession()
		{
			StartToHomePage(paid: true);
			App.SubmitLogin(EMAIL, PASSWORD);
			Assert.True(Player.RunUntil(() => PlayerPrefs.HasKey(AppSessionManager.TOKEN_PLAYER_PREFS), 300));
			Assert.True(Player.RunUntil(App.AtHome, 900), "no homepage");

			Transmitter.instance.Send(new LogoutSC());
			Assert.True(Player.RunUntil(() => App.ActiveScene() == "NonMemberHomePage", 600), "no NonMemberHomePage after logout");
			Assert.False(PlayerPrefs.HasKey(AppSessionManager.TOKEN_PLAYER_PREFS));

			var popups = App.Record<ShowMessageSC>();
			new Driver(System.Console.Out).Execute("back");
			Player.Frames(5);
			Assert.Contains(popups, m => m.windowStyle == "Popup_EndSessionConfirmation");
		}

		[Fact]
		public void StoredVersionBelowClearDataBelowVersionWipesTheStoredDataOnce()
		{
			App.Start(3);
			Player.Frames(10);
			PlayerPrefs.SetString("appVersion", "0.9.0");
			PlayerPrefs.SetString(AppSessionManager.TOKEN_PLAYER_PREFS, "old-token");
			App.Start(10, true);
			Assert.False(PlayerPrefs.HasKey(AppSessionManager.TOKEN_PLAYER_PREFS));
			Assert.Equal(Application.version, PlayerPrefs.GetString("appVersion"));

			PlayerPrefs.SetString("LoadingSceneFacts", "{}");
			App.Start(10, true);
			Assert.Equal("{}", PlayerPrefs.GetString("LoadingSceneFacts"));
		}

		[Fact]
		public void PageViewsAndLoginOutcomesReachTheServer()
		{
			StartToHomePage();
			int before = Driver.Server.ReceivedEvents.Count;
			App.SubmitLogin(EMAIL, "wrong-one");
			Player.Frames(50);
			Driver.Type(Driver.Find("InputFieldPassword"), PASSWORD);
			Driver.Click(Driver.Find("LoginButton"));
			Assert.True(Player.RunUntil(() => Driver.Server.ReceivedEvents.Skip(before).Any(e => e.ToString().Contains("@login:success")), 900), "no login success event");
			string sent = string.Join("\n", Driver.Server.ReceivedEvents.Skip(before));
			Assert.Contains("@login:fail", sent);
			Assert.Contains("native login page", sent);
		}

		[Fact]
		public void PlaceholderPagesGoWhereTheirButtonsSay()
		{
			StartToHomePage();
			Player.Frame();
			Driver driver = new Driver(System.Console.Out);
			driver.Execute("click got to subscription");
			Assert.True(Player.RunUntil(() => App.ActiveScene() == "SubscriptionPage", 100));
			Player.Frame();
			driver.Execute("click Buy subcription!");
			Assert.True(Player.RunUntil(() => App.ActiveScene() == "MarketingPage", 100));
			Player.Frame();
			driver.Execute("click Go to login Server Ok");
			Assert.True(Player.RunUntil(() => App.ActiveScene() == "LoginPage", 100));
		}
	}
}
