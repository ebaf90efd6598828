/*
 * Builds and runs the book reader. Create sets up a full-screen root under the Canvas, loads the
 * UI bundles and instantiates the background and book prefab, then Initialize starts the activity
 * through the web API. Loading continues through callbacks: optional glossary info, the book
 * bundle, the glossary bundle, the book JSON, and finally the audio, page flip, highlight,
 * animation and UI objects, which InitializeMainUI wires together. Footer buttons and the slider
 * call handlers here that keep audio, page flips, highlights and animations in step. When the
 * audio reports the end of the book, the activity is ended and the reply decides where to continue
 * before ticket data is sent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.V1.TicketMachine;
using CYDAVIK.BookPlayer.V1.AssetBundle;
using CYDAVIK.BookPlayer.V1.Audio;
using CYDAVIK.BookPlayer.V1.Animation;
using CYDAVIK.BookPlayer.V1.Highlight;
using CYDAVIK.Glossary.V1.Core;
using CYDAVIK.Glossary.V1.Payload;
using CYDAVIK.Glossary.V1.JSON;
using CYDAVIK.BookPlayerUI.V1.UI;
using CYDAVIK.BookPlayer.V1.JSON;
using CYDAVIK.BookPlayer.V1.Utils;
using CYDAVIK.DalneTia.Webview;
using CYDAVIK.WebServices.V1;
using CYDAVIK.DalneTia.Activities.V1;
using UnityEngine;

namespace CYDAVIK.BookPlayer.V1.Book{
	[RequireComponent(typeof(PageFlipAnimator))]
	public class BookPlayer : MonoBehaviour, ISynapseListener<NativeBackButtonPressedSC>, ISynapseListener<PlayAgainSC>
	{
		private const string ROOT_NAME = "RootContainer_Bookplayer";
		private const string INSTANCE_NAME = "BookContainer";
		public const string PREFAB_NAME = "bookcontainer_prefab_bookplayer";

		private const string BACKGROUND_INSTANCE_NAME = "Background";
		public const string BACKGROUND_PREFAB_NAME = "background_prefab_bookplayer";

		// string used to load the book
		public static string m_CID;

		// root container with background and book
		[HideInInspector]
		static GameObject m_bookRootContainer;

		// background of book
		[HideInInspector]
		public static GameObject m_bookBackground;

		// book data parsed from json payload (settings, pages, highlight etc.)
		[HideInInspector]
		public JsonBook m_bookData;

		// container for UI prefabs
		[HideInInspector]
		public UIMainManager m_mainUI;

		// gameobject with audio player
		[HideInInspector]
		public GameObject m_audioPlayerGO;

		// audio player
		[HideInInspector]
		public BookplayerAudioPlayer m_audioPlayer;

		// page flip animation controller
		[HideInInspector]
		public PageFlipAnimator m_PageFlipAnimator;

		// highlight player used to show highlights on page, will hide highlights
		[HideInInspector]
		HighlightPlayer m_highlightPlayer;

		// animation player
		[HideInInspector]
		AnimationManager m_animationManager;

		/// <summary>
		/// Set when the glossary opens, so that closing it resumes playback only if audio was
		/// playing before.
		/// </summary>
		private bool m_audioIsPlayingBeforeOpenGlossary;

		/// <summary>
		/// HandleException calls the failure callback and then the close callback, so Initialize
		/// must store both before any step of the load chain can fail.
		/// </summary>
		private OnLoadFailed m_failedCallback;
		private OnCloseBook m_closeCallback;

		/// <summary>
		/// Activity payload from StartActivity. Its has_glossary_info flag is cleared when glossary
		/// info cannot be fetched, and later steps read that flag to decide whether to load and
		/// show the glossary. Its game_result_id is used again when the activity ends.
		/// </summary>
		private BookPayload m_payload;
		private GetGlossaryInfoPayload m_glossaryPayload;

		/// <summary>
		/// Kept so that the handler that started the activity also ends it in OnBookFinished.
		/// </summary>
		private ActivityApiHandler m_activityApiHandler;

		/// <summary>
		/// Taken from the page flip animator and used to check for dragging, to hand over the UI
		/// and to switch on low-end mode.
		/// </summary>
		private PageInput m_pageInput;

		// to avoid taking the book to the low ones
		public static bool PageFlipEnabled = true;

		public delegate void OnLoadSuccess();
		public delegate void OnLoadFailed(System.Exception e);
		public delegate void OnCloseBook();

		/// <summary>
		/// Hides the shell panel and waits for the spinner before building anything. The root
		/// container is static and reused if it already exists; OnDestroy clears it, so the next
		/// call builds a fresh one. The scene needs a GameObject named Canvas. UI bundles must
		/// finish loading before the prefabs in UIMainManager.m_uiPrefabs can be instantiated. The
		/// background is added to the root before the book, so it comes first among the root's
		/// children and is drawn beneath the book.
		/// </summary>
		public static void Create(string p_CID, OnLoadSuccess p_success, OnLoadFailed p_failed, OnCloseBook p_callback) {

			Transmitter.instance.Send(new ChangeShellPanelSC(false));

			BookContentManager.instance.LoadSpinner(() => {
				if (m_bookRootContainer == null){
					// load book container and background
					m_bookRootContainer = new GameObject();
					m_bookRootContainer.name = ROOT_NAME;

					// set parent
					m_bookRootContainer.transform.SetParent(GameObject.Find("Canvas").transform, false);

					// add rect transform
					RectTransform rect = m_bookRootContainer.AddComponent<RectTransform>();
					// Anchors at 0,0 and 1,1 with zero offsets stretch the root to fill the canvas
					// exactly.
					rect.anchorMin = new Vector2(0, 0);
					rect.anchorMax = new Vector2(1, 1);
					rect.offsetMin = new Vector2(0, 0);
					rect.offsetMax = new Vector2(0, 0);
				}

				// Keeps the screen from dimming while a book is open.
				UnityEngine.Screen.sleepTimeout = SleepTimeout.NeverSleep;

				BookContentManager.instance.LoadUIBundles(() =>
                {
					m_bookBackground = UnityEngine.Object.Instantiate(UIMainManager.m_uiPrefabs.m_uiBookPlayerBackground) as GameObject;

					// set parent
					m_bookBackground.transform.SetParent(m_bookRootContainer.transform, false);

					GameObject instance = UnityEngine.Object.Instantiate(UIMainManager.m_uiPrefabs.m_uiBookPlayer) as GameObject;
					instance.name = INSTANCE_NAME;
					instance.transform.SetParent(m_bookRootContainer.transform, false);

					// If the prefab has no BookPlayer component, one is added, so Initialize
					// always has an instance to run on.
					BookPlayer mainController = instance.GetComponent<BookPlayer>();

					if (mainController == null)
					{
						mainController = instance.AddComponent<BookPlayer>();
					}
					mainController.Initialize(p_CID, p_success, p_failed, p_callback);
				});
			});
		}

		// start process of loading book
		private void Initialize(string p_CID, OnLoadSuccess p_success, OnLoadFailed p_failed, OnCloseBook p_callback) {
			// unload unused textures
			Resources.UnloadUnusedAssets();

			// store book data
			m_CID = p_CID;
			m_closeCallback = p_callback;
			m_failedCallback = p_failed;

			// Show spinner until book is loaded
			LoadingSpinner.Show();

			// get parameters from scene loader
			Dictionary<string, string> contextData = SceneLoader.instance.navigateParameters;
			// Writes cid and pageDetail into the navigation parameters before the activity starts;
			// cid is overwritten with the value passed to Create.
			contextData["cid"] = m_CID;			
			contextData["pageDetail"] = "native member::native activities:native book player";

			m_activityApiHandler = new ActivityApiHandler();
			// StartActvityCompleted receives the reply and continues the load chain.
			m_activityApiHandler.StartActivity<CYDAVIKWebServicesResponse<BookPayload>>(contextData, StartActvityCompleted);
		}

		// start book player
		private void StartActvityCompleted(CYDAVIKWebServicesResponse<BookPayload> response)
		{
			try
			{
				// If the response or its payload is null, this throws and the catch routes it to
				// HandleException.
				m_payload = response.m_payload;

				if (m_payload.engine_info.content_info.has_glossary_info)
				{
					Dictionary<string, string> postData = new Dictionary<string, string>();
					// The arguments value is an array of the cid and the platform string; for cid
					// 42 and platform p it becomes [42,"p" ].
					postData.Add("arguments", "[" + m_CID + ",\"" + BookUtils.GetPlatformForAPI() + "\" ]");

					WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<GetGlossaryInfoPayload>>("activity_get_glossary_info", postData,
						(glossResp) =>
						{
							// Glossary UI bundles are loaded only when the info request succeeds,
							// and the book bundle load waits for them.
							if (glossResp != null && glossResp.m_success)
							{
								m_glossaryPayload = glossResp.m_payload;

								BookContentManager.instance.LoadGlossaryUIBundles(() =>
								{
									StartToLoadBookBundle();
								});

							}
							else
							{
								// Both the unsuccessful reply and the error callback clear the
								// flag. OnPackagedLoaded then skips the glossary bundle, and
								// InitializeMainUI turns the glossary button off.
								m_payload.engine_info.content_info.has_glossary_info = false;
								StartToLoadBookBundle();
							}
						}, () =>
						{
							m_payload.engine_info.content_info.has_glossary_info = false;
							StartToLoadBookBundle();
						});
				}
				else
				{
					StartToLoadBookBundle();
				}
			}
			catch (Exception e)
			{
				HandleException(e);
			}
		}

		// start to loading book bundle
		private void StartToLoadBookBundle()
		{
			try
			{
				Resources.UnloadUnusedAssets();
				// Initialises DOTween with recycling off, safe mode on and logging limited to
				// errors, before the animated book objects are built.
				DG.Tweening.DOTween.Init(false, true, DG.Tweening.LogBehaviour.ErrorsOnly);
				// OnPackagedLoaded runs once the book bundle has loaded.
				BookContentManager.instance.LoadBundle(m_CID, OnPackagedLoaded);
			}
			catch (Exception e)
			{
				HandleException(e);
			}
		}

		// start the loading process of glossary and animation packages, when everything ready, start parsing book data
		private void OnPackagedLoaded()
		{
			// initial call from contentmanager to start it's loading process
			Debug.Log("OnPackagedLoaded");
			try
			{
				// The book JSON is requested only after the glossary bundle has loaded, so
				// InitializeMainUI can read BookContentManager.instance.GlossaryBundle.
				if (m_payload.engine_info.content_info.has_glossary_info)
				{
					BookContentManager.instance.LoadGlossaryBundle(m_CID, () =>
					{
						BookContentManager.instance.GetBookJson(m_payload, OnLoadedBookJson);
					});
				}
				else
				{
					BookContentManager.instance.GetBookJson(m_payload, OnLoadedBookJson);
				}
			}
			catch (Exception e)
			{
				HandleException(e);
			}
		}

		// create/initialize all members
		private void OnLoadedBookJson(JsonBook p_data)
		{
			// Builds the players in dependency order. The audio player comes first because
			// PageFlipAnimator.Create takes it. Next comes the animator, whose PageInput is
			// fetched, and then the highlight player, which is given the animator.
			m_bookData = p_data;

			// create audio player
			m_audioPlayerGO = new GameObject();
			m_audioPlayerGO.AddComponent<BookplayerAudioPlayer>();
			m_audioPlayerGO.name = "AudioPlayer";
			// Parented to the root container, so destroying the root also removes the audio
			// player.
			m_audioPlayerGO.transform.SetParent(m_bookRootContainer.transform);
			m_audioPlayer = m_audioPlayerGO.GetComponent<BookplayerAudioPlayer>();
			m_audioPlayer.SetBookData(m_bookData);
			m_audioPlayer.SetTrack(m_bookData.Snd);

			// create page flip animator
			m_PageFlipAnimator = PageFlipAnimator.Create(m_bookData, m_audioPlayer);
			// The audio player and the animator each hold a reference to the other.
			m_audioPlayer.PageFlipAnimator = m_PageFlipAnimator;
			m_pageInput = m_PageFlipAnimator.GetComponent<PageInput>();
			// create highlight player
			m_highlightPlayer = HighlightPlayer.Create();
			m_highlightPlayer.Initialize(m_bookData.Pages, m_bookData.Highlight, m_PageFlipAnimator);

			// initialize main UI
			InitializeMainUI();
		}

		void StartAudio()
        {
			if (!m_pageInput.IsDragging() && m_mainUI.m_footer.m_audioSlider.CanUpdateSlider)
            {
				m_audioPlayer.Play();
			}
		}

		// main UI components initialization
		public void InitializeMainUI()
        {
			// initialize animation manager
			m_animationManager = AnimationManager.Create();
			// The animation manager is handed to the animator before the cover controllers
			// initialise their animations, and it is then given to the audio player.
			m_animationManager.Initialize(m_bookData.Book, m_bookData.Pages, m_PageFlipAnimator);
			m_PageFlipAnimator.animationManager = m_animationManager;
			m_PageFlipAnimator.m_FrontCoverController.InitAnimations();
			m_PageFlipAnimator.m_BackCoverController.InitAnimations();
			m_audioPlayer.HighlightPlayer = m_highlightPlayer;
			m_audioPlayer.AnimationManager = m_animationManager;
			// The audio player calls OnBookFinished when the book ends, which starts the
			// end-of-activity request.
			m_audioPlayer.SetBookFinishedCallback(OnBookFinished);

			// create main UI, links all ui elements
			m_mainUI = UIMainManager.Create(m_audioPlayer);

			// add play button callback
			m_mainUI.m_footer.SetPlayClickCallback(new UIFooterManager.PlayClickDelegate(OnPlayClick));

			// add glossary button callback
			m_mainUI.m_footer.SetGlossaryClickCallback(new UIFooterManager.GlossaryClickDelegate(OnGlossaryClick));

			// add slower button callback
			m_mainUI.m_footer.SetSlowerClickCallback(new UIFooterManager.SlowerClickDelegate(OnSlowerClick));

			// add pause button callback
			m_mainUI.m_footer.SetPauseClickCallback(new UIFooterManager.PauseClickDelegate(OnPauseClick));

			// add show/hide footer button callback
			m_mainUI.m_footer.SetShowHideFooterCallback(m_PageFlipAnimator.GetComponent<BookResizer>().UpdatePageFlipSize);

			// add pause after page
			m_mainUI.m_footer.SetEndPageClickCallback(OnEndPageClick);

			// add setting panel callbacks
			m_mainUI.m_footer.m_settingsPanel.SetChangeColorCallback(new UISettingsPanelManager.ChangeColorDelegate(OnColorChange));
			// Runs only after the color callback is registered, using the book's own highlight
			// setting as input.
			m_mainUI.m_footer.m_settingsPanel.SimulateColorButtonClicked(m_bookData.Highlight);

			// add time slider callback
			m_mainUI.m_footer.m_audioSlider.SetAudioPositionClickedCallback(new AudioSlider.AudioPositionClicked(OnAudioPositionChanged));

			// initialize audio player
			m_audioPlayer.Initialize();

			// add footer reference to audio player
			m_audioPlayer.SetFooterUI(m_mainUI.m_footer);

			// add back button callback
			m_mainUI.m_backButton.SetBackClickedCallback(OnBackClicked);

			// add read it again button callback
			m_mainUI.m_repeatButton.SetReadAgainClickCallback(new UIReadAgainButtonManager.OnReadAgainClicked(OnRepeatClicked));

			Debug.Log("m_payload.payload.engine_info.content_info.has_glosarry_info = " + m_payload.engine_info.content_info.has_glossary_info);
			// initialize glossary if enabled
			if (m_payload.engine_info.content_info.has_glossary_info) {
				// get glossary bundle
				UnityEngine.AssetBundle glossaryBundle =  BookContentManager.instance.GlossaryBundle;
				JsonGlossary uResult = GlossaryManager.ParsePayloadToData(m_glossaryPayload);

				// create glossary panel
				m_mainUI.m_footer.m_glossary = GlossaryManager.Create(glossaryBundle, uResult);
			}
			else{
				m_mainUI.m_footer.TurnOffGlossaryButton();
			}

			// add highlight player to page flip
			m_PageFlipAnimator.SetHighlightPlayer(m_highlightPlayer);

			// add footer
			m_PageFlipAnimator.SetFooter(m_mainUI.m_footer);

			// add ui
			m_pageInput.SetUI(m_mainUI);

			// to avoid taking the book to the low ones
			if (BookContentManager.instance.IsLowEndDevice()) {
				PageFlipEnabled = false;
				m_pageInput.SetLowEnd();
			}
		}

		// pause when it is in background
		void OnApplicationFocus(bool focusStatus)
		{
			StartCoroutine(OnApplicationFocusCoroutine(focusStatus));
		}

		IEnumerator OnApplicationFocusCoroutine(bool focusStatus) {
			// Waits one frame, then pauses only when focus was lost. The null checks cover focus
			// events that arrive before InitializeMainUI has built the UI.
			yield return null;
			if (!focusStatus && m_mainUI != null && m_mainUI.m_footer != null) {
				m_mainUI.m_footer.Pause();
			}
		}

		// function to back
		void OnBackClicked(){
			Debug.Log("It should go back");
			// HandleSC(NativeBackButtonPressedSC) below handles this command type.
			Transmitter.instance.Send(new NativeBackButtonPressedSC());
		}

		public void HandleSC(PlayAgainSC command)
        {
			// Play again frees both bundles, then reloads the BookPlayerMain scene with the same
			// cid and m_doNotStack set on the load command.
			BookContentManager.instance.UnloadBundle();
			BookContentManager.instance.UnloadGlossaryBundle();
			Dictionary<string, string> param = new Dictionary<string, string>();
			param.Add("cid", m_CID);
			LoadSceneSC command_load = new LoadSceneSC("BookPlayerMain", param, false);
            command_load.m_doNotStack = true;
            Transmitter.instance.Send(command_load);
        }

        public void HandleSC(NativeBackButtonPressedSC command)
        {
			// Back clears the cached UI prefabs and unloads the bundles and audio; the static root
			// and background are released in OnDestroy.
			UIMainManager.ClearUiPrefabs();
			GlossaryManager.ClearUiPrefabs();
			
			BookContentManager.instance.UnloadBundle();
			BookContentManager.instance.UnloadGlossaryBundle();
			BookContentManager.instance.UnloadAudio();
		}

		/*
		* main buttons functions
		*/

		// function to pause the book
		void OnPauseClick() {
			m_audioPlayer.Pause(true);
		}

		// function to play audio and animation
		void OnPlayClick() {
			// A relative position of 0.999 or more counts as finished, so play restarts from the
			// beginning. The audio end handler is called with "0", then the finished flag, music
			// position and animator time are reset to zero.
			if (m_audioPlayer.GetRelativePosition() >= 0.999f){
				m_audioPlayer.OnFinishedAudio("0");
				m_audioPlayer.m_bookIsFinished = false;
				m_audioPlayer.SetMusicPosition(0);
				m_PageFlipAnimator.UpdateTime(0, false);
			}
			// Non-default animations are stopped before every play.
			m_PageFlipAnimator.StopAllNonDefaultAnimations();
			m_audioPlayer.Play();
		}
		
		// function to pick last time triggered animation 
		[ContextMenu("Repeat")]
		public void OnRepeatClicked(){
			// Seeks to the start time of the current flip. If the page starts at 30 s in 120 s of
			// original audio, the relative position is 0.25, and audio, slider and animator are
			// moved there while highlights are hidden.
			float page_time = BookUtils.GetAudioTimeByCurrentFlip(m_bookData, m_PageFlipAnimator.CurrentFlip, m_audioPlayer.GetLenght());
			float relative_position = page_time / m_audioPlayer.m_originalAudioTotalTime;
			m_audioPlayer.setAudioTime(page_time);
			m_audioPlayer.SetRelativePosition(relative_position);
			m_audioPlayer.SetMusicPosition(relative_position);

			m_mainUI.m_footer.m_audioSlider.UpdateTime(page_time);
			m_PageFlipAnimator.UpdateTime(page_time, false);

            m_highlightPlayer.HideHighlights();

			// if we do not have pages we need to update it here
			if (!m_audioPlayer.isPlaying && m_animationManager != null){
				m_animationManager.UpdateTime(page_time, true);
			}
		}

		// function to update time and animation position related to slider
		void OnAudioPositionChanged(float value) {
			// Slider moves are ignored while a page flip or an audio change is in progress.
			if (m_PageFlipAnimator.m_isFlipping || m_audioPlayer.ChangingAudio) {
				return;
			}

			// A seek past the downloaded part is clamped to 0.1 below the downloaded progress, but
			// never below 0, and the slider is moved to match. With 0.5 downloaded, a request for
			// 0.8 becomes 0.4.
			if (m_audioPlayer.CurrentAudioInfo != null && value > m_audioPlayer.CurrentAudioInfo.DownloadedProgress)
            {
				value = Math.Max(0, m_audioPlayer.CurrentAudioInfo.DownloadedProgress - 0.1f);
				m_mainUI.m_footer.m_audioSlider.GetComponent<UnityEngine.UI.Slider>().value = value;
            }

			// set music position
			m_audioPlayer.SetMusicPosition(value);

			// update time
			float page_time = m_audioPlayer.GetCurrentAudioTime();

			if (m_audioPlayer.m_useSlowerAudio)
			{
				// Slower audio is longer, so its time is scaled back to the original timeline used
				// by pages and highlights. At 50 s into 125 s of slower audio with 100 s of
				// original audio, this gives 40 s.
				page_time = m_audioPlayer.GetCurrentAudioTime() * (m_audioPlayer.m_originalAudioTotalTime / m_audioPlayer.m_slowerAudioTotalTime);
			}

			m_PageFlipAnimator.UpdateTime(page_time, false);

			// update highlights
			if (m_audioPlayer.m_highlightEnabled) {
				m_highlightPlayer.UpdateHighlights(page_time);
			}

			// update animation for each page on the left(used for preview of page)
			if (!m_audioPlayer.isPlaying && m_animationManager != null) {
				m_animationManager.UpdateTime(page_time, true);
			}
		}

		// function to change audio
		void OnSlowerClick(bool p_showUseSlowerAudio) {
			m_audioPlayer.SetSlowerAudio(p_showUseSlowerAudio);

		}

		// function to show and hide glossary panel
		void OnGlossaryClick() {
			// The settings panel is closed first, so it does not stay open under the glossary.
			if (m_mainUI.m_footer.m_settingsPanel.gameObject.activeSelf)
            {
				m_mainUI.m_footer.HideSettingsPanel();
            }

			if (!m_mainUI.m_footer.m_glossary.gameObject.activeSelf) {
				m_audioIsPlayingBeforeOpenGlossary = m_audioPlayer.isPlaying;
				m_mainUI.m_footer.m_glossary.PlayShowAnimation();
				m_audioPlayer.Pause(true);
			} else {
				m_mainUI.m_footer.m_glossary.PlayHideAnimation();
				if( m_audioIsPlayingBeforeOpenGlossary )
                {
					m_audioPlayer.Play();
                }
			}
		}

		// call when we select new highlight color
		void OnColorChange(bool p_enabled, Color p_color) {
			if (p_enabled) {
				m_highlightPlayer.ChangeHighlightColor(p_color);

				m_audioPlayer.EnableHighlight();
			}
			else {
				m_audioPlayer.DisableHighlight();
			}

			m_highlightPlayer.ChangeHighlightColor(p_color);

			// make first update
			if (!m_audioPlayer.isPlaying && m_PageFlipAnimator.CurrentFlip > 0) {
				m_audioPlayer.Play();
				m_audioPlayer.Pause(true);
			}

			m_PageFlipAnimator.UpdateHighlights();
		}

		void OnEndPageClick(bool p_shouldPauseAfterPage) {
			m_PageFlipAnimator.m_shouldPauseAfterPageFinish = p_shouldPauseAfterPage;
		}

		private void HandleException(Exception e)
		{
			// Reports the error, then calls the close callback, then destroys the shared root and
			// everything under it.
			m_failedCallback(e);
			m_closeCallback();
			UnityEngine.Object.Destroy(m_bookRootContainer);
		}

		void OnBookFinished()
		{
			// The navigation parameters may be null here; in that case a new dictionary carries
			// page_info_value.
			Dictionary<string, string> contextData = SceneLoader.instance.navigateParameters;
			if (contextData == null)
			{
				contextData = new Dictionary<string, string>();
			}
			contextData["page_info_value"] = "native member::native activities:native book player";
			m_activityApiHandler.EndActivity<CYDAVIKWebServicesResponse<EndActivityPayload>>(m_payload.game_result_id, contextData, EndActvityCompleted);
		}

		private void EndActvityCompleted(CYDAVIKWebServicesResponse<EndActivityPayload> response)
		{
			Debug.Log("EndActvityCompleted, response = " + Newtonsoft.Json.JsonConvert.SerializeObject(response, Newtonsoft.Json.Formatting.Indented));

			string sendTo = string.Empty;

			// Chooses where to continue, in this order. First is the next cid in the block from
			// activityInfo, with the current bid appended when the URL lacks one. Next is the next
			// member lesson activity, which also sets the member_lesson_id cookie when that
			// parameter exists. Last is the continueTo parameter. If none applies, sendTo stays
			// empty.
			if (response.m_payload.activityInfo != null && response.m_payload.activityInfo.ContainsKey(response.m_payload.nextCidInBlock))
			{
				sendTo = response.m_payload.activityInfo[response.m_payload.nextCidInBlock].m_url;

				if (!sendTo.Contains("bid") && SceneLoader.instance.navigateParameters.ContainsKey("bid"))
				{
					sendTo += "&bid=" + SceneLoader.instance.navigateParameters["bid"];
				}
			}
			else if (response.m_payload.nextMemberLessonActivityId != 0 && response.m_payload.activityInfo != null && response.m_payload.activityInfo.ContainsKey(response.m_payload.nextMemberLessonActivityId))
			{
				sendTo = response.m_payload.activityInfo[response.m_payload.nextMemberLessonActivityId].m_url;
				if (SceneLoader.instance.navigateParameters.ContainsKey("member_lesson_id"))
					UnityWebviewController.instance.m_Webview.SetCookie(WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.SiteRootUrl), "member_lesson_id", SceneLoader.instance.navigateParameters["member_lesson_id"], UnityWebviewController.m_primaryDomain);
			}
			else if (SceneLoader.instance.navigateParameters.ContainsKey("continueTo") && !string.IsNullOrEmpty(SceneLoader.instance.navigateParameters["continueTo"]))
			{
				sendTo = SceneLoader.instance.navigateParameters["continueTo"];
			}

			string cid = "0";
			if (SceneLoader.instance.navigateParameters.ContainsKey("cid"))
			{
				cid = SceneLoader.instance.navigateParameters["cid"];
				// Only the part before the first comma is kept, so "12,34" gives 12. int.Parse
				// below needs that part to be numeric; when no cid exists the value is 0.
				if (cid.Contains(","))
				{
					cid = cid.Substring(0, cid.IndexOf(","));
				}
			}

			TicketMachineData data = new TicketMachineData()
			{
				numberOfTickets = response.m_payload.points,
				totalNumOfTickets = response.m_payload.total_points,
				continueImg = string.Empty,
				continueSound = string.Empty,
				continueUrl = sendTo,
				currentCid = int.Parse(cid),
				activityType = response.m_payload.meta_type,
				moreImage = "books",
				moreSound = string.Empty,
				moreType = response.m_payload.meta_type,
				moreText = "More " + response.m_payload.meta_type,
				moreUrl = string.Empty
			};
			// InvokeTM waits for the end of the frame before sending the ticket data command.
			StartCoroutine(InvokeTM(data));

		}

		private IEnumerator InvokeTM(TicketMachineData ticketMachineData)
		{
			yield return new WaitForEndOfFrame();

			TicketMachineDataSC ticketMachineDataCommand = new TicketMachineDataSC(ticketMachineData);
			Transmitter.instance.Send(ticketMachineDataCommand);
			yield return null;
		}

		void OnDestroy() {
			UIMainManager.ClearUiPrefabs();
			GlossaryManager.ClearUiPrefabs();
			// The statics are nulled after being destroyed, so a later Create builds a new root
			// and background.
			UnityEngine.Object.Destroy(m_bookRootContainer);
			m_bookRootContainer = null;
			UnityEngine.Object.Destroy(m_bookBackground);
			m_bookBackground = null;
		}
	}
}
