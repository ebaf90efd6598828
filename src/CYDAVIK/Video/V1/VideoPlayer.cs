/*
 * Runs a lesson-video page: it finds its timer texts, lyrics panel, timeline slider and media
 * controller by child name, starts or replays a streamed video, and keeps the timeline, clock and
 * lyrics in step with playback. PlayVideo or a PlayAgainSC command goes through StartPlay, which
 * loads a new URL or replays the current one. Playback then continues in OnVideoReady, either from
 * the controller's OnReady event or from a direct call. A per-frame coroutine tracks position
 * while playing, and a second coroutine takes over while the slider handle is dragged. Start,
 * completion and button click analytics carry the cid and a location read from the webview's
 * "pageArea" cookie.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Assets.V2;
using CYDAVIK.DalneTia.Webview;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Pages.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace CYDAVIK.Video.V1
{
    public class VideoPlayer : BasePageWithParameters, ISynapseListener<PlayAgainSC>
    {
        /// <summary>
        /// Invoked first in OnVideoHasEnded, before the player is rewound; the loader adds its
        /// callback here.
        /// </summary>
        public Action OnVideoEnd;

        public string VideoName { get; set; }

        private const string PLAY_BUTTON = "PlayButton";
        private const string PAUSE_BUTTON = "PauseButton";
        private const string CURRENT_TIME = "StartTimeText";
        private const string TOTAL_TIME = "EndTimeText";
        private const string LYRICS_BUTTON = "LyricsButton";
        private const string GLOSSARY_BUTTON = "GlossaryButton";
        private const string LYRICS = "LyricsText";
        private const string BACK_BUTTON = "BackButton";
        private const string SLIDER_HANDLE = "SliderHandle";
        private const string VIDEO_LOCATION = "video location";
        private const string CID = "cid";
        private const string GLOSSARY_POSITION = "GLOSSARY_POSITION";
        private const string VIEW_PERCENT = "VIEW_PERCENT";
        /// <summary>
        /// Cids at or below this value get the "movie_glossary" popup page; higher cids get
        /// "glossary".
        /// </summary>
        private const int LAST_INDEX_MOVIE_GLOSSARY = 13357;
        private const string GLOSSARY_PATH = "/html5/popups/";

        protected MediaPlayerCtrl m_mediaPlayerController;
        protected MusicVideoLyrics m_lyrics;
        protected string m_currentCid = string.Empty;
        /// <summary>
        /// Duration in milliseconds; it stays -1 while a new URL is loading and is set in
        /// OnVideoReady.
        /// </summary>
        protected int m_videoLength = -1;
        private TextMeshProUGUI m_currentTime;
        private TextMeshProUGUI m_totalTime;
        private Toggle m_lyricsToggle;
        private bool m_lyricsUp;
        /// <summary>
        /// Seconds of frame time added while the playing coroutine runs; reset on every start and
        /// overwritten by a restored VIEW_PERCENT value.
        /// </summary>
        protected float m_timeWatched;
        private Animator m_lyricsAnimator;
        protected TextMeshProUGUI m_lyricsText;
        private List<ButtonWithParametersHandler> m_buttons = new List<ButtonWithParametersHandler>();
        /// <summary>
        /// Guards OnVideoReady against running twice and makes PlayPause and OnEndVideo ignore
        /// calls until a video is ready.
        /// </summary>
        private bool m_isVideoLoaded;
        protected string m_videoLocation;
        protected VideoPlayerAnalytics m_videoPlayerAnalytics = new VideoPlayerAnalytics();
        private Slider m_scrubber;
        protected string m_videoUrl;
        private string m_glossaryUrl;
        /// <summary>
        /// Tells whether playback should resume after a scrub; only PlayPause and the playing
        /// coroutine set it.
        /// </summary>
        private bool m_isPlaying;
        protected long m_gameResultId;
        protected bool m_playAgain;
        private Coroutine m_videoPlayingCoroutine;

        /// <summary>
        /// The scrubber stays non-interactable until OnVideoReady, so the drag coroutine cannot
        /// start early. The lyrics animator is taken from the parent of the lyrics text. The
        /// sibling background media player is switched off here and switched back on in OnDestroy.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            TextMeshProUGUI[] texts = GetComponentsInChildren<TextMeshProUGUI>();
            foreach (TextMeshProUGUI text in texts)
            {
                switch (text.name)
                {
                    case CURRENT_TIME:
                        m_currentTime = text;
                        break;
                    case TOTAL_TIME:
                        m_totalTime = text;
                        break;
                    case LYRICS:
                        m_lyricsAnimator = text.transform.parent.GetComponent<Animator>();
                        m_lyricsText = text;
                        break;
                }
            }
            m_scrubber = GetComponentInChildren<Slider>();
            m_scrubber.interactable = false;
            m_mediaPlayerController = GetComponentInChildren<MediaPlayerCtrl>();

            m_mediaPlayerController.OnReady += OnVideoReady;
            m_mediaPlayerController.OnEnd += OnEndVideo;
            HandlePersistentMediaPlayer(false);
        }

        /// <summary>
        /// Keeps only ASCII letters, digits and spaces, so "Bingo's Song!" becomes "Bingos Song"; a
        /// null or empty name gives an empty string.
        /// </summary>
        public string GetVideoNameForAnalytics()
        {
            if (string.IsNullOrEmpty(VideoName))
            {
                return string.Empty;
            }
            string formatted = Regex.Replace(VideoName, "[^0-9a-zA-Z ]", string.Empty);
            return formatted;
        }

        /// <summary>
        /// The URL equals m_videoUrl, so StartPlay takes its replay branch and no new download
        /// starts.
        /// </summary>
        public virtual void HandleSC(PlayAgainSC command)
        {
            StartPlay(m_videoUrl);
        }

        /// <summary>
        /// The slider is pinned to its maximum and the controller is rewound to 0 and paused, so
        /// the page shows a finished timeline but would restart from the beginning.
        /// </summary>
        protected virtual void OnVideoHasEnded()
        {
            if (OnVideoEnd != null)
            {
                OnVideoEnd();
            }
            StopVideoPlayingCoroutine();
            m_scrubber.value = m_scrubber.maxValue;
            m_mediaPlayerController.Pause();
            m_mediaPlayerController.SeekTo(0);
            SendAnalyticsVideoComplete();
        }

        /// <summary>
        /// The cid is stored before StartPlay because StartPlay sends start analytics and fills
        /// button templates from m_currentCid. Example: cid 500 gives
        /// "/html5/popups/movie_glossary.php?cid=500". The glossary and lyrics buttons, hidden in
        /// SetupPointerEventHandler, are shown here only when a glossary is flagged or lyrics are
        /// given.
        /// </summary>
        public void PlayVideo(string videoUrl, int cid, MusicVideoLyrics lyrics = null, bool hasGlossary = false)
        {
            m_currentCid = cid.ToString();
            StartPlay(videoUrl);
            m_lyrics = lyrics;

            string type = cid <= LAST_INDEX_MOVIE_GLOSSARY ? "movie_glossary" : "glossary";
            m_glossaryUrl = GLOSSARY_PATH + type + ".php?cid=" + cid;

            foreach (GameObject button in buttons)
            {
                if (button.name == GLOSSARY_BUTTON)
                {
                    button.SetActive(hasGlossary);
                }
                else if (button.name == LYRICS_BUTTON)
                {
                    button.SetActive(m_lyrics != null);
                }
            }
        }

        /// <summary>
        /// Resets the position, slider, clock and watched time before loading. A new URL starts a
        /// download, and OnVideoReady then arrives through the controller's OnReady event. The same
        /// URL marks a replay and calls OnVideoReady at once. That call only proceeds if OnEndVideo
        /// has already cleared m_isVideoLoaded; otherwise it returns at its guard.
        /// </summary>
        private void StartPlay(string videoUrl)
        {
            Debug.Log("Attempt to play video: " + videoUrl);
            m_playAgain = false;
            m_mediaPlayerController.SeekTo(0);
            m_scrubber.value = 0;
            m_timeWatched = 0;
            SetTime(0);
            if (videoUrl != m_videoUrl)
            {
                m_isVideoLoaded = false;
                m_videoLength = -1;
                StartCoroutine(m_mediaPlayerController.DownloadStreamingVideoAndLoad(videoUrl));
            }
            else
            {
                m_playAgain = true;
                OnVideoReady();
            }
            m_videoUrl = videoUrl;
            // The location is read again from the cookie on every start, so analytics reflect the
            // page area at that moment.
            m_videoLocation = GetVideoLocationFromCookie();
            Debug.LogError("Setting video Location Now " + m_videoLocation);
            SendAnalyticsVideoStart();
            SetUpAnalytics();
        }

        private void OnDestroy()
        {
            HandlePersistentMediaPlayer(true);
        }

        private string GetVideoLocationFromCookie()
        {
            return UnityWebviewController.instance.m_Webview.GetCookie(UnityWebviewController.m_primaryDomain, "pageArea") ?? string.Empty;
        }

        /// <summary>
        /// Switches both the BackgroundHandler object and its sibling named "VideoPlayer" on or off
        /// together. Awake passes false and OnDestroy passes true.
        /// </summary>
        private void HandlePersistentMediaPlayer(bool p_mediaPlayerState)
        {
            GameObject persistentMediaPlayerAudio = BackgroundHandler.instance.gameObject;
            if (persistentMediaPlayerAudio != null)
            {
                GameObject persistantMediaPlayerController = persistentMediaPlayerAudio.transform.parent.Find("VideoPlayer").gameObject;
                if (persistantMediaPlayerController != null)
                {
                    persistantMediaPlayerController.SetActive(p_mediaPlayerState);
                    persistentMediaPlayerAudio.SetActive(p_mediaPlayerState);
                }
            }
            else
            {
                Debug.Log("no persistent media player controller");
            }
        }

        /// <summary>
        /// Acts only on a loaded video and clears the flag first. Later end events, and scrubber
        /// input, are then ignored until the next OnVideoReady.
        /// </summary>
        private void OnEndVideo()
        {
            Debug.LogWarning("Video Finished Playing");
            if (m_isVideoLoaded)
            {
                m_isVideoLoaded = false;
                m_scrubber.interactable = false;
                OnVideoHasEnded();
            }
        }

        /// <summary>
        /// Pointer-down on the handle starts this coroutine. It stops the position tracker, then
        /// pauses and seeks to the slider value every frame. It ends once no mouse button is held
        /// and no touch is present. Because it pauses the controller directly, m_isPlaying keeps
        /// its earlier value, which decides whether playback resumes.
        /// </summary>
        private IEnumerator DragScrubberCoroutine()
        {
            StopVideoPlayingCoroutine();
            while (m_scrubber.interactable)
            {
                m_mediaPlayerController.Pause();
                m_mediaPlayerController.SeekTo((int)m_scrubber.value);
                SetTime(m_mediaPlayerController.GetSeekPosition());
                UpdateLyrics(m_mediaPlayerController.GetSeekPosition() / 1000f);
                if (!Input.GetMouseButton(0) && Input.touchCount == 0)
                {
                    if (m_isPlaying)
                    {
                        PlayPause(true);
                    }
                    yield break;
                }
                yield return null;
            }
        }

        /// <summary>
        /// The old coroutine is stopped first, so only one tracker ever updates the slider at a
        /// time.
        /// </summary>
        private void StartVideoPlayingCoroutine()
        {
            StopVideoPlayingCoroutine();
            m_videoPlayingCoroutine = StartCoroutine(VideoPlayingCoroutine());
        }

        private void StopVideoPlayingCoroutine()
        {
            if (m_videoPlayingCoroutine != null)
            {
                StopCoroutine(m_videoPlayingCoroutine);
                m_videoPlayingCoroutine = null;
            }
        }

        /// <summary>
        /// Runs every frame while playing: it adds frame time to m_timeWatched and moves the slider
        /// to the controller's millisecond position, or, when the slider was moved more than 4 s away
        /// since the last frame, seeks the controller there. It also refreshes the clock and the
        /// lyrics, converting milliseconds to seconds.
        /// </summary>
        private IEnumerator VideoPlayingCoroutine()
        {
            m_isPlaying = true;
            float scrubberValue = m_scrubber.value;
            while (true)
            {
                m_timeWatched += Time.deltaTime;
                if (m_scrubber.value != scrubberValue && Mathf.Abs(m_mediaPlayerController.GetSeekPosition() - m_scrubber.value) > 4000)
                {
                    m_mediaPlayerController.SeekTo((int)m_scrubber.value);
                }
                else if (m_mediaPlayerController.GetSeekPosition() != m_scrubber.value)
                {
                    m_scrubber.value = m_mediaPlayerController.GetSeekPosition();
                }
                scrubberValue = m_scrubber.value;
                SetTime(m_mediaPlayerController.GetSeekPosition());
                UpdateLyrics(m_mediaPlayerController.GetSeekPosition() / 1000f);

                yield return null;
            }
        }

        /// <summary>
        /// Takes milliseconds and writes mm:ss. Example: 125000 gives 125 s, which is 2 min and 5
        /// s, shown as "02:05".
        /// </summary>
        private void SetTime(int time)
        {
            int timef = time / 1000;
            int min = timef / 60;
            timef -= min * 60;
            m_currentTime.text = min.ToString("00") + ":" + timef.ToString("00");
        }

        /// <summary>
        /// Reads the duration into the slider range, stops the controller, and starts playback
        /// through PlayPause, which needs m_isVideoLoaded already set. Saved values are then
        /// applied: GLOSSARY_POSITION seeks there, and VIEW_PERCENT becomes the watched-time
        /// counter. Each key is removed after use, so it applies only once.
        /// </summary>
        private void OnVideoReady()
        {
            if (m_isVideoLoaded)
            {
                return;
            }
            Debug.Log("Video Started");
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
            m_isVideoLoaded = true;
            m_videoLength = m_mediaPlayerController.GetDuration();
            m_scrubber.maxValue = m_videoLength;
            m_mediaPlayerController.Stop();
            PlayPause(true);
            m_scrubber.interactable = true;

            int timef = m_videoLength / 1000;
            int min = timef / 60;
            timef -= min * 60;
            m_totalTime.text = min.ToString("00") + ":" + timef.ToString("00");
            if (SceneLoader.instance.navigateParameters.ContainsKey(GLOSSARY_POSITION))
            {
                m_mediaPlayerController.SeekTo(SceneLoader.instance.navigateParameters[GLOSSARY_POSITION].ToInt());
                SceneLoader.instance.navigateParameters.Remove(GLOSSARY_POSITION);
            }
            if (SceneLoader.instance.navigateParameters.ContainsKey(VIEW_PERCENT))
            {
                m_timeWatched = SceneLoader.instance.navigateParameters[VIEW_PERCENT].ToInt();
                SceneLoader.instance.navigateParameters.Remove(VIEW_PERCENT);
            }
            StartVideoPlayingCoroutine();
        }

        private void UpdateLyrics(float time)
        {
            if (m_lyrics != null)
            {
                m_lyricsText.text = m_lyrics.GetLyrics(time);
            }
            else
            {
                m_lyricsText.text = string.Empty;
            }
        }

        /// <summary>
        /// Wires each button by child name. Pause, lyrics and glossary start hidden until PlayVideo
        /// or PlayPause shows them. Every child with a ButtonWithParametersHandler is collected for
        /// placeholder substitution in SetUpAnalytics.
        /// </summary>
        protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
        {
            switch (child.name)
            {
                case PLAY_BUTTON:
                    pointerEventHandler.OnTapAction += () => PlayPause(true);
                    break;
                case PAUSE_BUTTON:
                    child.gameObject.SetActive(false);
                    pointerEventHandler.OnTapAction += () => PlayPause(false);
                    break;
                case LYRICS_BUTTON:
                    m_lyricsToggle = child.GetComponent<Toggle>();
                    child.gameObject.SetActive(false);
                    pointerEventHandler.OnTapAction += OpenCloseLyrics;
                    break;
                case GLOSSARY_BUTTON:
                    child.gameObject.SetActive(false);
                    pointerEventHandler.OnTapAction += OpenGlossary;
                    break;
                case BACK_BUTTON:
                    pointerEventHandler.OnTapAction += Back;
                    break;
                case SLIDER_HANDLE:
                    pointerEventHandler.OnPointerDownAction += () => StartCoroutine(DragScrubberCoroutine());
                    break;
            }
            ButtonWithParametersHandler button = child.GetComponent<ButtonWithParametersHandler>();
            if (button != null)
            {
                m_buttons.Add(button);
            }
        }

        protected override void ParametersHandled()
        {
            SetUpAnalytics();
        }

        /// <summary>
        /// Replaces "{video location}" and "{cid}" inside each button's click and hold templates.
        /// Empty values are skipped and their placeholders stay. Once a placeholder is replaced,
        /// the template no longer contains it, so later calls with other values change nothing.
        /// </summary>
        private void SetUpAnalytics()
        {
            bool hasVideoLocation = !string.IsNullOrEmpty(m_videoLocation);
            bool hasCid = !string.IsNullOrEmpty(m_currentCid);
            foreach (ButtonWithParametersHandler button in m_buttons)
            {
                if (hasVideoLocation)
                {
                    button.m_clickAnalytics = button.m_clickAnalytics.Replace("{" + VIDEO_LOCATION + "}", m_videoLocation);
                    button.m_holdAnalytics = button.m_holdAnalytics.Replace("{" + VIDEO_LOCATION + "}", m_videoLocation);
                }
                if (hasCid)
                {
                    button.m_clickAnalytics = button.m_clickAnalytics.Replace("{" + CID + "}", m_currentCid);
                    button.m_holdAnalytics = button.m_holdAnalytics.Replace("{" + CID + "}", m_currentCid);
                }
            }
        }

        /// <summary>
        /// Ignored until a video is loaded. It shows only the opposite button, so the play button
        /// is visible while paused and the pause button while playing. It then starts or stops the
        /// position tracker.
        /// </summary>
        private void PlayPause(bool play)
        {
            if (m_isVideoLoaded)
            {
                Debug.Log("PlayPause play = " + play);
                if (play)
                {
                    m_mediaPlayerController.Play();
                }
                else
                {
                    m_mediaPlayerController.Pause();
                }
                foreach (GameObject go in buttons)
                {
                    switch (go.name)
                    {
                        case PLAY_BUTTON:
                            go.SetActive(!play);
                            break;
                        case PAUSE_BUTTON:
                            go.SetActive(play);
                            break;
                    }
                }
                m_isPlaying = play;
                if (play)
                {
                    StartVideoPlayingCoroutine();
                }
                else
                {
                    StopVideoPlayingCoroutine();
                }
            }
        }

        /// <summary>
        /// Returns the share of the timeline reached, from 0 to 1, because the slider value and
        /// maximum are both in milliseconds.
        /// </summary>
        protected float GetProgress()
        {
            return m_scrubber.value / m_scrubber.maxValue;
        }

        protected virtual void Back()
        {
            Transmitter.instance.Send(new NativeBackButtonPressedSC());
        }

        /// <summary>
        /// Does nothing without lyrics. Each toggle logs two click events of the form "video
        /// player:lyrics toggle on:&lt;location&gt;:&lt;cid&gt;" plus the matching expand or
        /// collapse event, plays the up or down animation, and syncs the toggle with the new state.
        /// </summary>
        private void OpenCloseLyrics()
        {
            if (m_lyrics != null)
            {
                string[] actions = null;
                if (!m_lyricsUp)
                {
                    actions = new string[] { "video player:lyrics toggle on:" + m_videoLocation + ":" + m_currentCid, "video player:lyrics expand:" + m_videoLocation + ":" + m_currentCid };
                    m_lyricsAnimator.Play("LyricsAnimUp");
                }
                else
                {
                    actions = new string[] { "video player:lyrics toggle off:" + m_videoLocation + ":" + m_currentCid, "video player:lyrics collapse:" + m_videoLocation + ":" + m_currentCid };
                    m_lyricsAnimator.Play("LyricsAnimDown");
                }
                foreach (string actionString in actions)
                {
                    AnalyticsReceiver.instance.LogClickEvent(actionString);
                }
                m_lyricsUp = !m_lyricsUp;
                m_lyricsToggle.isOn = m_lyricsUp;
            }
        }

        /// <summary>
        /// Pauses first, so the video does not keep playing behind the webview popup.
        /// </summary>
        private void OpenGlossary()
        {
            Debug.Log("OpenGlossary()");
            PlayPause(false);
            Transmitter.instance.Send(new LoadWebviewPopupSC(m_glossaryUrl));
        }

        protected virtual void SendAnalyticsVideoStart()
        {
            m_videoPlayerAnalytics.SendAnalyticsVideoStart(GetVideoNameForAnalytics(), m_videoLocation, m_currentCid);
        }

        protected virtual void SendAnalyticsVideoComplete()
        {
            m_videoPlayerAnalytics.SendAnalyticsVideoComplete(GetVideoNameForAnalytics(), m_videoLocation, m_currentCid);
        }

    }
}
