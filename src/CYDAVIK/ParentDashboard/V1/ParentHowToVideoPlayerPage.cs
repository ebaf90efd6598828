/*
 * Plays a single how-to video with a scrub bar, elapsed and total time labels and a play/pause
 * button. Awake publishes the page as a static instance, so a video button elsewhere can call
 * LoadVideo. LoadVideo shows a loading indicator and hands a CDN-rooted URL to the media player.
 * The player's OnReady callback marks the video loaded, fills in the duration and starts the
 * per-frame refresh in Update. Dragging the handle pauses playback, and a coroutine waits for the
 * finger or mouse to lift before seeking and resuming. Leaving through back, home, the native back
 * command or the end of the video restores the initial orientation.
 */
using System.Collections;
using System.Collections.Generic;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace CYDAVIK.ParentDashboard.V1
{
    public class ParentHowToVideoPlayerPage : GroupedPage,ISynapseListener<NativeBackButtonPressedSC>
	{
		/// <summary>
		/// Key into the GetAssets payload's asset table; the string map found under it is stored in
		/// m_audioAssets.
		/// </summary>
		private const string ASSETS_KEY = "ParentsHome";

        private const string SCRUBBER_OBJ_NAME = "Scrubber";
        private const string CURRENT_TIME_OBJ_NAME = "CurrentPosition";
        private const string LENGTH_TIME_OBJ_NAME = "TotalLength";
        private const string PLAY_PAUSE_OBJ_NAME = "PlayPauseButton";
        private const string HANDLE_OBJ_NAME = "HowToVideosHandle";
        private const string PLAY_ICON_OBJ_NAME = "IconPlay";
        private const string PAUSE_ICON_OBJ_NAME = "IconPause";

        /// <summary>
        /// Any Inspector value is replaced in Start by the first MediaPlayerCtrl found on this
        /// object or its children.
        /// </summary>
        [SerializeField] private MediaPlayerCtrl m_mediaPlayerController = null;

        /// <summary>
        /// m_isPlaying records what this page last asked the player to do and picks the play/pause
        /// branch; m_isScrubbing stops Update from moving the slider during a drag; m_isVideoLoaded
        /// gates Update and the button until OnReady fires.
        /// </summary>
        private bool m_isPlaying = false;
        private bool m_isScrubbing;
        private bool m_isVideoLoaded = false;

        // UI
        private Slider m_scrubber;
        private TextMeshProUGUI m_currentTime;
        private TextMeshProUGUI m_lengthTime;
        private Button m_playPauseButton;
        private Image m_playIcon;
        private Image m_pauseIcon;

        string m_videoTitle = string.Empty;

        private Dictionary<string, string> m_audioAssets = new Dictionary<string, string>();
        /// <summary>
        /// Set only while OnVideoEnd runs its shutdown steps, so a second call arriving before they
        /// finish is ignored.
        /// </summary>
        private bool isEnding = false;

        private Dictionary<string, System.Action> m_childActions;
        /// <summary>
        /// Shared analytics payload: videoLocation is fixed in Awake and videoName is replaced on
        /// each LoadVideo, so the start, complete and close events all report the current video.
        /// </summary>
        private Dictionary<string, string> m_analyticsKVP;

        /// <summary>
        /// Assigned in Awake, so if more than one page awakes the last one wins;
        /// ParentHowToVideosButtonHandler reaches the page through this.
        /// </summary>
        private static ParentHowToVideoPlayerPage m_instance;

        public static ParentHowToVideoPlayerPage instance
        {
            get
            {
                return m_instance;
            }
        }

        ///////////////////////////////////////////////////////////////////////////////////////
        //	OVERRIDERS																		 //
        ///////////////////////////////////////////////////////////////////////////////////////

        #region OVERRIDERS

        protected override void Awake()
        {
            m_analyticsKVP = new Dictionary<string, string>();
            if(!m_analyticsKVP.ContainsKey("videoLocation"))
            {
                m_analyticsKVP.Add("videoLocation", "customer support");
            }
            else
            {
                m_analyticsKVP["videoLocation"] = "customer support";
            }

            m_instance = this;
            base.Awake();
        }

        void Update()
        {
            if (!m_isVideoLoaded)
              return;

            // The elapsed label reads the player's seek position rather than the slider, so during
            // a drag it keeps showing the paused position.
            SetTime(m_mediaPlayerController.GetSeekPosition());

            // Skipped during a drag so the slider follows the finger; the slider's max is the
            // duration set in OnVideoReady, so value and max use the same units.
            if (!m_isScrubbing)
            {
                m_scrubber.value = GetProgress();
            }

        }

        void OnBackButtonClickedEvent()
        {
            OnBackButtonClicked();
        }
        protected override void Start()
        {
            // Must be filled before SetupPointerEventHandler runs, because that method reads it
            // without a null check.
            m_childActions = new Dictionary<string, System.Action>
            {
                        {"BackButton", OnBackButtonClickedEvent },
                        {"HomeButton", OnHomeButtonClicked }
            };

            // A missing controller is logged and Start returns here, skipping the wiring below and
            // base.Start().
            m_mediaPlayerController = GetComponentInChildren<MediaPlayerCtrl>();
            m_scrubber = GameObject.Find(SCRUBBER_OBJ_NAME).GetComponent<Slider>();
            m_currentTime = GameObject.Find(CURRENT_TIME_OBJ_NAME).GetComponent<TextMeshProUGUI>();
            m_lengthTime = GameObject.Find(LENGTH_TIME_OBJ_NAME).GetComponent<TextMeshProUGUI>();
            m_playPauseButton = GameObject.Find(PLAY_PAUSE_OBJ_NAME).GetComponent<Button>();
            m_playIcon = GameObject.Find(PLAY_ICON_OBJ_NAME).GetComponent<Image>();
            m_pauseIcon = GameObject.Find(PAUSE_ICON_OBJ_NAME).GetComponent<Image>();

            if (m_mediaPlayerController == null)
            {
                Debug.LogError("No media player controller attached");
                return;
            }

            if (m_currentTime == null)
            {
                Debug.LogError("No TMPro Text component attached to m_currentTime");
            }

            if (m_lengthTime == null)
            {
                Debug.LogError("No TMPro Text component attached to m_lengthTime");
            }

            if (m_scrubber == null)
            {
                Debug.LogError("No slider component attached to m_scrubber");
            }
            else
            {
                GameObject handle = GameObject.Find(HANDLE_OBJ_NAME);
                // StartCoroutine runs the coroutine up to its first yield right away, so
                // m_isScrubbing is already true when OnHandlePointerDown pauses the video.
                handle.GetComponent<PointerEventHandler>().OnPointerDownAction += 
                    () => { 
                        StartCoroutine(DragScrubberCoroutine()); 
                        OnHandlePointerDown(); 
                    };
            }

            if (m_playPauseButton == null)
            {
                Debug.LogError("No TMPro Text component attached to m_lengthTime");
            }
            else
            {
                m_playPauseButton.onClick.AddListener(OnPlayPauseClicked);
                SetPlayPauseIcon(false);
            }

            m_mediaPlayerController.OnReady += OnVideoReady;
            m_mediaPlayerController.OnEnd += OnVideoEnd;
            
            base.Start();
        }

        /// <summary>
        /// Unity calls this when the app goes to or returns from the background; only going to the
        /// background pauses, and nothing resumes automatically.
        /// </summary>
        void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus) Pause();
        }
        /// <summary>
        /// Without a payload the previous map is kept; either way PreloadAudioButtons then hides
        /// the loading indicator.
        /// </summary>
        protected override void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> data)
        {
            if (data.m_payload != null)
            {
                GetAssetsPayload payload = data.m_payload;
                m_audioAssets = payload.m_assets[ASSETS_KEY];
            }
            else
            {
                Debug.LogError("Could not download assets list from GetAssets, using key: " + ASSETS_KEY);
            }

            PreloadAudioButtons();
        }

        void OnVideoReady()
        {
            StartCoroutine(OrientationManager.Instance.SetOrientationToLandscapeOnly(true));
            m_isVideoLoaded = true;
            m_isPlaying = true;
            // OnHandleRelease seeks to the slider value, which works because the slider's max is
            // the player's duration.
            m_scrubber.maxValue = m_mediaPlayerController.GetDuration();

            // Example: 125000 ms gives 125 s, then 2 min and 5 s, shown as 02:05; 100 minutes or
            // more prints three minute digits.
            int timeSec = m_mediaPlayerController.GetDuration() / 1000;  //Milliseconds to Sec
            int timeMin = (timeSec / 60);
            timeSec -= (timeMin * 60);

            m_lengthTime.text = timeMin.ToString("00") + ":" + timeSec.ToString("00");

            SetPlayPauseIcon(true);
            m_scrubber.interactable = true;

            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
            AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@videoStart", m_analyticsKVP));
        }

        void OnVideoEnd()
        {
            // Acts only when the player reports END at a nonzero position, so an end signal at
            // position zero is ignored.
            if(!isEnding && m_mediaPlayerController.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.END && m_mediaPlayerController.GetSeekPosition() != 0)
            {
                isEnding = true;
                Pause();
                m_mediaPlayerController.Stop();
                AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@videoComplete", m_analyticsKVP));
                // fromVideoEnd suppresses the close event, and sendEvent keeps its default of
                // true, so the native back command is sent to leave the page.
                OnBackButtonClicked(fromVideoEnd: true);
                isEnding = false;
            }
        }

        /// <summary>
        /// A close event is logged, after stopping the player, only when sendAnalytics is set and
        /// the slider has not yet reached its max.
        /// </summary>
        void OnBackButtonClicked(bool sendEvent = true, bool fromVideoEnd = false, bool sendAnalytics = false)
        {
            if(sendAnalytics && !fromVideoEnd && m_scrubber.value < m_scrubber.maxValue)
            {
                Pause();
                m_mediaPlayerController.Stop();
                AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@videoClose", m_analyticsKVP));
            }
            
            OrientationManager.Instance.SetInitialOrientation();
            if (sendEvent)
            {
                Transmitter.instance.Send(new NativeBackButtonPressedSC());
            }
        }

        /// <summary>
        /// Stops playback and resets orientation before switching scenes, but logs no close event.
        /// </summary>
        void OnHomeButtonClicked()
        {
            Pause();
            m_mediaPlayerController.Stop();
            OrientationManager.Instance.SetInitialOrientation();
            Transmitter.instance.Send(new LoadSceneSC("ParentDashHome"));
        }

        void OnPlayPauseClicked()
        {
            if (!m_isVideoLoaded)
                return;

            if (!m_isPlaying)
            {
                Play();
            }
            else
            {
                Pause();
            }
        }

        protected float GetProgress()
        {
            return m_mediaPlayerController.GetSeekPosition();
        }

        private void Play()
        {
            m_isPlaying = true;
            m_mediaPlayerController.Play();
            SetPlayPauseIcon(true);
        }

        private void Pause()
        {
            m_isPlaying = false;
            m_mediaPlayerController.Pause();
            SetPlayPauseIcon(false);
        }

        void OnHandlePointerDown()
        {
            m_isScrubbing = true;
            if (m_isPlaying)
            {
                Pause();
            }
        }

        /// <summary>
        /// Seeks to the slider position, truncated to int, and always resumes playback, whether or
        /// not the video was playing before the drag.
        /// </summary>
        void OnHandleRelease()
        {
            m_isScrubbing = false;
            m_mediaPlayerController.SeekTo((int)m_scrubber.value);
            Play();
        }

        /// <summary>
        /// p_videoUrl is relative and is appended to the CDN root; the loading indicator stays up
        /// until OnVideoReady hides it.
        /// </summary>
        public void LoadVideo(string p_videoUrl, string p_videoTitle)
        {
            m_videoTitle = p_videoTitle;
            if(!m_analyticsKVP.ContainsKey("videoName"))
            {
                m_analyticsKVP.Add("videoName", m_videoTitle);
            }
            else
            {
                m_analyticsKVP["videoName"] = m_videoTitle;
            }
            LoadingIndicatorHandler.instance.ShowProgressIndicator();
            m_mediaPlayerController.Load(WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.CdnRootUrl) + p_videoUrl);
        }

        void SetTime(int time)
        {
            int timeSec = time / 1000;  //Milliseconds to Sec
            int timeMin = (timeSec / 60);
            timeSec -= (timeMin * 60);

            m_currentTime.text = timeMin.ToString("00") + ":" + timeSec.ToString("00");
        }

        void SetLengthTime(int time)
        {
            int timeSec = time / 1000;  //Milliseconds to Sec
            int timeMin = (timeSec / 60);
            timeSec -= (timeMin * 60);

            m_lengthTime.text = timeMin.ToString("00") + ":" + timeSec.ToString("00");
        }
        #endregion

        ///////////////////////////////////////////////////////////////////////////////////////
        //	IMPLEMENTATIONS															         //
        ///////////////////////////////////////////////////////////////////////////////////////

        #region IMPLEMENTATIONS

        protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
        {
            System.Action t_action;
            if (m_childActions.TryGetValue(child.name, out t_action))
            {
                pointerEventHandler.OnTapAction += t_action;
            }
        }

        
        #endregion

        ///////////////////////////////////////////////////////////////////////////////////////
        //	HELPERS 		 														         //
        ///////////////////////////////////////////////////////////////////////////////////////

        #region HELPERS

        private void SetPlayPauseIcon(bool p_play)
        {
            // Both icons stay in place and only their alpha changes: p_play true shows the pause
            // icon, false shows the play icon.
            Color pauseColor = m_pauseIcon.color;
            Color playColor = m_playIcon.color;

            if (p_play)
            {
                pauseColor.a = 1f;
                playColor.a = 0f;
            }
            else
            {
                pauseColor.a = 0f;
                playColor.a = 1f;
            }

            m_pauseIcon.color = pauseColor;
            m_playIcon.color = playColor;
        }

        private void PreloadAudioButtons()
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);

            if (m_audioAssets == null)
            {
                Debug.LogError("Couldn't load audio assets for My Tickets. No audio will play");
                return;
            }
        }

        /// <summary>
        /// Checks once per frame while the slider is interactable, ending the drag when neither
        /// mouse button 0 nor any touch is down; if the slider stops being interactable first, it
        /// exits without seeking.
        /// </summary>
        IEnumerator DragScrubberCoroutine()
        {
            while (m_scrubber.interactable)
            {
                m_isScrubbing = true;
                if (!Input.GetMouseButton(0) && Input.touchCount == 0)
                {
                    m_isScrubbing = false;
                    OnHandleRelease();
                    yield break;
                }
                yield return null;
            }
        }
        #endregion

        #region ISynapseListener Methods

        /// <summary>
        /// Handles the command only while this page is showing; sendEvent false keeps it from
        /// sending the same command again.
        /// </summary>
        public void HandleSC(NativeBackButtonPressedSC command)
        {
            if (IsShowing)
            {
                OnBackButtonClicked(sendEvent: false, sendAnalytics: true);
            }
        }

        #endregion
    }
}
