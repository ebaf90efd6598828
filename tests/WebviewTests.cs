// Issue 8's web view jobs: site pages in the app's web view with the session cookies, as a scene and as a popup,
// blank-and-hide, the offline page and back through the web history; and the site's calls to the app.
using System.Linq;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.Webview;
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
			Player.RunUntil(() => !ShellTests.Loading(), 300);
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
	}
}
