using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

using Newtonsoft.Json;

using CYDAVIK.DalneTia.Popups;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Assets.V2;
using CYDAVIK.Pages.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.WebServices.V1;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.Classroom.V1;
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.V1.TicketMachine;
using CYDAVIK.DalneTia.Webview;

namespace CYDAVIK.DalneTia.AnimalPages
{
	/// <summary>
	/// It is used for both video and non-video pages.
	/// 
	/// Behind the scene:
	/// This page controls the main animal page, handling clicks on the activities buttons provided from AnimalInfo.cs
	/// To create a page, the prefab of an AnimalPage needs to be created with a already specific hierarchy.
	/// There are also prefabs for the facts notification of the page (popup) and for the activities panel (To display the activities).
	/// </summary>
	public class AnimalPage : DynamicBasePage, 
		ISynapseListener<PlayAgainSC>,
		ISynapseListener<DynamicPageLoadSoundSC>,
		ISynapseListener<LoadActivityPopupSC>,
		ISynapseListener<GoToPreviousAnimalPage> 
	{
		private const string ACTIVITY_KEY = "cid";
		private const string POPUP_PLACEHOLDER = "Content/PopUpsPlaceholder"; 
		private const string FACTS_PLACEHOLDER = "Content/FactsPlayerPlaceholder"; 
		private const string MOVIE_PLACEHOLDER = "Content/BG_Placeholder/MovieTexture";
		private const string MOVIE_STATIC_IMAGE_PLACEHOLDER = "Content/BG_Placeholder/Thumbnail";
		private const string GLOW_OBJECT = "Glow";
		
		// Button types
		private const string ART_ACTIVITIES = "art_activities";
		private const string GAME_ACTIVITIES = "game_activities";
		private const string MUSIC_ACTIVITIES = "music_activities";
		private const string PUZZLE_ACTIVITIES = "puzzle_activities";
		private const string BOOK_ACTIVITIES = "book_activities";
		private const string ANIMATION_BUTTON = "AnimationButton";
		private const string SOUND_BUTTON = "SoundButton";
		private const string FACTS_BUTTON = "FactsButton";
		private const string LEFT_CAROUSEL = "LeftCarouselButton";
		private const string RIGHT_CAROUSEL = "RightCarouselButton";
		private const string BACK_BUTTON = "BackButton";
		
		// bundle data
		private const string AUDIO_PREFIX = "animal_pages_";
		private const string MAP_VO = "map";
		private const string SOUND_VO = "sounds";
		private const string ANIMATION_VO = "animation";

		// Pop-up config
		private const string PREFAB_PREFIX = "PopUps/";
		private const string POPUP_PREFAB_NAME_SUFFIX = "PopupActivities";
		private const string FACTS_PREFAB_NAME_SUFFIX = "PopupFacts";

		private string m_contentURL = "https://www.content-cdn.example"; //default CDN URL

		private string m_mapName = string.Empty;
		private string m_popupPrefabName;
		private string m_factsPrefabName;
		private bool m_isAnimationPlaying = true;

		private string m_currentMovie = string.Empty;

		private readonly List<string> m_buttonParents = new List<string>
		{
			"Content/UIPanel/NavigationPanel/HUD/RightPanel",
			"Content/UIPanel/NavigationPanel/HUD/LeftPanel",
			"Content/UIPanel/NavigationPanel/HUD/CenterPanel/CarouselLeftPlaceholder/",
			"Content/UIPanel/NavigationPanel/HUD/CenterPanel/CarouselRightPlaceholder/",
			"Content/UIPanel/BackButtonPlaceHolder/",
		};
		

		private Transform m_popupPlaceholder;
		private Transform m_factsPlayerPlaceholder;

		private AnimalInfo m_animalInfo;
		private List<string> m_animalList;

		/// <summary>
		/// Gets or sets the facts player attached to this page
		/// </summary>
		private FactsPlayer m_factsPlayer;

		/// <summary>
		/// Key is the name of the activity, value is the activity group info
		/// </summary>
		private Dictionary<string, ActivityGroupInfo> m_activitiesToShow = new Dictionary<string, ActivityGroupInfo>();
		private string m_header = string.Empty;

		private GameObject m_factsButton;
		private GameObject m_soundsButton;
		private GameObject m_watchButton;

		/// <summary>
		/// Gets or sets the movie player controller
		/// </summary>
		private MediaPlayerCtrl m_moviePlayer;

		private string m_pageId; // id is the slug for the animal page, for example "cheetah"

		/// <summary>
		/// Sound Assets Map. KEY (for example) = "animal_sound_1"  VALUE = "Media/l4/animalpages/sounds/l4_SD_bird_o8.mp3";
		/// </summary>
		private Dictionary<string, string> m_audioAssets = new Dictionary<string, string>();
		
		/// <summary>
		/// Animal sounds index 
		/// </summary>
		private int m_animalSoundIndex;

		/// <summary>
		/// Gets or sets the animation coroutine.
		/// Helper for moving running and loading animation
		/// </summary>
		private Coroutine m_movieCoroutine;
		private GameObject[] m_gameObjectToHide = new GameObject[2];
		private ActivityApiHandler m_activityApiHandler;
		private long m_gameResultId;
		private string m_ActivityType = string.Empty;
		private bool m_isSwitching;


		#region Unity Callbacks

		protected override void Awake()
		{
			base.Awake();
			m_gameObjectToHide[0] = BackgroundHandler.instance.gameObject;
			if (m_gameObjectToHide[0] != null)
				m_gameObjectToHide[1] = m_gameObjectToHide[0].transform.parent.Find("VideoPlayer").gameObject;

			for (int index = 0; index < m_gameObjectToHide.Length; index++)
			{
				if (m_gameObjectToHide[index] != null)
					m_gameObjectToHide[index].SetActive(false);
			}
			
			if (IsActivity())
			{
				m_activityApiHandler = new CYDAVIK.DalneTia.Activities.V1.ActivityApiHandler();
				m_activityApiHandler.StartActivity<CYDAVIKWebServicesResponse<StartActivityPayload>>(SceneLoader.instance.navigateParameters,
					OnStartActivityCallback);
			}
		}

		public void HandleSC(PlayAgainSC command)
		{
			m_activityApiHandler.StartActivity<CYDAVIKWebServicesResponse<StartActivityPayload>>(SceneLoader.instance.navigateParameters,
				OnStartActivityCallback);
			m_factsPlayer.PlayNext();
		}

		private void OnStartActivityCallback(CYDAVIKWebServicesResponse<StartActivityPayload> response)
		{
			if (response == null)
			{
				Debug.LogError("[AnimalPage]: no response");
				return;
			}

			if (response.m_success == false)
			{
				Debug.LogError("[AnimalPage]: " + response.m_payload.m_error);
				return;
			}

			m_gameResultId = response.m_payload.m_game;
		}

		public bool IsActivity()
		{
			return SceneLoader.instance.navigateParameters != null &&
					SceneLoader.instance.navigateParameters.ContainsKey(ACTIVITY_KEY);
		}

		private void OnDestroy()
		{
			for (int index = 0; index < m_gameObjectToHide.Length; index++ )
			{
				if (m_gameObjectToHide[index] != null)
					m_gameObjectToHide[index].SetActive(true);
			}
			m_moviePlayer.UnLoad();
		}
		#endregion

		#region Public
		public void Initialize(string pageId)
		{
			m_isSwitching = false;
			m_pageId = pageId;
			m_moviePlayer = base.transform.FindChild(MOVIE_PLACEHOLDER).GetComponent<MediaPlayerCtrl>();
			m_moviePlayer.gameObject.SetActive(false);
			m_moviePlayer.transform.SetAsFirstSibling();
			m_moviePlayer.m_UnloadTextureType = MediaPlayerCtrl.UnloadTextureType.DoNotChange;
		}

		public string GetPageID()
		{
			return m_pageId;
		}

		public string GetMapName()
		{
			return m_mapName;
		}

		/// <summary>
		/// This event gets fired after an asset has been instantiated.
		/// All Assets are available at this point.
		/// </summary>
		public override void OnAllPendingContentInstantiated()
		{
			m_moviePlayer.gameObject.SetActive(true);
			m_contentURL = WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.CdnContentRootUrl);
			m_popupPlaceholder = base.transform.FindChild(POPUP_PLACEHOLDER);
			m_factsPlayerPlaceholder = base.transform.FindChild(FACTS_PLACEHOLDER);

			foreach (string buttonParent in m_buttonParents)
				AddHandlerToAndRegisterButtons(buttonParent);

			// Video Setup section
			// 1) We grab the installed video component MediaPlayerCtrl
			// and we stop it, we do this in case it is playing.
			// 2) Check for null in case the object was not found
			// 3) Check the current movie in order to see if we keep it 
			// playing or we play a different animal movie

			m_moviePlayer = base.transform.FindChild(MOVIE_PLACEHOLDER).GetComponent<MediaPlayerCtrl>();
			if (m_moviePlayer == null)
			{
				Debug.LogError("MoviePlayerCtrl component not found. Please attach to object: " + MOVIE_PLACEHOLDER);
				return;
			}

			m_moviePlayer.Stop();
			
			m_moviePlayer.transform.SetAsFirstSibling();
			if (!m_currentMovie.Equals(m_animalInfo.m_moviePath))
			{
				if (!string.IsNullOrEmpty(m_animalInfo.m_moviePath))
				{
					m_currentMovie = m_animalInfo.m_moviePath;
					string url = m_contentURL + m_animalInfo.m_moviePath;
					if (m_movieCoroutine != null)
					{
						StopCoroutine(m_movieCoroutine);
						m_movieCoroutine = null;
					}
					m_movieCoroutine = StartCoroutine(m_moviePlayer.DownloadStreamingVideoAndLoad(url));

					Texture2D texture = (Texture2D)base.transform.FindChild(MOVIE_STATIC_IMAGE_PLACEHOLDER).GetComponent<Image>().mainTexture;
					m_moviePlayer.GetComponent<RawImage>().texture = texture;
					m_moviePlayer.SetTexture(texture);

					string current_pageId = m_pageId;
					m_moviePlayer.OnReady = () =>
					{
						StartCoroutine(OnVideoReady(current_pageId));
					};

					m_moviePlayer.OnEnd = () =>
					{
						m_moviePlayer.Play();
					};
				} else 
				{
					Debug.LogWarning("Video string is empty, can't play animal video");
				}
			}

			//Analytics
			Transmitter.instance.Send(new SetWebviewCookieSC(GetPageURL()));
			UnityWebviewController.instance.m_Webview.SetCookie(WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.SiteRootUrl), "lastactivityarea", GetPageID(), UnityWebviewController.m_primaryDomain);
		}

		/// <summary>
		/// Setups the pointer event.
		/// </summary>
		/// <param name="child">Child.</param>
		/// <param name="pointerEventHandler">Pointer event handler.</param>
		protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
		{

			// We grab a reference to the GameObject children

			if (child.name.Contains("Map")) // To know which map is the page loaded
			{
				m_mapName = child.name;
				LoadAudioAsset(m_mapName);
				pointerEventHandler.OnTapAction = OnMapButtonClicked;
				pointerEventHandler.OnHoldAction = OnMapButtonHold;
			}
			else
			{
				// The game object is a button, we add the action related
				switch (child.name)
				{
					case ART_ACTIVITIES:
						if (m_animalInfo.m_activities.m_artActivities == null)
							Destroy(child);
						break;
					case BOOK_ACTIVITIES:
						if (m_animalInfo.m_activities.m_bookActivities == null)
							Destroy(child);
						break;
					case GAME_ACTIVITIES:
						if (m_animalInfo.m_activities.m_gameActivities == null)
							Destroy(child);
						break;
					case PUZZLE_ACTIVITIES:
						if (m_animalInfo.m_activities.m_puzzleActivities == null)
							Destroy(child);
						break;
					case MUSIC_ACTIVITIES:
						if (m_animalInfo.m_activities.m_musicActivities == null)
							Destroy(child);
						break;
					case ANIMATION_BUTTON:
						m_watchButton = child.transform.FindChild(GLOW_OBJECT).gameObject;
						LoadAudioAsset(ANIMATION_VO);
						pointerEventHandler.OnTapAction = OnAnimationButtonClicked;
						pointerEventHandler.OnHoldAction = OnAnimationButtonHold;
						break;
					case SOUND_BUTTON:
						m_soundsButton = child.transform.FindChild(GLOW_OBJECT).gameObject;
						LoadAudioAsset(SOUND_VO);
						int animalIndex = 0;
						foreach (string animalSound in m_animalInfo.m_soundList)
						{
							m_audioAssets[animalIndex.ToString()] = animalSound;
							LoadAudioAsset(animalIndex.ToString(), OnAnimalSoundFinished);
							++animalIndex;
						}
						pointerEventHandler.OnTapAction = OnSoundButtonClicked;
						pointerEventHandler.OnHoldAction = OnSoundButtonHold;
						break;
					case FACTS_BUTTON:
						if (m_animalInfo.m_facts.Length > 0)
						{
							pointerEventHandler.OnTapAction += () => { 
								SendAnalyticsButtonClick ("animal fact"); 
								HighlightButton(m_soundsButton, false);
							};
							m_factsButton = child;
							LoadFactPlayer();
						}
						break;
					case LEFT_CAROUSEL:
						pointerEventHandler.OnTapAction = () => {
							SendAnalyticsButtonClick ("left arrow"); 
							ChangeAnimal(false);
						};
						break;
					case RIGHT_CAROUSEL:
						pointerEventHandler.OnTapAction = () => { 
							SendAnalyticsButtonClick ("right arrow"); 
							ChangeAnimal(true);
						};
						break;
					case BACK_BUTTON:
						pointerEventHandler.OnTapAction = OnBackButtonClicked;
						break;
					default:
						break;
				}
			}
		}

		/// <summary>
		/// Loads & instantiates the fact facts player 
		/// </summary>
		private void LoadFactPlayer()
		{
			BundleStorage.instance.GetInstantiatedGameObject(m_factsPrefabName, InitializeFactsPlayer, null, this, false, false, AssetSourceType.RESOURCES_ALWAYS_IN_BUILD);
		}

		private void InitializeFactsPlayer(bool isSuccess, GameObject go, AssetBundleRequest request)
		{
			if (isSuccess)
			{
				go.transform.SetParent(m_factsPlayerPlaceholder, false);
				if (m_factsPlayer != null)
					Destroy(m_factsPlayer.gameObject);

				m_factsPlayer = go.GetComponent<FactsPlayer>();

				if (m_factsPlayer == null)
				{
					Debug.LogError("FactsPlayer component missing. Please add FactsPlayer component to prefab " + m_factsPrefabName + " and assign references in inspector.");
					return;
				}
				m_factsPlayer.Initialize(this, m_animalInfo, m_factsButton);
				if (IsActivity())
					m_factsPlayer.OnFinishPlaying += EndActivity;
			}
			else
			{
				Debug.LogError("Could not instantiate facts player prefab: " + m_factsPrefabName);
			}
		}

		private void EndActivity()
		{
			m_activityApiHandler.EndActivity<CYDAVIKWebServicesResponse<EndActivityPayload>>(m_gameResultId,
				SceneLoader.instance.navigateParameters, OnEndActivityCallback);
		}


		private void OnEndActivityCallback(CYDAVIKWebServicesResponse<EndActivityPayload> apiResponse)
		{
			Debug.Log(string.Format("GameController OnEndActivityRequestComplete: {0}", JsonConvert.SerializeObject(apiResponse)));

			if (apiResponse != null)
			{
				var contentDisplayUrl = String.Empty;
				//Need to get the proper ContentDisplyPage Url
				if (apiResponse.m_payload.activityInfo != null && apiResponse.m_payload.activityInfo.ContainsKey(apiResponse.m_payload.nextCidInBlock))
				{
					contentDisplayUrl = apiResponse.m_payload.activityInfo[apiResponse.m_payload.nextCidInBlock].m_url;
					if (!contentDisplayUrl.Contains("bid") && SceneLoader.instance.navigateParameters.ContainsKey("bid"))
						contentDisplayUrl += '&' + "bid" + '=' + SceneLoader.instance.navigateParameters["bid"];
				}
				else if (apiResponse.m_payload.nextMemberLessonActivityId != 0 && apiResponse.m_payload.activityInfo != null && apiResponse.m_payload.activityInfo.ContainsKey(apiResponse.m_payload.nextMemberLessonActivityId))
				{
					contentDisplayUrl = apiResponse.m_payload.activityInfo[apiResponse.m_payload.nextMemberLessonActivityId].m_url;
					if (SceneLoader.instance.navigateParameters.ContainsKey("member_lesson_id"))
						UnityWebviewController.instance.m_Webview.SetCookie(WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.SiteRootUrl), "member_lesson_id", SceneLoader.instance.navigateParameters["member_lesson_id"], UnityWebviewController.m_primaryDomain);
				}
				string currentCid = "0";
				if (SceneLoader.instance.navigateParameters.ContainsKey(ACTIVITY_KEY))
				{
					currentCid = SceneLoader.instance.navigateParameters[ACTIVITY_KEY];
					if (currentCid.Contains(","))
						currentCid = currentCid.Substring(0, currentCid.IndexOf(","));
				}

				var data = new TicketMachineData();
				data.numberOfTickets = apiResponse.m_payload.points;
				data.totalNumOfTickets = apiResponse.m_payload.total_points;
				data.continueImg = string.Empty;
				data.continueSound = string.Empty;
				data.continueUrl = contentDisplayUrl;
				data.currentCid = int.Parse(currentCid);
				data.activityType = string.Empty;
				data.moreImage = string.Empty;
				data.moreSound = string.Empty;
				data.moreText = "More";
				data.moreType = string.Empty; //optional
				data.moreUrl = string.Empty;
				//We use a coroutine to delay the action (this has to be delayed due to an issue were the game would prevent to send the popup message)
				StartCoroutine(CallTicketMachine(data));
			}
		}

		private IEnumerator CallTicketMachine(TicketMachineData ticketMachineData)
		{
			yield return new WaitForEndOfFrame();
			TicketMachineDataSC tm = new TicketMachineDataSC(ticketMachineData);

			Transmitter.instance.Send(tm);
			yield return null;
		}


		/// <summary>
		/// Raises the animal sound finished event.
		/// </summary>
		/// <param name="id">Identifier.</param>
		private void OnAnimalSoundFinished(string id)
		{
			// We turn off the icon on if all the src were played
			// If some src are missing, check the log + patch 
			HighlightButton(m_soundsButton, false);
		}

		/// <summary>
		/// Raises the page switching event.
		/// </summary>
		/// <param name="isRightButtonClicked">If set to <c>true</c> is right button clicked.</param>
		private void ChangeAnimal(bool isRightButtonClicked)
		{
			m_isSwitching = true;
			if (m_movieCoroutine != null)
			{
				StopCoroutine(m_movieCoroutine);
				m_movieCoroutine = null;
			}


			UnityAudioPlayerController.instance.WebviewReleaseAudioMemory();

			if (m_moviePlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING || m_moviePlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED)
			{
				Texture2D currentTexture = m_moviePlayer.GetTexture();
				SetTexture(currentTexture);
			}

			m_moviePlayer.Stop();
			m_moviePlayer.UnLoad();
			
			int currentPageIndex = m_animalList.FindIndex((animal) => { return animal == m_animalInfo.m_name; });
			if (isRightButtonClicked)
			{
				if (currentPageIndex == m_animalList.Count - 1)
					currentPageIndex = 0;
				else
					currentPageIndex += 1;
				Debug.Log("Move to animal on the right");
			}
			else
			{
				if (currentPageIndex == 0)
					currentPageIndex = m_animalList.Count - 1;
				else
					currentPageIndex -= 1;
				Debug.Log("Move to animal on the left");
			}

			m_pageId = m_animalList[currentPageIndex];
			Dictionary<string, string> parameters = new Dictionary<string, string> { { "id", m_animalList[currentPageIndex] } };
			ResetPage(parameters);
			SetAnalyticsWasSent(false);
		}

		/// <summary>
		/// Raises the map button clicked event.
		/// </summary>
		private void OnMapButtonClicked()
		{
			string mapName = GetMapNameForAnalysis();
			SendAnalyticsButtonClick(string.Format("{0} nav", mapName));
			Transmitter.instance.Send(new LoadSceneSC(m_mapName));
		}

		/// <summary>
		/// Raises the map button hold event.
		/// </summary>
		private void OnMapButtonHold()
		{
			UnityAudioPlayerController.instance.StopAllSounds(AudioGroupType.CONTENT_AUDIO);
			UnityAudioPlayerController.instance.PlaySoundById(AUDIO_PREFIX + m_animalInfo.m_name + m_mapName);
		}

		/// <summary>
		/// Raises the watch button clicked event.
		/// </summary>
		private void OnAnimationButtonClicked()
		{
			SendAnalyticsButtonClick(ANIMATION_VO);
			if (m_moviePlayer.GetCurrentState() != MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING && m_moviePlayer.GetCurrentState() != MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED)
			{
				return;
			}
			
			if (m_isAnimationPlaying)
				m_moviePlayer.Pause();
			else
				m_moviePlayer.Play();

			m_isAnimationPlaying = !m_isAnimationPlaying;
			HighlightButton(m_watchButton, m_isAnimationPlaying);
		}


		/// <summary>
		/// Raises the watch button hold event.
		/// </summary>
		private void OnAnimationButtonHold()
		{
			UnityAudioPlayerController.instance.StopAllSounds(AudioGroupType.CONTENT_AUDIO);
			UnityAudioPlayerController.instance.PlaySoundById(AUDIO_PREFIX + m_animalInfo.m_name + ANIMATION_VO);
		}

		/// <summary>
		/// Restores the volume of the media player to its original value.
		/// </summary>
		public void RestoreMediaPlayerVolume(string soundID = "")
		{
			m_moviePlayer.SetVolume(1);
		}
		
		/// <summary>
		/// Raises the sound button clicked event.
		/// </summary>
		private void OnSoundButtonClicked()
		{
			Debug.Log("Play animal sound button clicked");
			SendAnalyticsButtonClick("animal sound");
			RestoreMediaPlayerVolume();
			UnityAudioPlayerController.instance.StopAllSounds(AudioGroupType.CONTENT_AUDIO);
			UnityAudioPlayerController.instance.PlaySoundById(AUDIO_PREFIX + m_animalInfo.m_name + m_animalSoundIndex);

			
			if (m_factsPlayer != null) // Notify shell panel that nav bar is going to be out of interaction
				m_factsPlayer.FactFinishedPlaying();
			
			HighlightButton(m_soundsButton, true);
			m_animalSoundIndex += 1;
			if (m_animalSoundIndex >= m_animalInfo.m_soundList.Length)
				m_animalSoundIndex = 0;
		}
		
		/// <summary>
		/// Raises the sound button hold event.
		/// </summary>
		private void OnSoundButtonHold()
		{
			UnityAudioPlayerController.instance.StopAllSounds(AudioGroupType.CONTENT_AUDIO);
			UnityAudioPlayerController.instance.PlaySoundById(AUDIO_PREFIX + m_animalInfo.m_name + SOUND_VO);
		}

		/// <summary>
		/// Raises the back button clicked event.
		/// </summary>
		private void OnBackButtonClicked()
		{
			if (m_isSwitching)
				return;

			SendAnalyticsButtonClick("return");
			Transmitter.instance.Send(new NativeBackButtonPressedSC());
		}


		/// <summary>
		/// Sender of the event DynamicPageLoadSoundSC, event used for playing the animal music and sounds
		/// </summary>
		public void HandleSC(DynamicPageLoadSoundSC command)
		{
			if (m_audioAssets.ContainsKey(command.m_assetKey))
			{
				SoundConfigParamObject newSound = new SoundConfigParamObject();
				newSound.m_pathToClip = m_contentURL + m_audioAssets[command.m_assetKey];
				newSound.m_tag = m_animalInfo.m_name;
				newSound.m_uniqueId = command.m_assetKey;
				newSound.m_isPlayOnAwake = false;
				newSound.m_groupType = AudioGroupType.CONTENT_AUDIO;
				UnityAudioPlayerController.instance.PreloadSound(newSound);
			} else {
				Debug.Log(command.m_assetKey + " key not found on m_audioMap");
			}
		}
		
		/// <summary>
		/// Reload functionality of the pages, this is setup to be called that is a generic way
		/// </summary>
		/// <param name="parameters">Parameters.</param>
		public void ResetPage(Dictionary<string, string> parameters)
		{
			if (m_factsPlayer != null)
			{
				Destroy(m_factsPlayer.gameObject);
				m_factsPlayer = null;
			}
			
			// We reset the index for the sounds of the animal
			m_animalSoundIndex = 0;
			m_moviePlayer.transform.SetAsFirstSibling();

			UnityAudioPlayerController.instance.StopAllSounds(AudioGroupType.CONTENT_AUDIO);
            Debug.LogWarning("--Release memory  sc false false false");
			Transmitter.instance.Send(new ReleaseMemorySC(false, false, false));
			Transmitter.instance.Send(new ChangeAnimalPageSC(parameters));
		}

		public void HandleSC(LoadActivityPopupSC command)
		{
			switch (command.m_activityType)
			{
				case ART_ACTIVITIES:
					m_activitiesToShow = m_animalInfo.m_activities.m_artActivities;
					m_header = "Art Activities";
					break;
				case BOOK_ACTIVITIES:
					m_activitiesToShow = m_animalInfo.m_activities.m_bookActivities;
					m_header = "Book Activities";
					break;
				case GAME_ACTIVITIES:
					m_activitiesToShow = m_animalInfo.m_activities.m_gameActivities;
					m_header = "Game Activities";
					break;
				case PUZZLE_ACTIVITIES:
					m_activitiesToShow = m_animalInfo.m_activities.m_puzzleActivities;
					m_header = "Puzzle Activities";
					break;
				case MUSIC_ACTIVITIES:
					m_activitiesToShow = m_animalInfo.m_activities.m_musicActivities;
					m_header = "Music Activities";
					break;
				default:
					break;
			};
			
			if (m_activitiesToShow == null || m_activitiesToShow.Count == 0)
			{
				Debug.LogWarning("No activities listed. Check why since button should not appear when there are no activities.");
				return;
			}

			m_ActivityType = command.m_activityType.Replace("_activities", string.Empty);
			SendAnalyticsActivityPopup(m_ActivityType);
			if (m_activitiesToShow.Count > 1) {
				BundleStorage.instance.GetInstantiatedGameObject(m_popupPrefabName, OnPopupLoaded, null, this, false, false, AssetSourceType.RESOURCES_ALWAYS_IN_BUILD);
			} else {

				var activityDisplayInfo = m_activitiesToShow.ElementAt(0).Value;
				if (string.IsNullOrEmpty(activityDisplayInfo.m_url)) {
					Debug.LogError("Can't load activity without URL");
					return;
				}
				Transmitter.instance.Send(new ChangeShellPanelSC(true));
				Transmitter.instance.Send(new LoadSceneSC(activityDisplayInfo.m_url));
			}
		}

		/// <summary>
		/// Handles a goto previous animal page event
		/// </summary>
		/// <param name="command">The command to handle</param>
		public void HandleSC(GoToPreviousAnimalPage command)
		{
			ChangeAnimal(!command.m_isLeftDirection);
		}
		
		/// <summary>
		/// Raises the popup loaded event.
		/// </summary>
		/// <param name="isSuccess">If set to <c>true</c> is success.</param>
		/// <param name="assetLoaded">Loaded popup object.</param>
		/// <param name="request">Bundle request.</param>
		private void OnPopupLoaded(bool isSuccess, GameObject assetLoaded, AssetBundleRequest request)
		{
			if (isSuccess)
			{
				assetLoaded.transform.SetParent(m_popupPlaceholder, false);
				ActivitiesPopup popup = assetLoaded.GetComponent<ActivitiesPopup>();
				if (popup == null)
				{
					Debug.LogError("AcitivitiesPopup component missing. Please add ActivitiesPopup component to prefab " + m_popupPrefabName + " and assign references in inspector.");
					return;
				}
				
				popup.Initialize(m_activitiesToShow, m_header);
			}
		}
		#endregion

		#region Helpers
		private IEnumerator OnVideoReady(string name)
		{
			yield return new WaitForSeconds(0.3f);

			Debug.LogError(m_pageId + " " + name);
			if (m_pageId == name )
			{
				m_moviePlayer.transform.SetAsLastSibling();
				HighlightButton(m_watchButton, true);
				m_isAnimationPlaying = true;
				m_moviePlayer.SetVolume(0.1f);
			} else {
				m_moviePlayer.Stop();
				m_moviePlayer.transform.SetAsFirstSibling();
			}
		}

		/// <summary>
		/// Loads an audio asset
		/// </summary>
		/// <param name="key">Key of the asset</param>
		public void LoadAudioAsset(string key, Sound2D.SoundFinishedPlaying onFinishedPlayingCallback = null)
		{
			SoundConfigParamObject newSound = new SoundConfigParamObject();
			newSound.m_pathToClip = m_contentURL + m_audioAssets[key];
			newSound.m_tag = m_animalInfo.m_name;
			newSound.m_uniqueId = AUDIO_PREFIX + m_animalInfo.m_name + key;
			newSound.m_isPlayOnAwake = false;
			newSound.m_groupType = AudioGroupType.CONTENT_AUDIO;
			newSound.m_finishedPlayingCallback = onFinishedPlayingCallback;
			UnityAudioPlayerController.instance.PreloadSound(newSound);
		}

		/// <summary>
		/// Sets AnimalInfo, internal data about all animals
		/// </summary>
		/// <param name="enumerator">A list of animal names in order</param>
		/// <param name="data">The animal data</param>
		public void SetAnimalInfo(List<string> enumerator, AnimalInfo data)
		{
			m_animalList = enumerator;
			m_animalInfo = data;
		}

		/// <summary>
		/// Sets data used for audio playing
		/// </summary>
		/// <param name="map">Contains info about the paths of the audio</param>
		public void SetAudioMap(Dictionary<string, string> map)
		{
			m_audioAssets = map;
		}

		/// <summary>
		/// Sets name of the AB where page content is downloaded from
		/// </summary>
		/// <param name="name">Name of the bundle</param>
		public void SetBundleName(string name)
		{
		}

		/// <summary>
		/// Changes the highlight image to on/off
		/// </summary>
		/// <param name="go">top object which contains highlight image</param>
		/// <param name="highlight">True for on, false for off</param>
		public void HighlightButton(GameObject go, bool highlight)
		{
			if (go != null)
			{
				go.SetActive(highlight);
			}
		}

		/// <summary>
		/// Handles the parameters, parsing inside of this method
		/// </summary>
		/// <param name="dynamic_parameters">Dynamic parameters collect by dictionary</param>
		public override void HandleParameters(Dictionary<string, string> dynamic_parameters)
		{
			base.HandleParameters(dynamic_parameters);
			string stylePrefix = dynamic_parameters["page_style"];
			string animalName = dynamic_parameters["animal_name"];
			m_popupPrefabName = PREFAB_PREFIX + stylePrefix + POPUP_PREFAB_NAME_SUFFIX;
			m_factsPrefabName = PREFAB_PREFIX + stylePrefix + FACTS_PREFAB_NAME_SUFFIX + animalName;
		}
		
		/// <summary>
		/// Sends the analytics for button
		/// </summary>
		/// <param name="szButtonType">Button function description</param>
		private void SendAnalyticsButtonClick(string szButtonType)
		{
			string szMapName = GetMapNameForAnalysis();

			string szEventLabel = string.Format("native {0}:native {1}:native {2}", szMapName, m_pageId, szButtonType);

            AnalyticsReceiver.instance.LogClickEvent(szEventLabel);
		}

		/// <summary>
		/// Sends the analytics for the popup of the activity
		/// </summary>
		/// <param name="inActiviyType">Activity type i.e. puzzle</param>
		private void SendAnalyticsActivityPopup(string inActiviyType)
		{
			string szMapName = GetMapNameForAnalysis();
			string szPageId = m_pageId;

			string szEventName = string.Format("{0}:{1}:{2}Pop", szMapName, szPageId, inActiviyType);

            AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent(szEventName));
		}

		/// <summary>
		/// Gets the name of the map for analysis
		/// </summary>
		/// <returns>The map name for analysis.</returns>
		public string GetMapNameForAnalysis()
		{
			switch (m_mapName)
			{
				case "ZooMap":
					return "zoo";
				case "FarmMap":
					return "farm";
				default:
					Debug.LogError("No mappage setting for m_page.GetMapName() = " + m_mapName);
					break;
			}

			return string.Empty;
		}

		/// <summary>
		/// Creates the string for activity popup button in preparation for Analytics.
		/// </summary>
		/// <returns>The string for activity popup button in preparation for Analytics.</returns>
		/// <param name="szAction">Action type</param>
		public string CreateStringForActivityPopupButton(string szAction)
		{
			string szMapName = GetMapNameForAnalysis();
			string szPageId = m_pageId;
			string szActivityType = m_ActivityType;

			return string.Format("native {0}:native {1}:native {2} pop:native {3}", szMapName, szPageId, szActivityType, szAction);
		}
		#endregion

		#region Analytics
		private string GetPageURL()
		{
			StringBuilder sb = new StringBuilder();
			
			sb.Append("/html5/abc/");
			sb.Append(GetMapNameForAnalysis());
			sb.Append('/');
			sb.Append(m_pageId);
			var result = sb.ToString();
			Debug.Log("[AnimalPage] URL: " + result);
			
			return result;
		}
		#endregion
		
		public void SetTexture(Texture2D texture)
		{
			Image image = base.transform.FindChild(MOVIE_STATIC_IMAGE_PLACEHOLDER).GetComponent<Image>();
			if (image != null && texture != null) {
				Rect textureRect = new Rect(0, 0, texture.width, texture.height);
				Vector2 pivot = new Vector2(0, 0);
				Sprite sprite = Sprite.Create(texture, textureRect, pivot);
				image.sprite = sprite;
				return;
			}
		}
	}
}
