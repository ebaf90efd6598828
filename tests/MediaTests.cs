// The media tests: the audio service and its mixer groups, the music keyboard, the sound recorder, the book player,
// videos; each after a login through the app, reached by the code path that opens it.
using System.Linq;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.BookPlayer.V1.Audio;
using CYDAVIK.BookPlayer.V1.Book;
using CYDAVIK.Core.V1.DeviceUtils.SoundRecorder;
using CYDAVIK.Core.V1.TicketMachine;
using CYDAVIK.UnityAudio.V1;
using Host;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class MediaTests
	{
		private static string Content(string path)
		{
			return Driver.Server.Url + "/content" + path;
		}

		[Fact]
		public void SoundsByKeyAreDownloadedOncePlayedOnTheirMixerGroupAndTheirEndIsReportedAndAHeldTilePlaysItsLocalizedSound()
		{
			App.LogIn();
			UnityAudioPlayerController audio = UnityAudioPlayerController.instance;
			SoundConfigParamObject config = new SoundConfigParamObject { m_pathToClip = Content("/audio/chime.mp3"), m_uniqueId = "chime", m_groupType = AudioGroupType.EFFECT_AUDIO };
			string finished = null;
			config.m_finishedPlayingCallback = id => finished = id;
			audio.PlaySound(config);
			Assert.True(App.Eventually(() => audio.IsPlaying("chime"), 200), "chime not playing");
			Sound2D sound = audio.transform.Find("chime").GetComponent<Sound2D>();
			Assert.Equal("effect_audio", sound.GetComponent<AudioSource>().outputAudioMixerGroup.name);
			Assert.True(App.Eventually(() => finished == "chime", 200), "end not reported");

			audio.PlaySound(Content("/audio/chime.mp3"), "chime");
			Player.Frames(2);
			Assert.Single(audio.GetComponentsInChildren<Sound2D>(), s => s.soundName == "chime");
			Assert.True(sound.isPlaying);

			bool? streamed = null;
			audio.PreloadSound(new SoundConfigParamObject { m_pathToClip = Content("/audio/missing.mp3"), m_isStreamed = true }, (success, id) => streamed = success);
			Assert.True(App.Eventually(() => streamed == false, 200), "a failed streamed download is not reported");

			UnityAudioPlayerLocalized.instance.PlaySound(new SoundConfigParamObject { m_localizedKey = "hello", m_localizationContext = "greetings" });
			Assert.True(App.Eventually(() => audio.IsPlaying("hello_greetings_en-US"), 100), "the localized sound is not playing");

			new Driver(System.Console.Out).Execute("hold ZooButton 0.7");
			Assert.True(App.Eventually(() => audio.IsPlaying("zoo_StudentHomepage_en-US"), 100), "holding a homepage tile plays no localized sound");
		}

		[Fact]
		public void KeyboardLoadsNotesAndSongsPlaysKeysShowsLabelsAndPlaysATuneWithHighlights()
		{
			App.LogIn();
			Transform things = Driver.Find("ThingsToDoButton").transform;
			for (int page = 0; page < 2; page++)
			{
				Driver.Click(things.Find("ScrollView/Arrows/NextButton").gameObject);
				Player.Frames(60);
			}
			Driver.Click(things.Find("ScrollView").gameObject);
			CYDAVIK.SubjectPage.SubjectPageCategory keyboard = null;
			Assert.True(App.Eventually(() => App.ActiveScene() == "SubjectPageMain" && (keyboard = Object.FindObjectOfType<CYDAVIK.SubjectPage.SubjectPageCategory>()) != null, 600), "no music subject page");
			Driver.Click(keyboard.gameObject);
			Assert.True(App.Eventually(() => GameObject.Find("SongButton") != null, 300), "no song buttons");
			Assert.Equal(new[] { "Little Scale", "Twinkle" }, Object.FindObjectsOfType<MusicPlayButton>().Select(b => b.MusicEntry.name).OrderBy(n => n).ToArray());
			UnityAudioPlayerController audio = UnityAudioPlayerController.instance;
			Assert.True(App.Eventually(() => audio.IsSoundReady("Note_c4"), 200), "notes not loaded");

			Driver.Click(Driver.Find("Keyboard/Container/Keys/E4"));
			Assert.True(audio.IsPlaying("Note_e4"));

			Assert.Null(GameObject.Find("E4/Name"));
			Driver.Click(Driver.Find("Keyboard/Container/Labels/NotesOff/Button"));
			Player.Frames(2);
			Assert.NotNull(Driver.Find("Keyboard/Container/Keys/E4/Name"));
			Driver.Click(Driver.Find("Keyboard/Container/Labels/NotesOn/Button"));
			Player.Frames(2);
			Assert.Null(GameObject.Find("E4/Name"));

			new Driver(System.Console.Out).Execute("click SongButton#2");
			Assert.True(App.Eventually(() => audio.IsPlaying("Little Scale"), 200), "tune not playing");
			Image c4 = Driver.Find("Keyboard/Container/Keys/C4").GetComponent<Image>();
			Assert.True(App.Eventually(() => c4.sprite != null && c4.sprite.name == "key_pressed", 100), "C4 not highlighted");
			Image g4 = Driver.Find("Keyboard/Container/Keys/G4").GetComponent<Image>();
			Assert.True(App.Eventually(() => g4.sprite != null && g4.sprite.name == "key_pressed", 200), "G4 not highlighted");
			Assert.Equal("key_normal", c4.sprite.name);
		}

		[Fact]
		public void RecorderRecordsFromThePageStopsSavesUploadsAndPlaysTheTakeBackAndStopsItselfAfterFiveSeconds()
		{
			ShellTests.LogInToAWebPage();
			Driver driver = new Driver(System.Console.Out);
			RecorderController recorder = RecorderController.Instance;
			driver.Execute("web uniwebview://{\"action\":\"startRecording\",\"cid\":\"3001\",\"type\":\"activity\"}");
			Assert.True(recorder.isInUse);
			driver.Execute("wait 2");
			driver.Execute("web uniwebview://{\"action\":\"stopRecording\",\"cid\":\"3001\"}");
			Assert.False(recorder.isInUse);
			Assert.True(App.Eventually(() => Driver.Server.State.AudioRecordings.ContainsKey("3001"), 200), "no upload");
			byte[] pcm = System.Convert.FromBase64String(Driver.Server.State.AudioRecordings["3001"]);
			Assert.Equal(5 * recorder.GetTake(0).audioClip.frequency * 2, pcm.Length);
			Assert.Single(System.IO.Directory.GetFiles(Application.persistentDataPath, "audioRecording_*.wav", System.IO.SearchOption.AllDirectories));

			driver.Execute("web uniwebview://{\"action\":\"playRecord\"}");
			Assert.True(recorder.isPlaying);

			Driver.Server.State.AudioRecordings.Clear();
			driver.Execute("web uniwebview://{\"action\":\"startRecording\",\"cid\":\"3002\",\"type\":\"card\"}");
			driver.Execute("wait 6");
			Assert.False(recorder.isInUse);
			Assert.True(App.Eventually(() => Driver.Server.State.AudioRecordings.ContainsKey("3002"), 200), "no upload after the time limit");

			// Started again while it records, the recording runs its own five seconds: the first start's timer does not end it.
			driver.Execute("web uniwebview://{\"action\":\"startRecording\",\"cid\":\"3003\",\"type\":\"card\"}");
			driver.Execute("wait 3");
			driver.Execute("web uniwebview://{\"action\":\"startRecording\",\"cid\":\"3003\",\"type\":\"card\"}");
			driver.Execute("wait 3");
			Assert.True(recorder.isInUse, "the first start's timer ended the second recording");
		}

		/// <summary>Opens the book player on a book the way the app does: LoadSceneSC("BookPlayerMain", {cid}).</summary>
		private static void OpenBook(string cid)
		{
			Transmitter.instance.Send(new LoadSceneSC("BookPlayerMain", new System.Collections.Generic.Dictionary<string, string> { { "cid", cid } }, false));
			Assert.True(App.Eventually(() => App.ActiveScene() == "BookPlayerMain", 300), "no BookPlayerMain");
		}

		private static GameObject FooterButton(string name)
		{
			return GameObject.Find("FooterInstance").transform.Find("Buttons/" + name + "/Button").gameObject;
		}

		private static bool AnyHighlightShown()
		{
			return GameObject.Find("PageFlipAnimatorInstance").GetComponentsInChildren<CYDAVIK.BookPlayer.V1.Highlight.Highlight>().Any(h => h.m_highlightForeground.enabled && h.m_highlightForeground.fillAmount > 0f);
		}

		[Fact]
		public void BookLoadsTurnsPagesPlaysNarrationWithHighlightsAndEndsWithTheTicketMachine()
		{
			App.LogIn();
			var tickets = App.Record<TicketMachineDataSC>();
			OpenBook("3001");
			UnityAudioPlayerController audio = UnityAudioPlayerController.instance;
			BookplayerAudioPlayer narration = null;
			Assert.True(App.Eventually(() => (narration = Object.FindObjectOfType<BookplayerAudioPlayer>()) != null && narration.CurrentAudioInfo != null
				&& audio.IsPlaying(narration.CurrentAudioInfo.Id), 600), "narration not playing");
			Transmitter.instance.Send(new ReleaseMemorySC(true));
			Assert.True(audio.IsPlaying(narration.CurrentAudioInfo.Id), "a memory release lost the streamed narration");
			PageFlipAnimator book = GameObject.Find("PageFlipAnimatorInstance").GetComponent<PageFlipAnimator>();
			Assert.Equal(0, book.CurrentFlip);
			Assert.False(AnyHighlightShown());
			Assert.True(App.Eventually(() => book.CurrentFlip == 1, 200), "the cover did not turn at its break position");
			Assert.True(App.Eventually(AnyHighlightShown, 100), "no word highlighted");

			Driver.Click(Driver.Find("PlayPause"));
			Assert.False(audio.IsPlaying(narration.CurrentAudioInfo.Id));
			float at = narration.GetCurrentAudioTime();
			Player.Frames(30);
			Assert.Equal(at, narration.GetCurrentAudioTime());
			Driver.Click(Driver.Find("PlayPause"));
			Assert.True(audio.IsPlaying(narration.CurrentAudioInfo.Id));

			Assert.True(App.Eventually(() => tickets.Count > 0, 1500), "no ticket machine at the end");
			Assert.Equal(3001, Assert.Single(tickets).m_ticketMachineData.currentCid);
			Assert.True(App.Eventually(() => TicketMachine.Find() != null, 600), "the ticket machine is not shown");
		}

		[Fact]
		public void GlossaryOpensFromTheFooterWithTheServerWordsPlaysAWordAndClosesAndReopens()
		{
			App.LogIn();
			OpenBook("3001");
			UnityAudioPlayerController audio = UnityAudioPlayerController.instance;
			BookplayerAudioPlayer narration = null;
			Assert.True(App.Eventually(() => (narration = Object.FindObjectOfType<BookplayerAudioPlayer>()) != null && narration.isPlaying, 600), "narration not playing");
			Assert.Contains("activity_get_glossary_info", Driver.Server.RequestLog);

			Driver.Click(FooterButton("ButtonGlossary"));
			Player.Frames(40);
			GameObject panel = GameObject.Find("GlossaryContainer").transform.GetChild(0).gameObject;
			Assert.True(panel.activeSelf);
			Assert.False(narration.isPlaying);
			Assert.Equal(new[] { "seed", "sprout" }, panel.GetComponentsInChildren<UIGlossaryCell>().Select(c => c.m_wordTitle.text).ToArray());
			Assert.Equal("The Little Seed", panel.GetComponent<CYDAVIK.Glossary.V1.Core.GlossaryManager>().m_bookTitle.GetComponent<Text>().text);
			UIGlossaryCell seed = panel.GetComponentsInChildren<UIGlossaryCell>()[0];
			Assert.NotNull(seed.m_Image.texture);
			Assert.False(panel.GetComponentsInChildren<UIGlossaryCell>()[1].m_Image.gameObject.activeSelf);

			Driver.Click(seed.m_wordTitle.gameObject);
			Assert.True(App.Eventually(() => audio.GetComponentsInChildren<Sound2D>().Any(s => s.isPlaying && s.duration < 1f), 100), "the word's sound is not playing");

			Driver.Click(FooterButton("ButtonGlossary"));
			Player.Frames(5);
			Assert.False(panel.activeSelf);
			Assert.True(narration.isPlaying);
			Driver.Click(FooterButton("ButtonGlossary"));
			Player.Frames(40);
			Assert.True(panel.activeSelf);
			Driver.Click(Driver.Find("CloseButton"));
			Player.Frames(5);
			Assert.False(panel.activeSelf);
		}

		private static BookplayerAudioPlayer OpenBookAndWaitForNarration()
		{
			App.LogIn();
			OpenBook("3001");
			BookplayerAudioPlayer narration = null;
			Assert.True(App.Eventually(() => (narration = Object.FindObjectOfType<BookplayerAudioPlayer>()) != null && narration.isPlaying, 600), "narration not playing");
			return narration;
		}

		[Fact]
		public void BookFooterScrubsReadsAgainPausesAfterThePageAndSwitchesToSlowerNarrationAndATapTurnsTheCover()
		{
			BookplayerAudioPlayer narration = OpenBookAndWaitForNarration();
			PageFlipAnimator book = GameObject.Find("PageFlipAnimatorInstance").GetComponent<PageFlipAnimator>();
			Slider timeline = Object.FindObjectOfType<CYDAVIK.BookPlayerUI.V1.UI.AudioSlider>().GetComponent<Slider>();

			Driver.Click(Driver.Find("PlayPause"));
			Driver.Click(Driver.Find("PageInputRight"));
			Assert.True(App.Eventually(() => book.CurrentFlip == 1 && !book.m_isFlipping, 100), "a tap did not turn the cover");

			float width = UIInput.ScreenPointOf(timeline.gameObject, 1f, 0.5f).x - UIInput.ScreenPointOf(timeline.gameObject, 0f, 0.5f).x;
			new Driver(System.Console.Out).Execute(string.Format(System.Globalization.CultureInfo.InvariantCulture, "drag AudioSlider@0,0.5 {0} 0", width * 10.5f / narration.m_originalAudioTotalTime));
			Assert.Equal(2, book.CurrentFlip);
			Assert.InRange(narration.GetCurrentAudioTime(), 10f, 11f);

			Driver.Click(Driver.Find("UIRepeatButton"));
			Assert.InRange(narration.GetCurrentAudioTime(), 7.9f, 8.6f);
			Assert.Equal(2, book.CurrentFlip);

			Driver.Click(FooterButton("ButtonPauseToRead"));
			Assert.True(book.m_shouldPauseAfterPageFinish);
			Driver.Click(Driver.Find("PlayPause"));
			Assert.True(narration.isPlaying);
			Assert.True(App.Eventually(() => !narration.isPlaying, 200), "no pause at the end of the page");
			Assert.InRange(narration.GetCurrentAudioTime(), 12.5f, 13.5f);
			Assert.Equal(2, book.CurrentFlip);

			string normal = narration.CurrentAudioInfo.Id;
			Driver.Click(FooterButton("ButtonSlower"));
			Assert.True(App.Eventually(() => narration.CurrentAudioInfo.Id != normal && !narration.ChangingAudio, 200), "no slower narration");
			Assert.InRange(UnityAudioPlayerController.instance.GetTimeDuration(narration.CurrentAudioInfo.Id), 27.9f, 28.1f);
		}

		[Fact]
		public void APageTurnedWhilePausedStartsAndShowsItsSpreadsTimeAndTheFirstPageLightsAndAnAnimationPlaysOnItsTap()
		{
			BookplayerAudioPlayer narration = OpenBookAndWaitForNarration();
			PageFlipAnimator book = GameObject.Find("PageFlipAnimatorInstance").GetComponent<PageFlipAnimator>();
			Assert.True(App.Eventually(() => narration.GetCurrentAudioTime() >= 4.4f, 300), "no narration at the first page");
			Assert.True(book.GetComponentsInChildren<CYDAVIK.BookPlayer.V1.Highlight.Highlight>().Any(h => h.m_highlightForeground.enabled && h.gameObject.activeInHierarchy), "the first page's word is not lit");
			Assert.Equal(0, App.Exceptions(() =>
			{
				Driver.Click(Driver.Find("PlayPause"));
				Driver.Click(Driver.Find("PageInputRight"));
				Assert.True(App.Eventually(() => book.CurrentFlip == 2 && !book.m_isFlipping, 100), "a tap did not turn the page");
				Assert.InRange(narration.GetCurrentAudioTime(), 8f, 8.5f);
				Player.Frames(30);
				Assert.False(narration.isPlaying);
				Assert.Equal("0:08", Driver.Find("TimeText").GetComponent<TextMeshProUGUI>().text);
			}));
			CYDAVIK.BookPlayer.V1.Animation.BookAnimation wave = book.transform.Find("PageContainer/PageLeft/Animation").GetComponent<CYDAVIK.BookPlayer.V1.Animation.BookAnimation>();
			new Driver(System.Console.Out).Execute("click Canvas/RootContainer_Bookplayer/BookContainer/PageFlipAnimatorInstance/PageContainer/PageLeft/Animation");
			Assert.True(wave.IsPlaying());
			Assert.True(App.Eventually(() => wave.GraphicAnim.GetCurrenFrame() > 0, 60), "the animation does not advance");
			Driver.Click(Driver.Find("PlayPause"));
			Player.Frames(5);
			Assert.InRange(narration.GetCurrentAudioTime(), 8.2f, 8.6f);
		}

		[Fact]
		public void ReadToMeVideoPlaysWithItsTimelinePausesOpensItsGlossaryAndReportsItsEnd()
		{
			App.LogIn();
			var tickets = App.Record<TicketMachineDataSC>();
			Transmitter.instance.Send(new LoadSceneSC("TestReadToMe", new System.Collections.Generic.Dictionary<string, string> { { "cid", "3101" } }, false));
			MediaPlayerCtrl video = null;
			Assert.True(App.Eventually(() => (video = Object.FindObjectOfType<MediaPlayerCtrl>()) != null && video.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, 600), "video not playing");
			Assert.Equal("00:03", Driver.Find("EndTimeText").GetComponent<TextMeshProUGUI>().text);

			Driver.Click(Driver.Find("PauseButton"));
			Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED, video.GetCurrentState());
			int at = video.GetSeekPosition();
			Player.Frames(10);
			Assert.Equal(at, video.GetSeekPosition());
			Driver.Click(Driver.Find("PlayButton"));
			Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, video.GetCurrentState());

			Assert.True(App.Eventually(() => tickets.Count > 0, 200), "the end was not reported");
			Assert.Contains("user_end_activity", Driver.Server.RequestLog);
			Assert.True(App.Eventually(() => TicketMachine.Find() != null, 600), "the ticket machine is not shown");
			Driver.Click(Driver.Find("GlossaryButton"));
			Assert.True(App.Eventually(() => CYDAVIK.DalneTia.Webview.UnityWebviewController.instance.m_Webview.LoadedUrls.Any(u => u.EndsWith("/html5/popups/movie_glossary.php?cid=3101")), 100), "the glossary is not opened");
		}

		[Fact]
		public void SpokenNumbersAreSaidInTheirPartsFromTheServerCountingSounds()
		{
			App.LogIn();
			Transmitter.instance.Send(new LoadSceneSC("MyStats"));
			System.Func<int, bool, string[]> said = (number, daily) => Counting.instance.GetOrderedNumber(number, daily)
				.Select(c => c.m_pathToClip == null ? null : c.m_pathToClip.Substring(c.m_pathToClip.LastIndexOf('/') + 1)).ToArray();
			Assert.True(App.Eventually(() => Counting.instance != null && said(0, false)[0] != null, 300), "no counting sounds");
			Assert.Equal(new[] { "1.mp3", "thousand.mp3", "200.mp3", "34.mp3" }, said(1234, false));
			Assert.Equal(new[] { "2.mp3", "million1.mp3", "5.mp3" }, said(2000005, false));
			Assert.Equal(new[] { "7t.mp3" }, said(7, true));
		}
	}
}
