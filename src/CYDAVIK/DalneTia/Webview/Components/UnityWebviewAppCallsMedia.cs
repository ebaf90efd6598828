/*
 * Bridges calls from a webview page to native Unity audio, microphone recording and full-screen
 * video, and reports results back through the WebviewEventDispatcher on the same GameObject. Each
 * web call arrives as a JSON string that its public method deserializes into one of the small
 * private payload classes. Audio is preloaded and played by the audio controller, and a coroutine
 * polls its position every half second. A recording is started with the RecorderController
 * singleton, saved as one take when its stop event fires, then uploaded as WAV bytes to a card or
 * activity endpoint. Video has an activity flow and a web flow that share one player and are told
 * apart by b_back_webview when back is pressed. The other methods rely on the dispatcher, player
 * and UI references that Start caches.
 */
namespace CYDAVIK.DalneTia.Webview.Components
{
    using CYDAVIK.DalneTia.Activities.V1;
    using CYDAVIK.Core.V1.DeviceUtils.SoundRecorder;
    using CYDAVIK.Core.V1.Settings;
    using CYDAVIK.Core.Synapse.V1;
    using CYDAVIK.UI.V1;
    using CYDAVIK.UnityAudio.V1;
    using CYDAVIK.WebServices.V1;
    using Newtonsoft.Json;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Also listens for LoadSceneSC, so any recording or recorded playback still running is stopped
    /// when a scene loads.
    /// </summary>
    public class UnityWebviewAppCallsMedia : MonoBehaviour, ISynapseListener<LoadSceneSC>
    {
        /// <summary>
        /// Upload endpoints for a saved recording; SaveRecording uses the card one when the stored
        /// request type is "card" and the activity one otherwise.
        /// </summary>
        private const string SET_CARD_AUDIO_ENDPOINT = "user_set_card_audio";
        private const string SET_ACTIVITY_AUDIO_ENDPOINT = "user_set_activity_audio";
        private const string GET_ACTIVITY_AUDIO_ENDPOINT = "user_get_activity_audio";
        private const string GET_CARD_AUDIO_ENDPOINT = "user_get_card_audio";
        /// <summary>
        /// Child paths resolved under this transform in Start; if the hierarchy changes, FindChild
        /// returns null and Start throws on the GetComponent or gameObject access that follows.
        /// </summary>
        private const string VIDEO_PLAYER_PATH = "VideoPlayer/Content/Background/VideoBorder/VideoTexture";
        private const string PLAY_PAUSE_PATH = "VideoPlayer/Content/VideoControls/ControlButtons/PlayPause/";
        private const string CURRENT_TIME_PATH = "VideoPlayer/Content/VideoControls/ControlButtons/StartTime/StartTimeText";
        private const string TOTAL_TIME_PATH = "VideoPlayer/Content/VideoControls/ControlButtons/EndTime/EndTimeText";
        private const string SLIDER_PATH = "VideoPlayer/Content/VideoControls/ControlButtons/TimeSlider";
        private const string BACK_BUTTON_PATH = "VideoPlayer/BackButton";
        private const string PLAY_BUTTON = "PlayButton";
        private const string PAUSE_BUTTON = "PauseButton";
        private const string AUDIO_RECORDING_SAVE_LOCATION = "";
        private WebviewEventDispatcher m_WebviewEventDispatcher;
        private UnityAudioPlayerController m_audioController;
        /// <summary>
        /// Handle to the running position-polling coroutine, kept so that starting a new sound
        /// stops the previous tracker and only one sound is reported at a time.
        /// </summary>
        private IEnumerator m_audioPosition;
        private MediaPlayerCtrl m_videoCtrl;
        /// <summary>
        /// Orientation to restore after a video: recorded before the player forces landscape, and
        /// applied again by HideVideoPlayer.
        /// </summary>
        private ScreenOrientation m_genericOrientation;
        private Slider m_scrubber;
        private TextMeshProUGUI m_currentTime;
        private TextMeshProUGUI m_totalTime;
        private GameObject m_playButton;
        private GameObject m_pauseButton;
        private GameObject m_videoPlayerContainer;
        private GameObject m_backButton;
        /// <summary>
        /// Set by SetupVideoPlayer and cleared by HideVideoPlayer; it gates scrubber seeking and
        /// GetProgress, and pressing pause does not clear it.
        /// </summary>
        private bool m_isPlaying = false;
        /// <summary>
        /// True from ShowVideoPlayer until HideVideoPlayer; it keeps UpdateVideoProgress looping
        /// and decides whether HideVideoPlayer unloads the video and restores the webview and
        /// orientation.
        /// </summary>
        private bool m_isLoaded = false;
        private string m_activity_jsonObject;
        private int m_videoId;
        private string m_videoUrl = null;
        private long m_gameResultId;
        /// <summary>
        /// True for the web flow (PlayVideoWeb) and false for the activity flow
        /// (PlayVideoActivity); BackButtonClicked picks the teardown path from it.
        /// </summary>
        private bool b_back_webview = false;
        private bool m_playedAgain = false;
        /// <summary>
        /// Playback fraction from 0 to 1, captured by videoActivityEnded just before the player is
        /// unloaded.
        /// </summary>
        private float m_percent;
        /// <summary>
        /// Most recently saved take; SaveRecording uploads it and playRecording plays it back.
        /// </summary>
        private RecorderTake m_recordedTake;
        private string m_activityType;
        /// <summary>
        /// Request held from StartRecording until the upload; SaveRecording refuses to upload while
        /// it is null, and its cid becomes the placement key.
        /// </summary>
        private startAudioRecording m_startAudioRecording;
        /// <summary>
        /// Request stored by CheckRecording; OnGetAudioRecord reads its cid, so CheckRecording must
        /// have run first.
        /// </summary>
        private getAudioRecording m_getRecordData;

