// The movie theater: after a login, the page's scene-load call opens the theater, whose category pages come
// from get_navigation_build_by_key and the CDN; a video chosen opens TheaterVideo, which plays it with its lyrics and
// glossary and reports its end.
using System.Collections;
using System.Reflection;
using CYDAVIK.MovieTheater.V1;
using Host;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
	public class TheaterTests
	{
		[Fact]
		public void TheaterLoadsItsCategoryPagesAndAChosenVideoPlaysInTheaterVideoWithLyricsAndGlossaryAndItsEndIsReported()
		{
			ShellTests.LogInToAWebPage();
			new Driver(System.Console.Out).Execute("web uniwebview://loadscene:MovieTheater");
			MovieTheaterPage page = null;
			FieldInfo pages = typeof(MovieTheaterPage).GetField("m_pageMap", BindingFlags.NonPublic | BindingFlags.Instance);
			Assert.True(App.Eventually(() => (page = Object.FindObjectOfType<MovieTheaterPage>()) != null && ((ICollection)pages.GetValue(page)).Count == 2, 600), "the theater's pages did not load");
			Assert.Contains("get_navigation_build_by_key", Driver.Server.RequestLog);

			Driver.Click(Driver.Find("Theater A-Z Songs"));
			GameObject video = null;
			Assert.True(App.Eventually(() => (video = GameObject.Find("The ABC Song")) != null, 100), "no video of the category");
			Assert.Equal("ABC", video.GetComponentInChildren<TextMeshProUGUI>().text);
			Assert.Null(GameObject.Find("Row Your Boat"));

			Driver.Click(video);
			MediaPlayerCtrl player = null;
			Assert.True(App.Eventually(() => App.ActiveScene() == "TheaterVideo" && (player = Object.FindObjectOfType<MediaPlayerCtrl>()) != null
				&& player.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, 600), "the video is not playing");
			Assert.True(Driver.Find("LyricsButton").activeSelf);
			Assert.True(App.Eventually(() => Driver.Find("LyricsText").GetComponent<TextMeshProUGUI>().text.Contains(">A<"), 100), "no lyrics");
			Driver.Click(Driver.Find("GlossaryButton"));
			Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED, player.GetCurrentState());
			Assert.True(App.Eventually(() => System.Linq.Enumerable.Any(CYDAVIK.DalneTia.Webview.UnityWebviewController.instance.m_Webview.LoadedUrls, u => u.EndsWith("/html5/popups/movie_glossary.php?cid=3201")), 100), "the glossary is not opened");
			Assert.Equal(CYDAVIK.DalneTia.Webview.WebviewStatus.WebviewPopupVisible, CYDAVIK.DalneTia.Webview.UnityWebviewController.instance.GetWebviewStatus());
			Driver.Click(Driver.Find("PlayButton"));
			Assert.True(App.Eventually(() => Driver.Server.RequestLog.Contains("user_end_activity"), 400), "the end was not reported");
		}

		[Fact]
		public void PlayAllPlaysTheCategorysVideosInTurn()
		{
			ShellTests.LogInToAWebPage();
			new Driver(System.Console.Out).Execute("web uniwebview://loadscene:MovieTheater");
			Assert.True(App.Eventually(() => GameObject.Find("Theater Classic Songs") != null && Object.FindObjectOfType<MovieTheaterPage>() != null, 600), "no theater");
			Player.Frames(30);
			Driver.Click(Driver.Find("Theater Classic Songs"));
			Assert.True(App.Eventually(() => GameObject.Find("Row Your Boat") != null && GameObject.Find("The ABC Song") != null, 300), "no videos of the category");
			Driver.Click(Object.FindObjectOfType<MovieTheaterPage>().transform.Find("Content/MovieTheater/ScreenTarget/NavigationUI/TheaterScroll/Mask/Content/ButtonWithParameters/PlayButton").gameObject);
			CYDAVIK.Video.V1.VideoPlayer player = null;
			Assert.True(App.Eventually(() => App.ActiveScene() == "TheaterVideo" && (player = Object.FindObjectOfType<CYDAVIK.Video.V1.VideoPlayer>()) != null && player.VideoName == "Row Your Boat", 600), "the first video is not playing");
			Assert.True(App.Eventually(() => player.VideoName == "The ABC Song" && Object.FindObjectOfType<MediaPlayerCtrl>().GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, 600), "the second video does not follow");
		}
	}
}
