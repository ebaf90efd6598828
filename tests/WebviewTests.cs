// The web view tests: site pages in the app's web view with the session cookies, as a scene and as a popup,
// blank-and-hide, the offline page and back through the web history; and the site's calls to the app.
using System.Linq;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.Webview;
using CYDAVIK.UnityAudio.V1;
using Host;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
	public class WebviewTests
	{
		private static UnityWebview View { get { return UnityWebviewController.instance.m_Webview; } }

		private static string Cookie(string name)
		{
			return View.GetCookie(UnityWebviewController.m_primaryDomain, name);
		}

		[Fact]
		public void AWebPathLoadsWithTheSessionCookiesAsSceneAndPopupAndTheBackKeyWalksTheWebHistory()
		{
			ShellTests.LogInToAWebPage();
			Assert.Equal("GenericEmptyWebview", App.ActiveScene());
			Assert.StartsWith(Driver.Server.Url + "/html5/abc/path_section", View.currentUrl);
			Assert.True(View.Visible);
			Assert.False(string.IsNullOrEmpty(Cookie("plog")));
			Assert.False(string.IsNullOrEmpty(Cookie("ulog")));
			Assert.Equal("trk-0001", Cookie("track"));

			Transmitter.instance.Send(new LoadSceneSC("/html5/abc/storybooks"));
			ShellTests.Settle();
			Assert.StartsWith(Driver.Server.Url + "/html5/abc/storybooks", View.currentUrl);
			new Driver(System.Console.Out).Execute("back");
			Player.Frames(30);
			Assert.StartsWith(Driver.Server.Url + "/html5/abc/path_section", View.currentUrl);

			Transmitter.instance.Send(new LoadWebviewPopupSC("/html5/abc/popup_page"));
			Player.Frames(30);
			Assert.Equal(WebviewStatus.WebviewPopupVisible, UnityWebviewController.instance.GetWebviewStatus());
			Assert.StartsWith(Driver.Server.Url + "/html5/abc/popup_page", View.currentUrl);
			Transmitter.instance.Send(new LoadBlankAndHideWebviewSC());
			Player.Frames(30);
			Assert.NotEqual(WebviewStatus.WebviewPopupVisible, UnityWebviewController.instance.GetWebviewStatus());

			Transmitter.instance.Send(new LoadBlankAndHideWebviewSC());
			Player.Frames(30);
			Assert.Equal("about:blank", View.currentUrl);
			Assert.False(View.Visible);

			Transmitter.instance.Send(new LoadOfflineContentWebview());
			Player.Frames(60);
			Assert.EndsWith("/OfflineContent/offline.html", View.currentUrl);
			Assert.StartsWith("file://", View.currentUrl);
		}

		private static void Web(string message, int frames = 30)
		{
			new Driver(System.Console.Out).Execute("web uniwebview://" + message);
			Player.Frames(frames);
		}

		[Fact]
		public void TheSiteCallsTheAppToLoadScenesPlayMediaAndRunAccountActions()
		{
			ShellTests.LogInToAWebPage();
			var loads = App.Record<LoadSceneSC>();
			var restores = App.Record<CYDAVIK.AppSession.V1.RestoreSessionSC>();
			var purchases = App.Record<IAPPurchaseSC>();
			Web("loadscene:/html5/abc/storybooks");
			Assert.Equal("/html5/abc/storybooks", Assert.Single(loads).m_scene);
			ShellTests.Settle();

			Web("{\"action\":\"addSound\",\"audioPath\":\"/audio/song.mp3?v=1\",\"soundId\":5,\"type\":\"content\"}", 60);
			Assert.Contains("WebviewToSiteAudioMessage(5, 'loaded', 1)", View.EvaluatedScripts);
			Web("{\"action\":\"play\",\"playerId\":5,\"position\":0}", 90);
			Assert.Contains("WebviewToSiteAudioMessage(5, 'playing', 'nil')", View.EvaluatedScripts);
			Assert.Contains("WebviewToSiteAudioMessage(5, 'complete', 'nil')", View.EvaluatedScripts);
			Web("{\"action\":\"addSound\",\"audioPath\":\"/audio/song.mp3?v=1\",\"soundId\":6,\"type\":\"background\"}", 60);
			Web("{\"action\":\"play\",\"playerId\":6,\"position\":0}", 10);
			UnityAudioPlayerController audio = UnityAudioPlayerController.instance;
			UniWebView.SimulateMessage("uniwebview://{\"action\":\"getPlayerProperties\",\"playerId\":6}");
			Assert.Equal("WebviewToSiteAudioMessage(6, 'position', " + audio.GetTimeAsSeconds("6").ToString(System.Globalization.CultureInfo.InvariantCulture) + ")", View.EvaluatedScripts.Last());
			Player.Frames(10);
			Assert.True(audio.IsPlaying("6"), "asking for the sound's properties stopped it");
			// the parent turns background music off (as the parent audio settings page does), then the page opens another page
			CYDAVIK.DalneTia.UserData.UserDataManager.instance.CurrentMasterUserSettings.audioNoBackgroundMusic = true;
			Assert.Equal(0, App.Exceptions(() => Web("loadscene:/html5/abc/path_section")));
			ShellTests.Settle();
			Web("{\"action\":\"showVideo\",\"videoPath\":\"/video/a.mp4\",\"showControl\":true,\"movieId\":3}", 60);
			Assert.Contains("videoEnded()", View.EvaluatedScripts);
			Web("{\"action\":\"noSuchAction\"}");

			Web("{\"action\":\"setUserTickets\",\"numberOfTickets\":\"7\"}");
			Assert.Equal(7, CYDAVIK.DalneTia.UserData.UserDataManager.instance.GetCurrentUser().m_points);
			Assert.Equal("7", ShellTests.Text("TicketsText"));
			Web("{\"action\":\"validateLogin\",\"isGoTo\":false}");
			Web("{\"action\":\"login\",\"emailAddress\":\"parent@example.com\",\"password\":\"garden42\"}");
			Assert.Equal(2, restores.Count);
			Transmitter.instance.Send(new LoadSceneSC("/html5/abc/path_section"));
			ShellTests.Settle();

			var logs = new System.Collections.Generic.List<string>();
			UnityEngine.Application.LogCallback log = (text, trace, type) => logs.Add(text);
			UnityEngine.Application.logMessageReceived += log;
			Web("{\"action\":\"inAppPurchase\",\"productId\":\"com.example.learningapp.monthly\",\"userId\":\"1000\"}");
			UnityEngine.Application.logMessageReceived -= log;
			Assert.Equal("com.example.learningapp.monthly", Assert.Single(purchases).productId);
			// the store stand-in answers unpaid, and the page's indicator goes off
			Assert.Contains(logs, l => l.Contains("purchase of com.example.learningapp.monthly failed: PurchasingUnavailable"));
			Assert.False(CYDAVIK.UI.V1.LoadingIndicatorHandler.instance.IsShowing());
			// the store stand-in never completes a purchase: a test hands the receipt on as if it had
			Transmitter.instance.Send(new IAPPurchaseSucceedSC("{\"Payload\":\"receipt\",\"TransactionID\":\"t1\"}"));
			Assert.True(Player.RunUntil(() => Driver.Server.RequestLog.Contains("process_purchase"), 200), "no purchase verification");
			Player.Frames(20);
			Assert.DoesNotContain(loads, l => l.m_scene == "LoginPage");

			Web("{\"action\":\"displayAgeGateWithNavTo\",\"url\":\"/html5/abc/grownups\",\"openBrowser\":false}");
			Assert.True(ShellTests.Shown("SwipeBackgroundHitBox"));
			new Driver(System.Console.Out).Execute("drag SwipeBackgroundHitBox 20 0");
			Assert.True(ShellTests.Shown("SwipeBackgroundHitBox"));
			Assert.DoesNotContain(loads, l => l.m_scene == "/html5/abc/grownups");
			new Driver(System.Console.Out).Execute("drag SwipeBackgroundHitBox@0.1,0.5 80 0");
			Player.Frames(2);
			Assert.False(ShellTests.Shown("SwipeBackgroundHitBox"));
			Assert.Contains(loads, l => l.m_scene == "/html5/abc/grownups");
			ShellTests.Settle();

			var logouts = App.Record<CYDAVIK.AppSession.V1.LogoutSC>();
			Web("{\"action\":\"logout\"}", 2);
			Assert.Single(logouts);
			Assert.True(Player.RunUntil(() => App.ActiveScene() == "NonMemberHomePage", 600), "no NonMemberHomePage after logout");

			var logins = App.Record<CYDAVIK.AppSession.V1.CallLoginSC>();
			Web("{\"action\":\"openPopup\",\"type\":\"libraryLogin\"}");
			Driver.Type(Driver.Find("EmailInputField"), "parent@example.com");
			Driver.Type(Driver.Find("PasswordInputField"), "garden42");
			Driver.Click(Driver.Find("LoginButton"));
			Assert.Equal("parent@example.com", Assert.Single(logins).Login);
		}
	}
}
