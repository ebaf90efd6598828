using CYDAVIK.Core.Synapse.V1;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using CYDAVIK.WebServices.V1;
using CYDAVIK.DalneTia.Webview.Components;
using CYDAVIK.DalneTia.Facebook;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.AppSession.V1;
using Newtonsoft.Json;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.ResourceEnumerate;
using CYDAVIK.UI.V1;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.V1;

namespace CYDAVIK.DalneTia.Webview
{
    using AppData = CYDAVIK.Core.V1.AppData;

    [RequireComponent(typeof(AppCallParser))]
    public class UnityWebviewController : MonoBehaviour,
            ISynapseListener<ResourceEnumerateSC>,
            ISynapseListener<LoginSuccessSC>,
            ISynapseListener<LogoutSC>,
            ISynapseListener<PopupInstantiatedSC>,
            ISynapseListener<AllPopupsDestroyedSC>,
            ISynapseListener<LoadWebviewSceneSC>,
            ISynapseListener<LoadWebviewPopupSC>,
            ISynapseListener<LoadBlankAndHideWebviewSC>,
            ISynapseListener<LoadOfflineContentWebview>,
            ISynapseListener<ValidatedSessionSC>,
            ISynapseListener<SetWebviewCookieSC>,
            ISynapseListener<IAPPurchaseSucceedSC>,
            ISynapseListener<WebviewToggleTranslationSC>
    {
        #region Variables
        public const string PERSISTENT_WEBVIEW_CONTAINER = "EmptyWebviewContainerPersistent";

        public const string WEBVIEW_TO_SITE_AUDIO_TEMPLATE = "WebviewToSiteAudioMessage(";
        public const string WEBVIEW_TO_SITE_AUDIO_RECORDING_PLAYBACK_COMPLETE = "eflPlayAudioDone()";
        public const string WEBVIEW_TO_SITE_AUDIO_RECORDING_AVAILABLE = "eflRecordingAvailable()";
        public const string WEBVIEW_TO_SITE_AUDIO_RECORDING_NOT_AVAILABLE = "eflRecordingNotAvailable()";

        public const string WEBVIEW_TRACK_COOKIE = "track";
        private const string SCENES_MAP_PATH = "Config/SceneMapping";
        private const string UNITY_UA_TAG = "UNITY";
        private const string UNITY_UA_APPENDFORDEBUG = "Mozilla/5.0 (iPhone; CPU iPhone OS 8_4_1 like Mac OS X) AppleWebKit/600.1.4 (KHTML, like Gecko) Mobile/";

        public static UnityWebviewController instance;
        public static string m_primaryDomain;
        public static List<string> m_urlRedirections;
        private List<string> m_stackResetScenes = new List<string>
        {
            "NonMemberHomePage",
            "/home_page.php"
        };
        private Dictionary<string, int> m_sectionedUrls = new Dictionary<string, int>
        {
            {"/html5/abc/storybooks", 1}
        };

        public UnityWebview m_Webview;
        [HideInInspector]
        public bool m_persistentInitialized;
        public bool autoShowWhenLoadComplete { get; set; }
        public string iap_memberId;

        public string m_trackCookie;
        public AppCallParser m_appCallParser;

        public string userAgent { get { return m_Webview.userAgent; } }
        public string p_log { get { return m_Webview.GetCookie(WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.SiteRootUrl), "plog"); } }
        public string u_log { get { return m_Webview.GetCookie(WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.SiteRootUrl), "ulog"); } }
        public bool isLoading { get { if (m_webviewLoadingCR != null) { return true; } return false; } }

        private string m_continueToCookie { get; set; }
        protected bool m_offline = false;
        private bool m_webviewAlreadyCreated = false;
        private WebviewRedirectController m_redirectController;

        private Coroutine m_webviewLoadingCR;
        private Action m_onLoadComplete = () => { };
        private string m_urlOfLastClearAudio = string.Empty;

        // Webview's status. Needed to know what to do when trying to hide or reload persistent webview instance.
        protected WebviewStatus m_persistentSatus;

        // This will tell us if we have interrupted the loading of the webview.
        // E.g. the player takes a call while the webview is loading, or the player goes to the home button screen and comes back.
        // Thus, we can reload the webview again.
        private bool m_loadingInterrupted;

        private string m_reloadURL = string.Empty;

        private string m_appSpecificTag = string.Empty;
        #endregion

        #region Initialization

        private void Awake()
        {
            if (instance != null && instance != this)
            {
                Debug.LogWarning("UnityWebviewController already exists on game-object "
                    + instance.gameObject.name + ". Deleting redundant controller on game-object " + gameObject.name);
                Destroy(this);
                return;
            }

            // Create/Add the event-dispatcher component.
            Debug.Log("UnityWebviewController: Instanced.");
            instance = this;

            if (gameObject.GetComponent<WebviewEventDispatcher>() == null)
            {
                gameObject.AddComponent<WebviewEventDispatcher>();
            }
        }

        private IEnumerator Start()
        {
            if (AnalyticsTranslator.instance != null)
            {
                AnalyticsTranslator.instance.OnNativePageAreaUpdated += OnNativePageAreaUpdated;
            }

            Transmitter.instance.Send(new WebviewCanGoBackSC(IsValidUnityBackButton));

            yield return null;

            OrientationManager.Instance.SetInitialOrientation();

            StartCoroutine(ExtractAndroidOfflineAssets());

            if (!m_webviewAlreadyCreated)
            {
                m_webviewAlreadyCreated = true;

                // Instantiate a gameobject, on the first load of the application, while it's unloadable.
                GameObject containerGO = new GameObject(PERSISTENT_WEBVIEW_CONTAINER);

                DontDestroyOnLoad(containerGO);

                // Add webviews.
                if (containerGO.GetComponent<UnityWebview>() == null)
                {
                    m_Webview = containerGO.AddComponent<UnityWebview>();

                    // Hide first so that it would not block user interface.
                    m_Webview.Hide();

                    autoShowWhenLoadComplete = false;

                    m_persistentSatus = WebviewStatus.Hidden;

                    m_Webview.backButtonEnable = false;

                    // Named the Audio Clear, we clean the audio of current Site-side view.
                    // Named the Audio Clear as "OnLoadBegin", because it means when the webview begins to load a new url,
                    // we will clear the audio.
                    // NOTE: EVERY SITE-SIDE VIEW MUST BE LOADED IN THROUGH ONE OF THE TWO PERSISTENT WEBVIEWS, OTHERWISE IT WILL NOT CLEAR PROPERLY.
                    m_Webview.OnLoadBegin += ClearAudio;

                    // Normally we use OnLoadComplete because much of the page is loaded
                    // There are some javascript we don't want loading til then.
                    m_Webview.OnLoadComplete += SetInitializationParameters;
                    m_Webview.OnLoadComplete += FireOnLoadCompleteCallback;
                    m_Webview.OnLoadComplete += ResetReloadURL;

                    // Messages only go one way. Go through the file called appCallListner/messageHandler.js
                    // send a message to teh function in that file. Then in OnReceivedMessage in the Unity Webview controller
                    // we will see the message that was sent to the message handler.
                    m_Webview.OnReceivedMessage += OnReceivedMessage;

                    // KeyDown is old. Use KeyCode.
                    m_Webview.OnReceivedKeyCode += OnWebviewKeyDown;

                    // Load a blank starting point so that we can get inital user agent
                    m_Webview.Load("about:blank");

                }
            }

            // Set user-agent for WebServicesWrapper and AnalyticsTranslator.
            WebServicesWrapper.instance.SetUserAgent(userAgent);
            AnalyticsTranslator.instance.SetUserAgent(userAgent);
        }

        public void HandleSC(WebviewToggleTranslationSC command)
        {
            if (m_persistentSatus != WebviewStatus.Hidden)
            {
                m_Webview.Reload();
            }
        }

        // For Android offline content, we copy the entire 'OfflineContent' folder
        // to Application.persistentDataPath, making it accessible to the webview.
        // We do this on app launch.
        private IEnumerator ExtractAndroidOfflineAssets()
        {
            TextAsset offlineContent = Resources.Load("offlineAndroidFiles") as TextAsset;

            if (offlineContent != null)
            {
                List<string> m_filenames = JsonConvert.DeserializeObject<OfflineContentContainer>(offlineContent.text).filenames;

                foreach (string fileName in m_filenames)
                {
                    string sourcePath = Application.streamingAssetsPath + "/OfflineContent/offline" + fileName;
                    string destinationPath = Application.persistentDataPath + "/OfflineContent" + fileName;

                    WWW data = new WWW(sourcePath);
                    yield return data;

                    if (string.IsNullOrEmpty(data.error))
                    {
                        string currDirectory = Path.GetDirectoryName(destinationPath);

                        if (!Directory.Exists(currDirectory))
                        {
                            Debug.LogWarning("UnityWebviewController: Directory does not exist for this file. Creating new directory: " + currDirectory);
                            Directory.CreateDirectory(currDirectory);
                        }

                        File.WriteAllBytes(destinationPath, data.bytes);
                    }
                    else
                    {
                        Debug.LogError("UnityWebviewController: Could not find offline content at: " + sourcePath + ". Do you need to regenerate offline content file index?");
                    }
                }

                Debug.Log("UnityWebviewController: Offline content extracted.");
            }
            else
            {
                Debug.LogError("UnityWebviewController: Offline content file index not found.");
            }
        }

        /// <summary>
        /// Actions that need to happen only once during the load time of persistent webview.
        /// </summary>
        /// <param name="webview"></param>
        /// <param name="success"></param>
        /// <param name="parameters"></param>
        private void SetInitializationParameters(UniWebView webview, bool success, string parameters)
        {
            // Unsubscribe to this listener so that it won't call again.
            m_Webview.OnLoadComplete -= SetInitializationParameters;

            Debug.Log("UnityWebviewController: about:blank loaded. Setting initialization params.");

            // Set default "userAgent" for Analytics.
            AnalyticsTranslator.instance.SetDefaultUserAgent(userAgent);

            // Set "userAgent" for webview.
            SetInitialUserAgent();

            // Check to see if Facebook needs logging.
            FacebookManager.LogLaunchAndInstall();

            // Set UrlRedirections.
            SetUrlRedirections();

            if (m_redirectController == null)
            {
                m_redirectController = gameObject.AddComponent<WebviewRedirectController>();
            }

            SceneLoader.instance.AddToStackResetScenes( m_stackResetScenes );

            SceneMapper.instance.AddToSectionedUrls( m_sectionedUrls );

            // Clean cookies on Webview when needed.
            // eg. A new child is logged in while there is a original child before. This way we can clean Child A's cookie saved on webview before Child B is logged in.
            // NOTE: We need to clear cookies on native because clearing cookies on WebView doesn't affect them.
            //       cleaning Cookies on UnityWebView only affect ios webView, because the cookies became stale.
            CheckClearOldCookies();

            // The below code is for showing loading indicator during webview (Website content) loading.
            // Since everytime the persistent webview load a new Site-side view(via WebView.Load(url)), its OnLoadBegin and OnLoadComplete
            // will be triggered.
            // So we decide to separate those functions from source to here, decreasing their loadBegin or loadComplete call.
            m_Webview.OnLoadBegin += ShowLoadingIndicator;
            m_Webview.OnLoadComplete += HideLoadingIndicator;
            m_persistentInitialized = true;
        }

        private void ResetReloadURL(UniWebView webview, bool success, string parameters)
        {
            m_reloadURL = string.Empty;
            m_loadingInterrupted = false;
        }

        /// <summary>
        /// Function for setting the initial user agent on Webview.
        /// Only gets called once in the entire app-session.
        /// </summary>
        private void SetInitialUserAgent()
        {
            // Check that we the current-user-agent doesn't already contains the Unity tag.
            // NOTE: We need this check, because UniWebView won't allow us to append to the user-agent twice.
            if (m_Webview.userAgent.Contains(UNITY_UA_TAG))
            {
                Debug.LogWarning("UnityWebviewController: User-agent already contains Unity tag. Skipping setting initial user agent.");
                return;
            }

            string strAgent = string.Empty;

            // Get the current user-agent on Webview. Need to store this, because we will be using it.
            strAgent = m_Webview.userAgent;

            // Append the needed custom tags.
            /// NOTE: All new user-agent params must be separated by the pipe (|) symbol.
            // Append the operating system tag.
            strAgent += "|UNITY_ANDROID";

            strAgent += "|" + m_appSpecificTag;

            strAgent += "|appversion:" + Application.version;
            strAgent += "|store:" + AppData.EnumStoreString.StringForAnalytics(AppData.AppData.Store);
            strAgent += "|Connection Type:wifi";
            strAgent += "|Device Name:" + QualityManager.GetRealDeviceName();

            //Append the resolution
            strAgent += "|Aspect Ratio:W" + Screen.width.ToString() + "H" + Screen.height.ToString();
            strAgent += "|scrn-size:" + Screen.width.ToString() + "x" + Screen.height.ToString();
            strAgent += "|scrn-sizeDIP:" + UniWebViewHelper.screenWidth.ToString() + "x" + UniWebViewHelper.screenHeight.ToString();

            float resolutionScalingFactor;
            float contentWidth, contentHeight;

            if (QualityManager.GetDeviceType() == HandheldType.PHONE)
            {
                resolutionScalingFactor = 1;
                contentWidth = Screen.width * resolutionScalingFactor;
                contentHeight = Screen.height * resolutionScalingFactor;
            }
            else
            {
                resolutionScalingFactor = 1;
                contentWidth = Screen.width * resolutionScalingFactor;
                contentHeight = Screen.height * resolutionScalingFactor;
            }

            strAgent += "|ctnt-size:" + Mathf.RoundToInt(contentWidth / DisplayMetricsAndroid.density).ToString() + "x" + Mathf.RoundToInt(contentHeight / DisplayMetricsAndroid.density).ToString();
            strAgent += "|ctnt-sizeDIP:" + Mathf.RoundToInt(contentWidth / DisplayMetricsAndroid.density).ToString() + "x" + Mathf.RoundToInt(contentHeight / DisplayMetricsAndroid.density).ToString();


            Debug.Log("UnityWebviewController: Attempting to set initial user agent: " + strAgent);

            m_Webview.SetUserAgent(strAgent);
        }

        public void AppendToUserAgentWithTag(string appTag)
        {
            if (!string.IsNullOrEmpty(appTag))
            {
                m_appSpecificTag = appTag;
            }
        }

        /// <summary>
        /// Sets url-redirections order and which urls are correct.
        /// We do this so that the webview redirects and sends the correct data through the message handlers.
        /// </summary>
        private void SetUrlRedirections()
        {
            Debug.Log("UnityWebviewController: Setting up url-redirections.");

            // Create a dictionary with the validRouting scenes and local-urls.
            Dictionary<string, string> urlDict = new Dictionary<string, string>();

            // Loads the file to populate the dictionary.
            TextAsset file = Resources.Load(SCENES_MAP_PATH) as TextAsset;

            if (file == null)
            {
                Debug.LogWarning("No json file for scenes was found.");
            }
            else
            {
                urlDict = JsonConvert.DeserializeObject<ScenesContainer>(file.text).scenes;
            }

            // Create a list of valid.
            m_urlRedirections = new List<string>();
            foreach (KeyValuePair<string, string> kvPair in urlDict)
            {
                if (!kvPair.Key.StartsWith("/") && !kvPair.Key.StartsWith("#"))
                { continue; }

                if (!m_urlRedirections.Contains(AppData.AppData.ServerURI + kvPair.Key))
                    m_urlRedirections.Add(AppData.AppData.ServerURI + kvPair.Key);
            }

            // Write the redirection urls to the webview object, so that the native end knows to intercept these.
            Debug.Log("UnityWebviewController: Writing url-redirections to native end.");
            m_Webview.InitList();
            foreach (string url in m_urlRedirections)
            {
                m_Webview.AddToList(url);
            }
        }

        public void HandleSC(CYDAVIK.AppSession.V1.LoginSuccessSC command)
        {
            if (UnityWebviewSessionHandler.instance == null)
            {
                StartCoroutine(YieldForWebviewSessionHandler(command));
            }
        }

        public void HandleSC(ValidatedSessionSC command)
        {
            if (UnityWebviewSessionHandler.instance == null)
            {
                StartCoroutine(YieldForWebviewSessionHandler(command));
            }
        }

        public void HandleSC(PopupInstantiatedSC command)
        {
            if (m_Webview != null && !m_Webview.IsHidden())
            {
                m_Webview.Hide();
            }
        }

        public void HandleSC(AllPopupsDestroyedSC command)
        {
            // Only show the webview if its supposed to be shown, (it will not be shown is the app is paused).
            // Extra checks to ensure we show/hide webview according to the state of the app.
            if (WindowsManager.instance.IsThereAnyPopupOpen == false && ShouldWebviewCurrentlyBeVisible())
            {
                m_Webview.Show();
            }
        }

        private IEnumerator YieldForWebviewSessionHandler(LoginSuccessSC command)
        {
            Debug.Log("UnityWebviewController: Creating UnityWebviewSessionHandler component.");
            UnityWebviewSessionHandler sessionHandler = gameObject.AddComponent<UnityWebviewSessionHandler>();
            yield return null;
            yield return null;
            sessionHandler.HandleSC(command);
        }

        private IEnumerator YieldForWebviewSessionHandler(ValidatedSessionSC command)
        {
            Debug.Log("UnityWebviewController: Creating UnityWebviewSessionHandler component.");
            UnityWebviewSessionHandler sessionHandler = gameObject.AddComponent<UnityWebviewSessionHandler>();
            yield return null;
            yield return null;
            sessionHandler.HandleSC(command);
        }

        /// <summary>
        /// We need to know the primary-domain of the current environment.
        /// And trackCookie, before addind the Webview tag additionally.
        /// The purpose of adding the webview tag additionally is to inform the site to whether to show/hide the
        /// webview content of the web-pagearea. (Or hide those actions when it is not needed)
        /// </summary>
        public void HandleSC(ResourceEnumerateSC command)
        {
            Debug.Log("track cookie from handleSC on UnityWebviewController set to " + command.resourceData.m_trackerCookie.m_value);
            m_primaryDomain = GetMainCookieDomain(WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.SiteRootUrl));

            // In case we couldn't find this cookie, use Unity-app default domain-value.
            if (m_primaryDomain == null)
            {
                m_primaryDomain = AppData.AppData.ServerURI;
            }

            m_trackCookie = command.resourceData.m_trackerCookie.m_value;

            SetTrackingCookie();

            if (instance != null && m_persistentInitialized)
            {
                SetUrlRedirections();
            }
        }

        private void SetTrackingCookie()
        {
            if (!string.IsNullOrEmpty(m_trackCookie))
            {
                Debug.Log("track cookie from enumerate is " + m_trackCookie);
                m_Webview.SetCookie(m_primaryDomain, WEBVIEW_TRACK_COOKIE, m_trackCookie, m_primaryDomain);
            }
            else
            {
                Debug.Log("track cookie from enumerate is null and set to " + m_trackCookie);
            }

        }

        private void CheckClearOldCookies()
        {
            if (AppSessionManager.instance.ConsumeShouldClearCookies())
            {
                m_Webview.CleanCookie(null);
            }
        }

        public void HandleSC(LoadBlankAndHideWebviewSC command)
        {
            if (m_persistentSatus == WebviewStatus.WebviewPopupVisible)
            {
                CloseWebviewPopup();
            }
            else
            {
                LoadBlankAndHideWebview();
            }
        }

        private void LoadBlankAndHideWebview()
        {
            if (m_webviewLoadingCR != null)
            {
                StopCoroutine(m_webviewLoadingCR);
                m_webviewLoadingCR = null;
            }

            m_webviewLoadingCR = StartCoroutine(LoadBlankAndHideWebviewSC_CR());
        }

        private IEnumerator LoadBlankAndHideWebviewSC_CR()
        {
            while (!m_persistentInitialized)
            {
                Debug.LogWarning("UnityWebviewController: Persistent webview has not been initialized yet. Waiting to complete initialization.");
                yield return null;
            }

            if (AnalyticsTranslator.instance != null)
            {
                AnalyticsTranslator.instance.SetWebviewHidden(true);
            }

            if (m_Webview.currentUrl != "about:blank" || m_Webview.IsHidden() == false)
            {
                Debug.Log("UnityWebviewController: Loading blank webview. Webview should be hidden once blank is completed to load.");

                StopCoroutine("EditorUrlChecker");

                autoShowWhenLoadComplete = false;
                m_persistentSatus = WebviewStatus.Hidden;

                m_Webview.Load("about:blank");

                UnityAudioPlayerController.instance.WebviewReleaseAudioMemory();
            }

            // The load is done: clear the handle (a frame on, after StartCoroutine has stored it) so isLoading ends.
            yield return null;
            m_webviewLoadingCR = null;
        }

        public void HandleSC(LoadOfflineContentWebview command)
        {
            if (m_webviewLoadingCR != null)
            {
                StopCoroutine(m_webviewLoadingCR);
                m_webviewLoadingCR = null;
            }

            m_webviewLoadingCR = StartCoroutine(LoadOfflineContentWebview_CR());

            m_offline = true;
            StartCoroutine(OrientationManager.Instance.SetOrientationToLandscapeOnly(true));
        }

        private IEnumerator LoadOfflineContentWebview_CR()
        {
            while (!m_persistentInitialized)
            {
                Debug.LogWarning("UnityWebviewController: Persistent webview has not been initialized yet. Waiting to complete initialization.");
                yield return null;
            }

            // On Android, the Triangle and Square buttons need to be visible for offline-content.
            // We need to set the visibility of the UIButton snap group when loading.

            Transmitter.instance.Send(new ChangeShellPanelSC(true));

            // This wait is to allow the code to load the shell and set the padding before going to the content stuff.
            yield return new WaitForSeconds(.1f);

            // This is to set padding accordingly.
            UpdateInsets();

            // Must set m_offline to false again, so that the screen visibility maintained on scene exit.
            m_offline = false;

            // set object in persistent container inactive
            // objects in generic empty webview views, will be inactive when loaded                        
            GameObject persistentContainer = GameObject.Find("PersistentContainer");
            if (persistentContainer != null)
            {
                foreach (Transform child in persistentContainer.transform)
                {
                    child.gameObject.SetActive(false);
                }
            }

            // If we have a GenericEmptyWebview on-top then it means we are loading offline content from the site-side on top of another scene's content.
            // So we DO NOT want to call SmartLoad and have this offline content get added to our scene-stack since it would fit it at the wrong position.
            SceneManager.LoadScene("GenericEmptyWebview");
            SceneLoader.instance.ClearActionStack();

            Debug.Log("UnityWebviewController: Showing offline content.");
            StopCoroutine("EditorUrlChecker");

            m_Webview.Hide();

            m_Webview.url = "file://" + Application.persistentDataPath + "/OfflineContent/offline.html";

            autoShowWhenLoadComplete = true;
            m_persistentSatus = WebviewStatus.WebviewSceneVisible;


            m_Webview.Show();
            yield return null;
            m_Webview.Load();
        }

        /// <summary>
        /// Loads URL from Unity.
        /// </summary>
        /// <param name="command"></param>
        public void HandleSC(LoadWebviewPopupSC command)
        {
            if (m_persistentSatus == WebviewStatus.WebviewPopupVisible)
            {
                Debug.LogError("Attempting to LoadWebviewPopupSC, but we already have a popup loaded. Will not load another");
                return;
            }

            Debug.Log("UnityWebviewController: Received LoadWebviewPopupSC command. Loading webview popup in webview.");

            // Verify that url isn't null or empty.
            if (string.IsNullOrEmpty(command.popupUrl))
            {
                Debug.LogError("UnityWebviewController: URL passed to webview popup is null or empty.");
                return;
            }

            // Load regular Webview-popup.
            LoadPopup(command.popupUrl, command.continueToCookie, command.accountRedirectCookie);
        }

        protected virtual void LoadPopup(string popupUrl, string continueToCookie, string accountRedirectCookie)
        {
            m_persistentSatus = WebviewStatus.WebviewPopupVisible;
            LoadPartialUrl(popupUrl, continueToCookie, accountRedirectCookie);
        }



        /// <summary>
        /// Loads URL from Unity.
        /// </summary>
        /// <param name="command"></param>
        public void HandleSC(LoadWebviewSceneSC command)
        {
            Debug.Log("UnityWebviewController: Received LoadWebviewSceneSC command. Loading url in webview.");
            Debug.Log("UnityWebviewController: Waiting for the redirection-controller to be added.");

            StartCoroutine(WaitForRedirectControllerThenFinish(command));
        }

        private IEnumerator WaitForRedirectControllerThenFinish(LoadWebviewSceneSC command)
        {
            while (m_redirectController == null)
            {
                yield return null;
            }

            m_redirectController.m_prevRawMessage = string.Empty;

            // Verify that sceneName isn't null or empty.
            if (string.IsNullOrEmpty(command.sceneName))
            {
                Debug.LogError("UnityWebviewController: URL passed to webview is null or empty.");
                yield break;
            }

            if (command.OnComplete != null)
            {
                m_onLoadComplete += command.OnComplete;
            }

            // Load GenericEmptyWebview only if it is not already loaded.
            // NOTE: We will use this scene to load websites scenes whom want to use the entire webview screen.
            SceneManager.LoadScene("GenericEmptyWebview");
            m_persistentSatus = WebviewStatus.WebviewSceneVisible;

            LoadPartialUrl(command.sceneName, m_continueToCookie);

            // Load Webview Audio Rule
            Transmitter.instance.Send(new ChangeAudioRulesSC(new WebviewAudioRules()));
        }

        /// <summary>
        /// Load Partial URL. We use the URL redirection to determine which portion of the URL is the main scene name (SceneName).
        /// Any subsequent portion of the URl starting after sceneName will be stored in args.
        /// For example, if we had the following URL: "/img/scene_name/arg1/arg2/arg3"
        /// sceneName = "scene_name"
        /// args = "/img/scene_name/arg1/arg2/arg3"
        /// </summary>
        private void LoadPartialUrl(string inUrl, string continueToUrl = null, string accountRedirectUrl = null)
        {
            if (inUrl == m_Webview.currentUrl)
            {
                // We have tried to navigate to the same URL we are currently on.  We probably don't want to reload!
                m_Webview.Show();
                return;
            }

            if (m_webviewLoadingCR != null)
            {
                StopCoroutine(m_webviewLoadingCR);
            }

            m_webviewLoadingCR = StartCoroutine(LoadUrlCR(inUrl, continueToUrl, accountRedirectUrl));

            if (HasUserFinishedOnboarding())
            {
                // Show shell panel only if user has finished onbooarding process.
                Transmitter.instance.Send(new ChangeShellPanelSC(true));
            }
        }

        private IEnumerator UpdateScreenOrientationFlags()
        {
            //if shell panel is hidden, force landscape only
            if (QualityManager.GetDeviceType() == HandheldType.PHONE &&
                HasUserFinishedSubscription() == false)
            {
                yield return StartCoroutine(OrientationManager.Instance.SetOrientationToPortraitOnly(true));
            }
            else
            {
                yield return StartCoroutine(OrientationManager.Instance.SetOrientationToLandscapeOnly(true));
            }
        }

        private IEnumerator LoadUrlCR(string inUrl, string continueToUrl = null, string accountRedirect = null)
        {
            while (!m_persistentInitialized)
            {
                Debug.LogWarning("UnityWebviewController: Waiting while persistent webview is still initializing. Please wait...");
                yield return null;
            }

            yield return StartCoroutine(UpdateScreenOrientationFlags());

            // Update the shell visibility and padding.
            // This MUST be called before the actual URL is loaded, so that the shell info is sent.
            UpdateInsets();

            m_Webview.Hide();
            m_Webview.CleanHistory();

            // Send command to switch orientation only if landcape orientation is not allowed.
            // Reason of immediately switching orientation is to avoid transition sceen failure during orientation change process.

            // If the user HAS NOT finished subscription, do not allow landscape-only, because we need to be able to view portrait, since onboarding occurs in portrait.
            bool hasUserFinishedSubscription = HasUserFinishedSubscription();

            if (!hasUserFinishedSubscription)
            {
                Transmitter.instance.Send(new ChangeShellPanelSC(false));
            }

            // Wait until orientation is changed completely.
            yield return null;

            m_Webview.url = AppData.AppData.ServerURI + inUrl;

            if (!HasUserFinishedSubscription())
            {
                // Add information params for webview content for screen (popup) scale, based on device-aspect-ratio.
                m_Webview.url = AppendSizeParametersToURL(AppData.AppData.ServerURI + inUrl);
            }

            if (!string.IsNullOrEmpty(continueToUrl))
            {
                Debug.Log("Setting continueTo cookie to: " + continueToUrl);
                m_Webview.SetCookie(AppData.AppData.ServerURI.ToString(), "continueTo", continueToUrl, ".dalnetia." + AppData.AppData.GetURLExtension());
            }

            if (!string.IsNullOrEmpty(accountRedirect))
            {
                Debug.Log("Setting accountRedirect cookie to: " + accountRedirect);
                m_Webview.SetCookie(AppData.AppData.ServerURI.ToString(), "account_redirect", accountRedirect, ".dalnetia." + AppData.AppData.GetURLExtension());
            }

            Debug.Log("UnityWebviewController: Loading webview, with URL: " + m_Webview.url);

            m_reloadURL = inUrl;

            autoShowWhenLoadComplete = true;
            m_Webview.Load();
            m_webviewLoadingCR = null;
            SceneLoader.instance.isNonMember = false;
        }

        /// <summary>
        /// Clean cookies on Web-view, when needed.
        /// </summary>
        /// <param name="command"></param>
        public void HandleSC(LogoutSC command)
        {
            Debug.Log("UnityWebviewController: Received LogoutSC command. Cleaning cookies and cache on webview.");
            if (m_Webview != null)
            {
                m_Webview.CleanCookie();
                m_Webview.CleanCache();
            }
        }

        /// <summary>
        /// Should we load a new url after purchase? 
        /// </summary>
        public void HandleSC(IAPPurchaseSucceedSC command)
        {
            Debug.Log("UnityWebviewController: Received IAPPurchaseSucceedSC command. Sending get-requestToSite");
            SendSiteGetRequestDispatch(command.m_receipt);
        }

        protected virtual void UpdateInsets()
        {
        }

        protected virtual void UpdateUserAgent()
        {
        }

        /// <summary>
        /// Fetch the resolution of the player's device, and appends them to the passed in URL.
        /// </summary>
        /// <param name="urlToAppend"></param>
        /// <returns></returns>
        private string AppendSizeParametersToURL(string urlToAppend)
        {
            float contentWidth = Screen.width - m_Webview.insets.left - m_Webview.insets.right;
            float contentHeight = Screen.height - m_Webview.insets.bottom - m_Webview.insets.top;
            string strToAppend = string.Empty;

            // Append the appropriate first character to the URL, based on whether the URL already has parameters or not.
            if (!urlToAppend.Contains("?"))
            {
                strToAppend += "?";
            }
            else
            {
                strToAppend += "&";
            }

            // Append the content-width and content-height params.
            strToAppend += "contentWidth=" + contentWidth.ToString();
            strToAppend += "&contentHeight=" + contentHeight.ToString();

            // Append the scale params.
            strToAppend += "&" + "contentScale=" + UniWebViewHelper.screenScale;
            strToAppend += "&" + "popupScale=" + UniWebViewHelper.screenScale;

            // Append an ampersand for the next params that need to be added.
            strToAppend += "&";

            // Set width and height in DP, used for popup when dimmed.
            float displayWidthDp = Screen.width / Screen.dpi;
            float displayHeightDp = Screen.height / Screen.dpi;
            strToAppend += "displayWidthDp=" + displayWidthDp.ToString();
            strToAppend += "&displayHeightDp=" + displayHeightDp.ToString();

            urlToAppend += strToAppend;

            return urlToAppend;
        }

        public void OnReceivedMessage(UniWebView webView, UniWebViewMessage message)
        {
            string rawMessage = message.rawMessage;
            Debug.LogWarning("<color=#ff00ffff>OnReceivedMessage</color> rawMessage = " + (rawMessage.Contains("password") ? "<hidden>" : rawMessage));

            string[] rawMessageValueArray = rawMessage.Split(":".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

            if (rawMessageValueArray[1] != null && rawMessageValueArray[1].Equals("//loadscene", StringComparison.InvariantCultureIgnoreCase))
            {
                Debug.LogWarning("ToIdentifyRedirect");
                string pat = @".*loadscene:\s*";
                string t = Regex.Replace(rawMessage, pat, string.Empty, RegexOptions.IgnoreCase);
                if (t != m_Webview.url)
                {
                    StartCoroutine(WaitUntilRestoreFinishIdentifyRedirectCall(rawMessage, rawMessageValueArray));
                }
                else
                {
                    Debug.Log("can't redirect=" + t + " =? " + m_Webview.url + " " + Time.time);
                }
            }
            else
            {
                m_appCallParser.IdentifyUnityCall(rawMessage);
            }
        }

        private IEnumerator WaitUntilRestoreFinishIdentifyRedirectCall(string rawMessage, string[] rawMessageValueArray)
        {
            while (AppSessionManager.instance.m_restoringSession)
            {
                yield return null;
            }

            yield return null;

            m_redirectController.IdentifyRedirectCall(rawMessage, rawMessageValueArray);
        }

        /// <summary>
        /// Used to send particular commands, based upon key-press.
        /// This is used for everything in communication from Unity to Site, such as:
        /// 1. Back-button handling.
        /// </summary>
        /// <param name="webView">Web view.</param>
        /// <param name="inKeyCode"></param>
        public void OnWebviewKeyDown(UniWebView webView, int inKeyCode)
        {
            if (inKeyCode == 4)
            {
                Transmitter.instance.Send(new NativeBackButtonPressedSC());
            }
        }

        /// <summary>
        /// Passes the get request to dispatch
        /// </summary>
        public void SendSiteGetRequestDispatch(string receipt)
        {
            GetComponent<WebviewEventDispatcher>().SendIAPGetRequest(iap_memberId, receipt);
        }

        private void OnApplicationPause(bool inPaused)
        {
            Debug.Log("UnityWebviewController: OnApplicationPause: " + inPaused);

            // Application's Paused.
            // Hide the webview if the event happens when fetching the webview status.
            if (m_Webview != null)
            {
                if (inPaused)
                {
                    if (m_Webview.IsLoading())
                    {
                        m_loadingInterrupted = true;
                        Debug.Log("UnityWebviewController: Webview loading interrupted");
                    }

                    m_Webview.Hide();
                    return;
                }
            }

            // We have returned from application-pause but we don't have any pop-ups AND the webview is supposed to be visible.
            if (WindowsManager.instance != null
                && WindowsManager.instance.IsThereAnyPopupOpen == false
                && ShouldWebviewCurrentlyBeVisible())
            {
                if (m_loadingInterrupted)
                {
                    if (!string.IsNullOrEmpty(m_reloadURL))
                    {
                        Debug.Log("UnityWebviewController: Webview loading was interrupted earlier. Reloading url: " + m_reloadURL);

                        if (m_webviewLoadingCR != null)
                        {
                            StopCoroutine(m_webviewLoadingCR);
                            m_webviewLoadingCR = null;
                        }

                        m_webviewLoadingCR = StartCoroutine(LoadUrlCR(m_reloadURL));
                    }
                }
                else
                {
                    m_Webview.Show();
                }
            }
        }



        /// <summary>
        /// Determines whether or not the current state of the game dictates that we are suppose to have a webview up or not.
        /// </summary>
        public bool ShouldWebviewCurrentlyBeVisible()
        {
            if (m_persistentSatus == WebviewStatus.WebviewSceneVisible || m_persistentSatus == WebviewStatus.WebviewPopupVisible)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Used to find the primary server domain that Webview is using to load content.
        /// </summary>
        /// <param name="inUrl">In URL.</param>
        public string GetMainCookieDomain(string inUrl)
        {
            string[] splittedString = inUrl.Split('?');
            inUrl = splittedString[0];
            splittedString = inUrl.Split('.');
            if (splittedString.Length >= 2)
            {
                return "." + splittedString[splittedString.Length - 2] + "." + splittedString[splittedString.Length - 1];
            }
            return null;
        }

        /// <summary>
        /// 2015/05/06
        /// MKT-3328: Stopping audio when loading swf
        /// Before swf actually show up on screen by webiew laod complete (Hide Loading function),
        /// webview can already start manipulating audio/video of swf if there is any in current url address bar.
        /// That cause our audio/video on our side failed.
        /// So we decide to clear audio of swf at finding the webview is starting to load url to show
        /// the rendering result in near future. (OnLoadBegin)
        /// </summary>
        public void ClearAudio()
        {
            ClearAudio(m_Webview, m_Webview.currentUrl);
        }

        /// <summary>
        /// 2015/05/06
        /// MKT-3328: Stopping audio when loading swf.
        /// Before swf actually show up on screen by webiew laod complete (Hide Loading function),
        /// webview can already start manipulating audio/video of swf if there is any in current url address bar.
        /// That cause our audio/video on our side failed.
        /// So we decide to clear audio of swf at finding the webview is starting to load url to show
        /// the rendering result in near future. (OnLoadBegin)
        /// </summary>
        /// <param name="webview"></param>
        /// <param name="url"></param>
        public void ClearAudio(UniWebView webview, string url)
        {
            if (m_urlOfLastClearAudio.Equals(m_Webview.currentUrl) == false)
            {
                m_urlOfLastClearAudio = m_Webview.currentUrl;
                UnityAudioPlayerController.instance.WebviewReleaseAudioMemory();
            }
        }

        #endregion

        #region Events handled by the HandleSC protocol, without SCs.

        /// <summary>
        /// Shows loading indicator when a url is loaded.
        /// </summary>
        /// <param name="webview"></param>
        /// <param name="url"></param>
        private void ShowLoadingIndicator(UniWebView webview, string url)
        {
            Scene scene = SceneManager.GetActiveScene();
            // we use an exception for ApplicationEntryPoint scene, since there is a transition there
            // that covers the screen.  We don't want the loading "spinner" on top of the transition
            if (scene.name != "ApplicationEntryPoint")
            {
                if (SceneManager.GetActiveScene().name != "InitBeforeLoginSplashPage")
                {
                    LoadingIndicatorHandler.instance.ShowProgressIndicator();
                }
            }
        }

        private void HideLoadingIndicator(UniWebView webview, bool success, string parameters)
        {
            if (m_Webview.currentUrl == "about:blank" && m_Webview.IsHidden() == false)
            {
                // Make sure the webview is hidden when navigating to blank via load complete.
                // This was a work around to solve problems we were having with feedback and login screens.
                m_Webview.Hide();
            }
            else if (AnalyticsTranslator.instance != null)
            {
                AnalyticsTranslator.instance.SetWebviewHidden(false);
            }

            StopCoroutine("HideLoadingIndicatorCR");

            StartCoroutine("HideLoadingIndicatorCR");

            if (autoShowWhenLoadComplete && !WindowsManager.instance.IsThereAnyPopupOpen)
            {
                m_Webview.Show();
            }


			//Get Page Area From Cookie
            try
            {
                 string pageArea = m_Webview.GetCookie(WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.SiteRootUrl), "pageArea");
                string csUrl = m_Webview.currentUrl;
                if (csUrl.StartsWith(WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.SiteRootUrl)))
                { csUrl = csUrl.Substring(WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.SiteRootUrl).Length); }

                if (AnalyticsTranslator.instance != null )
                {
                    AnalyticsTranslator.instance.SetWebviewCookieAreaAndURL(pageArea, csUrl);
                }
            }catch(Exception e)
            {
                Debug.LogError( e );
                Debug.LogError("Cannot Save Cookie of Area and URL");
            }
        }

        private void FireOnLoadCompleteCallback(UniWebView webview, bool success, string parameters)
        {
            m_onLoadComplete();
            m_onLoadComplete = () => { };
        }

        private IEnumerator HideLoadingIndicatorCR()
        {
            if (SceneManager.GetActiveScene().name == "BasicsLandingMain")
            {
                yield break;
            }
            yield return new WaitForSeconds(0.5f);
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
        }

        /// <summary>
        /// This command sets the continuteTo argument
        /// When the webview fades out, the above command will need to be loaded
        /// </summary>
        /// <param name="command"></param>
        public void HandleSC(SetWebviewCookieSC command)
        {
            Debug.Log("[UnityWebviewController]: Setting continueToCookie to " + command.m_cookie);
            m_continueToCookie = command.m_cookie;
        }

        public void SetWebviewStatus(WebviewStatus status)
        {
            m_persistentSatus = status;
        }

        public WebviewStatus GetWebviewStatus()
        {
            return m_persistentSatus;
        }

        /// <summary>
        /// Determines whether or not the users has finished onboarding. The user has finished onboarding if they exist in either the Team-Member APP or the Parent/Academic-Version APP environment and are not in the middle of a subscription or onboarding phase.
        /// </summary>
        /// <returns>  True if the user has finished onboarding. False otherwise.</returns>
        public bool HasUserFinishedOnboarding()
        {
            // Are we currently a non-member? Or did we get here because our cache memory got wiped?
            if (UserDataManager.instance.GetUserGoToLocation().Equals("NonMemberHomePage"))
            {
                Debug.Log("UnityWebviewController: HasUserFinishedOnboarding: No user-data found.");
                return false;
            }

            if( SceneLoader.instance.isNonMember )
            {
                Debug.Log("UnityWebviewController: HasUserFinishedOnboarding: isNMHP.");
                return false;
            }

            // Are we in the middle of a PARENT or LEARNER subscription process? Make sure user has finished onboarding.
            if (UserDataManager.instance.GetUserGoToLocation() == MWSDataCache.m_locationMap["LOCATION_PARENT_REGPATH"] ||
                (UserDataManager.instance.GetUserGoToLocation() == MWSDataCache.m_locationMap["LOCATION_RENEW_SUBSCRIPTION"]))
            {
                Debug.Log("UnityWebviewController: HasUserFinishedOnboarding: Is still in subscription or onboarding.");
                return false;
            }

            Debug.Log("UnityWebviewController: HasUserFinishedOnboarding: Yes.");
            return true;
        }

        /// <summary>
        /// Determines whether or not the users has finished the subscription process  and not in onboarding. The user returns true if they exist in either the Team-Member APP or the Parent/Academic-Version APP environment and are not in the middle of a subscription or onboarding phase.
        /// </summary>
        /// <returns> True if the user has finished subscription. False otherwise.</returns>
        public bool HasUserFinishedSubscription()
        {
            // Are we currently a non-member? Or did we get here because our cache memory got wiped?
            if (UserDataManager.instance.GetUserGoToLocation().Equals("NonMemberHomePage"))
            {
                Debug.Log("UnityWebviewController: HasUserFinishedSubscription: No user-data found.");
                return false;
            }

            if( SceneLoader.instance.isNonMember )
            {
                Debug.Log("UnityWebviewController: HasUserFinishedSubscription: isNMHP.");
                return false;
            }

            // Are we in the middle of a PARENT or LEARNER subscription process? Make sure user has finished subscription.
            if (UserDataManager.instance.GetUserGoToLocation() == MWSDataCache.m_locationMap["LOCATION_RENEW_SUBSCRIPTION"])
            {
                Debug.Log("UnityWebviewController: HasUserFinishedSubscription: Is still in subscription.");
                return false;
            }

            Debug.Log("UnityWebviewController: HasUserFinishedSubscription: Yes.");
            return true;
        }

        public bool IsValidUnityBackButton()
        {
            if (m_persistentSatus == WebviewStatus.WebviewPopupVisible)
            {
                CloseWebviewPopup();
                return false;
            }

            if (ShouldWebviewCurrentlyBeVisible() && m_Webview.CanGoBack())
            {
                if (BackButtonReturnToNMHP())
                {
                    Transmitter.instance.Send(new LoadSceneSC("NonMemberHomePage", null, false));
                    return false;
                }

                if (BackButtonReturnToLogin())
                {
                    Transmitter.instance.Send(new LoadSceneSC("LoginPage", null, false));
                    return false;
                }
                m_Webview.GoBack();
                return false;
            }
            Debug.Log("BACKBUTTON:  Valid Unity Back");
            return true;
        }

        public virtual void CloseWebviewPopup()
        {
            LoadBlankAndHideWebview();
        }

        // The following 2 methods will handle the case where you move from a different starting point in the system back to the NMHP/Login Page via the BACK button		
        private bool BackButtonReturnToNMHP()
        {
            if (SceneLoader.instance.LastSceneName == "NonMemberHomePage" ||
                SceneLoader.instance.LastSceneName == "/home_page.php")
            {
                return true;
            }
            return false;
        }

        private bool BackButtonReturnToLogin()
        {

            if (SceneLoader.instance.LastSceneName == "LoginPage")
            {
                return true;
            }
            return false;
        }

        private void OnNativePageAreaUpdated(string pageArea)
        {
            pageArea = Regex.Replace(pageArea, "native member::native", string.Empty);
            pageArea = pageArea.Replace("native", string.Empty);
            pageArea = pageArea.Trim();
            m_Webview.SetCookie(m_primaryDomain, "pageArea", pageArea, m_primaryDomain);
        }

        #endregion
    }
}
