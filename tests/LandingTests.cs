// The landing tests: the zoo and farm landings, their maps and animal pages with the fact player, the shopping plaza and
// its shops, the site map, the parameter button handlers and the debug options; each after a login, reached through
// the app's own scene-load command and then by the pages' buttons.
using Action = System.Action<Newtonsoft.Json.Linq.JObject>;
using System.Linq;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using ZooAnimalPage = CYDAVIK.DalneTia.AnimalPages.AnimalPage;
using CYDAVIK.UnityAudio.V1;
using GAF.Core;
using Host;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
	public class LandingTests
	{
		/// <summary>From the start through the login page with the parent account, until the animal catalogue is in.</summary>
		private static void StartLoggedIn(Action child = null)
		{
			App.LogIn(() => child?.Invoke(Driver.Server.State.Member("1001")));
			Assert.True(Player.RunUntil(() => Driver.Server.RequestLog.Contains("animal_get_info"), 300), "no animal catalogue");
			Player.Frames(30);
		}

		/// <summary>Sends the app's scene-load command and, unless the scene is a persistent one, waits until it is loaded.</summary>
		private static void Open(string scene, bool wait = true)
		{
			Assert.True(Player.RunUntil(() => !SceneLoader.instance.IsLoadingProcessActive, 300), "still loading");
			Transmitter.instance.Send(new LoadSceneSC(scene));
			if (wait)
			{
				Arrive(scene);
			}
		}

		/// <summary>Waits until the scene is the active one and its load has finished.</summary>
		private static void Arrive(string scene)
		{
			Assert.True(Player.RunUntil(() => App.ActiveScene() == scene && !SceneLoader.instance.IsLoadingProcessActive, 300), "no scene " + scene);
		}

		/// <summary>Runs the test with the logged-in child (Sam) changed on the server, then puts Sam back.</summary>
		private static void WithChild(Action change, System.Action test)
		{
			JObject saved = null;
			try
			{
				StartLoggedIn(sam => { saved = (JObject)sam.DeepClone(); change(sam); });
				test();
			}
			finally
			{
				JObject sam = Driver.Server.State.Member("1001");
				foreach (JProperty property in saved.Properties())
				{
					sam[property.Name] = property.Value.DeepClone();
				}
			}
		}

		/// <summary>Waits until the page has registered the named button, then taps it.</summary>
		private static void Tap(string name)
		{
			Driver.Click(Registered(name));
		}

		private static GameObject Registered(string name)
		{
			Assert.True(Player.RunUntil(() => GameObject.Find(name) != null && GameObject.Find(name).GetComponent<PointerEventHandler>() != null, 300), "no button " + name);
			return Driver.Find(name);
		}

		private static string Text(string name)
		{
			return Driver.Find(name).GetComponent<TextMeshProUGUI>().text;
		}

		[Fact]
		public void ZooLandingOpensTheMapAnAnimalItsFactsAndStepsThroughFactsAndAnimals()
		{
			StartLoggedIn();
			Open("ZooIntro", false);
			Assert.True(Player.RunUntil(() => GameObject.Find("ZooKeeper") != null, 300), "no zoo landing");
			GAFMovieClip keeper = Driver.Find("ZooKeeper").GetComponentInChildren<GAFMovieClip>();
			Assert.True(Player.RunUntil(() => UnityAudioPlayerController.instance.IsPlaying("zoo_landing_zookeeper_vo"), 300), "no keeper voice-over");
			Assert.Equal("_zoogirl_intro", keeper.currentSequence.name);
			Assert.True(Player.RunUntil(() => keeper.currentSequence.name == "_zoogirl_idle", 300), "keeper not idle");
			Player.Wait(0.6f);
			Tap("ZooKeeper");
			Assert.Equal("_zoogirl_intro", keeper.currentSequence.name);
			Assert.True(keeper.isPlaying());
			Assert.True(UnityAudioPlayerController.instance.IsPlaying("zoo_landing_zookeeper_vo"));

			Tap("ZooMap");
			Assert.False(keeper.gameObject.activeInHierarchy);

			Tap("lion");
			Assert.True(Player.RunUntil(() => GameObject.Find("FactText") != null && Text("FactText") != "", 300), "no facts");
			Assert.Equal("A lion can roar.", Text("FactText"));
			Assert.Equal("zoo", Object.FindObjectOfType<ZooAnimalPage>().GetMapNameForAnalysis());
			Assert.True(Player.RunUntil(() => UnityAudioPlayerController.instance.IsPlaying("animal_fact_lion0"), 200), "fact not voiced");
			MediaPlayerCtrl movie = Driver.Find("MovieTexture").GetComponent<MediaPlayerCtrl>();
			Assert.True(Player.RunUntil(() => movie.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, 100), "no animal video");
			Tap("AnimationButton");
			Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED, movie.GetCurrentState());

			Driver.Click(Driver.Find("PlayButton"));
			Assert.False(UnityAudioPlayerController.instance.IsPlaying("animal_fact_lion0"));
			Driver.Click(Driver.Find("PlayButton"));
			Assert.True(UnityAudioPlayerController.instance.IsPlaying("animal_fact_lion0"));

			Driver.Click(Driver.Find("NextButton"));
			Assert.Equal("A lion lives in a group called a pride.", Text("FactText"));
			Driver.Click(Driver.Find("NextButton"));
			Assert.Equal("A lion can roar.", Text("FactText"));
			Driver.Click(Driver.Find("PreviousButton"));
			Assert.Equal("A lion lives in a group called a pride.", Text("FactText"));

			Tap("RightCarouselButton");
			Assert.True(Player.RunUntil(() => Object.FindObjectOfType<ZooAnimalPage>().GetPageID() == "giraffe" && GameObject.Find("FactText") != null && Text("FactText") == "A giraffe has a long neck.", 300), "no next animal");
			Tap("LeftCarouselButton");
			Assert.True(Player.RunUntil(() => GameObject.Find("FactText") != null && Text("FactText") == "A lion can roar.", 300), "no previous animal");

			Tap("ZooMap");
			Assert.True(Player.RunUntil(() => App.ActiveScene() == "ZooMap" && GameObject.Find("lion") != null, 300), "map button");

			// changing animals released the hidden zoo page; asking for the zoo again builds it anew
			Open("ZooIntro", false);
			Assert.True(Player.RunUntil(() => GameObject.Find("ZooKeeper") != null, 300), "zoo not rebuilt");
			Assert.True(keeper == null, "the released zoo page was kept");
		}
	
		[Fact]
		public void FarmLandingPlaysTheFarmerAndTheBarnOpensTheFarmMapAndItsAnimals()
		{
			StartLoggedIn();
			Open("FarmIntro", false);
			Assert.True(Player.RunUntil(() => GameObject.Find("Farmer") != null, 300), "no farm landing");
			GAFMovieClip farmer = Driver.Find("Farmer").GetComponentInChildren<GAFMovieClip>();
			Assert.True(Player.RunUntil(() => farmer.isPlaying() && UnityAudioPlayerController.instance.IsPlaying("farm_landing_farmer_vo"), 300), "no farmer voice-over");

			Tap("Barn");
			Arrive("FarmMap");
			Tap("cow");
			Assert.True(Player.RunUntil(() => GameObject.Find("FactText") != null && Text("FactText") == "A cow eats grass.", 300), "no cow page");
			Assert.Equal("farm", Object.FindObjectOfType<ZooAnimalPage>().GetMapNameForAnalysis());
			Tap("RightCarouselButton");
			Assert.True(Player.RunUntil(() => GameObject.Find("FactText") != null && Text("FactText") == "A pig likes mud.", 300), "no next farm animal");
		}

		[Fact]
		public void PlazaShowsTheBoysStoreAndOpensEveryShopAndTheClothingToggleOpensTheGirlsShop()
		{
			WithChild(sam => sam["girl_features"] = true, () =>
			{
				Open("ShoppingPlaza");
				Tap("ToyStore");
				Assert.Null(GameObject.Find("GirlsClothingShop"));
				Arrive("ToyStore");
				Assert.Equal("horizontal", SceneLoader.instance.navigateParameters["bar_type"]);
				Open("ShoppingPlaza");
				Tap("PetsShop");
				Arrive("PetsShop");
				Open("ShoppingPlaza");
				Tap("FurnitureShop");
				Arrive("FurnitureShopLanding");
				Tap("ShoppingPlaza");
				Arrive("ShoppingPlaza");
				Tap("BoysClothing");
				Assert.True(Player.RunUntil(() => App.ActiveScene() == "BoysClothing" && GameObject.Find("ToggleButton") != null, 300), "boys clothing");
				Driver.Click(Driver.Find("ToggleButton"));
				Arrive("GirlsClothingShop");
			});
		}

		[Fact]
		public void PlazaShowsTheGirlsStoreToAGirlAndTheBoysPageHidesTheToggleWithoutGirlFeatures()
		{
			WithChild(sam => sam["gender"] = "F", () =>
			{
				Open("ShoppingPlaza");
				Tap("GirlsClothingShop");
				Assert.Null(GameObject.Find("BoysClothing"));
				Arrive("GirlsClothingShop");
				Open("BoysClothing");
				Assert.True(Player.RunUntil(() => GameObject.Find("ShoppingPlaza") != null, 300), "boys clothing");
				Assert.Null(GameObject.Find("ToggleButton"));
			});
		}

		[Fact]
		public void AShopsItemStoreButtonLoadsTheItemStorePageInTheWebView()
		{
			StartLoggedIn();
			Open("BoysClothing");
			Tap("clothing,boys");
			Assert.True(Player.RunUntil(() => CYDAVIK.DalneTia.Webview.UnityWebviewController.instance.m_Webview.LoadedUrls.Any(u => u.EndsWith("/html5#app/sitemap/clothing_itemstore?zone=boys")), 300), "no item store");
		}

		[Fact]
		public void SiteMapListsTheAreasAndEachOpensItsScene()
		{
			StartLoggedIn();
			string[] areas = { "ZooIntro", "FarmIntro", "ShoppingPlaza", "ToyStoreLanding", "PetsShopLanding" };
			string[] scenes = { "ZooIntro", "FarmIntro", "ShoppingPlaza", "ToyStore", "PetsShop" };
			for (int i = 0; i < areas.Length; i++)
			{
				Open("SiteMap");
				Tap(areas[i]);
				Transform list = Driver.Find("GoToSceneWithGlow").transform;
				Assert.Equal(areas, Enumerable.Range(0, list.childCount).Select(c => list.GetChild(c).name).ToArray());
				Assert.True(Player.RunUntil(() => SceneLoader.instance.currentSceneName == scenes[i] && !SceneLoader.instance.IsLoadingProcessActive, 300), "no " + scenes[i]);
			}
		}
	
		[Fact]
		public void SiteMapButtonsDoWhatTheirParametersSayOnTapHoldAndHover()
		{
			StartLoggedIn();
			Driver driver = new Driver(System.Console.Out);
			var messages = App.Record<ShowMessageSC>();
			var loads = App.Record<LoadSceneSC>();
			Open("SiteMap");
			Image zoo = Registered("ZooIntro").GetComponent<Image>();
			Assert.True(Player.RunUntil(() => !RequiredPath("LoadingIndicator").activeInHierarchy, 300), "indicator stays");

			driver.Execute("hover ZooIntro 0.6");
			Player.Wait(0.6f);
			Assert.Equal(0f, zoo.color.a, 2);
			driver.Execute("hold ZooIntro 0.7");
			Assert.True(UnityAudioPlayerController.instance.IsPlaying("ZooIntro"), "hold sound");
			Assert.DoesNotContain(loads, l => l.m_scene == "ZooIntro");

			Tap("Help");
			Assert.Contains(messages, m => m.windowStyle == "Popup_OnlineWarning" && m.controllerType == typeof(CYDAVIK.DalneTia.Popups.OnlineWarningPopup));
			Assert.True(Player.RunUntil(() => UnityAudioPlayerController.instance.IsPlaying("site_map_help"), 10), "tap sound");

			Tap("MoreAreas");
			Assert.Equal(270f, Driver.Find("Arrow").transform.eulerAngles.z, 1);
			Player.Wait(0.6f);
			Tap("MoreAreas");
			Assert.Null(GameObject.Find("BoysClothing"));
			Player.Wait(0.6f);
			Tap("MoreAreas");
			Tap("BoysClothing");
			Arrive("BoysClothing");

			Open("SiteMap");
			Tap("Library");
			Assert.True(Player.RunUntil(() => loads.Any(l => l.m_scene == "SubjectPageMain"), 100), "library");
			Assert.True(App.Eventually(() => App.ActiveScene() == "SubjectPageMain" && GameObject.Find("Grid") != null && Driver.Find("Grid").transform.childCount == 3, 400), "no library page");
			Assert.Equal("Library", Driver.Find("Header").transform.Find("Label").GetComponent<TMPro.TextMeshProUGUI>().text);
			Assert.Equal(2, Object.FindObjectsOfType<CYDAVIK.SubjectPage.SubjectPageCategory>().Length);
		}

		private static GameObject RequiredPath(string name)
		{
			return GameObject.Find("RequiredComponents").transform.Find(name).gameObject;
		}
	
		[Fact]
		public void DebugStartActivityOpensTheActivityByItsPathAndStartReadToMeItsVideoButNoCidThatIsNoNumberOrUnknown()
		{
			// The unpaid account's subscription page: the server holds the member content back, so nothing opens.
			App.Start();
			Assert.True(App.Eventually(() => App.ActiveScene() == "NonMemberHomePage", 600), "no NonMemberHomePage");
			App.SubmitLogin("parent@example.com", "garden42");
			Assert.True(App.Eventually(() => App.ActiveScene() == "SubscriptionPage" && !SceneLoader.instance.IsLoadingProcessActive, 900), "no subscription page");
			Driver.Click(Driver.Find("SRDebuggerTrigger"));
			Driver.Type(Driver.Find("cidValue"), "2001");
			Driver.Click(Driver.Find("TestActivityByCID"));
			Assert.True(App.Eventually(() => Driver.Server.RequestLog.Contains("activitygroup_getactivityinfo"), 300), "no activity info asked");
			Player.Frames(30);
			Assert.Equal("SubscriptionPage", App.ActiveScene());
			Driver.Type(Driver.Find("cidValue"), "3101");
			Driver.Click(Driver.Find("TestReadToMeByCID"));
			Assert.True(App.Eventually(() => App.ActiveScene() == "TestReadToMe" && Driver.Server.RequestLog.Contains("user_start_activity"), 600), "no read-to-me start asked");
			Player.Frames(120);
			Assert.All(Object.FindObjectsOfType<MediaPlayerCtrl>(), v => Assert.NotEqual(MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, v.GetCurrentState()));

			StartLoggedIn();
			var loads = App.Record<LoadSceneSC>();
			Driver.Click(Driver.Find("SRDebuggerTrigger"));
			Driver.Type(Driver.Find("cidValue"), "abc");
			Driver.Click(Driver.Find("TestActivityByCID"));
			Driver.Click(Driver.Find("TestReadToMeByCID"));
			Player.Frames(30);
			Assert.Empty(loads);
			Assert.Equal(0, App.Exceptions(() =>
			{
				Driver.Type(Driver.Find("cidValue"), "9999");
				Driver.Click(Driver.Find("TestActivityByCID"));
				Player.Frames(30);
			}));
			Assert.Empty(loads);
			Driver.Type(Driver.Find("cidValue"), "2001");
			Driver.Click(Driver.Find("TestActivityByCID"));
			Assert.True(Player.RunUntil(() => App.ActiveScene() == "PaintByMain" && GameObject.Find("ColorButtonWords(Clone)") != null, 600), "no paint-by");
			Driver.Type(Driver.Find("cidValue"), "3101");
			Driver.Click(Driver.Find("TestReadToMeByCID"));
			MediaPlayerCtrl video = null;
			Assert.True(Player.RunUntil(() => App.ActiveScene() == "TestReadToMe" && (video = Object.FindObjectOfType<MediaPlayerCtrl>()) != null && video.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, 600), "no read-to-me video");
		}

		[Fact]
		public void DebugOptionsOpenTheirScenesAndSwitchTheServer()
		{
			StartLoggedIn();
			var loads = App.Record<LoadSceneSC>();
			var webviewLoads = App.Record<LoadWebviewSceneSC>();
			Driver.Click(Driver.Find("SRDebuggerTrigger"));
			Driver.Click(Driver.Find("LoadUnityCallTest"));
			Assert.Contains(webviewLoads, l => l.sceneName == "/html5/unitycalltest");
			Driver.Type(Driver.Find("BookID"), "3001");
			Driver.Click(Driver.Find("GoToBook"));
			Assert.Contains(loads, l => l.m_scene == "BookPlayerMain" && l.m_parameters["cid"] == "3001");
			Assert.Null(GameObject.Find("SRDebuggerPanel"));

			StandIn.Server.Server other = new StandIn.Server.Server();
			other.Start(Driver.Server.Port + 1000);
			try
			{
				Driver.Click(Driver.Find("SRDebuggerTrigger"));
				Driver.Type(Driver.Find("APIServer"), other.Url);
				Driver.Click(Driver.Find("SetServer"));
				Assert.Equal(other.Url, PlayerPrefs.GetString("APIServer"));
				Assert.True(Player.RunUntil(() => other.RequestLog.Contains("enumerate"), 300), "no enumerate on the new server");
				Assert.True(Player.RunUntil(() => App.ActiveScene() == "NonMemberHomePage", 600), "not logged out");
			}
			finally
			{
				other.Stop();
			}
		}
	}
}