        public bool playedAgain
        {
            get { return m_playedAgain; }
        }

        public float percent
        {
            get { return m_percent; }
        }

        public int videoId
        {
            get { return m_videoId; }
        }

        public MediaPlayerCtrl videoCtrl
        {
            get { return m_videoCtrl; }
            set { m_videoCtrl = value; }
        }

        public long gameResultId
        {
            get { return m_gameResultId; }
            set { m_gameResultId = value; }
        }


        public string videoUrl
        {
            get { return m_videoUrl; }
            set { m_videoUrl = value; }
        }

        /// <summary>
        /// Payload for AddAudio: soundId becomes the sound's string id in the audio controller, and
        /// type selects looping and audio group.
        /// </summary>
        private class addSound : SiteToUnityCall
        {
            [JsonProperty("audioPath")]
            public string audioPath;
            [JsonProperty("soundId")]
            public int    soundId;
            [JsonProperty("type")]
            public string type;
        }

        private class showVideo : SiteToUnityCall
        {
            [JsonProperty("videoPath")]
            public string videoPath;
            [JsonProperty("showControl")]
            public bool   showControl;
        }

        /// <summary>
        /// Payload for GetAudioProperties; playerId is the numeric sound id given earlier in
        /// addSound.
        /// </summary>
        private class getPlayerProperties : SiteToUnityCall
        {
            [JsonProperty("playerId")]
            public int playerId;
        }

        private class getAudioRecording : SiteToUnityCall
        {
            [JsonProperty("cid")]
            public string cid;
            [JsonProperty("type")]
            public string type;
        }

        /// <summary>
        /// Payload for StartRecording; cid keys the upload placement and type chooses between the
        /// card and activity endpoints.
        /// </summary>
        private class startAudioRecording : SiteToUnityCall
        {
            [JsonProperty("cid")]
            public string cid;
            [JsonProperty("type")]
            public string type;
            [JsonProperty("uri")]
            public string uri;
            [JsonProperty("sectionName")]
            public string sectionName;
        }

        private class stopAudioRecording : SiteToUnityCall
        {
            [JsonProperty("cid")]
            public string cid;
        }

        /// <summary>
        /// Payload for SetAudioPosition, which passes value to the sound as its new position.
        /// </summary>
        private class setPlayerProperties : SiteToUnityCall
        {
            [JsonProperty("playerId")]
            public int    playerId;
            [JsonProperty("property")]
            public string property;
            [JsonProperty("value")]
            public float  value;
        }

        /// <summary>
        /// Payload for PlayAudio, which looks the sound up by playerId.
        /// </summary>
        private class play : SiteToUnityCall
        {
            [JsonProperty("playerId")]
            public int    playerId;
            [JsonProperty("position")]
            public float  position;
            [JsonProperty("isVideo")]
            public string isVideo;
        }

        private class pause : SiteToUnityCall
        {
            [JsonProperty("playerId")]
            public int playerId;
            [JsonProperty("isVideo")]
            public string isVideo;
        }

        private class stop : SiteToUnityCall
        {
            [JsonProperty("playerId")]
            public int    playerId;
            [JsonProperty("isVideo")]
            public string isVideo;
        }

        /// <summary>
        /// Payload for both video flows; videoActivityStart treats a movieId of 0 as missing
        /// parameters.
        /// </summary>
        private class showVideoActivity : SiteToUnityCall
        {
            [JsonProperty("videoPath")]
            public string videoPath;
            [JsonProperty("movieId")]
            public int movieId;
            [JsonProperty("showControl")]
            public bool showControl;
        }

        private class flushCollection : SiteToUnityCall
        {
        }

        #region MonoBehaviour

