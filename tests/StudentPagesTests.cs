// Issue 9's jobs: the student homepage after a login, and the pages reached from it (classroom, subject page, basics,
// teacher, About Me), each from the start through the app's own scenes and the server stand-in.
using System;
using System.Linq;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.StudentHomepage.V1;
using CYDAVIK.UnityAudio.V1;
using Host;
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
			App.Start(3);
			Assert.True(Player.RunUntil(() => App.ActiveScene() == "NonMemberHomePage", 600), "no NonMemberHomePage");
			if (beforeLogin != null)
			{
				beforeLogin();
			}
			new Driver(Console.Out).Execute("click Go to login Server Ok");
			Assert.True(Player.RunUntil(() => GameObject.Find("LoginButton") != null, 200), "no login form");
			Player.Frames(20);
			Driver.Type(Driver.Find("InputFieldEmail"), "parent@example.com");
			Driver.Type(Driver.Find("InputFieldPassword"), "garden42");
			Driver.Click(Driver.Find("LoginButton"));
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
			Assert.True(Player.RunUntil(() => GameObject.Find("SubjectPageActivityButton(Clone)") != null, 200), "no activity-group popup");
			Player.Frames(5);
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
			Driver.Click(Find("WhatsNewButton", "ScrollView"));
			Assert.True(Player.RunUntil(() => GameObject.Find("SubjectPageActivityButton(Clone)") != null, 200), "no what's-new group popup");
			Assert.Equal("Shapes and Colors", Text("CategoryPopUp", "Header"));

			var loads = App.Record<LoadSceneSC>();
			Driver.Click(Find("ThingsToDoButton", "ScrollView/Arrows/NextButton"));
			Player.Frames(60);
			Driver.Click(Find("ThingsToDoButton", "ScrollView"));
			Assert.Equal("FarmIntro", loads.Last().m_scene);
		}

		[Fact]
		public void TutorialHandGreetsANewSessionButNotAReturnWithinTheHour()
		{
			LogInToHomepage(() => PlayerPrefs.SetString("LastLogout_1001", DateTime.Now.AddMinutes(-10).ToString("yyyy-M-d HH:mm:ss")));
			Player.Frames(10);
			Assert.False(StudentHomepageTutorial.instance.gameObject.activeSelf);

			LogInToHomepage(() => PlayerPrefs.SetString("LastLogout_1001", DateTime.Now.AddHours(-2).ToString("yyyy-M-d HH:mm:ss")));
			Assert.True(StudentHomepageTutorial.instance.gameObject.activeSelf);
			Assert.True(Player.RunUntil(() => !StudentHomepageTutorial.instance.gameObject.activeSelf, 200), "the hand did not finish");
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

			Driver.Find("LadybugSlider").GetComponent<UnityEngine.UI.Slider>().value = 1f;
			Player.Frames(3);
			Assert.True(audio.IsPlaying("toddler_time_slide_13"));
		}
	}
}
