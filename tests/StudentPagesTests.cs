// The student page tests: the student homepage after a login, and the pages reached from it (classroom, subject page, basics,
// teacher, About Me), each from the start through the app's own scenes and the server stand-in.
using System;
using System.Linq;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.StudentHomepage.V1;
using CYDAVIK.UnityAudio.V1;
using Host;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
	public class StudentPagesTests
	{
		/// <summary>From the start, through the login page with the parent account, to the student homepage.</summary>
		internal static void LogInToHomepage(Action beforeLogin = null)
		{
			App.LogIn(beforeLogin);
			Assert.True(Player.RunUntil(() => SceneLoader.instance != null && SceneLoader.instance.currentSceneName == "StudentHomepageMain"
				&& StudentHomepageControl.homepagePayload != null && GameObject.Find("CarouselDot(Clone)") != null, 900), "no student homepage");
		}

		/// <summary>An active object by name, then a path below it.</summary>
		internal static GameObject Find(string name, string below = null)
		{
			GameObject found = Driver.Find(name);
			return below == null ? found : found.transform.Find(below).gameObject;
		}

		internal static string Text(string name, string below = null)
		{
			return Find(name, below).GetComponent<TextMeshProUGUI>().text;
		}

		[Fact]
		public void LoginLandsOnTheHomepageWhoseFeaturedTileOpensItsActivityGroupAndAnActivity()
		{
			LogInToHomepage();
			Assert.Equal("+10", Text("FeaturedActivitiesButton", "Ticket/Text"));
			var loads = App.Record<LoadSceneSC>();

			Driver.Click(Driver.Find("FeaturedActivitiesButton"));
			Assert.True(Player.RunUntil(() => GameObject.Find("CategoryPopUp") != null && Find("CategoryPopUp", "ScrollView/Content").transform.childCount == 2, 600), "no activity-group popup");
			Assert.Equal("Featured Activities", Text("CategoryPopUp", "Header"));
			Driver.Click(Driver.Find("SubjectPageActivityButton(Clone)"));
			Player.Frames(5);
			Assert.Equal("/html5/games/count_apples", loads.Last().m_scene);
			Assert.Null(GameObject.Find("CategoryPopUp"));
		}

		[Fact]
		public void CarouselPagesAndATileGoesWhereItsCurrentPageSays()
		{
			LogInToHomepage();
			var loads = App.Record<LoadSceneSC>();
			Driver.Click(Find("ThingsToDoButton", "ScrollView/Arrows/NextButton"));
			Player.Frames(60);
			Driver.Click(Find("ThingsToDoButton", "ScrollView"));
			Assert.Equal("FarmIntro", loads.Last().m_scene);
		}

		[Fact]
		public void WhatsNewCarouselPagesOnItsOwnAndItsTileOpensTheItemShown()
		{
			LogInToHomepage();
			var loads = App.Record<LoadSceneSC>();
			Driver.Click(Find("WhatsNewButton", "ScrollView/Arrows/NextButton"));
			Player.Frames(60);
			Assert.Equal(0, Find("ThingsToDoButton").GetComponent<StudentHomepageScrollableButtonView>().carouselCurrentPage);
			Driver.Click(Find("WhatsNewButton", "ScrollView/Arrows/PrevButton"));
			Player.Frames(60);
			Assert.Equal(0, Find("WhatsNewButton").GetComponent<StudentHomepageScrollableButtonView>().carouselCurrentPage);
			Driver.Click(Find("WhatsNewButton", "ScrollView/Arrows/NextButton"));
			Player.Frames(60);
			Driver.Click(Find("WhatsNewButton", "ScrollView"));
			Assert.Equal("ZooIntro", loads.Last().m_scene);
		}

		[Fact]
		public void ALoginFetchesEveryImageTheHomepageNames()
		{
			System.IO.StringWriter log = new System.IO.StringWriter();
			System.IO.TextWriter console = Console.Out;
			Console.SetOut(log);
			try
			{
				LogInToHomepage();
				Player.Frames(100);
			}
			finally
			{
				Console.SetOut(console);
			}
			Assert.DoesNotContain("404 Not Found", log.ToString());
		}

		[Fact]
		public void TutorialHandGreetsANewSessionButNotAReturnWithinTheHour()
		{
			LogInToHomepage(() => PlayerPrefs.SetString("LastLogout_1001", DateTime.Now.AddMinutes(-10).ToString("yyyy-M-d HH:mm:ss")));
			Player.Frames(10);
			Assert.False(StudentHomepageTutorial.instance.gameObject.activeSelf);

			LogInToHomepage(() => PlayerPrefs.SetString("LastLogout_1001", DateTime.Now.AddHours(-2).ToString("yyyy-M-d HH:mm:ss")));
			Assert.True(StudentHomepageTutorial.instance.gameObject.activeSelf);
			GameObject cursor = StudentHomepageTutorial.instance.transform.Find("Cursor").gameObject;
			Assert.True(Player.RunUntil(() => cursor.activeSelf, 200), "no hand");
			float shown = Time.time;
			Assert.True(Player.RunUntil(() => !StudentHomepageTutorial.instance.gameObject.activeSelf, 200), "the hand did not finish");
			Assert.InRange(Time.time - shown, 2f, 2.2f);
		}

		private static string SpriteName(string name)
		{
			return Driver.Find(name).GetComponent<UnityEngine.UI.Image>().sprite.name;
		}

		[Fact]
		public void ClassroomTileOpensTheClassOfTheServerLevelAndTheToggleSwitchesKAndFirstGrade()
		{
			LogInToHomepage();
			Driver.Click(Driver.Find("ClassroomButton"));
			Assert.True(Player.RunUntil(() => GameObject.Find("ClassroomKindergartenUI(Clone)") != null && GameObject.Find("TeacherPlaceholder").transform.childCount > 0, 300), "no classroom");
			Assert.Equal("ClassroomMain", SceneLoader.instance.currentSceneName);
			Assert.Equal("level03", SpriteName("LevelIcon"));
			Assert.EndsWith("K(Clone)", GameObject.Find("TeacherPlaceholder").transform.GetChild(0).name);

			Driver.Click(Driver.Find("ClassroomToggle(Clone)"));
			Assert.True(Player.RunUntil(() => GameObject.Find("Classroom1stGradeUI(Clone)") != null && GameObject.Find("ClassroomKindergartenUI(Clone)") == null, 300), "no first grade");
			Assert.True(Player.RunUntil(() => GameObject.Find("TeacherPlaceholder").transform.childCount > 0, 100), "no teacher");
			Assert.EndsWith("1st(Clone)", GameObject.Find("TeacherPlaceholder").transform.GetChild(0).name);

			// A tap on the teacher casts its ray through the classroom's camera.
			Player.Frames(60);
			Assert.Equal(0, App.Exceptions(() =>
			{
				Driver.Click(Driver.Find("TeacherPlaceholder"));
				Player.Frames(5);
			}));
		}

		[Fact]
		public void AClassAboveLevelSixOpensInFirstGrade()
		{
			LogInToHomepage(() => Driver.Server.State.Member("1001")["path_info"]["level"] = 8);
			try
			{
				Transmitter.instance.Send(new LoadSceneSC("ClassroomMain"));
				Assert.True(Player.RunUntil(() => GameObject.Find("Classroom1stGradeUI(Clone)") != null, 300), "no first-grade classroom");
				Assert.Equal("level08", SpriteName("LevelIcon"));
			}
			finally
			{
				Driver.Server.State.Member("1001")["path_info"]["level"] = 3;
			}
		}

		[Fact]
		public void AboutMeShowsTheChildAndItsStatsPageShowsTheServerUsageStatistics()
		{
			LogInToHomepage();
			Transmitter.instance.Send(new LoadSceneSC("AboutMe"));
			Assert.True(Player.RunUntil(() => GameObject.Find("MyStats")?.GetComponent<ButtonHandler>() != null, 200), "no About Me page");
			Assert.Equal("sam", Text("Username"));

			Driver.Click(Driver.Find("MyStats"));
			Assert.True(Player.RunUntil(() => App.ActiveScene() == "MyStats" && GameObject.Find("TotalActivitiesAmount") != null && Text("TotalActivitiesAmount") != "", 300), "no stats");
			Assert.Equal("3", Text("TotalActivitiesAmount"));
			Assert.Equal("2", Text("ArtCompletionsAmount"));
			Assert.Equal("10", Text("TicketsEarnedTodayAmount"));
			Assert.Equal("2", Text("GoldStarsAmount"));
		}

		[Fact]
		public void ToddlerTimePlaysItsMusicThenTheCrankStartsAnimationsAndTheLadybugSlides()
		{
			LogInToHomepage();
			Transmitter.instance.Send(new LoadSceneSC("ToddlerTime"));
			var audio = CYDAVIK.UnityAudio.V1.UnityAudioPlayerController.instance;
			string[] music = { "five_little_monkeys", "pop_goes_the_weasel", "my_bonnie", "itsy_bitsy_spider", "london_bridge" };
			Assert.True(Player.RunUntil(() => music.Any(m => audio.IsPlaying("toddler_time_" + m)), 300), "no background music");
			Assert.True(Player.RunUntil(() => Driver.Find("Crank").GetComponent<PointerEventHandler>() != null, 100), "crank not registered");

			Driver.Click(Driver.Find("Crank"));
			Player.Frames(3);
			Assert.Contains(GameObject.FindObjectsOfType<GAF.Core.GAFMovieClip>(), c => c.isPlaying());

			new Driver(Console.Out).Execute("drag LadybugSlider 300 0");
			Assert.True(audio.IsPlaying("toddler_time_slide_13"));
		}

		/// <summary>The labels of the activity tiles now in the subject page's grid.</summary>
		private static string[] Grid()
		{
			Transform grid = Driver.Find("Grid").transform;
			return Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i)).Where(t => t.gameObject.activeSelf)
				.Select(t => t.Find("Label").GetComponent<TextMeshProUGUI>().text).ToArray();
		}

		/// <summary>Taps the tab with that label, by its host name (the tabs share one: "#2" is the second), once its page's
		/// activity group is in (the pages arrive one by one after the page shows; a tab tapped before its page is in does nothing).</summary>
		private static void ClickTab<T>(string label) where T : Component
		{
			T tab = GameObject.FindObjectsOfType<T>().First(c => c.GetComponentInChildren<TextMeshProUGUI>().text == label);
			string page = (string)typeof(T).GetProperty("PageID").GetValue(tab);
			Assert.True(App.Eventually(() => CYDAVIK.SubjectPage.ActivityGroup.ActivityManager.Instance.ActivityGroupPayloads.Any(p => p.m_pageId == page), 300),
				"the page of the " + label + " tab is not in");
			int n = 1;
			while (Driver.Find(tab.name + "#" + n) != tab.gameObject)
			{
				n++;
			}
			new Driver(Console.Out).Execute("click " + tab.name + "#" + n);
			Player.Frames(40);
		}

		/// <summary>From the homepage's things-to-do tile (its first page is the library subject page) to the page's grid.</summary>
		private static void OpenSubjectPage(int gridCount)
		{
			Driver.Click(Find("ThingsToDoButton", "ScrollView"));
			Assert.True(Player.RunUntil(() => App.ActiveScene() == "SubjectPageMain" && GameObject.Find("Grid") != null && Grid().Length == gridCount, 400), "no subject page");
			Player.Frames(20);
		}

		[Fact]
		public void SubjectPageFillsTabsAndGridFromTheNavigationBuildAndTabsSwitchTheGrid()
		{
			LogInToHomepage(() => Driver.Server.State.Plays["5301"] = 4);
			OpenSubjectPage(3);
			Assert.Equal(new[] { "Red and Blue", "Match", "Counting " }, Grid());
			Assert.Equal("Library", Text("Header", "Label"));
			Assert.Equal("4", Find("Grid").transform.GetChild(1).Find("Star/Count").GetComponent<TextMeshProUGUI>().text);
			Driver.Click(Find("Grid").transform.GetChild(2).gameObject);
			Assert.True(Player.RunUntil(() => GameObject.Find("CategoryPopUp") != null && Find("CategoryPopUp", "ScrollView/Content").transform.childCount == 2, 600), "no group popup");
			Driver.Click(Find("CategoryPopUp", "buttonBack"));
			Player.Frames(2);
			Assert.Null(GameObject.Find("CategoryPopUp"));

			ClickTab<CYDAVIK.SubjectPage.SubjectPageCategory>("Songs");
			Assert.True(App.Eventually(() => Grid().SequenceEqual(new[] { "Sing Along", "Rhymes" }), 300), "the Songs tab did not switch the grid");
			ClickTab<CYDAVIK.SubjectPage.SubjectPageSubCategory>("Dance");
			Assert.True(App.Eventually(() => Grid().SequenceEqual(new[] { "Dance", "Freeze" }), 300), "the Dance tab did not switch the grid");

			var loads = App.Record<LoadSceneSC>();
			Driver.Click(Find("Grid").transform.GetChild(1).gameObject);
			Assert.Equal("/html5/games/freeze_dance", loads.Last().m_scene);
		}

		[Fact]
		public void GradeSelectorReloadsThePageForTheChosenGrade()
		{
			LogInToHomepage();
			OpenSubjectPage(3);
			Driver.Click(Driver.Find("GradeSelectButton"));
			Driver.Click(GameObject.FindObjectsOfType<CYDAVIK.SubjectPage.GradeSelectButton>().First(b => b.GetComponent<UnityEngine.UI.Image>().sprite.name == "grade_preschool").gameObject);
			Assert.True(Player.RunUntil(() => GameObject.Find("Grid") != null && Grid().SequenceEqual(new[] { "Pictures", "Order" }), 400), "no preschool page");
			Assert.Equal("en-tk-li-pres", PlayerPrefs.GetString("SUBJECT_PAGE_KEY"));
		}

		[Fact]
		public void ACategoryPageMissingFromThePageFilesShowsNoOtherPage()
		{
			LogInToHomepage(() => ((JObject)Driver.Server.State.Seed["subject_pages"]["Kindergarten"]["page_files"]).Remove("520"));
			try
			{
				Driver.Click(Find("ThingsToDoButton", "ScrollView"));
				Assert.True(Player.RunUntil(() => GameObject.FindObjectsOfType<CYDAVIK.SubjectPage.SubjectPageCategory>().Length == 2, 400), "no tabs");
				Player.Frames(60);
				Assert.Empty(Grid());
				ClickTab<CYDAVIK.SubjectPage.SubjectPageCategory>("Songs");
				Assert.Equal(new[] { "Sing Along", "Rhymes" }, Grid());
			}
			finally
			{
				Driver.Server.State.Seed["subject_pages"]["Kindergarten"]["page_files"]["520"] = new JObject { ["page_url"] = "/subject_pages/520.json", ["page_hash"] = "h520" };
			}
		}

		[Fact]
		public void BasicsLandingFillsFromItsJsonASubPageOpensWithItsSongAndBackReturnsToTheLanding()
		{
			LogInToHomepage();
			Driver.Click(Driver.Find("BasicsButton"));
			Assert.True(Player.RunUntil(() => GameObject.Find("SectionTwo") != null && Text("SectionTwo", "Title") == "Math", 300), "no basics landing");
			Assert.Equal("Sight Words", Text("SectionOne", "Tile1/Label"));
			Assert.Equal("Shapes", Text("SectionTwo", "Tile2/Label"));

			Driver.Click(Find("SectionOne", "Tile1/Activity"));
			Assert.True(Player.RunUntil(() => GameObject.Find("SIGHT_WORDS_BEGINNER") != null && GameObject.Find("Song") != null, 300), "no sub-page");
			Assert.Equal("the", Find("SIGHT_WORDS_BEGINNER", "Container").transform.GetChild(0).GetComponent<UIItemCell>().subTitle);
			Player.Frames(20);
			Driver.Click(Driver.Find("Song"));
			Assert.True(Player.RunUntil(() => UnityAudioPlayerController.instance.IsPlaying("sightwords_song"), 100), "song not playing");

			new Driver(Console.Out).Execute("back");
			Assert.True(Player.RunUntil(() => GameObject.Find("SIGHT_WORDS_BEGINNER") == null, 100), "sub-page still open");
			Assert.Equal(1f, Driver.Find("BasicsLandingPage").GetComponent<CanvasGroup>().alpha);
		}

		[Fact]
		public void TeacherClassLoginListsTheClassAndAStudentPickedGetsTheHomepage()
		{
			LogInToHomepage();
			Transmitter.instance.Send(new LoadSceneSC("TeacherLanding"));
			Assert.True(Player.RunUntil(() => GameObject.FindObjectsOfType<CYDAVIK.DalneTia.TeacherLanding.TeacherLandingAvatarButton>().Length == 2, 300), "no class roster");
			GameObject mia = GameObject.FindObjectsOfType<CYDAVIK.DalneTia.TeacherLanding.TeacherLandingAvatarButton>().First(a => a.GetComponentInChildren<TextMeshProUGUI>().text == "Mia").gameObject;
			Assert.Equal("Sunflower Class", Text("TeacherLandingDropdownItem(Clone)", "Label"));

			Driver.Click(mia);
			Assert.True(Player.RunUntil(() => CYDAVIK.DalneTia.UserData.UserDataManager.instance.GetCurrentUser().m_id == "1002", 300), "no user change");
			Assert.True(Player.RunUntil(() => StudentHomepageControl.homepagePayload != null && StudentHomepageControl.homepagePayload.m_child.m_id == "1002", 600),
				"the homepage does not follow the student");
			Assert.Equal("1002", CYDAVIK.DalneTia.UserData.UserDataManager.instance.GetCurrentUser().m_id);
		}

		[Fact]
		public void ClassroomLinkedHomepageOpensItsPopupsAndTheUpgradeGoesToTheSubscriptionPage()
		{
			LogInToHomepage();
			Transmitter.instance.Send(new LoadSceneSC("ClassroomLinkedHomepage"));
			Assert.True(Player.RunUntil(() => GameObject.Find("ButtonClassroom")?.GetComponent<PointerEventHandler>() != null, 300), "no classroom-linked homepage");
			Assert.Null(GameObject.Find("ClassroomLinkedAccount_ClassroomPopup(Clone)"));

			Driver.Click(Driver.Find("ButtonClassroom"));
			GameObject popup = Driver.Find("ClassroomLinkedAccount_ClassroomPopup(Clone)");
			Driver.Click(Find("ClassroomLinkedAccount_ClassroomPopup(Clone)", "Content/UIPanel/ButtonWithParameters/CloseButton"));
			Assert.False(popup.activeSelf);

			var loads = App.Record<LoadSceneSC>();
			Driver.Click(Driver.Find("ButtonLearningPath"));
			Driver.Click(Find("ClassroomLinkedAccount_LearningPathPopup(Clone)", "Content/UIPanel/Body/ImagePanel/Spacer/ButtonWithParameters/ConfirmButton"));
			Assert.Equal("SubscriptionPage", loads.Last().m_scene);
		}
	}
}