        private void Start()
        {
            // The dispatcher must sit on this same GameObject; every web result is sent through
            // it.
            m_WebviewEventDispatcher = gameObject.GetComponent<WebviewEventDispatcher>();

            m_audioController = UnityAudioPlayerController.instance;

            m_videoCtrl = transform.FindChild(VIDEO_PLAYER_PATH).GetComponent<MediaPlayerCtrl>();

            m_currentTime = transform.FindChild(CURRENT_TIME_PATH).GetComponent<TextMeshProUGUI>();
            m_totalTime = transform.FindChild(TOTAL_TIME_PATH).GetComponent<TextMeshProUGUI>();

            m_playButton = transform.FindChild(PLAY_PAUSE_PATH + PLAY_BUTTON).gameObject;
            // The play and pause buttons swap visibility through PlayPause, so only the one for
            // the next action is shown.
            m_playButton.GetComponent<Button>().onClick.AddListener(() =>
            {
                PlayPause(true);
                
            });

            m_pauseButton = transform.FindChild(PLAY_PAUSE_PATH + PAUSE_BUTTON).gameObject;
            m_pauseButton.GetComponent<Button>().onClick.AddListener(() =>
            {
                PlayPause(false);
            });

            m_scrubber = transform.FindChild(SLIDER_PATH).GetComponent<Slider>();
            // This also fires whenever UpdateVideoProgress sets the slider value each frame;
            // ScrubberChange only seeks when the value is more than 1 unit from the current
            // position, which filters those updates out.
            m_scrubber.onValueChanged.AddListener(ScrubberChange);

            m_backButton = transform.FindChild(BACK_BUTTON_PATH).gameObject;
            m_backButton.GetComponent<Button>().onClick.AddListener(BackButtonClicked);

            m_videoPlayerContainer = transform.FindChild("VideoPlayer").gameObject;
            // The player and its back button stay hidden until a video call shows them.
            m_videoPlayerContainer.SetActive(false);
            m_backButton.SetActive(false);

            // These subscriptions are removed in OnDestroy, so the singleton recorder does not
            // keep calling back into a destroyed component.
            RecorderController.Instance.OnStopRecording += OnRecordingStopped;
            RecorderController.Instance.OnStopPlayback += OnAudioPlaybackDone;
        }

        private void OnDestroy()
        {
            // The recorder singleton may already be gone during teardown, so the handlers are
            // removed only when it still exists.
            if (RecorderController.Instance != null)
            {
                RecorderController.Instance.OnStopRecording -= OnRecordingStopped;
                RecorderController.Instance.OnStopPlayback -= OnAudioPlaybackDone;
            }
        }

        #endregion


        #region Web Interfaces

        #region Audio

        //audioPath, soundId, type
        //addSound
        public void AddAudio(string jsonUnityCall)
        {
            // A null result, for example from an empty string, goes to the error branch.
            addSound audioObj = JsonConvert.DeserializeObject<addSound>(jsonUnityCall);

            if (audioObj != null)
            {
                // Sound id 0 clears all webview audio before this sound is added, so a page that
                // starts numbering at 0 resets the set.
                if (audioObj.soundId == 0)
                {
                    UnityWebviewController.instance.ClearAudio();
                }

                bool isLooping = false;
                AudioGroupType soundType = AudioGroupType.MASTER;

                // "background" loops in the background group and "content" plays once in the
                // content group; any other type plays once in the master group.
                if (audioObj.type == "background")
                {
                    isLooping = true;
                    soundType = AudioGroupType.BACKGROUND_AUDIO;
                }
                else if (audioObj.type == "content")
                {
                    isLooping = false;
                    soundType = AudioGroupType.CONTENT_AUDIO;
                }

                // Drops a query string before loading: "music/a.mp3?v=2" becomes "music/a.mp3",
                // while a path without '?' is kept whole.
                string path = audioObj.audioPath.Split('?')[0];

                // The id is stored as the string form of soundId; every later call converts its
                // playerId the same way, so the page must reuse the same number.
                var config = new SoundConfigParamObject
                {
                    m_pathToClip = path,
                    m_uniqueId = audioObj.soundId.ToString(),
                    m_isLooped = isLooping,
                    m_finishedPlayingCallback = AudioFinished,
                    m_groupType = soundType
                };

                // AudioLoaded runs when the preload finishes and reports the clip duration to the
                // page.
                m_audioController.PreloadSound(config, AudioLoaded);
            }
            else
            {
                Debug.LogError("AddSound audio call did not parse");
            }
        }

        /// <summary>
        /// Converts the controller's string id back to the page's integer id before raising
        /// AudioLoadedEvent with the clip duration; ids that are not numeric cannot be reported.
        /// </summary>
        private void AudioLoaded(bool success, string id)
        {
            if (success)
            {
                int soundId;

                Debug.Log("Audio about to load " + id);

                if (int.TryParse(id, out soundId))
                {
                    Debug.Log("Audio should load" + id);

                    m_WebviewEventDispatcher.AudioLoadedEvent(soundId, m_audioController.GetSound2D(id).duration);
                }
                else
                {
                    Debug.LogError("Audio id not parsed on Webview AudioLoaded event");
                }
            }
            else
            {
                Debug.LogError("Webview audio ID: " + id + "failed to preload.");
            }
        }

