/*
 * Runs the shared lifecycle of an art activity scene. Awake fills a static table of common bundles
 * once. Start creates the API handler, sends a shell panel command and begins the start phase with
 * the scene loader's navigation parameters. Those stored parameters then feed restart and the
 * start, cancel and end activity calls. Bus commands drive loading, hand-swap and difficulty
 * sounds and restart, and ending the activity turns the server result into ticket machine data
 * sent after the frame ends; OnDestroy releases drawing memory, tagged audio and the facade.
 */
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using CYDAVIK.ArtActivities.UI;
using CYDAVIK.Art.V1.EndDialog;
using CYDAVIK.Art.V1.UI;
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.DalneTia.Webview;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.V1.TicketMachine;
using CYDAVIK.UI.V1;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.WebServices.V1;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CYDAVIK.Art.V1
{
    public class ActivityControllerBase : MonoBehaviour
        , ISynapseListener<TicketMachineShowModeChanged>
        , ISynapseListener<PlayAgainSC>
        , ISynapseListener<SwapHandSC>
        , ISynapseListener<ArtActivityStartingSC>
        , ISynapseListener<ArtActivityStartedSC>
    {
        /// <summary>
        /// Pairs a bundle id with an optional URL; the one-argument constructor leaves url null,
        /// and GetCommonRequests reads only bundleId.
        /// </summary>
        public class BundleData
        {
            public string bundleId;
            public string url;

            public BundleData (string bundleId)
            {
                this.bundleId = bundleId;
            }

            public BundleData (string bundleId, string url)
            {
                this.bundleId = bundleId;
                this.url = url;
            }
        }

        #region constants

        private const string JSON_TOOLMASKS = "toolMasks";
        private const string LEVELSELECT_SUFFIX = "_levelselector";
        #endregion

        /// <summary>
        /// Read anew on each access from the web services wrapper; prefixed to relative asset paths
        /// to build clip URLs for background music and level selector sounds.
        /// </summary>
        public static string contentUrl
        {
            get
            {
                return WebServicesWrapper.instance.GetDomainWithKey ("cdn_content_root_url");
            }
        }
            
        /// <summary>
        /// Tag given to every sound this class preloads or plays; OnDestroy releases all clips
        /// carrying it, and BuildAudioUniqueId prefixes it to ids.
        /// </summary>
        public const string AUDIO_TAG = "activitycontrolleraudio";

        public string cidBundleKey
        {
            get { return m_cidBundleKey; }
        }

        protected bool m_isDebugManifestsUsed = true;
        /// <summary>
        /// Passed as the variant of every common bundle load request.
        /// </summary>
        protected string m_bundleVariant = "NoVariant";
        protected string m_cidBundleVariant = "sdpi";

        /// <summary>
        /// Each value is its own bit so several types combine in m_bundlesMask; NoType is a bit
        /// rather than zero, and the common map has no NoType key, so it never yields a request.
        /// </summary>
        [System.FlagsAttribute]
        public enum BundleType
        {
            NoType = 1 << 0,
            ArtToolbox = 1 << 1,
            Background = 1 << 2,
            EndDialog = 1 << 3,
            ToolMasks = 1 << 4,
            LevelSelector = 1 << 5
        }

        protected HandheldType m_deviceType;
        public HandheldType deviceType
        {
            get { return m_deviceType;}
        }
        /// <summary>
        /// Stored in OnActivityStarting; reused for restart, for the start, cancel and end API
        /// calls, and to read bid, cid and member_lesson_id once the activity ends.
        /// </summary>
        protected Dictionary<string, string> m_navigateParameters;
        protected Dictionary<string, string> m_analyticsParameters;

        protected List<SoundConfigParamObject> m_bgMusic;
        /// <summary>
        /// Maps level selector sound keys (difficulty levels as strings, hand names) to relative
        /// clip paths, filled from the asset response.
        /// </summary>
        protected Dictionary<string, string> m_soundMap;

        /// <summary>
        /// Set only after the asset response arrives, and checked by the sound handlers before they
        /// read m_soundMap.
        /// </summary>
        protected bool isLevelSelectorAudioInitialized;
        protected string m_cidBundleKey;

        /// <summary>
        /// Selects which entries of m_commonBundlesMap GetCommonRequests turns into load requests.
        /// </summary>
        protected BundleType m_bundlesMask;
        protected  ActivityApiHandler m_apiHandler;

        /// <summary>
        /// Its m_game value is sent as the game result id when the activity ends, so it must be set
        /// before HandleEndActivity runs.
        /// </summary>
        protected StartActivityPayload m_startActivityPayload;

        //should not be interected with fro upperclasses
        private bool isActivityEnd = false;

        /// <summary>
        /// True after Awake; cleared while the ticket machine is shown and set again when it hides.
        /// </summary>
        protected bool canShowLevelSelector {get; private set;}

        /// <summary>
        /// Static, so the first controller to wake builds it and every later controller shares it;
        /// the null check in Awake keeps Add from throwing on duplicate keys.
        /// </summary>
        protected static Dictionary<BundleType, BundleData> m_commonBundlesMap;

        protected virtual void Awake()
        {
            canShowLevelSelector = true;
            if(m_commonBundlesMap == null) {
                m_commonBundlesMap = new Dictionary<BundleType, BundleData> ();
                m_commonBundlesMap.Add (BundleType.ArtToolbox, new BundleData (ArtToolBox.BundleId));
                m_commonBundlesMap.Add (BundleType.Background, new BundleData ("activitiesbg"));
                m_commonBundlesMap.Add (BundleType.EndDialog, new BundleData (ArtActivityEndDilaog.BUNDLE_KEY));
                m_commonBundlesMap.Add (BundleType.ToolMasks, new BundleData ("toolmasks"));
                m_commonBundlesMap.Add (BundleType.LevelSelector, new BundleData (LevelSelector.LEVEL_SELECTOR_BUNDLE_ID));
            }
        }

        // Use this for initialization
        private void Start()
        {
            // Created here, so start, cancel and end calls need Start to have run first.
            m_apiHandler = new ActivityApiHandler ();

            Transmitter.instance.Send(new ChangeShellPanelSC(false));

            // Hands the loader's navigation parameters to the virtual start hook, which shows the
            // progress indicator and stores them.
            OnActivityStarting(SceneLoader.instance.navigateParameters);
        }

        virtual protected void InitializeLevelSelectorAudio()
        {
            // The arguments value is a JSON array holding one inner array that names the
            // Level_Selector asset group; the reply is keyed by the same name.
            var parameters = new Dictionary<string, string> {{ "arguments", "[[\"Level_Selector\"]]" }};
            WebClientBridge.Instance.SendRequest<CYDAVIKWebServicesResponse<AssetPathPayload>> ("unity_get_assets", parameters, OnLevelSelectorAssetsReceived);
        }

        /// <summary>
        /// Preloads each returned clip under an id such as activitycontrolleraudio_3_levelselector
        /// for key 3, the same id the difficulty and hand-swap handlers play later.
        /// </summary>
        protected void OnLevelSelectorAssetsReceived (CYDAVIKWebServicesResponse<AssetPathPayload> payload)
        {
            m_soundMap = payload.m_payload.assetInfo ["Level_Selector"];

            foreach (KeyValuePair<string,string> pair in m_soundMap) {
                SoundConfigParamObject sound = new SoundConfigParamObject ();
                sound.m_tag = AUDIO_TAG;
                sound.m_uniqueId = BuildAudioUniqueId (pair.Key) + LEVELSELECT_SUFFIX;
                sound.m_pathToClip = contentUrl + pair.Value;

                UnityAudioPlayerController.instance.PreloadSound(sound, null, 0);
            }

            // Set after every clip has been queued, so the sound handlers use the map only once it
            // is filled.
            isLevelSelectorAudioInitialized = true;
        }

        /// <summary>
        /// Reads mask texture paths from the toolMasks JSON text asset in Resources, loads each as
        /// a tablet mask, takes the path at index 5 as the phone mask, and gives both to a new
        /// ToolMasksController; the list needs at least six paths.
        /// </summary>
        protected void InitializeToolMasksController()
        {
            List<string> paths 					= new List<string>();
            List<Texture2D> tabletMasks 		= new List<Texture2D> ();
            Texture2D phoneMask					= null;

            TextAsset textAsset					= null;

            textAsset			                = Resources.Load<TextAsset>(JSON_TOOLMASKS);
            ToolMasks tm 		= JsonConvert.DeserializeObject<ToolMasks>(textAsset.text);

            paths				= tm.mask_textures;

            foreach( string path in paths )
            {
                Texture2D currentMask 	= Resources.Load<Texture2D>( path );
                phoneMask 				= Resources.Load(paths[5]) as Texture2D;
                tabletMasks.Add( currentMask );
            }

            ToolMasksController aController	 		= ToolMasksController.Create();
            aController.Initialize (tabletMasks, phoneMask);
        }

        /// <summary>
        /// Builds one non-streamed background clip per path and starts one at random; the level
        /// selector request only goes out here, and its reply arrives later.
        /// </summary>
        protected virtual void InitializeAudio(string[] backgroundMusicPathes, bool initializeLevelSelectorAudio = false)
        {
            if (initializeLevelSelectorAudio) {
                InitializeLevelSelectorAudio ();
            }

            m_bgMusic = new List<SoundConfigParamObject> ();

            foreach (string pathname in backgroundMusicPathes) {
                SoundConfigParamObject sound = new SoundConfigParamObject ();
                sound.m_tag = AUDIO_TAG;
                sound.m_uniqueId = BuildAudioUniqueId (pathname);
                sound.m_pathToClip = contentUrl + pathname;
                sound.m_groupType = AudioGroupType.BACKGROUND_AUDIO;
                // When a track finishes, another is picked at random, so background music keeps
                // playing indefinitely.
                sound.m_finishedPlayingCallback = PlayRandomBackgroundMusic;
                sound.m_isStreamed = false;
                m_bgMusic.Add (sound);
            }

            // The finished callback passes a clip id; this first call has none, so null is given.
            PlayRandomBackgroundMusic (null);
        }

        protected void PlayRandomBackgroundMusic (string id)
        {
            // Integer Range excludes the upper bound, so with 3 tracks the index is 0, 1 or 2, and
            // the same track may repeat.
            int bgmangae = UnityEngine.Random.Range(0, m_bgMusic.Count);
            UnityAudioPlayerController.instance.PlaySound(m_bgMusic[bgmangae], null);
        }

        public virtual List<BundleLoadRequest> GetCommonRequests()
        {
            List<BundleLoadRequest> requests = new List<BundleLoadRequest>();

            foreach (KeyValuePair<BundleType, BundleData> bundle in m_commonBundlesMap ) {
                // A bundle is requested only when all its bits are in the mask; e.g.
                // ArtToolbox|EndDialog is 2|8 = 10, and 10 & 4 is 0, so Background is skipped.
                if ((m_bundlesMask & bundle.Key) == bundle.Key) {
                    requests.Add( new BundleLoadRequest(bundle.Value.bundleId, m_bundleVariant, false, string.Empty, null, null));
                }
            }

            return requests;
        }

        /// <summary>
        /// Shows the progress indicator until OnActivityStarted hides it, and clears analytics
        /// parameters left from any earlier run.
        /// </summary>
        public virtual void OnActivityStarting(Dictionary<string, string> activityStartParameters)
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(true);

            m_navigateParameters = activityStartParameters;
            m_analyticsParameters = null;
        }

        public virtual void OnActivityStarted()
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
        }

        /// <summary>
        /// Restarts activity with last parameters set. Uses in play again dialog.
        /// </summary>
        public void RestartActivity()
        {
            // Reloads the same scene by name with the parameters captured at its first start, so
            // the new instance starts as the old one did.
            var currentScene = SceneManager.GetActiveScene().name;
            SceneManager.UnloadScene(currentScene);
            LoadSceneSC scLoadScene = new LoadSceneSC(currentScene, m_navigateParameters, false);
            scLoadScene.m_doNotStack = true;
            Transmitter.instance.Send(scLoadScene);
        }

        /// <summary>
        /// Calls the start activity API.
        /// </summary>
        /// <param name="onComplete">On complete.</param>
        /// <param name="activityType">Activity type.</param>
        public virtual void CallStartActivityApi<T>(System.Action<T> onComplete, string activityType)
            where T : WebServicesResponse
        {
            // Copies the dictionary before adding pageDetail so the stored navigation parameters
            // stay unchanged; when pageDetail exists the stored dictionary is passed as is. E.g.
            // activityType coloring gives native member::native activities::native coloring.
            Dictionary<string, string> addParams = m_navigateParameters;
            if (!addParams.ContainsKey("pageDetail")) {
                addParams = new Dictionary<string, string>(addParams);
                addParams["pageDetail"] = string.Format("native member::native activities::native {0}", activityType);
            }

            m_apiHandler.StartActivity(addParams, onComplete);
        }

        /// <summary>
        /// Sends the cancel activity request.
        /// </summary>
        /// <param name="gameResultId">Game result identifier.</param>
        /// <param name="callback">Callback.</param>
        public virtual void SendCancelActivityRequest(string gameResultId, System.Action<CYDAVIKWebServicesResponse<Payload>> callback)
        {
            m_apiHandler.CancelActivity(long.Parse(gameResultId), m_navigateParameters, callback);
        }

        /// <summary>
        /// Sends the end activity request.
        /// </summary>
        /// <param name="gameResultId">Game result identifier.</param>
        /// <param name="callback">Callback.</param>
        public virtual void SendEndActivityRequest(string gameResultId,
            System.Action<CYDAVIKWebServicesResponse<EndArtActivityPayload>> callback)
        {
            // gameResultId must be a decimal integer that fits a long, as long.Parse throws
            // otherwise; cancel applies the same rule.
            m_apiHandler.EndActivity(long.Parse(gameResultId), m_navigateParameters, callback);
        }

        /// <summary>
        /// E.g. key 3 gives activitycontrolleraudio_3.
        /// </summary>
        public static string BuildAudioUniqueId(string key)
        {
            return AUDIO_TAG + "_" + key;
        }

        public virtual void OnDestroy()
        {
            // Clears the drawing document's layers and history and releases tools before the
            // facade itself is released below.
            Facade.instance.Run(new ReleaseLayerMemoryIC());

            m_bgMusic       = null;
            m_soundMap      = null;

            // Frees both background music and level selector clips, since all share AUDIO_TAG.
            UnityAudioPlayerController.instance.ReleaseByTag(AUDIO_TAG);
            Facade.instance.Release();
        }

        /// <summary>
        /// Logs only non-empty error text, then hides the progress indicator and opens the generic
        /// error popup.
        /// </summary>
        virtual protected void OnErrorOccured(string errorInfo)
        {
            if (!string.IsNullOrEmpty(errorInfo))
            {
                Debug.LogError(errorInfo);
            }

            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
            Transmitter.instance.Send(new OpenPopupSC("POPUP_ERROR_OCCURED"));
        }

        public void PlaySelectDifficultySound (int level)
        {
            // The level is looked up as a string, e.g. level 2 plays the clip under key 2 with id
            // activitycontrolleraudio_2_levelselector, matching its preloaded entry.
            if (isLevelSelectorAudioInitialized &&  m_soundMap.ContainsKey(level.ToString ())) {
                string url = contentUrl + m_soundMap[level.ToString()];
                UnityAudioPlayerController.instance.PlaySound (url, BuildAudioUniqueId (level.ToString()) + LEVELSELECT_SUFFIX, null);
            }
        }

        public void HandleSC(TicketMachineShowModeChanged command)
        {
            // Any other show mode leaves the flag unchanged.
            switch ( command.showMode )
            {
                case TicketMachineShowModeChanged.ShowModeEnum.Show:
                    canShowLevelSelector = false;
                    break;
                case TicketMachineShowModeChanged.ShowModeEnum.Hide:
                    canShowLevelSelector = true;
                    break;
            }
        }

        public void HandleSC(ArtActivityStartingSC command)
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
            // Shows the progress indicator and starts StartActivityWaiter on the facade's current
            // view.
            StartActivityWaiter.BeginWait(this, Facade.instance.currentView);
        }

        public void HandleSC(ArtActivityStartedSC command)
        {
            OnActivityStarted();
        }
            
        public void HandleSC (PlayAgainSC command)
        {
            RestartActivity ();
        }

        public void HandleSC (SwapHandSC command)
        {
            if (isLevelSelectorAudioInitialized) {
                // Plays the clip for the opposite of the flag: isLefthanded true picks the
                // righthanded sound.
                string hand = (command.isLefthanded) ? "righthanded" : "lefthanded";
                string url = contentUrl + m_soundMap[hand];
                UnityAudioPlayerController.instance.PlaySound (url, BuildAudioUniqueId (hand) + LEVELSELECT_SUFFIX, null);
            }
        }

        /// <summary>
        /// Sends the end request only on the first call; every call returns 0.
        /// </summary>
        public virtual float HandleEndActivity()
        {
            if (!isActivityEnd) {
                LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
                SendEndActivityRequest(m_startActivityPayload.m_game.ToString(), OnEndActivityRequestComplete);
                isActivityEnd = true;
            }
            return 0;
        }

        private void OnEndActivityRequestComplete(CYDAVIKWebServicesResponse<EndArtActivityPayload> apiResponse)
        {
            // Builds the continue URL: the next cid in the block when activityInfo has it, adding
            // the navigation bid when the URL lacks one; otherwise the next member lesson
            // activity, also setting the member_lesson_id cookie.
            Debug.Log("GameController OnEndActivityRequestComplete: " + JsonConvert.SerializeObject(apiResponse));

            if (apiResponse != null)
            {
                string continueUrl = string.Empty;
                if (apiResponse.m_payload.activityInfo != null && apiResponse.m_payload.activityInfo.ContainsKey(apiResponse.m_payload.nextCidInBlock))
                {
                    continueUrl = apiResponse.m_payload.activityInfo[apiResponse.m_payload.nextCidInBlock].m_url;

                    continueUrl = apiResponse.m_payload.activityInfo[apiResponse.m_payload.nextCidInBlock].m_url;

                    // NB: navParameters sometimes has the right bid, sometimes not. It shouldn't have to come
                    // from navparams to slam it into the next href in tmi anyway!
                    if ( !continueUrl.Contains ( "bid" ) && m_navigateParameters.ContainsKey ( "bid" ) ) {
                        continueUrl = continueUrl + "&bid=" + m_navigateParameters["bid"];
                    }

                }
                else if (apiResponse.m_payload.nextMemberLessonActivityId != 0)
                {
                    if (apiResponse.m_payload.activityInfo != null && apiResponse.m_payload.activityInfo.ContainsKey(apiResponse.m_payload.nextMemberLessonActivityId))
                    {
                        continueUrl = apiResponse.m_payload.activityInfo[apiResponse.m_payload.nextMemberLessonActivityId].m_url;
                    }

                    if (m_navigateParameters.ContainsKey("member_lesson_id"))
                    {
                        UnityWebviewController.instance.m_Webview.SetCookie(WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.SiteRootUrl), "member_lesson_id", m_navigateParameters["member_lesson_id"], UnityWebviewController.m_primaryDomain);
                    }
                }

                // Keeps the first id of a comma-separated cid, e.g. 12,34 gives 12; without a cid,
                // 0 is used, and int.Parse needs an integer either way.
                string cid = "0";
                if ( m_navigateParameters.ContainsKey ( "cid" ) ) {
                    cid = m_navigateParameters ["cid"];
                    if ( cid.Contains ( "," ) ) {
                        cid = cid.Substring ( 0, cid.IndexOf ( "," ) );
                    }
                }

                // Points and totals come from the response; continueUrl stays empty when neither
                // branch found a next activity.
                TicketMachineData data = new TicketMachineData();
                data.numberOfTickets = apiResponse.m_payload.points;
                data.totalNumOfTickets = apiResponse.m_payload.total_points;
                data.continueImg = string.Empty;
                data.continueSound = string.Empty;
                data.continueUrl = continueUrl;
                data.currentCid = int.Parse( cid );
                data.activityType = apiResponse.m_payload.meta_type;
                data.moreImage = "art";
                data.moreSound = string.Empty;
                data.moreText = "More " + apiResponse.m_payload.meta_type;
                data.moreType = "Art";
                data.moreUrl = string.Empty;

                InvokeTM( data );
            }
        }
            
        protected void InvokeTM( TicketMachineData data)
        {
            // Runs as a coroutine so the command is sent only after the current frame finishes
            // rendering.
            StartCoroutine (CallTicketMachine(data));
        }

        private IEnumerator CallTicketMachine(TicketMachineData ticketMachineData)
        {
            yield return new WaitForEndOfFrame ();
            TicketMachineDataSC scInvoke = new TicketMachineDataSC(ticketMachineData);
            Transmitter.instance.Send(scInvoke);
            yield return null;
        }
    }
}
