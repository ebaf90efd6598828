/*
 * Drives an end-of-activity ticket reward panel that slides in from the right, plays a GAF
 * animation, counts up newly earned tickets and offers follow-up buttons. The static Create
 * destroys any earlier instance, loads the prefab and applies canvas settings. It then waits for
 * the web service to return the localized audio list, preloads those clips and only then hands the
 * machine back through the callback. Show(data) fills the texts and starts a chain of coroutines
 * (ButtonsAnimation, ShowFallingTickets, ShowTicketsCounter, ShowTicketNumbers) that share
 * m_awardingTickets and m_animationStopped. Tab clicks and the continue/more buttons toggle the
 * panel through the TabOpened/TabClosed events, which are wired to Show/Hide in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using TMPro;
using GAF.Core;
using DG.Tweening;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.Core.V1.TicketMachine;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.DalneTia.Activities.V1;

namespace CYDAVIK.Core.V1.TicketMachine
{
	public class TicketMachine : PopInMenu
	{
		// web services
		private const string GET_ASSETS_ENDPOINT 		        		= "unity_get_assets";
		/// <summary>
		/// Prefixed to each audio asset key to form the sound's unique id. The keys stored in
		/// m_audioMap stay unprefixed.
		/// </summary>
		private const string UNIQUE_ID_PREPEND						    = "ticketmachine_";

		//  TicketMachine Properties
		private const string PREFAB_NAME                   		    		= "TicketMachine";
		private const string CONTAINER_NAME                 			    = "TicketMachine";
		private const string TICKET_PREFAB_NAME            			   		= "Ticket";
		private const string TICKETS_CONTAINER             			    	= "TicketsContainer";

		private const int TICKETS_EARNED_TEXT_SIZE 			                = 30;
		private const int TICKETS_EARNED_NUM_SIZE  			                = 38;
		private const float TWEEN_IN_DURATION                               = 0.5f;		// seconds
		private const float TWEEN_OUT_DURATION                              = 0.5f;		// seconds
		private const float FPS                                             = 25f;

		// animation delays, based on 25 fps
		private const float BUTTONS_APPEARANCE_DELAY          = 22f;						// from begin, in seconds, frame 550
		private const float BUTTONS_APPEARANCE_TIME           = 8f;   						// from app start, in seconds, frame 750

		private const float CONTINUE_BTN_APPEARANCE_DELAY     = 19f;						// from begin, in seconds, frame 480
		private const float CONTINUE_BTN_GROW                 = 8f;							// from app start, in seconds, frame 680
		private const float CONTINUE_BTN_SETTLING             = 3f;   						// from app start, in seconds, frame 760

		private const float PLAY_AGAIN_BTN_GROW               = 5f;							// from begin, in seconds, frame 620
		private const float PLAY_AGAIN_BTN_SETTLING           = 2f;   						// from begin, in seconds, frame 680

		private const float TICKETS_TEXT_APPEARANCE_DELAY     = 20f;						// from app start, in seconds, frame 500
		private const float TICKETS_TEXT_APPEARANCE_TIME      = 11f;   						// from app start, in seconds, frame 775

		private const float AVATAR_APPEARANCE_DELAY           = 9f;							// from app start, in seconds, frame 225
		private const float AVATAR_POPUP_TIME                 = 5f;   						// from app start, in seconds, frame 350

		private const float FIRST_NUMBER_APPEARANCE_DELAY     = 5f;							// from first limit is reached, in seconds
		private const float MEAN_NUMBERS_APPEARANCE_INTERVAL  = 10f;  						// from first limit is reached, in seconds, mean time
		private const float EARNED_TICKETS_DELAY              = 5f;							// from the moment then MAX limit is reached, in seconds

		//  Tween constants
		private const float DELAY_BETWEEN_NUMBERS 			                = .08f;
		/// <summary>
		/// Horizontal over-scale for the button pop-in: a button is first grown to 1.15 times its
		/// width, then eased back to its normal scale.
		/// </summary>
		private const float BUTTON_DISTORTION_X                             = 1.15f;

		//  Animation constants
		private const int MAX_NUM_OF_SEPARATE_TICKETS		             	= 5;
		/// <summary>
		/// Caps the GAF sequence index used for falling tickets. Any award above six reuses
		/// sequence 6.
		/// </summary>
		private const int MAX_NUM_OF_TICKET_ANIMATIONS         				= 6;

		public delegate void TicketMachineDelegate                          ();						//  Notify ready
		public delegate void ButtonClicked                                  ();

		private const string m_ticketMachineWinSnd							= "ticket_machine_mouse";
		private const string m_ticketFiveTimesTodaySnd						= "5timestoday";
		private const string m_ticketAnimation01Snd							= "ticket_machine_01"; 
		private const string m_ticketAnimation02Snd							= "ticket_machine_02";
		private const string m_ticketAnimation03Snd							= "ticket_machine_03";
		private const string m_ticketAnimation04Snd							= "ticket_machine_04";
		private const string m_ticketAnimation05Snd							= "ticket_machine_05";
		private const string m_ticketAnimationMultiSnd						= "ticket_machine_multi";

		[SerializeField]
		private SiteAreaMetatypeMap[] areaMap;
		[SerializeField]
		private TicketMachineMoreButtonIconSet m_MoreButtonIcons;
		[SerializeField]
		private GameObject m_touchBlock;
		[SerializeField]
		private TextMeshProUGUI m_earnedTicketsText;
		[SerializeField]
		private TextMeshProUGUI m_ticketsIconText;
		[SerializeField]
		private Button m_tab;
		[SerializeField]
		private Button m_playAgain;
		[SerializeField]
		private Button m_favorite;
		[SerializeField]
		private Button m_shopping;
		[SerializeField]
		private Button m_learningPath;
		[SerializeField]
		private Button m_morePuzzles;
		[SerializeField]
		private Button m_continue;
		[SerializeField]
		private Image m_chevron;
		[SerializeField]
		private GAFMovieClip m_gafMovieClip;
		[SerializeField]
		private TicketMachineData m_ticketMachineData;

		/// <summary>
		/// Set the first time Show() runs, so the button controllers are attached only once.
		/// </summary>
		private bool m_buttonsAttached;
		/// <summary>
		/// Latches to true in StopAnimation and is not cleared anywhere here. Every coroutine
		/// checks it after each wait and stops advancing once it is set.
		/// </summary>
		private bool m_animationStopped;
		/// <summary>
		/// Tracks the panel's open state. TabClicked flips it, and the chevron is mirrored to
		/// match.
		/// </summary>
		private bool m_tabOpen;
		/// <summary>
		/// True while tickets are being counted up. TabClicked ignores clicks during that time, and
		/// ShowTicketNumbers or StopAnimation clears it.
		/// </summary>
		private bool m_awardingTickets;

		private FavoritesPopupModal m_favModal;

		/// <summary>
		/// Stays null until the audio web request returns. Until then PlaySound only logs an error.
		/// </summary>
		private Dictionary<string, SoundConfigParamObject> m_audioMap;
		[SerializeField]
		private TextMeshProUGUI m_continueText;
		[SerializeField]
		private TextMeshProUGUI m_favoriteText;
		[SerializeField]
		private TextMeshProUGUI m_moreText;
		[SerializeField]
		private Image m_moreImage;
		[SerializeField]
		private TextMeshProUGUI m_goShoppingText;
		[SerializeField]
		private TextMeshProUGUI m_learningPathText;
		[SerializeField]
		private TextMeshProUGUI m_playAgainText;

		//  event TicketMachineInitEvent
		public event TicketMachineDelegate TicketMachineInitEvent;

		//  event TicketMachineDestroyEvent
		public event TicketMachineDelegate TicketMachineDestroyEvent;

		//  event TabOpened
		public event ButtonClicked TabOpened;

		//  event TabClosed
		public event ButtonClicked TabClosed;

		public event ButtonClicked PlayAgain;
		public event ButtonClicked Favorite;
		public event ButtonClicked Continue;

		/// <summary>
		/// Built from the user's selected language in InitializeAudio. It is used both as the
		/// request argument and as the lookup key into the response.
		/// </summary>
		private string m_audio_assets_key;

		/// <summary>
		/// Decides whether the touch blocker is shown while the panel is open. ApplySettings
		/// overwrites it from TicketMachineSettings.
		/// </summary>
		private bool m_isBlockingWindow = true;

		/// <summary>
		/// Holds the Create callback until the asset response has been processed.
		/// </summary>
		private Action OnAudioInitialized;

		private void RaiseEvent_TicketMachineInit()
		{
			if (TicketMachineInitEvent != null)
				TicketMachineInitEvent();
		}

		private void RaiseEvent_TicketMachineDestroy()
		{
			if (TicketMachineDestroyEvent != null)
				TicketMachineDestroyEvent();
		}

		private void RaiseEvent_Continue()
		{
			if (Continue != null) Continue();
		}

		private void RaiseEvent_Favorite()
		{
			if (Favorite != null) Favorite();
		}

		/// <summary>
		/// Notifies subscribers (Show is subscribed in Awake) and then broadcasts the Show mode
		/// through the Transmitter.
		/// </summary>
		private void RaiseEvent_TabOpened()
		{
			if (TabOpened != null) TabOpened();

			Transmitter.instance.Send<TicketMachineShowModeChanged, TicketMachineShowModeChanged.ShowModeEnum>(new TicketMachineShowModeChanged(this, TicketMachineShowModeChanged.ShowModeEnum.Show));
		}

		/// <summary>
		/// Notifies subscribers (Hide is subscribed in Awake) and then broadcasts the Hide mode
		/// through the Transmitter.
		/// </summary>
		private void RaiseEvent_TabClosed()
		{
			if (TabClosed != null) TabClosed();

			Transmitter.instance.Send<TicketMachineShowModeChanged, TicketMachineShowModeChanged.ShowModeEnum>(new TicketMachineShowModeChanged(this, TicketMachineShowModeChanged.ShowModeEnum.Hide));
		}

		private void RaiseEvent_PlayAgain()
		{
			if (PlayAgain != null) PlayAgain();
		}


		public TextMeshProUGUI ticketsText
		{
			get { return m_earnedTicketsText; }
		}

		public TextMeshProUGUI iconText
		{
			get { return m_ticketsIconText; }
		}

		public Button tab
		{
			get { return m_tab; }
		}

		public Button playAgain
		{
			get { return m_playAgain; }
		}

		public Button favorite
		{
			get { return m_favorite; }
		}

		public Button shopping
		{
			get { return m_shopping; }
		}

		public Button learningPath
		{
			get { return m_learningPath; }
		}

		public Button morePuzzles
		{
			get { return m_morePuzzles; }
		}

		public Button continueButton
		{
			get { return m_continue; }
		}

		public Image chevron
		{
			get { return m_chevron; }
		}

		public bool isTabOpen
		{
			get { return m_tabOpen; }
		}

		public bool awardingTickets
		{
			get { return m_awardingTickets; }
			set { m_awardingTickets = value; }
		}

		public TicketMachineData ticketMachineData
		{
			get { return m_ticketMachineData; }
			set { m_ticketMachineData = value; }
		}

		public bool isBlockingWindow
		{
			get { return m_isBlockingWindow; }
			// The touch blocker is only toggled right away while the panel is open. Otherwise
			// Show() applies the stored value later.
			set
			{
				m_isBlockingWindow = value;
				if (isTabOpen)
				{
					m_touchBlock.SetActive(m_isBlockingWindow);
				}
			}
		}

		/// <summary>
		/// Any object already named after the prefab is destroyed first, so Find() returns only the
		/// new one. Loading is asynchronous, so onFinish runs later, not before this returns.
		/// </summary>
		public static void Create(Transform parent, OnTMCreateFinish onFinish, TicketMachineSettings settings)
		{
			var go = GameObject.Find(PREFAB_NAME);

			if (go != null)
			{
				GameObject.Destroy(go);
			}

			ResourceLoader loader = new ResourceLoader( PREFAB_NAME );

			loader.LoadResource(delegate(UnityEngine.Object resource)
			{
				OnLoadFinish(resource, parent, onFinish, settings);
			});
		}

		private static void OnLoadFinish(UnityEngine.Object resource, Transform parent, OnTMCreateFinish onFinish, TicketMachineSettings settings)
		{
			// Renaming removes the "(Clone)" suffix, so GameObject.Find(PREFAB_NAME) can locate
			// the instance.
			var go = GameObject.Instantiate(resource) as GameObject;
			go.name = PREFAB_NAME;

			// Passing false keeps the prefab's local layout under the new parent instead of
			// preserving its world position.
			go.transform.SetParent( parent, false );

			// Retrieve or attach script component.			
			var ticketMachine = go.GetComponent<TicketMachine>();
			// Initialize, which registers the button listeners and raises the init event, runs
			// only when the component had to be added here.
			if (ticketMachine == null)
			{
				ticketMachine = go.AddComponent<TicketMachine>();

				ticketMachine.Initialize();
			}

			ticketMachine.ApplySettings(settings);

			// The caller gets the machine only after audio is set up, so PlaySound has a populated
			// map by then.
			ticketMachine.InitializeAudio( () =>
			{
				onFinish(ticketMachine);
			});
		}

		public static TicketMachine Find()
		{
			var go = GameObject.Find(PREFAB_NAME);
			TicketMachine instance = null;

			if (go != null)
			{
				instance = go.GetComponent<TicketMachine>();
			}

			return instance;
		}

		public void ApplySettings(TicketMachineSettings settings)
		{
			// Uses the machine's own Canvas if it has one, otherwise the nearest parent Canvas,
			// and writes the sorting settings onto that one.
			var canvas = GetComponent<Canvas>();
			if (canvas == null)
			{
				canvas = GetComponentInParent<Canvas>();
			}

			canvas.overrideSorting = settings.overrideSorting;
			canvas.sortingOrder = settings.sortingOrder;
			isBlockingWindow = settings.isBlockingWindow;
		}

		private void Awake()
		{
			// Set before base.Awake so the base menu setup already sees that no close button is
			// wanted.
			this.m_isCloseButtonRequired = false;
			base.Awake();

			DOTween.Init();
			m_inDirection = PopInMenu.Direction.IN_FROM_RIGHT;
			m_outDirection = PopInMenu.Direction.OUT_TO_RIGHT;
			m_isInitialized = true;

			// Tab toggles drive visibility: opening calls Show(), closing calls Hide(). OnDestroy
			// removes these handlers again.
			TabOpened += Show;
			TabClosed += Hide;
		}


		public delegate void OnTMCreateFinish(TicketMachine tm);

		private void InitializeAudio(Action onInitialized)
		{
			// The key is "TicketMachine_" plus the native-language string of the selected user
			// language. The service expects it wrapped in a nested JSON array as the "arguments"
			// parameter.
			m_audio_assets_key = "TicketMachine_" + global::Core.Localization.LinguaFranca.Runtime.NativeToString.nativeToString[CYDAVIK.DalneTia.UserData.UserDataManager.instance.selectedUserLanguage];
			string args = "[[\"" + m_audio_assets_key + "\"]]";
			Dictionary<string, string> requestParameters = new Dictionary<string, string>();
			requestParameters["arguments"] = args;
			this.OnAudioInitialized = onInitialized;

			WebClientBridge.Instance.SendRequest<CYDAVIKWebServicesResponse<AssetPathPayload>>(GET_ASSETS_ENDPOINT, requestParameters, OnAudioInitializedCallback);
		}

		private void OnAudioInitializedCallback(CYDAVIKWebServicesResponse<AssetPathPayload> payload)
		{
			// Builds one sound config per asset entry under m_audio_assets_key. The URL is the CDN
			// root joined with the entry's relative path. Dictionary.Add throws if a key repeats.
			m_audioMap = new Dictionary<string, SoundConfigParamObject>();
			foreach (KeyValuePair<string, string> kvp in payload.m_payload.assetInfo[m_audio_assets_key])
			{
				SoundConfigParamObject currentSoundConfig = new SoundConfigParamObject();
				currentSoundConfig.m_uniqueId = UNIQUE_ID_PREPEND + kvp.Key;

				Debug.Log("OnAudioInitializedCallback name, kvp.Key" + kvp.Key);

				// Button-rollover clips go to the rollover group. Every other clip is treated as
				// an effect, which lets PlaySound mute effects separately.
				if (IsRolloverAudio(kvp.Key))
				{
					Debug.Log("OnAudioInitializedCallback name, IS AUDIOOO ROLLOVEERRR!");
					currentSoundConfig.m_groupType = AudioGroupType.ROLLOVER_AUDIO;
				}
				else
				{
					currentSoundConfig.m_groupType = AudioGroupType.EFFECT_AUDIO;
				}
				currentSoundConfig.m_pathToClip = WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.CdnContentRootUrl) + kvp.Value;
				m_audioMap.Add(kvp.Key, currentSoundConfig);

				//  Preload audio, don't play
				UnityAudioPlayerController.instance.PreloadSound(currentSoundConfig);
			}

			if (OnAudioInitialized != null)
				OnAudioInitialized();
		}
			
		/// <summary>
		/// Case-sensitive exact match against the eight button-rollover keys. For example,
		/// "playagain" is true and "PlayAgain" is false.
		/// </summary>
		private bool IsRolloverAudio(string key)
		{
			string[] rolloverAudioKeys = new string[]
			{
				"moreart",
				"goshopping",
				"addtofavorites",
				"continuenextactivity",
				"moregames",
				"morepuzzles",
				"playagain",
				"stayonlearningpath",
			};

			foreach (string rolloverKey in rolloverAudioKeys)
			{
				if (rolloverKey == key)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// soundId must be a raw key such as "ticket_machine_01". When the master user settings
		/// turn ticket audio effects off, non-rollover sounds return silently. With no master
		/// settings loaded, every known sound plays.
		/// </summary>
		public void PlaySound(string soundId)
		{
			if (m_audioMap != null && m_audioMap.ContainsKey(soundId))
			{
				if (UserDataManager.instance.CurrentMasterUserSettings != null && !UserDataManager.instance.CurrentMasterUserSettings.audioTicketEffects)
				{
					string actualSoundId = soundId.Split(new string[] { UNIQUE_ID_PREPEND }, 1, StringSplitOptions.RemoveEmptyEntries)[0];
					if (!string.IsNullOrEmpty(actualSoundId) && !IsRolloverAudio(actualSoundId))
					{
						return;
					}
				}
				UnityAudioPlayerController.instance.PlaySound(m_audioMap[soundId]);
			}
			else
			{
				Debug.LogErrorFormat("can't find sound with soundId = {0}", soundId);
			}
		}

		/// <summary>
		/// Hooks up every button's click handler and hides the play-again and continue buttons
		/// until the animation reveals them.
		/// </summary>
		private void Initialize()
		{
			tab.onClick.AddListener(TabClicked);
			playAgain.onClick.AddListener(PlayAgainButtonClicked);
			shopping.onClick.AddListener(ShoppingButtonClicked);
			learningPath.onClick.AddListener(LearningPathButtonClicked);
			morePuzzles.onClick.AddListener(MorePuzzlesButtonClicked);
			continueButton.onClick.AddListener(ContinueButtonClicked);
			favorite.onClick.AddListener(FavoriteButtonClicked);

			m_playAgain.gameObject.SetActive(false);
			m_continue.gameObject.SetActive(false);

			RaiseEvent_TicketMachineInit();

		}

		/// <summary>
		/// Fills the panel from tmData, resets the counters and starts the reveal coroutine.
		/// BeforeShow is broadcast before the tab actually opens.
		/// </summary>
		public void Show(TicketMachineData tmData, Sprite icon = null, Vector2? ticketDestination = null)
        {
			
			m_ticketMachineData = tmData;

			m_moreText.text = tmData.moreText;
			TextToTranslate_TicketMachine textToTranslate = m_moreText.GetComponent<TextToTranslate_TicketMachine>();
			if (textToTranslate != null)
			{
				textToTranslate.RefreshDumpKeyAndTranslate();
			}

			m_moreImage.sprite = m_MoreButtonIcons.GetSprite(tmData.moreImage);

 			// The smaller font is used while the panel appears. ShowFallingTickets switches to the
 			// larger size once counting starts.
 			ticketsText.fontSize = TICKETS_EARNED_TEXT_SIZE;  //	Initial tickets number font size 
			ticketsText.text = tmData.numberOfTickets.ToString();
			iconText.text = string.Empty;

			// When the data carries no total, the current user's point balance is used instead.
			int totalNumberOfTickets = m_ticketMachineData.totalNumOfTickets;
			if (totalNumberOfTickets == 0 && UserDataManager.instance.GetCurrentUser().m_points != null)
			{
				totalNumberOfTickets = (int) UserDataManager.instance.GetCurrentUser().m_points;
			}

			// Starts from the balance before this award so ShowTicketNumbers can count up to the
			// total. For example, a total of 120 with 3 new tickets shows "117".
			m_earnedTicketsText.text = (totalNumberOfTickets - m_ticketMachineData.numberOfTickets).ToString("N0", CultureInfo.CurrentCulture);

			if (icon != null)
			{
				learningPath.image.sprite = icon;
			}

			m_playAgain.gameObject.SetActive(false);
			m_continue.gameObject.SetActive(false);
			favorite.gameObject.SetActive(tmData.hasFavoritesButton);

			Transmitter.instance.Send <TicketMachineShowModeChanged, TicketMachineShowModeChanged.ShowModeEnum> (new TicketMachineShowModeChanged(this, TicketMachineShowModeChanged.ShowModeEnum.BeforeShow));

			StartCoroutine(ButtonsAnimation(tmData));

        }

		/// <summary>
		/// Fades in the buttons, opens the tab and plays sequence 0 with a sound chosen by ticket
		/// count. After the clip's full duration it starts the falling-tickets stage, unless the
		/// machine was stopped meanwhile.
		/// </summary>
		private IEnumerator ButtonsAnimation(TicketMachineData tmData)
        {
        	//  Start TicketMachine animation from the beginning
			m_gafMovieClip.setAnimationWrapMode(GAFInternal.Core.GAFWrapMode.None);
			m_gafMovieClip.settings.playAutomatically = true;

			//  Show buttons
			Button[] buttons = new Button[] { m_favorite, m_shopping, m_learningPath, m_morePuzzles };

			for (int i = 0, arrLen = buttons.Length; i < arrLen; i ++)
			{
				ShowButton(buttons[i]);
			}

			ShowContinueButton();
			ShowAvatar();

			// Called while m_awardingTickets is still false, so the click is accepted and the tab
			// opens. Setting the flag right after locks the tab until counting ends.
			TabClicked();
			m_awardingTickets = true;
			SendTicketMachineBaseAnalytics(tmData.numberOfTickets);

			if (!m_animationStopped)
			{
				//  Show TM main window with animation

				List<String> sequenceIDs = m_gafMovieClip.asset.getSequenceIDs(m_gafMovieClip.timelineID);
				m_gafMovieClip.setSequence(sequenceIDs[0], true);

				PlaySound(m_ticketMachineWinSnd);

				// Zero tickets plays the "five times today" sound only for a completed activity
				// that does not suppress it. One to five tickets each get their own clip, and
				// anything else gets the multi clip.
				switch (tmData.numberOfTickets)
				{
					case 0:
						if (tmData.activityCompleted && !tmData.doNotPlayFiveTimeAudio)
						{
							PlaySound(m_ticketFiveTimesTodaySnd);
						}
						break;
					case 1:
						PlaySound(m_ticketAnimation01Snd);
						break;
					case 2:
						PlaySound(m_ticketAnimation02Snd);
						break;
					case 3:
						PlaySound(m_ticketAnimation03Snd);
						break;
					case 4:
						PlaySound(m_ticketAnimation04Snd);
						break;
					case 5:
						PlaySound(m_ticketAnimation05Snd);
						break;
					default:
						PlaySound(m_ticketAnimationMultiSnd);
						break;
				}

				yield return new WaitForSeconds(m_gafMovieClip.duration() );

				if (!m_animationStopped)
				{
					StartCoroutine(ShowFallingTickets(tmData.numberOfTickets));
				}
			}

			yield return null;
        }

		private void SendTicketMachineBaseAnalytics(int ticketsReceived)
		{
		}

		/// <summary>
		/// Plays the falling-tickets sequence matching the count (clamped to 6), starts the small
		/// counter after 0.2 s, then near the clip's end shows play-again and counts up the total.
		/// A negative count skips everything.
		/// </summary>
		private IEnumerator ShowFallingTickets(int ticketsReceived)
        {
			//  Start falling tickets in-game with TM animation
        	if (ticketsReceived >= 0)
			{
				int animationNum = ticketsReceived;
				if (animationNum > MAX_NUM_OF_TICKET_ANIMATIONS)
				{
					animationNum = MAX_NUM_OF_TICKET_ANIMATIONS;
				}

				List<String> sequenceIDs = m_gafMovieClip.asset.getSequenceIDs(m_gafMovieClip.timelineID);
				m_gafMovieClip.setSequence(sequenceIDs[animationNum], true);

				float clipLength = m_gafMovieClip.duration();
				m_gafMovieClip.play();
				float delay = 0.2f;
				yield return new WaitForSeconds(delay);

				if (!m_animationStopped)
				{
					ticketsText.fontSize = TICKETS_EARNED_NUM_SIZE;

					int ticketSteps = ticketsReceived;
					// Above five tickets the small counter does not step. With ticketSteps set to
					// 1, ShowTicketsCounter sees ticketSteps != ticketsReceived and shows the
					// final number at once.
					if (ticketsReceived > 5)
					{
						ticketSteps = 1; // just to make the loop run once
					}
					StartCoroutine(ShowTicketsCounter(ticketSteps, ticketsReceived));

					// Waits until half a second before the clip ends. For a 4 s clip that is 4 -
					// 0.2 - 0.5 = 3.3 s after the first wait.
					yield return new WaitForSeconds(clipLength - delay - .5f); //-.5f is for the settling + 22frames to be at frame 775
					if (m_animationStopped)
						yield break;
					ShowPlayAgainButton();
					StartCoroutine(ShowTicketNumbers(ticketsReceived));
				}
			}

			yield return null;

		}

		/// <summary>
		/// Steps the icon text from 0 up to the count every 0.4 s after a 0.2 s pause. For example,
		/// 3 tickets shows 0, 1, 2, 3. Otherwise it jumps straight to ticketsReceived.
		/// </summary>
		private IEnumerator ShowTicketsCounter(int ticketSteps, int ticketsReceived)
        {
			yield return new WaitForSeconds(.2f);
			float delay = .4f;

			bool lessThanSixTickets = ticketSteps == ticketsReceived;
			if (lessThanSixTickets)
			{
				for (int i = 0; i <= ticketSteps; i++)
				{
					iconText.text = i.ToString();
					yield return new WaitForSeconds(delay);
				}
			}
			else
			{
				iconText.text = ticketsReceived.ToString();
			}

		}

		/// <summary>
		/// Counts the balance text up by one every 0.08 s from total minus received to total. For
		/// example, 117 to 120 is four steps. It then clears m_awardingTickets, which unlocks the
		/// tab.
		/// </summary>
		private IEnumerator ShowTicketNumbers(int ticketsReceived)
        {

			int totalNumberOfTickets = m_ticketMachineData.totalNumOfTickets;
			if (totalNumberOfTickets == 0 && UserDataManager.instance.GetCurrentUser().m_points != null)
			{
				totalNumberOfTickets = (int) UserDataManager.instance.GetCurrentUser().m_points;
			}

        	for (int i = totalNumberOfTickets - ticketsReceived; i <= totalNumberOfTickets; i++)
			{
				m_earnedTicketsText.text = i.ToString("N0", CultureInfo.CurrentCulture);
				yield return new WaitForSeconds(DELAY_BETWEEN_NUMBERS);
			}

			m_awardingTickets = false;
			yield return null;
        }

		private void ShowAvatar()
		{

		}

		/// <summary>
		/// Makes the first TextMeshPro child and every Image under the button, including its own,
		/// transparent. They then fade back to full alpha over 0.32 s after a 0.88 s delay. A
		/// button with no TextMeshPro child throws at the index.
		/// </summary>
		private void ShowButton(Button btn)
		{
			TextMeshProUGUI textMesh = btn.GetComponentsInChildren<TextMeshProUGUI>()[0];

			Image[] images = btn.GetComponentsInChildren<Image>();

			float tweenTime = .32f;
			float delay = .88f;

			Color col = textMesh.color;
			col.a = 0;
			textMesh.color = col;
			col.a = 1;
			textMesh.DOColor(col, tweenTime).SetDelay(delay);
			for (int i = 0; i < images.Length; i++)
			{
				Image image = images[i];
				col = image.color;
			
				col.a = 0;
				image.color = col;
				col.a = 1;
				image.DOColor(col, tweenTime).SetDelay(delay);
			}
		}

		/// <summary>
		/// Scales the continue button from zero to 1.15 times its width over 0.32 s after a 0.76 s
		/// delay, then settles it back over 0.12 s. For example, a scale of (1,1,1) goes to
		/// (1.15,1,1), then back to (1,1,1). The balance text fades in alongside it.
		/// </summary>
		private void ShowContinueButton()
		{
			m_continue.gameObject.SetActive(true);
			Vector3 localScale = m_continue.transform.localScale;
			Vector3 localBig = localScale;
			localBig.x *= BUTTON_DISTORTION_X;
			m_continue.transform.localScale = Vector3.zero;

			RectTransform rectTransf = m_continue.GetComponent<RectTransform>();
			rectTransf.DOScale(localBig, .32f).SetDelay(.76f).OnComplete(() => 
			{
				rectTransf.DOScale(localScale, .12f);
			});

			Color col = m_earnedTicketsText.color;
			col.a = 0;
			m_earnedTicketsText.color = col;
			col.a = 1;
			m_earnedTicketsText.DOColor(col, .44f).SetDelay(.8f);
		}

		/// <summary>
		/// Same pop-in as the continue button but with no delay: it grows over 0.2 s and settles
		/// over 0.08 s.
		/// </summary>
		private void ShowPlayAgainButton()
		{
			m_playAgain.gameObject.SetActive(true);
			Vector3 localScale = m_playAgain.transform.localScale;
			Vector3 localBig = localScale;
			localBig.x *= BUTTON_DISTORTION_X;
			m_playAgain.transform.localScale = Vector3.zero;

			RectTransform rectTransf = m_playAgain.GetComponent<RectTransform>();
			rectTransf.DOScale(localBig, .2f).OnComplete(() => 
			{
				rectTransf.DOScale(localScale, DELAY_BETWEEN_NUMBERS);
			});
		}

		/// <summary>
		/// Toggles open/closed unless tickets are still being awarded. The raised event shows or
		/// hides the panel, analytics gets the expand or collapse context, and negating the
		/// chevron's x scale mirrors its arrow.
		/// </summary>
		public void TabClicked()
		{
			if (awardingTickets)
			{
				return;
			}

			string ctxtr = string.Empty;
			if (isTabOpen)
			{
				ctxtr = "native ticket machine:collapse";
				m_tabOpen = false;
				RaiseEvent_TabClosed();
			}
			else
			{
				ctxtr = "native ticket machine:expand";
				m_tabOpen = true;
				RaiseEvent_TabOpened();
			}

			CallAnalytics(ctxtr);

			Vector3 scale = chevron.transform.localScale;
			scale.x *= -1;
			chevron.transform.localScale = scale;
		}

		public void PlayAgainButtonClicked()
		{
			RaiseEvent_PlayAgain();
			CallAnalytics(string.Format("native ticket machine:play again:native {0}:native {1}", m_ticketMachineData.activityType, m_ticketMachineData.currentCid));
		}

		public void FavoriteButtonClicked()
		{
			RaiseEvent_Favorite();
			CallAnalytics(string.Format("native ticket machine:favorite:native {0}:native {1}", m_ticketMachineData.activityType, m_ticketMachineData.currentCid));
		}

		public void ShoppingButtonClicked()
		{
			CallAnalytics("native ticket machine:native go shopping");
		}

		public void LearningPathButtonClicked()
		{
			CallAnalytics("native ticket machine:native learning path");
		}

		/// <summary>
		/// Stopping also closes the tab through TabClicked.
		/// </summary>
		public void MorePuzzlesButtonClicked()
		{
			CallAnalytics(string.Format("native ticket machine:more {0}", m_ticketMachineData.activityType));
			StopAnimation();
		}

		public void ContinueButtonClicked()
        {
			RaiseEvent_Continue();
			CallAnalytics("native ticket machine:native continue");

			StopAnimation();
        }

		/// <summary>
		/// Freezes the GAF clip on its current frame and unlocks the tab. TabClicked runs even when
		/// the machine was already stopped, so each call flips the tab state again.
		/// </summary>
		private void StopAnimation()
		{
			if (!m_animationStopped)
			{
				m_animationStopped = true;
				m_gafMovieClip.gotoAndStop(m_gafMovieClip.internalFrameNumber);
				m_awardingTickets = false;
			}
			TabClicked();
		}

		private void AttachButtonControllers()
		{
			m_buttonsAttached = true;

			AttachButtonController(gameObject.GetComponentInChildren<ContinueButtonController>());
			AttachButtonController(gameObject.GetComponentInChildren<FavoritesButtonController>());
			AttachButtonController(gameObject.GetComponentInChildren<LearningPathButtonController>());
			AttachButtonController(gameObject.GetComponentInChildren<MoreButtonController>());
			AttachButtonController(gameObject.GetComponentInChildren<ShoppingButtonController>());
			// Passing true also finds the play-again controller while its button is still
			// inactive.
			AttachButtonController(gameObject.GetComponentInChildren<PlayAgainButtonController>(true));
		}

		/// <summary>
		/// Controllers that are not TicketMachineButtonController, or were not found (null), are
		/// skipped.
		/// </summary>
		private void AttachButtonController<T>(T btnController)
		{
			var baseController = btnController as TicketMachineButtonController;
			if (baseController != null)
			{
				baseController.AttachToTM(this);
			}
		}

		/// <summary>
		/// On the first show the button controllers are attached. The blocker follows
		/// isBlockingWindow before the base slide-in runs.
		/// </summary>
		public override void Show()
		{
			if (!m_buttonsAttached)
			{
				AttachButtonControllers();
			}
			m_touchBlock.SetActive(isBlockingWindow);
			base.Show();
		}

		public override void Hide()
		{
			m_touchBlock.SetActive(false);
			base.Hide();
		}

		protected override void InFromRight()
		{
			base.InFromRight();
			RectTransform rectTransf = GetComponent<RectTransform>();
			// Slides the panel to anchored position (0,0) over 0.5 s.
			rectTransf.DOAnchorPos(new Vector2(0, 0), TWEEN_IN_DURATION);
		}

		protected override void OutToRight()
		{
			base.OutToRight();
			RectTransform rectTransf = GetComponent<RectTransform>();
			// Slides the panel one full width to the right over 0.5 s, which puts it off-screen.
			rectTransf.DOAnchorPos(new Vector2(rectTransf.rect.width, 0), TWEEN_OUT_DURATION);
		}

		private void OnDestroy()
		{
			m_audioMap = null;

			m_tabOpen = false;

			// Unsubscribing Show and Hide first means the TabClosed raised below only notifies
			// outside listeners and broadcasts Hide, without calling Hide on this object.
			TabOpened -= Show;
			TabClosed -= Hide;

			DestroySprites();

			m_gafMovieClip.asset.dropLoadedTexturesReferences();

			RaiseEvent_TabClosed();
			RaiseEvent_TicketMachineDestroy();
		}

		/// <summary>
		/// For every child SpriteRenderer, the main texture of its shared material is destroyed and
		/// unloaded. The material and sprite references are then cleared.
		/// </summary>
		private void DestroySprites()
		{
			SpriteRenderer[] sprites = transform.GetComponentsInChildren<SpriteRenderer>();
			for (int i = 0; i < sprites.Length; i++)
			{
				Destroy(sprites[i].sharedMaterial.mainTexture);
				Resources.UnloadAsset(sprites[i].sharedMaterial.mainTexture);
				sprites[i].sharedMaterial = null;
				sprites[i].sprite = null;
			}
		}

		private void CallAnalytics(string contextValue)
		{
		}
	}
}