        /// <summary>
        /// Finished-playing callback set in AddAudio's config; it tells the page which sound ended
        /// by its integer id.
        /// </summary>
        private void AudioFinished(string uniqueId)
        {
            SetCustomeDebugLog(string.Format("AudioFinished = {0}", "begin"));
            int soundId;

            if (int.TryParse(uniqueId, out soundId))
            {
                SetCustomeDebugLog(string.Format("AudioFinished = {0}", "AudioDoneEvent"));
                m_WebviewEventDispatcher.AudioDoneEvent(soundId);
            }
            else
            {
                Debug.LogError("Webview Audio finished couldn't parse integer ID");
            }
        }
        //playerId, position, isVideo
        //playAudio
        public void PlayAudio(string jsonUnityCall)
        {
            // A null or empty call is ignored without logging.
            if (string.IsNullOrEmpty(jsonUnityCall))
            {
                return;
            }

            play playAudio = JsonConvert.DeserializeObject<play>(jsonUnityCall);

            if (playAudio != null)
            {
                CYDAVIK.UnityAudio.V1.Sound2D soundToPlay = this.m_audioController.GetSound2D(playAudio.playerId.ToString());

                // Playback starts only for a loaded sound that is not already playing, so a
                // repeated play call does not restart it.
                if (soundToPlay != null && !soundToPlay.isPlaying)
                {
                    m_audioController.PlaySoundById(
                        playAudio.playerId.ToString(),
                        (soundUniqueID) =>
                        {
                            // Once playback starts: notify the page, stop any earlier tracker and
                            // start polling for this sound.
                            m_WebviewEventDispatcher.AudioPlayingEvent(playAudio.playerId);
                            if (m_audioPosition != null)
                            {
                                StopCoroutine(m_audioPosition);
                            }
                            m_audioPosition = UpdateAudioPosition(playAudio.playerId);
                            StartCoroutine(m_audioPosition);
                            Debug.Log("Audio should have played for " + playAudio.playerId);

                        }
                        );
                }
                else
                {
                    Debug.Log("Audio tried to play but was already playing.");
                }
            }
        }

        /// <summary>
        /// Stops the sound with this playerId; it does not stop the position tracker, which ends on
        /// its next check because the sound is neither playing nor paused.
        /// </summary>
        public void StopAudio(string jsonUnityCall)
        {
            stop stopAudio = JsonConvert.DeserializeObject<stop>(jsonUnityCall);

            if (stopAudio != null)
            {
                m_audioController.StopSound(stopAudio.playerId.ToString());
            }
        }

        /// <summary>
        /// Pauses the sound; UpdateAudioPosition keeps waiting while a sound is paused but sends no
        /// positions.
        /// </summary>
        public void PauseAudio(string jsonUnityCall)
        {
            pause pauseAudio = JsonConvert.DeserializeObject<pause>(jsonUnityCall);

            if (pauseAudio != null)
            {
                m_audioController.PauseSound(pauseAudio.playerId.ToString());
            }
        }

        public void GetAudioProperties(string jsonUnityCall)
        {
            getPlayerProperties getProperties = JsonConvert.DeserializeObject<getPlayerProperties>(jsonUnityCall);

            if (getProperties != null)
            {
                // Replies immediately with the elapsed time in seconds for the requested sound.
                m_WebviewEventDispatcher.AudioPositionEvent(getProperties.playerId, m_audioController.GetTimeAsSeconds(getProperties.playerId.ToString()));
            }
        }

        public void SetAudioPosition(string jsonUnityCall)
        {
            setPlayerProperties playerProp = JsonConvert.DeserializeObject<setPlayerProperties>(jsonUnityCall);

            if (playerProp != null)
            {
                m_audioController.GetSound2D(playerProp.playerId.ToString()).SetCurrentPosition(playerProp.value);
            }
        }

        /// <summary>
        /// The parameters are ignored; a ReleaseMemorySC with only its first flag set is broadcast
        /// through the Transmitter.
        /// </summary>
        public void FlushCollection(string[] parameterArray)
        {
            Debug.LogWarning("--Release memory  sc true");
            Transmitter.instance.Send(new ReleaseMemorySC(true, false, false));
        }

        /// <summary>
        /// Reports the elapsed time to the page and returns true when the sound is within one
        /// second of its end. Example: duration 10.0 and elapsed 9.2 gives 9.2 &gt;= 9.0, so it
        /// counts as finished. An unknown id returns false.
        /// </summary>
        private bool checkIfAudioFinished(int soundID)
        {
            string soundIDToString = soundID.ToString();
            Sound2D currentSound = this.m_audioController.GetSound2D(soundIDToString);

            if (currentSound != null)
            {
                float audioClipelapsedTime = m_audioController.GetTimeAsSeconds(soundIDToString);
                float audioClipDuration = currentSound.duration;

                //Finished
                if (audioClipelapsedTime >= audioClipDuration - 1)
                {
                    SetCustomeDebugLog(string.Format("checkIfAudioFinished: TRUE: {0} / {1}", audioClipelapsedTime, audioClipDuration - 1));
                    m_WebviewEventDispatcher.AudioPositionEvent(soundID, audioClipelapsedTime);
                    return true;
                }
                else
                {
                    SetCustomeDebugLog(string.Format("checkIfAudioFinished: FALSE: {0} / {1}", audioClipelapsedTime, audioClipDuration - 1));
                    //Active to User

                    if (!currentSound.isPaused)
                    {
                        m_WebviewEventDispatcher.AudioPositionEvent(soundID, audioClipelapsedTime);
                    }
                    return false;
                }
            }
            else
            {
                SetCustomeDebugLog(string.Format("checkifAudioFinish nosound found {0} ", string.Empty));
                return false;
            }
        }

