// The parent dashboard tests: the parent dashboard, from the start through the login page, then into the parent section with the
// app's own scene-load command (as the password gate sends it after a right password), against the server stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.Webview;
using CYDAVIK.ParentDashboard.V1;
using Host;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
	public class ParentDashboardTests
	{
		/// <summary>From the start through the login page, then into the parent scene as the password gate does.</summary>
		internal static void LogInAndEnter(string scene)
		{
			App.LogIn();
			Enter(scene);
		}

		/// <summary>Into the parent scene with the app's own scene-load command, as the password gate sends it.</summary>
		internal static void Enter(string scene)
		{
			Transmitter.instance.Send(new LoadSceneSC(scene, new Dictionary<string, string> { { "AUTH_PASSWORD_MODAL", "True" } }));
			Assert.True(Player.RunUntil(() => App.ActiveScene() == scene, 300), "no " + scene);
			Player.Frames(30);
		}

		internal static void Click(string pathOrName)
		{
			Click(Driver.Find(pathOrName));
		}

		internal static void Click(GameObject target)
		{
			Assert.True(target != null && target.activeInHierarchy, "nothing to click");
			Driver.Click(target);
			Player.Frames(10);
		}

		/// <summary>The object at the path under the first live component of type T, once there is one.</summary>
		internal static GameObject Under<T>(string path) where T : Component
		{
			Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectOfType<T>() != null, 200), "no " + typeof(T).Name);
			Player.Frames(10);
			Transform found = UnityEngine.Object.FindObjectOfType<T>().transform.Find(path);
			return found != null ? found.gameObject : null;
		}

		[Fact]
		public void ParentHomeShowsTheIntroOnceThenItsTilesOpenPopupsWeChatLinksAndSettings()
		{
			Driver.Server?.State.PopupResponses.Clear();
			LogInAndEnter("ParentDashHome");
			Click(Under<ParentIntroduction>("Content/ContinueButton"));
			Assert.NotNull(Under<ParentDashboardHome>("Content"));
			Assert.Null(UnityEngine.Object.FindObjectOfType<ParentIntroduction>());
			Assert.Contains("parent_announcement", Driver.Server.State.PopupResponses);

			Assert.NotNull(GameObject.Find("ImageBG_CN"));
			Click("LanguageToggle");
			Assert.False(CYDAVIK.UI.V1.LoadingIndicatorHandler.instance.IsShowing(), "the loading indicator stays up after the language toggle");
			Assert.Null(GameObject.Find("ImageBG_CN"));
			Assert.NotNull(GameObject.Find("ImageBG_EN"));

			var popups = App.Record<LoadWebviewPopupSC>();
			foreach (string tile in new[] { "ProgressTracker", "TutorIQ", "TermsAndConditions", "PrivacyPolicy" })
			{
				Click(tile);
				Click(Under<ParentWebviewPopupLoader>("WebviewTemplate_horizontal(Clone)/Content/UIPanel/SideBar/BackButton"));
			}
			string[] urls = popups.Select(p => p.popupUrl).ToArray();
			foreach (string path in new[] { "/html5#parents/progress_tracking_noframe/", "/download-tutor-app", "/html5/tandc_cn.php", "/html5/privacy_cn.php" })
			{
				Assert.Contains(urls, u => u.EndsWith(path + "?no_frame=0&parent_lang=zhs"));
			}
			Click("LanguageToggle");
			Assert.NotNull(GameObject.Find("ImageBG_CN"));
			Click("ProgressTracker");
			Click(Under<ParentWebviewPopupLoader>("WebviewTemplate_horizontal(Clone)/Content/UIPanel/SideBar/BackButton"));
			Assert.EndsWith("?no_frame=0&parent_lang=en", popups.Last().popupUrl);
			Assert.Equal(0, ParentWebviewPopupLoader.instance.transform.childCount);

			WeChatPage weChat = WeChatPage.instance;
			Assert.False(weChat.GetComponent<Canvas>().enabled);
			Click("WeChat");
			Assert.True(weChat.GetComponent<Canvas>().enabled);

			Click("Weibo");
			Click("Videos");
			Assert.Contains("http://social.example/kidsapp", Player.OpenedUrls);
			Assert.Contains("http://videos.example/channel/kidsapp", Player.OpenedUrls);

			Click("Settings");
			Assert.True(Player.RunUntil(() => App.ActiveScene() == "ParentSelectChildPage", 100), "settings tile went elsewhere");

			Enter("ParentDashHome");
			Assert.NotNull(Under<ParentDashboardHome>("Content"));
			Assert.Null(UnityEngine.Object.FindObjectOfType<ParentIntroduction>());
		}

		private static JToken Setting(string memberId, string key)
		{
			return Driver.Server.State.Settings(Driver.Server.State.Member(memberId))[key];
		}

		private static ToggleButtonAnimatorController.ToggleStateValues State<T>(string path) where T : Component
		{
			return Under<T>(path).GetComponent<ToggleButtonAnimatorController>().ToggleState;
		}

		[Fact]
		public void ChildPickerOpensThatChildsSettingsWhoseChangesReachTheServerAndShowAgain()
		{
			LogInAndEnter("ParentSelectChildPage");
			Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectsOfType<ChildCard>().Length == 3, 300), "no child tiles");
			ChildCard mia = UnityEngine.Object.FindObjectsOfType<ChildCard>().Single(c => c.GetComponentInChildren<TMPro.TextMeshProUGUI>().text == "Mia");
			bool boy = (bool)Setting("1002", "clothing_boy");
			bool music = (bool)Setting("1002", "audio_no_background_music");
			bool lang = (bool)Setting("1002", "allow_lang_toggle");
			bool limit = (bool)Setting("1002", "site_time_limit_active");
			Click(mia.gameObject);
			Assert.True(Player.RunUntil(() => App.ActiveScene() == "ParentSettings", 200), "no settings");

			const string CLOTHES = "Viewport/Content/ClothingOptions/GroupedPageButton/";
			Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectOfType<ParentSettingsGeneralPage>() != null && State<ParentSettingsGeneralPage>(CLOTHES + "GirlsClothingButton") == ToggleButtonAnimatorController.ToggleStateValues.On, 300), "girl clothing not shown");
			Click(Under<ParentSettingsGeneralPage>(CLOTHES + "BoysClothingButton"));
			Click(Under<ParentSettingsAudioPage>("Viewport/Content/BackgroundMusic/GroupedPageButton/BackgroundMusicButton"));
			Click(Under<ParentSettingsPermissionsPage>("Viewport/Content/LanguageToggle/GroupedPageButton/LanguageToggleButton"));
			Player.Frames(30);
			Assert.Equal(!boy, (bool)Setting("1002", "clothing_boy"));
			Assert.Equal(!music, (bool)Setting("1002", "audio_no_background_music"));
			Assert.Equal(!lang, (bool)Setting("1002", "allow_lang_toggle"));

			const string SUBTITLES = "Content/UIPanel/SubHeader/GroupedPageButton/ContentMask/Content";
			Func<string> shown = () => Under<ParentSettingsRootPage>(SUBTITLES).transform.GetChild(1).name;
			Click(Under<ParentSettingsRootPage>("Content/UIPanel/SubHeader/GroupedPageButton/RightChevron"));
			Assert.True(Player.RunUntil(() => shown() == "Permissions_SubTitle", 100), "not on Permissions");
			Player.Frames(10);
			int writes = Driver.Server.RequestLog.Count(key => key == "parent_set_user_settings");
			Click(Under<ParentSettingsPermissionsPage>("Viewport/Content/TimeLimit/GroupedPageButton/TimeLimitButton"));
			const string TIME = "Content/UIPanel/CenterPanel/VerticalPanelScrollView/Viewport/Content/TimeLimit/";
			Assert.True(Player.RunUntil(() => Under<ParentSettingsTimeLimitPage>(TIME + "GroupedPageButton/TimeLimitButton").activeInHierarchy, 100), "no time limit page");
			Player.Frames(20);
			Assert.Equal(writes, Driver.Server.RequestLog.Count(key => key == "parent_set_user_settings"));
			Assert.Equal(30, (int)Setting("1002", "site_time_limit_minutes"));
			Click(Under<ParentSettingsTimeLimitPage>(TIME + "GroupedPageButton/TimeLimitButton"));
			DragPicker(Under<ParentSettingsTimeLimitPage>(TIME + "TimeLimitPicker/ColumnTwo"), "2");
			DragPicker(Under<ParentSettingsTimeLimitPage>(TIME + "TimeLimitPicker/ColumnOne"), "30");
			Player.Frames(30);
			Assert.Equal(!limit, (bool)Setting("1002", "site_time_limit_active"));
			Assert.Equal(150, (int)Setting("1002", "site_time_limit_minutes"));
			// 0:00 turns to 0:15, whose save the server refuses (it has lost the login); the next change is saved again
			DragPicker(Under<ParentSettingsTimeLimitPage>(TIME + "TimeLimitPicker/ColumnTwo"), "0");
			Player.Frames(30);
			Assert.Equal(30, (int)Setting("1002", "site_time_limit_minutes"));
			App.WithoutServerSessions(() =>
			{
				DragPicker(Under<ParentSettingsTimeLimitPage>(TIME + "TimeLimitPicker/ColumnOne"), "0");
				Player.Frames(30);
			});
			Assert.Equal(30, (int)Setting("1002", "site_time_limit_minutes"));
			DragPicker(Under<ParentSettingsTimeLimitPage>(TIME + "TimeLimitPicker/ColumnOne"), "45");
			Player.Frames(30);
			Assert.Equal(45, (int)Setting("1002", "site_time_limit_minutes"));
			Click(Under<ParentSettingsTimeLimitPage>("Content/UIPanel/ButtonWithParameters/BackButton"));
			Assert.True(Player.RunUntil(() => Under<ParentSettingsRootPage>(SUBTITLES).activeInHierarchy, 100), "Back did not return to the settings");
			Assert.Equal("Permissions_SubTitle", shown());
			Assert.Equal("ParentSettings", App.ActiveScene());

			Transmitter.instance.Send(new LoadPageSC("SettingsUserProfile"));
			const string NAME = "Content/UIPanel/CenterPanel/Viewport/Content/GroupedPageButton/FirstNameButton";
			Player.Frames(20);
			Click(Under<ParentSettingsUserProfilePage>(NAME));
			Driver.Type(Under<ParentSettingsUserProfilePage>(NAME + "/Drawer/Container/Button/TextboxEditPanel/TextBoxEdit"), "Mila");
			Click(Under<ParentSettingsUserProfilePage>(NAME));
			Player.Frames(20);
			Assert.Equal("Mila", (string)Driver.Server.State.Member("1002")["firstname"]);

			Transmitter.instance.Send(new LoadSceneSC("ParentSelectChildPage"));
			Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectsOfType<ChildCard>().Length == 3, 300), "no child tiles again");
			Click(UnityEngine.Object.FindObjectsOfType<ChildCard>().Single(c => c.GetComponentInChildren<TMPro.TextMeshProUGUI>().text == "Mila").gameObject);
			Assert.True(Player.RunUntil(() => App.ActiveScene() == "ParentSettings", 200), "no settings again");
			var expected = boy ? ToggleButtonAnimatorController.ToggleStateValues.Off : ToggleButtonAnimatorController.ToggleStateValues.On;
			Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectOfType<ParentSettingsGeneralPage>() != null && State<ParentSettingsGeneralPage>(CLOTHES + "BoysClothingButton") == expected, 300), "boy clothing not shown again");

			Transmitter.instance.Send(new LoadSceneSC("ParentTimeLimitPage"));
			Assert.True(Player.RunUntil(() => App.ActiveScene() == "ParentTimeLimitPage", 200), "no time limit scene");
			Assert.Equal(limit ? ToggleButtonAnimatorController.ToggleStateValues.Off : ToggleButtonAnimatorController.ToggleStateValues.On,
				State<ParentSettingsTimeLimitPage>(TIME + "GroupedPageButton/TimeLimitButton"));
		}

		/// <summary>Drags the picker column up (or down) by as many item heights as lie between its selection and the value.</summary>
		private static void DragPicker(GameObject column, string value)
		{
			Picker.PickerScrollRect picker = column.GetComponent<Picker.PickerScrollRect>();
			GameObject item = picker.GetItemByName(value);
			int steps = item.transform.GetSiblingIndex() - picker.GetSelectedItem().GetSiblingIndex();
			Driver.Drag(column, 0, steps * (UIInput.ScreenPointOf(item, 0.5f, 1f).y - UIInput.ScreenPointOf(item, 0.5f, 0f).y));
		}

		private static void PickChild(string tile)
		{
			Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectsOfType<ChildCard>().Length == 3, 300), "no child tiles");
			new Driver(Console.Out).Execute("click " + tile);
			Assert.True(Player.RunUntil(() => App.ActiveScene() == "ParentSettings", 200), "no settings");
		}

		[Fact]
		public void LearningPathLevelsCarouselChangesTheChildsLevelAndTheCurriculumOpensAtTheChosenLevel()
		{
			const string LEVELS = "Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/ButtonWithParameters/";
			LogInAndEnter("ParentSelectChildPage");
			PickChild("ChildTile_Tablet(Clone)#2");
			string level = (string)Setting("1001", "learning_path_level");
			Click(Under<ParentSettingsGeneralPage>("Viewport/Content/LearningPath/GroupedPageButton/LearningPathLevelButton"));
			Assert.True(Player.RunUntil(() => App.ActiveScene() == "ParentLearningPathLanding", 200), "no landing");
			Assert.True(Under<ParentLearningPathLandingPage>(LEVELS + "Level" + level + "/Text/CurrentLevel").activeSelf);

			Click(Under<ParentLearningPathLandingPage>(LEVELS + "Level4"));
			Assert.True(Player.RunUntil(() => App.ActiveScene() == "ParentLearningPathLevels", 200), "no levels");
			Under<ParentLearningPathLevelsRootPage>("Content");
			ParentLearningPathLevelsRootPage root = UnityEngine.Object.FindObjectOfType<ParentLearningPathLevelsRootPage>();
			Assert.Equal(4, root.CurrentPage);
			Assert.Equal(5, root.SubPages.Count);
			Click(Under<ParentLearningPathLevelsRootPage>("Content/UIPanel/SubHeader/GroupedPageButton/RightChevron"));
			Player.Frames(40);
			Assert.Equal(5, root.CurrentPage);
			Assert.False(Under<ParentLearningPathLevelsRootPage>("Content/UIPanel/SubHeader/GroupedPageButton/RightChevron").activeSelf);
			Click(Under<ParentLearningPathLevelsRootPage>("Content/UIPanel/ButtonWithParameters/ChooseLevelButton"));
			Assert.True(Player.RunUntil(() => (string)Setting("1001", "learning_path_level") == "5", 100), "level not written");
			Assert.True(Player.RunUntil(() => App.ActiveScene() == "ParentLearningPathLanding", 200), "not back on the landing");
			Assert.True(Under<ParentLearningPathLandingPage>(LEVELS + "Level5/Text/CurrentLevel").activeSelf);

			Transmitter.instance.Send(new LoadSceneSC("ParentCurriculumLanding"));
			Assert.True(Player.RunUntil(() => App.ActiveScene() == "ParentCurriculumLanding", 200), "no curriculum landing");
			Click(Under<ParentCurriculumLandingPage>(LEVELS + "Level2"));
			Assert.True(Player.RunUntil(() => App.ActiveScene() == "ParentCurriculumLevels", 200), "no curriculum levels");
			Under<ParentCurriculumLevelsRootPage>("Content");
			ParentCurriculumLevelsRootPage curriculum = UnityEngine.Object.FindObjectOfType<ParentCurriculumLevelsRootPage>();
			Assert.Equal(2, curriculum.CurrentPage);
			Click(Under<ParentCurriculumLevelsRootPage>("Content/UIPanel/SubHeader/GroupedPageButton/LeftChevron"));
			Player.Frames(40);
			Assert.Equal(1, curriculum.CurrentPage);
			Assert.False(Under<ParentCurriculumLevelsRootPage>("Content/UIPanel/SubHeader/GroupedPageButton/LeftChevron").activeSelf);

			// The chosen level reaches the child's homepage, at the next start on this device.
			App.Start(3, keepData: true, paid: true);
			Assert.True(App.Eventually(() => App.AtHome() && CYDAVIK.StudentHomepage.V1.StudentHomepageControl.homepagePayload != null, 900), "no homepage");
			Assert.Equal(5, CYDAVIK.StudentHomepage.V1.StudentHomepageControl.homepagePayload.m_pathInfo.m_level);
		}

		[Fact]
		public void AfterTenIdleMinutesThePasswordGateComesBackAndOnlyTheRightPasswordOpensIt()
		{
			LogInAndEnter("ParentDashHome");
			GameObject input = Under<ParentDashboardPassword>("Content/PasswordInputField");
			Canvas gate = UnityEngine.Object.FindObjectOfType<ParentDashboardPassword>().GetComponent<Canvas>();
			Assert.False(gate.enabled);
			Player.Frames(60);
			Assert.False(gate.enabled);

			// The timer reads the wall clock: its last input is moved ten minutes back. A tap then keeps the dashboard open.
			ParentDashboardPasswordTimer timer = UnityEngine.Object.FindObjectOfType<ParentDashboardPasswordTimer>();
			System.Reflection.FieldInfo lastInput = typeof(ParentDashboardPasswordTimer).GetField("m_lastFocusTime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			lastInput.SetValue(timer, DateTime.Now.AddSeconds(-601));
			Click(Under<ParentIntroduction>("Content/ContinueButton"));
			Player.Frames(60);
			Assert.False(gate.enabled);
			lastInput.SetValue(timer, DateTime.Now.AddSeconds(-601));
			Assert.True(Player.RunUntil(() => gate.enabled, 200), "no gate");

			Driver.Type(input, "wrong-one");
			Click(Under<ParentDashboardPassword>("Content/ContinueButton"));
			Assert.True(Player.RunUntil(() => Under<ParentDashboardPassword>("Content/ErrorMessage").activeSelf, 100), "no error");
			Assert.Equal("The password was incorrect. Please try again.", Under<ParentDashboardPassword>("Content/ErrorMessage").GetComponent<TMPro.TextMeshProUGUI>().text);
			Assert.True(gate.enabled);

			Driver.Type(input, "garden42");
			Click(Under<ParentDashboardPassword>("Content/ContinueButton"));
			Assert.True(Player.RunUntil(() => !gate.enabled, 100), "gate stays");
			Player.Frames(60);
			Assert.False(gate.enabled);
		}

		[Fact]
		public void CustomerSupportOpensTheContactPopupAndPlaysAHowToVideoAndTheFaqsShowAnAnswer()
		{
			const string LIST = "Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/Content/";
			LogInAndEnter("ParentCustomerSupport");
			var popups = App.Record<LoadWebviewPopupSC>();
			Click(Under<ParentCustomerSupportPage>(LIST + "ButtonWithParameters/ContactUsButton"));
			Assert.Contains(popups, p => p.popupUrl.StartsWith("/html5/customer_support_zhs?no_frame=0&parent_lang="));
			Click(Under<ParentWebviewPopupLoader>("WebviewTemplate_horizontal(Clone)/Content/UIPanel/SideBar/BackButton"));

			Click(Under<ParentCustomerSupportPage>(LIST + "GroupedPageButton/HowToVideos"));
			GameObject video = Under<ParentHowToVideosPage>("Content/UIPanel/CenterPanel/VerticalPanelScrollView/Viewport/Content/HowToVideosButton/AddAChild");
			Assert.True(video.activeInHierarchy);
			Click(video);
			Assert.True(Player.RunUntil(() => Under<ParentHowToVideoPlayerPage>("Content").activeInHierarchy, 100), "no player");
			MediaPlayerCtrl player = UnityEngine.Object.FindObjectOfType<ParentHowToVideoPlayerPage>().GetComponentInChildren<MediaPlayerCtrl>();
			Assert.True(Player.RunUntil(() => player.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, 100), "not playing");
			Assert.Equal("00:03", Under<ParentHowToVideoPlayerPage>("Content/UIPanel/Controls/TotalLength").GetComponent<TMPro.TextMeshProUGUI>().text);

			// The end of the video goes back to the list, the list's Back to the customer support page.
			Assert.True(Player.RunUntil(() => video.activeInHierarchy, 400), "the video's end did not go back to the list");
			Assert.Null(UnityEngine.Object.FindObjectOfType<ParentHowToVideoPlayerPage>());
			Click(Under<ParentHowToVideosPage>("Content/UIPanel/ButtonWithParameters/BackButton"));
			Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectOfType<ParentCustomerSupportPage>() != null, 100), "the list's Back left customer support");
			Assert.False(video.activeInHierarchy);
			Assert.Equal("ParentCustomerSupport", App.ActiveScene());
			Click(Under<ParentCustomerSupportPage>(LIST + "ButtonWithParameters/FAQ"));
			Assert.True(Player.RunUntil(() => App.ActiveScene() == "ParentFAQs", 200), "no FAQs");
			const string CONTENT = "Content/UIPanel/CenterPanel/VerticalPanelScrollView/Viewport/Content";
			Assert.True(Player.RunUntil(() => Under<ParentFAQsMainPage>(CONTENT).transform.childCount == 1, 100), "no questions");
			Transform question = Under<ParentFAQsMainPage>(CONTENT).transform.GetChild(0);
			Assert.Equal("How do I change my password?", question.Find("GroupedPageButton/QuestionButton/TextPanel/Text").GetComponent<TMPro.TextMeshProUGUI>().text);
			Click(question.Find("GroupedPageButton/QuestionButton").gameObject);
			Assert.True(Player.RunUntil(() => Under<ParentFAQsContentPage>(CONTENT).activeInHierarchy && Under<ParentFAQsContentPage>(CONTENT).transform.childCount == 2, 100), "no answer");
			Transform answer = Under<ParentFAQsContentPage>(CONTENT).transform;
			Assert.Equal("Open My Account and choose Change Password.|1:05|Changing your password", string.Join("|", answer.GetComponentsInChildren<TMPro.TextMeshProUGUI>().Select(t => t.text).Where(t => t != "")));
			Click(answer.GetChild(1).gameObject);
			Assert.True(Player.RunUntil(() => Under<ParentHowToVideoPlayerPage>("Content").activeInHierarchy, 100), "no FAQ video");
			player = UnityEngine.Object.FindObjectOfType<ParentHowToVideoPlayerPage>().GetComponentInChildren<MediaPlayerCtrl>();
			Assert.True(Player.RunUntil(() => player.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, 100), "FAQ video not playing");
		}

		private static string Text<T>(string path) where T : Component
		{
			return Under<T>(path).GetComponent<TMPro.TextMeshProUGUI>().text;
		}

		[Fact]
		public void MyAccountShowsMembershipInChineseTooAndTransactionsAndEditsEmailPasswordAndPhoneAsTheCodeChecks()
		{
			LogInAndEnter("ParentMyAccount");
			JObject account = Driver.Server.State.Account;
			string email = (string)account["email"], password = (string)account["password"], phone = (string)account["phone"];
			try
			{
				const string GRID = "Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/GroupedPageButton/";
				const string MEMBER = "Content/UIPanel/CenterPanel/VerticalPanelScrollView/Viewport/Content/";
				// Switched on an opened My Account after Membership was seen in English, then in Chinese from the start.
				for (int open = 0; open < 3; open++)
				{
					if (open == 2)
					{
						Enter("ParentMyAccount");
					}
					Click(Under<ParentMyAccountPage>(GRID + "Membership"));
					Assert.True(Player.RunUntil(() => Text<ParentMembershipPage>(MEMBER + "ButtonWithParameters/PurchaseButton/UpgradeText") == "Reinstate", 100), "no membership");
					Assert.Matches(@"^Member since \d\d/\d\d/\d{4}$", Text<ParentMembershipPage>(MEMBER + "ABCMouseAccount/MemberSince"));
					if (open == 0)
					{
						Click(Under<ParentMembershipPage>("Content/UIPanel/ButtonWithParameters/BackButton"));
						Click(Under<ParentMyAccountPage>("Content/UIPanel/ButtonWithParameters/LanguageToggle"));
					}
				}
				Assert.Equal("Account Cancelled", Text<ParentMembershipPage>(MEMBER + "ABCMouseAccount/BillingAmount"));
				Assert.Equal("Expiration Date:", Text<ParentMembershipPage>(MEMBER + "ABCMouseAccount/NextBillingLabel"));
				var popups = App.Record<LoadWebviewPopupSC>();
				Click(Under<ParentMembershipPage>(MEMBER + "ButtonWithParameters/PurchaseButton"));
				Assert.Contains(popups, p => p.popupUrl.StartsWith("/subscription_cn?") && p.accountRedirectCookie == "1");
				Click(Under<ParentWebviewPopupLoader>("WebviewTemplate_horizontal(Clone)/Content/UIPanel/SideBar/BackButton"));

				Click(Under<ParentMembershipPage>(MEMBER + "GroupedPageButton/TransactionHistory"));
				Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectsOfType<TransactionItem>().Length == 2, 100), "no transactions");
				Assert.All(UnityEngine.Object.FindObjectsOfType<TransactionItem>(), t => Assert.Equal("$9.95", t.transform.Find("Amount").GetComponent<TMPro.TextMeshProUGUI>().text));
				Click(Under<ParentMyAccountTransactionHistoryPage>("Content/UIPanel/ButtonWithParameters/BackButton"));
				Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectOfType<ParentMembershipPage>() != null, 100), "Back did not return to the membership page");
				Assert.Null(UnityEngine.Object.FindObjectOfType<ParentMyAccountTransactionHistoryPage>());
				Assert.Equal("ParentMyAccount", App.ActiveScene());

				Transmitter.instance.Send(new LoadPageSC("ParentMyAccount"));
				Click(Under<ParentMyAccountPage>(GRID + "AccountInfo"));
				const string INFO = "Content/UIPanel/CenterPanel/VerticalPanelScrollView/Viewport/Content/";
				Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectOfType<MyAccountInfoPage>() != null, 100), "no account info");
				Player.Frames(20);
				Assert.Equal(email, Text<MyAccountInfoPage>(INFO + "Email/CurrentEmailText"));
				Action done = () => Click(Under<MyAccountInfoPage>(INFO + "Footer/ButtonWithParameters/Done_button"));
				Action<string, string> type = (field, text) => Driver.Type(Under<MyAccountInfoPage>(INFO + field), text);

				Click(Under<MyAccountInfoPage>(INFO + "Chevrons/ButtonWithParameters/EmailID"));
				type("Email/NewEmailInputField", "not-an-email");
				type("Email/ConfirmEmailInputField", "not-an-email");
				done();
				Assert.Equal("Please enter a valid email address.", Text<MyAccountInfoPage>(INFO + "Email/EmailErrorText"));
				type("Email/NewEmailInputField", "pat@example.org");
				type("Email/ConfirmEmailInputField", "pat@example.org");
				done();
				Assert.True(Player.RunUntil(() => (string)account["email"] == "pat@example.org", 100), "email not changed");

				Click(Under<MyAccountInfoPage>(INFO + "Chevrons/ButtonWithParameters/Password"));
				type("Pwd/CurrentPasswordInputField", password);
				type("Pwd/NewPasswordInputField", "abc");
				type("Pwd/ConfirmPasswordInputField", "abc");
				done();
				Assert.Equal("Please create a password that is 5 or more characters long.", Text<MyAccountInfoPage>(INFO + "Pwd/PasswordErrorText"));
				type("Pwd/CurrentPasswordInputField", password);
				type("Pwd/NewPasswordInputField", "meadow77");
				type("Pwd/ConfirmPasswordInputField", "meadow77");
				done();
				Assert.True(Player.RunUntil(() => (string)account["password"] == "meadow77", 100), "password not changed");

				Click(Under<MyAccountInfoPage>(INFO + "Chevrons/ButtonWithParameters/PhoneNumber"));
				type("Phone/NewPhoneNumberInputField", "555-123-4567");
				done();
				Assert.True(Player.RunUntil(() => (string)account["phone"] == "5551234567", 100), "phone not changed");
			}
			finally
			{
				account["email"] = email;
				account["password"] = password;
				account["phone"] = phone;
				Core.Localization.LinguaFranca.Runtime.TranslationManager.instance.currentLanguage_parent_dashboard = Core.Localization.LinguaFranca.Runtime.Language.en_US;
			}
		}

		[Fact]
		public void ParentHomepageLoadsItsDynamicLinksAndALinkOpensItsSceneWhoseBackReturns()
		{
			App.LogIn(() => Driver.Server.State.Account["subscription"]["subscription_info"]["current_payment_type"] = "itunes");
			Enter("ParentHomepage");
			const string LINKS = "Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/ButtonWithParameters";
			Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectOfType<CYDAVIK.DalneTia.ParentHomePage.ParentHomepage>() != null
				&& Under<CYDAVIK.DalneTia.ParentHomePage.ParentHomepage>(LINKS).transform.childCount == 3, 200), "no links");
			Player.Frames(10);
			Assert.Equal("My Account|Settings|Parent Dashboard", string.Join("|", Under<CYDAVIK.DalneTia.ParentHomePage.ParentHomepage>(LINKS)
				.GetComponentsInChildren<TMPro.TextMeshProUGUI>().Select(t => t.text)));

			// The what's-new carousel: a drag to the left shows its second item, a tap opens it.
			const string WHATS_NEW = "Content/UIPanel/BottomSection/ParentHomepageButtonHandler/WhatsNew/";
			GameObject panel = Under<CYDAVIK.DalneTia.ParentHomePage.ParentHomepage>(WHATS_NEW + "ImagePanel/Mask/ScrollablePanel");
			Assert.True(App.Eventually(() => panel.transform.childCount == 2
				&& Under<CYDAVIK.DalneTia.ParentHomePage.ParentHomepage>(WHATS_NEW + "LabelBG/Carousel").transform.childCount == 2, 300), "no what's-new items");
			Driver.Drag(panel, -300, 0);
			Player.Frames(40);
			Assert.Equal(-236.44f, panel.transform.localPosition.x, 2);
			Assert.Equal("ParentHomepage", App.ActiveScene());
			Click(panel);
			Assert.True(Player.RunUntil(() => App.ActiveScene() == "ParentFAQs", 200), "the item opened nothing");

			Enter("ParentHomepage");
			Assert.True(Player.RunUntil(() => Under<CYDAVIK.DalneTia.ParentHomePage.ParentHomepage>(LINKS).transform.childCount == 3, 200), "no links again");
			Click(Under<CYDAVIK.DalneTia.ParentHomePage.ParentHomepage>(LINKS + "/MyAccount"));
			Assert.True(Player.RunUntil(() => App.ActiveScene() == "ParentMyAccount", 200), "link went nowhere");
			// A member who pays through the App Store sees the iTunes membership page; Back leaves it.
			Click(Under<ParentMyAccountPage>("Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/GroupedPageButton/Membership"));
			Click(Under<ParentItunesMembershipPage>("Content/UIPanel/ButtonWithParameters/BackButton"));
			Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectOfType<ParentItunesMembershipPage>() == null, 100), "Back did not leave the iTunes membership page");
			var loads = App.Record<LoadSceneSC>();
			new Driver(Console.Out).Execute("back");
			Assert.True(Player.RunUntil(() => loads.Any(l => l.m_scene == "ParentHomepage"), 100), "Back did not leave My Account");
		}
	}
}