        /// <summary>
        /// Polls every 0.5 seconds until checkIfAudioFinished says the end is reached, then sends
        /// the full duration as the final position. If the sound is stopped (neither playing nor
        /// paused), it exits with no final event; an unknown id ends at once.
        /// </summary>
        private IEnumerator UpdateAudioPosition(int uniqueId)
        {
            Sound2D soundToPlay = this.m_audioController.GetSound2D(uniqueId.ToString());

            if (soundToPlay != null)
            {
                while (!checkIfAudioFinished(uniqueId))
                {
                    if (!soundToPlay.isPlaying && !soundToPlay.isPaused)
                    {
                        SetCustomeDebugLog(string.Format("sountToPlay.isPlaying = {0}, soundToPlay.isPaused = {1}", soundToPlay.isPlaying, soundToPlay.isPaused));
                        yield break;
                    }
                    else
                    {
                        yield return new WaitForSeconds(0.5f);
                    }
                }
                SetCustomeDebugLog(string.Format("finish playing move position to end", string.Empty));
                m_WebviewEventDispatcher.AudioPositionEvent(uniqueId, soundToPlay.duration);
            }
        }

        public void CheckRecording(string jsonUnityCall)
        {
            m_getRecordData = JsonConvert.DeserializeObject<getAudioRecording>(jsonUnityCall);

            var placeMentDictionary = new Dictionary<string, string>();

            placeMentDictionary.Add("arguments", "[" +
                "[" +
                    m_getRecordData.cid + "]]");
        }

        /// <summary>
        /// Succeeds only when the response maps the requested cid to a non-null bundle path;
        /// m_getRecordData must already be set by CheckRecording.
        /// </summary>
        public void OnGetAudioRecord(CYDAVIKWebServicesResponse<GetAudioRecordingPayload> response)
        {
            if (response.m_payload.m_bundlePaths != null && response.m_payload.m_bundlePaths.ContainsKey(m_getRecordData.cid) && response.m_payload.m_bundlePaths[m_getRecordData.cid] != null)
            {
                print("AUDIO RECORDING FOUND");
            }
        }

        /// <summary>
        /// Recording audio from local microphone
        /// </summary>
        /// <param name="jsonUnityCall"></param>
        public void StartRecording(string jsonUnityCall)
        {
            Debug.Log("Start Recording");

            m_startAudioRecording = JsonConvert.DeserializeObject<startAudioRecording>(jsonUnityCall);

            // The type is kept separately because SaveRecording uses it to choose the upload
            // endpoint.
            m_activityType = m_startAudioRecording.type;

            var sessionParams = new RecorderSessionParams();

            sessionParams.autoAssignNames = true;

            // One take per session, with each new recording replacing the first take, so
            // OnRecordingStopped can always read take 0.
            sessionParams.maxNumOfTakes = 1;

            sessionParams.currentSessionName = "audioRecording";
            sessionParams.saveLocation = String.Empty;

            sessionParams.overloadBehavior = TakesOverloadBehaviour.REPLACE_FIRST;

            // The session parameters are set before StartRecording so this session uses them.
            RecorderController.Instance.sessionParams = sessionParams;

            RecorderController.Instance.StartRecording(5, false);
        }

        public void HandleSC(LoadSceneSC command)
        {
            StopRecordingAndPlayback();
        }

        /// <summary>
        /// The argument is ignored; saving and uploading happen later in OnRecordingStopped, which
        /// the recorder's stop event calls.
        /// </summary>
        public void StopRecording(string jsonUnityCall = null)
        {
            Debug.Log("Stop Recording");

            RecorderController.Instance.StopRecording();
        }

        /// <summary>
        /// Handler for the recorder's stop event: it saves the take, keeps it and uploads it; if
        /// saving fails, nothing is uploaded and the previous take stays in place.
        /// </summary>
        public void OnRecordingStopped()
        {
            if (!RecorderController.Instance.SaveTake(-1))
            {
                Debug.LogError("Failed saving take.");
                return;
            }

            // With one take per session, index 0 is the take just saved.
            m_recordedTake = RecorderController.Instance.GetTake(0);

            SaveRecording();
        }

        /// <summary>
        /// An active recording takes priority; playback is stopped only when nothing is recording.
        /// </summary>
        public void StopRecordingAndPlayback()
        {
            if (RecorderController.Instance.isInUse)
            {
                RecorderController.Instance.StopRecording();
            }
            else if (RecorderController.Instance.isPlaying)
            {
                RecorderController.Instance.StopPlayback();
            }
        }

        /// <summary>
        /// Server saving audio recording.
        /// </summary>
        public void SaveRecording()
        {
            if (m_startAudioRecording == null)
            {
                Debug.LogError("Can't upload audio file since no cid was provided");
                return;
            }

            Debug.Log("Save Recording");

            // Builds a one-entry JSON array that maps the cid to the upload field name; for cid
            // "42" it gives [{"42":"audioRecord"}].
            var placeMentJSON = "[" +
                                "{\"" + m_startAudioRecording.cid + "\":\"audioRecord\"}" +
                                "]";

            var placeMentDictionary = new Dictionary<string, string>();
            placeMentDictionary["arguments"] = placeMentJSON;

            // Only the exact type "card" goes to the card endpoint; any other value, including
            // null, uses the activity endpoint. The clip is converted to WAV bytes and sent under
            // the "audioRecord" field with the take's name.
            if (m_activityType == "card")
            {
                WebClientBridge.Instance.SendRequest<CYDAVIKWebServicesResponse<Payload>>(SET_CARD_AUDIO_ENDPOINT, "audioRecord", m_recordedTake.name, WavSaver.GetByteData(m_recordedTake.audioClip), placeMentDictionary,
                                                     OnApiRequestComplete);
            }
            else
            {
                WebClientBridge.Instance.SendRequest<CYDAVIKWebServicesResponse<Payload>>(SET_ACTIVITY_AUDIO_ENDPOINT,
                                                     "audioRecord",
                                                     m_recordedTake.name,
                                                     WavSaver.GetByteData(m_recordedTake.audioClip),
                                                     placeMentDictionary,
                                                     OnApiRequestComplete);
            }
        }

        /// <summary>
        /// The upload response is only logged; the page is not told the result.
        /// </summary>
        private void OnApiRequestComplete(CYDAVIKWebServicesResponse<Payload> payload)
        {
            Debug.Log("Response received after uploading audio recording");
        }

        /// <summary>
        /// Play audio from local file system
        /// </summary>
        public void playRecording()
        {
            // Any recording still in progress is stopped before playback.
            if (RecorderController.Instance.isInUse)
            {
                StopRecording();
            }

            // With no take, the page still gets RecordedPlaybackDone so it does not wait for
            // playback that will never happen.
            if (m_recordedTake == null)
            {
                Debug.LogError("No take exists yet.");
                OnAudioPlaybackDone();
                return;
            }

            RecorderController.Instance.PlayTake(m_recordedTake);
        }

        /// <summary>
        /// Raised by the recorder's stop-playback event and by playRecording when there is nothing
        /// to play.
        /// </summary>
        void OnAudioPlaybackDone()
        {
            m_WebviewEventDispatcher.RecordedPlaybackDone();
        }
#endregion

        #region Video
        #region Activity

        /// <summary>
        /// Activity flow coroutine: shows the player, routes native back to BackButtonClicked,
        /// records the orientation to restore, waits for landscape, then sends the start command.
        /// </summary>
        public IEnumerator PlayVideoActivity(string jsonObject)
        {
            m_videoPlayerContainer.SetActive(true);

            WindowsManager.instance.m_native_back_delegate = BackButtonClicked;
            LoadingIndicatorHandler.instance.ShowProgressIndicator(true, null);

            b_back_webview = false;
            m_backButton.SetActive(true);

            // If the app allows landscape autorotation, landscape is restored after the video;
            // otherwise portrait is.
            if (Screen.autorotateToLandscapeLeft || Screen.autorotateToLandscapeRight)
            {
                m_genericOrientation = ScreenOrientation.LandscapeLeft;
            }
            else
            {
                m_genericOrientation = ScreenOrientation.Portrait;
            }

            // Waits for the orientation change to finish before the start command is sent, unlike
            // the web flow.
            yield return StartCoroutine(OrientationManager.Instance.SetOrientationToLandscapeOnly(true));

            m_activity_jsonObject = jsonObject;

            videoActivityStart();

            yield return null;
        }

        /// <summary>
        /// Web flow coroutine: sets up the same player but starts the landscape change without
        /// waiting, wires the web callbacks, hides the webview and loads the video.
        /// </summary>
        public IEnumerator PlayVideoWeb(string jsonObject)
        {
            m_videoPlayerContainer.SetActive(true);

            WindowsManager.instance.m_native_back_delegate = BackButtonClicked;
            LoadingIndicatorHandler.instance.ShowProgressIndicator(true, null);

            b_back_webview = true;
            m_backButton.SetActive(true);

            if (Screen.autorotateToLandscapeLeft || Screen.autorotateToLandscapeRight)
            {
                m_genericOrientation = ScreenOrientation.LandscapeLeft;
            }
            else
            {
                m_genericOrientation = ScreenOrientation.Portrait;
            }

            StartCoroutine(OrientationManager.Instance.SetOrientationToLandscapeOnly(true));


            showVideoActivity showVideo = JsonConvert.DeserializeObject<showVideoActivity>(jsonObject);
            string videoUrl = showVideo.videoPath;

            Transmitter.instance.Send(new ChangeShellPanelSC(false));

            // The video plays once so that OnEnd fires and videoWebOnEnd can tell the page.
            m_videoCtrl.m_bLoop = false;

            m_videoCtrl.OnReady = videoWebOnReady;
            m_videoCtrl.OnEnd = videoWebOnEnd;
            m_videoCtrl.OnVideoFirstFrameReady = videoFirstFrameReady;

            Transmitter.instance.Send(new ChangeShellPanelSC(false));

            HideWebViewForVideoAppCalls();

            ShowVideoPlayer();

            // Prefers a locally cached copy: if the URL contains a map key, the mapped value is
            // loaded instead. Example: key "intro" matches ".../intro.mp4". Enumeration stops at
            // the first match found.
            foreach (KeyValuePair<string, string> videoInfo in MWSDataCache.m_videoMap)
            {
                if (videoUrl.Contains(videoInfo.Key))
                {
                    Debug.Log("Loading a locally stored video from MWSDataCache.m_videoMap named: " + videoInfo.Value);
                    this.m_videoCtrl.Load(videoInfo.Value);
                    yield break;
                }
            }

            m_videoCtrl.Load(videoUrl);
        }

        /// <summary>
        /// Hides the loading indicator shown at the start of either flow once the first frame can
        /// be seen.
        /// </summary>
        public void videoFirstFrameReady()
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false, null);
        }

        /// <summary>
        /// Back in the activity flow: detaches callbacks, stops and unloads, then hides the player
        /// and shows the webview.
        /// </summary>
        void videoActivityBack()
        {
            videoActivityDone();

            StartCoroutine(HideVideoPlayer());
            ShowWebView();
        }

        void videoActivityDone()
        {
            // Callbacks are cleared before Stop and UnLoad so that stopping cannot trigger this
            // component's end or ready handlers again.
            m_videoCtrl.OnReady = null;
            m_videoCtrl.OnEnd = null;
            m_videoCtrl.OnVideoFirstFrameReady = null;
            m_videoCtrl.Stop();
            m_videoCtrl.UnLoad();
        }

        void videoActivityEnded()
        {
            // Progress is taken before videoActivityDone stops and unloads the player, since
            // GetProgress reads the player's current position.
            m_percent = GetProgress();
            videoActivityDone();

            // Reports the end of the activity video with the stored game result id.
            Transmitter.instance.Send(new VideoAppCallEndSC(m_gameResultId));
        }

        public void videoActivityOnEnd()
        {
            videoActivityEnded();
        }

        public void videoActivityOnReady()
        {
            // Fills the total-time label once the duration is known, and hides the webview if it
            // is still visible.
            SetVideoDuration();
            if (!UnityWebviewController.instance.m_Webview.IsHidden())
            {
                HideWebViewForVideoAppCalls();
            }
        }

        public void videoActivityStart()
        {
            showVideoActivity showVideo = JsonConvert.DeserializeObject<showVideoActivity>(m_activity_jsonObject);

            // A movieId of 0 counts as invalid, so no start command is sent.
            if (showVideo != null && showVideo.movieId != 0)
            {
                m_videoUrl = showVideo.videoPath;
                m_videoId = showVideo.movieId;

                // The path id comes from the webview's "pathid" cookie on the primary domain and
                // is sent with the video id.
                string pathID = UnityWebviewController.instance.m_Webview.GetCookie(UnityWebviewController.m_primaryDomain, "pathid");

                Transmitter.instance.Send(new VideoAppCallStartSC(m_videoId, pathID));
            }
            else
            {
                Debug.LogError("videoStartActivity, parameters are null");
            }
        }

        #endregion

        #region Web

        void videoWebBack()
        {
            videoWebDone();
        }

        /// <summary>
        /// Web teardown: stops the video and clears its callbacks; HideVideoPlayer then unloads it
        /// while m_isLoaded is still true.
        /// </summary>
        void videoWebDone()
        {
            m_videoCtrl.Stop();
            m_videoCtrl.OnReady = null;

            m_videoCtrl.OnEnd = null;
            m_videoCtrl.OnVideoFirstFrameReady = null;

            StartCoroutine(HideVideoPlayer());
            ShowWebView();
        }

        /// <summary>
        /// After teardown the page is notified by running its videoEnded() JavaScript function, and
        /// the back button is hidden.
        /// </summary>
        void videoWebEnded()
        {
            videoWebDone();
            string jsString = "videoEnded()";
            UnityWebviewController.instance.m_Webview.EvaluatingJavaScript(jsString);
            m_backButton.SetActive(false);
        }

        private void videoWebOnEnd()
        {
            videoWebEnded();
        }

        private void videoWebOnReady()
        {
            SetVideoDuration();
            if (!UnityWebviewController.instance.m_Webview.IsHidden())
            {
                HideWebViewForVideoAppCalls();
            }
        }

        #endregion

        IEnumerator HideVideoPlayer()
        {
            // The native back button gets its default handler back before anything else, so a
            // second back press no longer reaches BackButtonClicked.
            WindowsManager.instance.NativeBackButtonDefault();
            // The full restore runs only if ShowVideoPlayer ran; otherwise only the container is
            // hidden.
            if (m_isLoaded)
            {
                m_videoCtrl.UnLoad();
                // Called after UnLoad, so the total-time label is updated from the unloaded
                // player.
                SetVideoDuration();

                if (m_genericOrientation == ScreenOrientation.LandscapeLeft)
                {
                    StartCoroutine(OrientationManager.Instance.SetOrientationToLandscapeOnly(true));
                }
                else
                {
                    StartCoroutine(OrientationManager.Instance.SetOrientationToPortraitOnly(true));
                }

                UnityWebviewController.instance.m_Webview.Show(false, UniWebViewTransitionEdge.None, 0.4f);
                Transmitter.instance.Send(new ChangeShellPanelSC(true));

                Canvas[] canvases = m_videoCtrl.GetComponentsInParent<Canvas>();
                if (canvases.Length > 0)
                {
                    // Camera depth is -9 while a video is shown and -11 afterwards; in Unity a
                    // higher depth draws later, so this moves the video canvas camera back under
                    // cameras with depths between those values.
                    canvases[0].worldCamera.depth = -11f;
                }
                m_isPlaying = false;
                m_isLoaded = false;
            }
            m_videoPlayerContainer.SetActive (false);
            yield return null;
        }

        /// <summary>
        /// Marks the webview status as showing a video before hiding it.
        /// </summary>
        public void HideWebViewForVideoAppCalls()
        {
            UnityWebviewController.instance.SetWebviewStatus(WebviewStatus.WebviewVideo);
            UnityWebviewController.instance.m_Webview.Hide(false, UniWebViewTransitionEdge.None, 0.4f);
        }

        /// <summary>
        /// Marks the video as loaded, starts playback and progress updates, and raises the video
        /// canvas camera to depth -9.
        /// </summary>
        public void ShowVideoPlayer()
        {
            m_isLoaded = true;
            SetupVideoPlayer();
            Canvas[] canvases = m_videoCtrl.GetComponentsInParent<Canvas>();

            canvases[0].worldCamera.depth = -9f;

        }

        void ShowWebView()
        {
            UnityWebviewController.instance.SetWebviewStatus(WebviewStatus.WebviewSceneVisible);
            Transmitter.instance.Send(new ChangeShellPanelSC(true));

            UnityWebviewController.instance.m_Webview.Show(false, UniWebViewTransitionEdge.None, 0.4f);
        }

        #region Video Player

        /// <summary>
        /// m_isPlaying is set before playback so that GetProgress and ScrubberChange work from the
        /// first frame; the progress coroutine runs until m_isLoaded is cleared.
        /// </summary>
        void SetupVideoPlayer()
        {
            m_isPlaying = true;
            PlayPause(true);

            SetVideoDuration();
            StartCoroutine(UpdateVideoProgress());
        }

        /// <summary>
        /// Formats the duration in milliseconds as mm:ss. Example: 125500 ms gives 125 s, which is
        /// 2 minutes and 5 seconds, shown as "02:05"; 100 minutes or more shows three minute
        /// digits.
        /// </summary>
        void SetVideoDuration()
        {
            int milli = m_videoCtrl.GetDuration();
            int seconds = milli / 1000;
            int minutes = seconds / 60;
            seconds = seconds - (minutes * 60);
            m_totalTime.text = minutes.ToString("00") + ":" + seconds.ToString("00");
        }

        void ScrubberChange(float inProgress)
        {
            if (m_isPlaying)
            {
                // Seeks only on a real jump. Example: duration 120000, position 30000, a drag to
                // 0.5 gives 60000, a difference of 30000, so playback pauses and seeks to 60000. A
                // per-frame update to 0.25 gives 30000 and a difference near 0, so nothing
                // happens.
                if (Mathf.Abs(m_videoCtrl.GetSeekPosition() - (inProgress * m_videoCtrl.GetDuration())) > 1.0f)
                {
                    PlayPause(false);
                    int newPosition = (int)(inProgress * m_videoCtrl.GetDuration());

                    m_videoCtrl.SeekTo(newPosition);
                }
            }
        }

        /// <summary>
        /// Starts or pauses the player and swaps the buttons: playing shows pause, paused shows
        /// play.
        /// </summary>
        void PlayPause(bool play)
        {
            if (play)
            {
                m_videoCtrl.Play();
            }
            else
            {
                m_videoCtrl.Pause();
            }
            m_playButton.SetActive(!play);
            m_pauseButton.SetActive(play);
        }

        /// <summary>
        /// Hides the loading indicator, then picks the web or activity teardown from the flow that
        /// opened the player.
        /// </summary>
        void BackButtonClicked()
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false, null);
            if (b_back_webview)
            {
                videoWebBack();
            }
            else
            {
                videoActivityBack();
            }
        }

        /// <summary>
        /// Runs every frame while a video is loaded, moving the slider and current-time label to
        /// the player's position.
        /// </summary>
        IEnumerator UpdateVideoProgress()
        {
            while (m_isLoaded)
            {
                m_scrubber.value = GetProgress();
                SetTime(m_videoCtrl.GetSeekPosition());
                yield return null;
            }
        }

        /// <summary>
        /// Returns the position as a fraction of the duration, for example 30000 / 120000 = 0.25;
        /// it returns 0 when not playing or when the duration is 0, which avoids a division by
        /// zero.
        /// </summary>
        protected float GetProgress()
        {
            if (m_isPlaying)
            {
                float duration = m_videoCtrl.GetDuration();
                if (duration == 0f) { return duration; }

                return m_videoCtrl.GetSeekPosition() / duration;
            }
            else
            {
                return 0f;
            }
        }

        /// <summary>
        /// Formats a position in milliseconds as mm:ss in the same way as SetVideoDuration.
        /// </summary>
        void SetTime(int time)
        {
            int milli = time;
            int seconds = milli / 1000;
            int minutes = seconds / 60;
            seconds = seconds - (minutes * 60);
            m_currentTime.text = minutes.ToString("00") + ":" + seconds.ToString("00");
        }
        #endregion
        #endregion
        #endregion

        #region Internal

        private void SetCustomeDebugLog(string inDebugLog)
        {
        }

        #endregion
    }
}
