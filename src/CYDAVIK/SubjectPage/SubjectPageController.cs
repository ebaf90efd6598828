/*
 * Runs the subject pages scene. Awake reads the local category JSON and starts LoadControlData,
 * which settles the navigation key and API parameters from the scene's navigation parameters and
 * the session manager. It then asks the server for the built navigation, loads the UI prefab from
 * a bundle and requests the audio path table. When the navigation arrives, LoadPageText waits for
 * the UI prefab flag, stores the payload, works out the classroom key and raises PageLoaded. A MEC
 * coroutine then walks the navigation tree and requests each page file from the CDN. Each page id
 * stays in m_loadingPageIDs until its response is handled, and DataLoaded waits for that list to
 * empty before requesting play counts and writing them into the activity group payloads held by
 * ActivityManager.
 */
namespace CYDAVIK.SubjectPage
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using CYDAVIK.Assets.V2;
    using CYDAVIK.Classroom.SubjectPage;
    using CYDAVIK.Classroom.V1;
    using CYDAVIK.Core.V1.Scenes;
    using CYDAVIK.Core.V1.Utils;
    using CYDAVIK.SubjectPage.ActivityGroup;
    using CYDAVIK.UI.V1;
    using CYDAVIK.UnityAudio.V1;
    using CYDAVIK.WebServices.V1;
    using BestHTTP;
    using DalneTia.Webview;
    using global::Core.Localization.LinguaFranca.Runtime;
    using MovementEffects;
    using DalneTia.UserData;
    using Newtonsoft.Json;
    using UnityEngine;

    /// <summary>
    /// <para> This class is the main controller for the whole Subject Pages. It will be 'plugged' into the main scene and
    ///        will control what should happen first when entering Subject Pages. </para>
    /// <para> Once the Subject Pages scene is loaded, it will create the UI prefab, request for the assets through
    ///        webservice and will load the UI. It will also assign delegates to listen for events that happens later
    ///        including when an activity is clicked, etc. </para>
    /// </summary>
    public class SubjectPageController : MonoBehaviour
    {
        /// <summary>
        /// Bundle key handed to BundleStorage together with SUBJECT_PAGE_PREFAB to get the
        /// instantiated UI.
        /// </summary>
        private const string SUBJECT_PAGES_ASSETS_BUNDLE_KEY = "subject_page-ui-prefab";

        private const string SUBJECT_PAGE_PREFAB = "SubjectPage";

        /// <summary>
        /// Audio group chosen by language. The same value is sent to the assets endpoint and then
        /// looked up in the response's assetInfo, so the request and the read must use one key.
        /// </summary>
        private string m_audioGroupKey;

        private const string BUNDLE_PATH_ENDPOINT = "unity_get_bundles";

        private const string AUDIO_GROUP_KEY_EN = "SBP_Audio_en";

        private const string AUDIO_GROUP_KEY_CN = "SBP_Audio_cn";

        /// <summary>
        /// Endpoint RequestAudioInfo calls to fetch the audio path table for m_audioGroupKey.
        /// </summary>
        private const string REQUEST_API_AUDIO_ASSET_INFO = "unity_get_assets";

        /// <summary>
        /// This api is used to get play counts from all the subject pages in a given grade.
        /// </summary>
        private const string GET_PLAYS_KEY = "stats_activity_plays";

        /// <summary>
        /// This endpoint takes the same params as get_navigation_build, but it asks the server to build the 
        /// navigation on the server and returns it.
        /// </summary>
        private const string GET_NAVIGATION_BUILD = "get_navigation_build";

        private const string APIDomainKey = "api_domains";

        /// <summary>
        /// Domain key for the CDN content root. Page file URLs and category audio names are
        /// appended to the value it resolves to.
        /// </summary>
        private const string CDNContentRootURLKey = "cdn_content_root_url";

        /// <summary>
        /// Domain key for the CDN root. Its value becomes the activity icon path and the base of
        /// the "/artwork" URLs built by PlayAudio(string).
        /// </summary>
        private const string CDNRootURLkey = "cdn_root_url";

        /// <summary>
        /// Last audio asset payload received. A null response leaves it as is, so PrepareAudioPaths
        /// runs again on the earlier payload.
        /// </summary>
        private AssetPathPayload m_assetPathPayload;

        /// <summary>
        /// Navigation payload set by LoadPageText on success. It is null before that, and
        /// GetActivityIcons and GetPageHash check for that.
        /// </summary>
        private SubjectPagesPayload m_subjectPagePayload;

        /// <summary>
        /// The current language used in this subject page.
        /// </summary>
        public Language m_language = Language.en_US;

        #region DELEGATES
        /// <summary>
        /// Raised once from LoadPageText with the payload and the navigation id. With no subscriber
        /// only an error is logged.
        /// </summary>
        public event Action<SubjectPagesPayload, string> PageLoaded;
        
        /// <summary>
        /// Raised by DataLoaded once every queued page request has been handled. It is invoked
        /// directly, so a handler needs to be attached by then.
        /// </summary>
        public event Action UpdateActivities;

        #endregion

        #region MEMBERS

        /// <summary>
        /// CDN content root read once in LoadControlData. FetchPageData puts it in front of each
        /// page file's relative URL.
        /// </summary>
        private string m_cdnContentRootURL;

        /// <summary>
        /// CDN root read once in LoadControlData and also given to ActivityManager as the icon URL
        /// path.
        /// </summary>
        private string m_cdnRootURL;



        /// <summary>
        /// Parsed from SubjectPageCategoriesMapFile in LoadTextAssets. GetCategoryName and
        /// GetCategoryData search it in order for an exact m_apiKeys match.
        /// </summary>
        private SubjectPageCategoryData[] m_subjectCategoryData;

        /// <summary>
        /// Parsed from SubjectPageSubCategoriesMapFile in LoadTextAssets and searched the same way
        /// by GetSubCategoryData.
        /// </summary>
        private SubjectPageSubcategoryData[] m_subjectSubcategoryData;


        /// <summary>
        /// Resources path, without extension, of the category map. Its text goes through
        /// Regex.Unescape before JSON parsing.
        /// </summary>
        private const string SubjectPageCategoriesMapFile = "Categories/SubjectPageCategories";

        /// <summary>
        /// Resources path of the subcategory map, unescaped and parsed like the category map.
        /// </summary>
        private const string SubjectPageSubCategoriesMapFile = "Categories/SubjectPageSubCategories";

        /// <summary>
        /// PlayerPrefs key under which SetSelectedNode stores a NavigationNode as JSON.
        /// </summary>
        public const string SELECTED_NODE_KEY = "selectedNode";

        public const string SELECTED_SUB_NODE_KEY = "selectedSubNode";

        /// <summary>
        /// This is the navigation id, given by the back-end, so we can request the correct subject page,
        /// <example> such as BdidcKfI, which is the top-level subject page navigation id for Speak English </example>.
        /// </summary>
        protected string m_navigationId;

        /// <summary>
        /// the loading routine in the coroutine, so that we don't have multiple instances running at the same time.
        /// </summary>
        private Coroutine m_loadingRoutine;

        /// <summary>
        /// Set once every page data request for the current navigation node has been queued.
        /// </summary>
        private bool m_pagesQueued;

        /// <summary>
        /// The list of subject page IDs that me need to load, so we block the loading until we have all these pages
        /// </summary>
        private List<string> m_loadingPageIDs;

        /// <summary>
        /// Set in LoadPageText from the payload's grade labels. It is empty when no labels are
        /// listed and null before any payload has loaded.
        /// </summary>
        private string m_classroomKey;

        /// <summary>
        /// Overwritten for each top-level node GetActivityIcons scans. It ends as the node whose
        /// key equals m_navigationId, or as the last node scanned when none matches.
        /// </summary>
        private NavigationNode m_currentNavigationNode;

        /// <summary>
        /// Fourth element of the JSON string array stored as the session's subject page parameters.
        /// </summary>
        private string m_gradeKey;


        /// <summary>
        /// The service API key to load the Subjects Pages for different kind of ages, such as kindergarten,
        /// Speak English, preschool, etc.
        /// </summary>
        [SerializeField]
        private string m_apiKeyLocal = "en-tk-re-kind";

        private static string s_apiKeyLocal;

        /// <summary>
        /// Category definitions loaded in Awake. ProcessNavigationData matches their m_id values
        /// against the id or category given in the navigation parameters, combined with the
        /// lowercase market.
        /// </summary>
        private List<CategoryMapping> m_categoryMappings;

        /// <summary>
        /// Collects the activity ids of every page payload parsed. DataLoaded sends all of them in
        /// one play count request. Nothing here clears it.
        /// </summary>
        private List<int> m_idsForPlaycount = new List<int>();

        /// <summary>
        /// Holds only the page payload parsed most recently. Every parsed payload is also added to
        /// ActivityManager.Instance.ActivityGroupPayloads.
        /// </summary>
        private ActivityGroupInfoPayload m_groupPayload;

        /// <summary>
        /// Clips fetched by DownloadAudioStandalone, keyed by their full URL.
        /// </summary>
        private Dictionary<string, UnityEngine.AudioClip> m_clips = new Dictionary<string, UnityEngine.AudioClip>();
        #endregion


        /// <summary>
        /// Set in OnDestroy. DataLoaded checks it every frame so it can stop waiting once the
        /// controller is gone.
        /// </summary>
        private bool m_destroyed;

        /// <summary>
        /// Set by the bundle callback whatever its success flag says. LoadPageText spins on it, so
        /// the navigation response is processed only after this callback has run.
        /// </summary>
        private bool m_uiPrefabLoaded;

        /// <summary>
        /// Page id of the page to show first. GetActivityIcons picks it from the saved category or
        /// subcategory selection, or uses the first category when nothing was saved.
        /// </summary>
        private string m_loadedPageID;
        /// <summary>
        /// Static, so it is shared by every controller instance and keeps its contents between
        /// scene loads. PrepareAudioPaths and LanguageToggleAudio clear and refill it.
        /// </summary>
        private static Dictionary<string, string> m_audioPaths = new Dictionary<string, string>();

        /// <summary>
        /// Found with FindObjectOfType in LoadControlData, one frame after Awake, not in Awake
        /// itself.
        /// </summary>
        private SessionManager m_sessionManager;

        /// <summary>
        /// Local JSON keys.
        /// </summary>
        private Dictionary<string, string> m_localJSONKeys;


        #region PROPERTIES

        /// <summary>
        /// a public property for Obtaining downloaded m_audioPaths
        /// </summary>
        public Dictionary<string, string> audioPaths
        {
            // Returns the static dictionary itself, so holders of the reference see every later
            // clear and refill.
            get { return m_audioPaths; }
        }

        /// <summary>
        /// The serialized value: "en-tk-re-kind" unless it is changed in the inspector.
        /// </summary>
        public string ApiKeyLocal
        {
            get
            {
                return m_apiKeyLocal;
            }
        }

        /// <summary>
        /// T-K or first-and-second-grade classroom id, or empty, depending on the grade labels
        /// LoadPageText found.
        /// </summary>
        public string classroomKey
        {
            get
            {
                return m_classroomKey;
            }
        }

        public string gradeKey
        {
            get
            {
                return m_gradeKey;
            }
        }

        /// <summary>
        /// Subject page key read from the session manager in LoadSubjectArgs. GetActivityIcons
        /// compares it with top-level node keys.
        /// </summary>
        public string navigationId
        {
            get
            {
                return m_navigationId;
            }
        }
        #endregion

        /// <summary>
        /// Joins the native code mapped from the current localization language with a per-subject
        /// suffix. For example, SPEAK_ENGLISH_ALL gives that code followed by "-tk-sp-al-uniq". A
        /// subject with no case here leaves the suffix empty, so the result is the language code
        /// alone.
        /// </summary>
        public string GetInternationalGroupKey(InternationalSubject Subject)
        {
            var languageCode = LanguageToNative.mapping[MarketAndLanguage.GetLocalizationLanguage()];
            var subject = string.Empty;

            switch (Subject)
            {
                case InternationalSubject.ART_AND_COLORS_INTERNATIONAL:
                    subject = ART_AND_COLORS_SUFFIX;
                    break;
                case InternationalSubject.FREE_DRAW_INTERNATIONAL_ID:
                    subject = FREE_DRAW_ID_SUFFIX;
                    break;
                case InternationalSubject.KEYBOARD_INTERNATIONAL_ID:
                    subject = KEYBOARD_ID_SUFFIX;
                    break;
                case InternationalSubject.MUSIC_AND_SONGS_INTERNATIONAL:
                    subject = MUSIC_AND_SONGS_SUFFIX;
                    break;
                case InternationalSubject.SPEAK_ENGLISH_ALL:
                    subject = SPEAK_ENGLISH_ALL_SUFFIX;
                    break;
                case InternationalSubject.SPEAK_ENGLISH_CATEGORY:
                    subject = SPEAK_ENGLISH_CATEGORY_SUFFIX;
                    break;
                default:
                    break;
            }
            

            return (languageCode + subject);
        }

        /// <summary>
        /// Loads three text assets from Resources synchronously. The category definitions are
        /// parsed as they are. The two map files are first passed through Regex.Unescape, so escape
        /// sequences stored in the text become literal characters before JSON parsing.
        /// </summary>
        private void LoadTextAssets()
        {
            TextAsset jsonAsset = Resources.Load(CATEGORY_DEFINITIONS_FILE, typeof(TextAsset)) as TextAsset;
            m_categoryMappings = JsonConvert.DeserializeObject<List<CategoryMapping>>(jsonAsset.text);

            TextAsset catRawFile = Resources.Load(SubjectPageCategoriesMapFile, typeof(TextAsset)) as TextAsset;
            var catjsonString = Regex.Unescape(catRawFile.text);
            m_subjectCategoryData = JsonConvert.DeserializeObject<SubjectPageCategoryData[]>(catjsonString);

            TextAsset subCatRawFile = Resources.Load(SubjectPageSubCategoriesMapFile, typeof(TextAsset)) as TextAsset;
            var subCatjsonString = Regex.Unescape(subCatRawFile.text);
            m_subjectSubcategoryData = JsonConvert.DeserializeObject<SubjectPageSubcategoryData[]>(subCatjsonString);
        }

        #region UNITY_CALLBACKS

        /// <summary>
        /// Runs the steps in this order: the loading list is created before any request can add to
        /// it, and the text assets are read before LoadControlData because ProcessNavigationData
        /// needs m_categoryMappings. The webview cookie "lastactivityarea" is cleared each time the
        /// scene starts.
        /// </summary>
        private void Awake()
        {
            m_loadingPageIDs = new List<string>();
            ActivityManager.Instance.Initalize();


            LoadTextAssets();

            StartCoroutine(LoadControlData());

            UnityWebviewController.instance.m_Webview.CleanCookie("lastactivityarea");
        }

        /// <summary>
        /// Reads the navigation id and the parameter string from the session. The parameters must
        /// be a JSON string array with at least four items, and item 3 is the grade key:
        /// ["a","b","c","tk"] gives "tk". A null parse logs an error. A parse failure or a shorter
        /// array throws and is caught and logged, and m_gradeKey keeps its earlier value.
        /// </summary>
        private void LoadSubjectArgs()
        {
            string[] data = null;
            m_navigationId = m_sessionManager.GetSubjectPageKey();
            string arguments = m_sessionManager.GetSubjectPageParams();
            try
            {
                if (null != (data = JsonConvert.DeserializeObject<string[]>(arguments)))
                {
                    m_gradeKey = data[3];
                }
                else
                {
                    Debug.LogError("could not load args neither from gate or from local file.");
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Wraps a raw JSON string under the single "arguments" key. The navigation, audio and play
        /// count requests all use this shape.
        /// </summary>
        private Dictionary<string, string> ConstructApiParams(string arguments)
        {
            Dictionary<string, string> requestParams = new Dictionary<string, string>();
            requestParams.Add("arguments", arguments);
            return requestParams;
        }

        /// <summary>
        /// Replaces the session's subject page key and parameters with a category mapping chosen
        /// from the navigation parameters, clearing session data first. "id" wins over "category"
        /// and needs an exact match on id plus "-" plus the lowercase market, so id "x" with a
        /// market whose text is "M" looks for "x-m". For "category", any mapping id that contains
        /// both the category text and the lowercase market qualifies, because matching is by
        /// substring.
        /// </summary>
        private void ProcessNavigationData(Dictionary<string, string> navigationData)
        {
            if(navigationData == null)
            {
                Debug.Log("[SubjectPageController:] Navigation data is null");
                return;
            }

            MarketLocation market;
            Language language;
            MarketAndLanguage.Initialize(out market, out language);

            Debug.Log("Subject Pages: Attempting to load subject pages using external navigation data");
            if (navigationData.ContainsKey("id"))
            {
                Debug.Log("Subject Pages: id " + navigationData["id"]);

                var key = navigationData["id"] + "-" + market.ToString().ToLower();
                if (m_categoryMappings.Exists(e => e.m_id == key))
                {
                    var categoryData = m_categoryMappings.Find(e => e.m_id == key);
                    SessionManager.ClearSessionData(string.Empty, true);
                    m_sessionManager.SetSubjectPageKey(categoryData.m_dbKey);
                    m_sessionManager.SetSubjectPageParams(categoryData.m_apiParameters);
                }
                else
                {
                    Debug.LogError("The id " + navigationData["id"] + " was not found in the category definitions. Cannot load subject page");
                }
            }
            else if (navigationData.ContainsKey("category"))
            {
                Debug.Log("Subject Pages: category " + navigationData["category"]);
                Debug.Log("Subject Pages: market " + market.ToString());
                Debug.Log("Subject Pages: grade " + GetGradeKey());

                var categories = m_categoryMappings;
                categories = categories.FindAll(e => e.m_id.Contains(navigationData["category"]) && e.m_id.Contains(market.ToString().ToLower()));
                if (categories.Count == 0)
                {
                    Debug.LogError("[SubjectPageController]: No category data found for category: " + navigationData["category"] + " and market: " + market.ToString().ToLower());
                    return;
                }
                else if (categories.Count == 1)
                {
                    var categoryData = categories[0];
                    CYDAVIK.Classroom.V1.SessionManager.ClearSessionData(string.Empty, true);
                    m_sessionManager.SetSubjectPageKey(categoryData.m_dbKey);
                    m_sessionManager.SetSubjectPageParams(categoryData.m_apiParameters);
                }
                else if (categories.Count > 1)
                {
                    var categoryData = categories.Find(e => e.m_id.Contains(GetGradeKey()));
                    if (categoryData.Equals(default(CategoryMapping)))
                    {
                        Debug.LogError("Can't find category data for grade: " + GetGradeKey());
                        categoryData = categories[0];
                    }
                    CYDAVIK.Classroom.V1.SessionManager.ClearSessionData(string.Empty, true);
                    m_sessionManager.SetSubjectPageKey(categoryData.m_dbKey);
                    m_sessionManager.SetSubjectPageParams(categoryData.m_apiParameters);
                }
            }
        }

        /// <summary>
        /// A user path level above 6 gives "first" and 6 or below gives "tk", so level 7 gives
        /// "first" and level 6 gives "tk". ProcessNavigationData looks for these strings inside
        /// mapping ids.
        /// </summary>
        private string GetGradeKey()
        {
            return UserDataManager.instance.GetUserPathLevel() > 6
                ? "first"
                : "tk";
        }

        /// <summary>
        /// Sets up the scene once the session manager can be found. The order matters: session
        /// values are overridden first, LoadSubjectArgs then reads the final key and parameters,
        /// and only after that are the navigation, bundle and audio requests started.
        /// </summary>
        private IEnumerator LoadControlData()
        {

            // Resumes on the next frame, so FindObjectOfType runs after the objects in the loaded
            // scene have been created and run Awake.
            yield return null;


            m_sessionManager = FindObjectOfType<SessionManager>();
            if (null == m_sessionManager)
            {
                Debug.LogError("Session Manager referenece not found! GameObject: " + name);
            }

            string subjectPageKeyName = m_sessionManager.GetSubjectPageKeyStringName();
            string subjectPageParamsKeyName = m_sessionManager.GetSubjectPageParamsStringName();
            // When the scene was opened with a subject page key, the key and its parameters are
            // copied into the session cache. Both must be present, otherwise only an error is
            // logged.
            if (SceneLoader.instance.navigateParameters.ContainsKey(subjectPageKeyName))
            {
                //the scene was navigated to using subject page navigation parameter
                //save the subject page information to the subject page cache.
                if (SceneLoader.instance.navigateParameters.ContainsKey(subjectPageKeyName)
                    && SceneLoader.instance.navigateParameters.ContainsKey(subjectPageParamsKeyName))
                {
                    CYDAVIK.Classroom.V1.SessionManager.SetSubjectPageIdAndParams(SceneLoader.instance.navigateParameters[subjectPageKeyName],
                                                                            SceneLoader.instance.navigateParameters[subjectPageParamsKeyName]);
                }
                else
                {
                    Debug.LogError("SUBJECT_PAGE_KEY or SUBJECT_PAGE_JSON_PARAMS is not attached to SubjectPageMain command");
                }
            }

            // Runs after the copy above, so an "id" or "category" parameter overrides the key that
            // was just stored.
            ProcessNavigationData(SceneLoader.instance.navigateParameters);

            m_cdnContentRootURL = WebServicesWrapper.instance.GetDomainWithKey(CDNContentRootURLKey);
            m_cdnRootURL = WebServicesWrapper.instance.GetDomainWithKey(CDNRootURLkey);

            ActivityManager.Instance.IconURLPath = m_cdnRootURL;

            LoadSubjectArgs();

            string jsonParams = m_sessionManager.GetSubjectPageParams();
            // Asynchronous. OnNavigationDataLoaded may fire before the UI bundle has loaded, which
            // is why LoadPageText waits on m_uiPrefabLoaded.
            WebServicesWrapper.instance.ApiRequestWithEndpoint<SubjectPagesCYDAVIKWebServicesResponse<SubjectPagesPayload>>(GET_NAVIGATION_BUILD,
                                                                                            this.ConstructApiParams(jsonParams),
                                                                                            this.OnNavigationDataLoaded);

            LoadUIPrefab();

            /* The first search request will be attached to the OnNavigationDataLoaded delegate (async calling), so once we
             * get through that request, we will make a call to the Activities API to find all the activities listed in that
             * subcategory download all the icons. */

            if (m_language == Language.en_US)
            {
                // m_language starts as en_US, so the English group is requested unless the field
                // was changed before this point.
                m_audioGroupKey = AUDIO_GROUP_KEY_EN;
            }
            else
            {
                m_audioGroupKey = AUDIO_GROUP_KEY_CN;
            }

            // Runs alongside the navigation request and does not depend on it.
            this.RequestAudioInfo();
        }

        /// <summary>
        /// Clears the static audio table at once, so audio lookups return null until the new
        /// group's response refills it.
        /// </summary>
        public void LanguageToggleAudio(Language language)
        {
            m_audioPaths.Clear();
            if (language == Language.en_US)
            {
                m_audioGroupKey = AUDIO_GROUP_KEY_EN;
            }
            else
            {
                m_audioGroupKey = AUDIO_GROUP_KEY_CN;
            }
            this.RequestAudioInfo();
        }

        private void LoadUIPrefab()
        {
            this.LoadAssetFromBundleStorage();
        }

        /// <summary>
        /// Instantiates the SubjectPage prefab and then the sprite storage prefab from Resources.
        /// It stops at the first missing one without setting m_uiPrefabLoaded.
        /// </summary>
        private void LoadUIFromResources()
        {
            GameObject subjectPageController = Resources.Load<GameObject>(SUBJECT_PAGE_PREFAB);
            if (null == subjectPageController)
            {
                Debug.LogError("Could not find SubjectPage prefab under resources folder.");
                return;
            }
            Instantiate(subjectPageController);

            GameObject spriteStorage = Resources.Load<GameObject>("SpriteStoragePrefab");
            if (null == spriteStorage)
            {
                Debug.LogError("Could not find SpriteStoragePrefab prefab under resources folder.");
                return;
            }
            Instantiate(spriteStorage);

            this.m_uiPrefabLoaded = true;
        }

        private void LoadAssetFromBundleStorage()
        {
            // The callback sets the flag without checking success, so LoadPageText goes on even
            // when the bundle could not be retrieved.
            BundleStorage.instance.GetInstantiatedGameObject(SUBJECT_PAGES_ASSETS_BUNDLE_KEY, (success, retrievedObject, request) =>
            {
                this.m_uiPrefabLoaded = true;
            }, SUBJECT_PAGE_PREFAB);
        }

        /// <summary>
        /// Sends the group key as a JSON array of arrays, for example [["SBP_Audio_en"]]. Nothing
        /// is sent when the web service wrapper has no instance.
        /// </summary>
        private void RequestAudioInfo()
        {
            if (null != WebServicesWrapper.instance)
            {
                // Download all the audio paths
                WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<AssetPathPayload>>(REQUEST_API_AUDIO_ASSET_INFO,
                                                                                this.ConstructApiParams(
                                                                                    "[[\"" + m_audioGroupKey + "\"]]"),
                                                                                this.OnRequestCompleteAudioAssetInfo);
            }
        }

        /// <summary>
        /// A failed or unfinished request leaves the text empty, which Json.NET deserializes to
        /// null. OnRequestCompleteAudioAssetInfo then keeps the previous payload.
        /// </summary>
        public void OnRequestCompleteAudioAssetInfoStandalone(HTTPRequest request, HTTPResponse httpResponse)
        {
            string responseJSONString = string.Empty;
            if (request.State == HTTPRequestStates.Finished && httpResponse.IsSuccess)
            {
                responseJSONString = httpResponse.DataAsText;
            }
            OnRequestCompleteAudioAssetInfo(JsonConvert.DeserializeObject<CYDAVIKWebServicesResponse<AssetPathPayload>>(responseJSONString));

        }

        /// <summary>
        /// A null response keeps the earlier m_assetPathPayload, and the audio table is rebuilt
        /// from whichever payload is current.
        /// </summary>
        private void OnRequestCompleteAudioAssetInfo(CYDAVIKWebServicesResponse<AssetPathPayload> jsonPayload)
        {
            CYDAVIKWebServicesResponse<AssetPathPayload> assetPathWebServiceResponse = jsonPayload;            

            if (null != assetPathWebServiceResponse)
            {
                this.m_assetPathPayload = assetPathWebServiceResponse.m_payload;
            }

            this.PrepareAudioPaths(this.m_assetPathPayload);
        }

        /// <summary>
        /// This method takes all the asset paths, and re-assign them back to the dictionary for faster loading of sound
        /// </summary>
        private void PrepareAudioPaths(AssetPathPayload p_assetPathPayload)
        {
            // A null payload leaves the current table untouched.
            if (null == p_assetPathPayload)
            {
                return;
            }

            var assetInfo = p_assetPathPayload.assetInfo;
            // The table is cleared only when the response contains the current group. A response
            // without that group keeps the old entries.
            if (assetInfo != null && assetInfo.ContainsKey(m_audioGroupKey))
            {
                m_audioPaths.Clear();
                foreach (KeyValuePair<string, string> pair in assetInfo[m_audioGroupKey])
                {
                    // Indexer assignment, so a repeated key keeps its last value and does not
                    // throw.
                    m_audioPaths[pair.Key] = pair.Value;
                }
            }
        }

        /// <summary>
        /// Polls once per frame until no page request is outstanding and m_pagesQueued is set. The
        /// flag is needed because GetActivityIcons yields between queued fetches, so an early
        /// response can empty the list before later pages are queued. When both conditions hold it
        /// starts the play count request, raises UpdateActivities and hides the loading indicator.
        /// </summary>
        private IEnumerator DataLoaded()
        {
            if (this.m_loadingPageIDs != null)
            {
                while (this.m_loadingPageIDs.Count != 0 || !this.m_pagesQueued)
                {
                    if (m_destroyed)
                    {
                        yield break;
                    }
                    yield return null;
                }
                // Sends every activity id collected so far in one request.
                StartCoroutine(GetActivityPlayCount(this.m_idsForPlaycount.ToArray()));
                this.UpdateActivities();
                Debug.Log("Download completed!");
                LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
            }
        }

        private IEnumerator PlayCountQueue()
        {
            yield return null;
        }

        /// <summary>
        /// Sets the flag first so a waiting DataLoaded exits. StopAllCoroutines ends the Unity
        /// coroutines on this behaviour, and Timing.KillAllCoroutines ends the MEC ones, including
        /// GetActivityIcons.
        /// </summary>
        private void OnDestroy()
        {
            m_destroyed = true;
            StopAllCoroutines();
            Timing.KillAllCoroutines();
        }

        #endregion

        #region PUBLIC METHODS


        /// <summary>
        /// Finds the audio file name in the static table through the formatted subcategory name. It
        /// appends the name to the content root, which is looked up again here instead of read from
        /// the cached field.
        /// </summary>
        public void PlaySubCategorySound(SubjectPageSubCategory subCategory)
        {
            if (null == subCategory)
            {
                Debug.LogError("Cannot play sound for null sub category.");
                return;
            }

            string audioName = GetAudioAssetFromSubCategory(subCategory);
            if (string.IsNullOrEmpty(audioName))
            {
                Debug.LogError("Could not retrieve sound name for category " + subCategory.SubcategoryName);
                return;
            }

            string usPath = WebServicesWrapper.instance.GetDomainWithKey(CDNContentRootURLKey) + audioName;
            PlayAudioAtController(usPath);
        }

        /// <summary>
        /// Null, empty or whitespace-only names are rejected. No separator is added, so a sound of
        /// "/a.mp3" gives "&lt;cdn root&gt;/artwork/a.mp3".
        /// </summary>
        public void PlayAudio(string sound)
        {
            if (string.IsNullOrEmpty(sound) || sound.Trim().Length == 0)
            {
                Debug.LogError("Cannot play sound with empty name");
                return;
            }

            string usPath = m_cdnRootURL + "/artwork" + sound;
            PlayAudioAtController(usPath);

        }

        /// <summary>
        /// Plays the URL as rollover audio. It is not played on awake and has no unique id, and
        /// UnityAudioPlayerController loads the clip from the path.
        /// </summary>
        private void PlayAudioAtController(string audioPath)
        {

            if (string.IsNullOrEmpty(audioPath))
            {
                Debug.LogError("Cannot play sound for empty audio path.");
                return;
            }

            SoundConfigParamObject soundConfigParamObject = new SoundConfigParamObject()
            {
                m_isPlayOnAwake = false,
                m_groupType = AudioGroupType.ROLLOVER_AUDIO,
                m_pathToClip = audioPath,
                m_uniqueId = null
            };
            UnityAudioPlayerController.instance.PlaySound(soundConfigParamObject);
        }

        /// <summary>
        /// Plays a sound given a subject page category.
        /// </summary>
        /// <param name="category">A subject page category.</param>
        public void PlayAudio(SubjectPageCategory category)
        {

            if (null == category)
            {
                Debug.LogError("Cannot play sound for an empty category.");
                return;
            }

            // Null when the name is empty or the formatted name is not in the audio table, for
            // example before the audio response has arrived.
            string audioFilename = GetAudioAssetFromCategory(category);
            if (string.IsNullOrEmpty(audioFilename))
            {
                Debug.LogError("Could not retrieve sound name for category " + category.CategoryName);
                return;
            }

            string usPath = WebServicesWrapper.instance.GetDomainWithKey(CDNContentRootURLKey) + audioFilename;

            PlayAudioAtController(usPath);
        }

        /// <summary>
        /// Downloads the clip with WWW, caches it under its URL and plays it through the rollover
        /// group. Nothing happens when no clip comes back.
        /// </summary>
        private IEnumerator DownloadAudioStandalone(string audioPath)
        {
            WWW request = new WWW(audioPath);

            yield return request;

            if (null != request.audioClip)
            {
                m_clips.Add(audioPath, request.audioClip);
                SoundConfigParamObject soundConfigParamObject = new SoundConfigParamObject()
                {
                    m_isPlayOnAwake = false,
                    m_groupType = AudioGroupType.ROLLOVER_AUDIO,
                    m_pathToClip = audioPath,
                    m_uniqueId = null
                };
                UnityAudioPlayerController.instance.PlaySound(soundConfigParamObject);
            }
        }

        /// <summary>
        /// This function takes the category name, such as
        ///
        /// "Beginning
        /// Consonants"
        ///
        /// and ensures that it is in the format that the api is expecting, e.g.
        ///
        /// "beginning-consonants" (lower case, spaces replaced with - )
        /// </summary>
        /// <param name="name">The category name</param>
        /// <returns>the formatted category name</returns>
        private string FormatCategoryName(string name)
        {
            // replace new line with -, then remove non char characters and finally replace white space with -
            string unformattedApiKey = name.Replace('\n', '-');
            unformattedApiKey = unformattedApiKey.Replace("&", "And");
            unformattedApiKey = unformattedApiKey.ToLower();

            // Removes a non-word character unless a lowercase letter and one more word character
            // follow it. "Beginning\nConsonants" becomes "beginning-consonants" because the "-" is
            // followed by "co". "Shapes & Colors" becomes "shapes and colors", and its spaces
            // survive to become "-". In "a b" the space is followed by only one letter, so it is
            // removed and the result is "ab".
            Regex rgx = new Regex(@"\W(?![a-z]\w)");
            unformattedApiKey = rgx.Replace(unformattedApiKey, string.Empty);
            return unformattedApiKey.Replace(' ', '-');
        }

        /// <summary>
        /// Retrieve the asset name/path attached to the given audio category
        /// </summary>
        /// <param name="audioCategory">A subject page category containing an audio asset reference.</param>
        /// <returns>the path if it exists. Null if it doesn't exists or the audio string is null or empty.</returns>
        public string GetAudioAssetFromCategory(SubjectPageCategory audioCategory)
        {
            // A non-null category is required. PlayAudio(SubjectPageCategory) checks for null
            // before calling.
            if (string.IsNullOrEmpty(audioCategory.CategoryName))
            {
                Debug.LogError("Cannot retrive sound name on a null category name. " + audioCategory.AnalyticsID);
                return null;
            }

            // The names from the content management are likely to be different from the ones that the api is expecting.
            string unformattedApiKey = this.FormatCategoryName(audioCategory.CategoryName);
            // Lookup key is the formatted display name, so it must match how the audio group names
            // its entries.
            return RetrieveAudioNameFromDict(unformattedApiKey, audioCategory.APIKey);
        }

        public string GetAudioAssetFromSubCategory(SubjectPageSubCategory audioCategory)
        {
            if (string.IsNullOrEmpty(audioCategory.SubcategoryName))
            {
                Debug.LogError("Cannot retrive sound name on a null category name. " + audioCategory.AnalyticsID);
                return null;
            }

            // The names from the content management are likely to be different from the ones that the api is expecting.
            string unformattedApiKey = this.FormatCategoryName(audioCategory.SubcategoryName);
            return RetrieveAudioNameFromDict(unformattedApiKey, audioCategory.APIKey);
        }

        /// <summary>
        /// Null when the static table is null or lacks the key, otherwise the stored file name.
        /// </summary>
        private string RetrieveAudioNameFromDict(string audioKey, string apiKey)
        {
            if (m_audioPaths == null)
            {
                return null;
            }
            if (null != m_audioPaths && m_audioPaths.ContainsKey(audioKey))
            {
                return m_audioPaths[audioKey];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Walks the navigation payload for the top-level node whose key equals m_navigationId. For
        /// each category child it queues one page fetch per subcategory, or a fetch for the
        /// category itself when it has no subcategories, yielding a frame after each. It also picks
        /// m_loadedPageID from the saved selection. m_pagesQueued is set only when a matching
        /// top-level node is found.
        /// </summary>
        private IEnumerator<float> GetActivityIcons()
        {
            if (this.m_subjectPagePayload != null)
            {
                string categoryPageKey = string.Empty;
                string subcategoryPageKey = string.Empty;
                if (null != m_sessionManager)
                {
                    // Saved selection for this navigation id. Without session data both keys stay
                    // empty.
                    SessionData sessionData = m_sessionManager.LoadSessionData(navigationId);

                    if (sessionData != null)
                    {
                        categoryPageKey = sessionData.SelectedCategory;
                        subcategoryPageKey = sessionData.SelectedSubcategory;
                    }
                }

                if (this.m_subjectPagePayload.m_navigationNodes != null && this.m_subjectPagePayload.m_navigationNodes.Length > 0)
                {
                    for (int i = 0; i < this.m_subjectPagePayload.m_navigationNodes.Length; ++i)
                    {
                        m_currentNavigationNode = this.m_subjectPagePayload.m_navigationNodes[i];

                        if (m_currentNavigationNode != null && m_currentNavigationNode.m_childNodes != null &&  m_currentNavigationNode.m_key == m_navigationId)
                        {
                            for (int j = 0; j < this.m_currentNavigationNode.m_childNodes.Count; ++j)
                            {

                                NavigationNode categoryNode = m_currentNavigationNode.m_childNodes[j];
                                if (categoryNode != null)
                                {
                                    string categoryPageId = categoryNode.m_pageId;

                                    // With no saved selection, the first category sets
                                    // m_loadedPageID and later ones are skipped because it is no
                                    // longer empty. With only a category key saved, the category
                                    // with that key is chosen. With a subcategory key saved this
                                    // test always passes, but the subcategory match below
                                    // overwrites the category result.
                                    if (string.IsNullOrEmpty(m_loadedPageID) || !string.IsNullOrEmpty(subcategoryPageKey))
                                    {
                                        if (string.IsNullOrEmpty(categoryPageKey) || categoryNode.m_key == categoryPageKey)
                                        {
                                            m_loadedPageID = categoryPageId;
                                        }
                                    }

                                    if (categoryNode.m_childNodes != null && categoryNode.m_childNodes.Count > 0)
                                    {
                                        for (int k = 0; k < categoryNode.m_childNodes.Count; ++k)
                                        {
                                            NavigationNode subcategoryNode = categoryNode.m_childNodes[k];

                                            if (subcategoryNode != null)
                                            {
                                                string subcategoryPageId = subcategoryNode.m_pageId;

                                       

                                                if (!string.IsNullOrEmpty(subcategoryPageKey) && subcategoryNode.m_key == subcategoryPageKey)
                                                {
                                                    m_loadedPageID = subcategoryPageId;
                                                }

                                                // The fetch runs as a separate Unity coroutine.
                                                // Yielding 0f in MEC waits one frame before the next
                                                // node.
                                                StartCoroutine(FetchPageData(subcategoryPageId, k));
                                                yield return 0f;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        StartCoroutine(FetchPageData(categoryPageId, j));
                                        yield return 0f;
                                    }
                                }
                            }


                            // Logs the saved key that matched no node. Selection keys come first,
                            // then categories.
                            if (string.IsNullOrEmpty(m_loadedPageID))
                            {
                                if(!string.IsNullOrEmpty(subcategoryPageKey))
                                {
                                    Debug.LogError("There was a subcategory selected but it was not found." + subcategoryPageKey);
                                }
                                else if (!string.IsNullOrEmpty(categoryPageKey))
                                {
                                    Debug.LogError("There was a category selected but it was not found." + categoryPageKey);
                                }
                            }

                            // Set only after every fetch for this node has been started, which
                            // lets DataLoaded finish.
                            m_pagesQueued = true;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts a GET only for ids listed in the payload's page files, and adds the id to the
        /// loading list before sending so the completion handler has something to remove. The URL
        /// is the content root plus the file's relative URL. Ids with no page file get only a
        /// warning and are never tracked, so they do not hold up DataLoaded.
        /// </summary>
        private IEnumerator FetchPageData(string pageId, int index)
        {
            if (!string.IsNullOrEmpty(pageId)
                && null != m_subjectCategoryData
                && null != m_subjectPagePayload.m_pageFiles
                && m_subjectPagePayload.m_pageFiles.ContainsKey(pageId))
            {
                PageFile pageFileInfo = this.m_subjectPagePayload.m_pageFiles[pageId];
                string url = this.m_cdnContentRootURL + pageFileInfo.m_pageUrl;

                m_loadingPageIDs.Add(pageId);
                HTTPRequest request = new HTTPRequest(new Uri(url), HTTPMethods.Get, (req, resp) =>
                {
                    // The response is parsed before OnPageRequestDone runs, so the parser may
                    // already have removed this id.
                    OnPageDataLoaded(req, resp);
                    OnPageRequestDone(pageId);
                });
                request.Send();
            }
            else
            {
                Debug.LogWarning("the page files did not contain id " + pageId);
            }

            yield return null;
        }

        private void OnPageRequestDone(string pageId)
        {
            // Remove returns false when the parser already removed the id. This path therefore
            // clears failed or unparsable pages. m_loadingRoutine makes sure DataLoaded is started
            // only once.
            if (m_loadingPageIDs.Remove(pageId) && null == m_loadingRoutine)
            {
                m_loadingRoutine = StartCoroutine(DataLoaded());
            }
        }


        /// <summary>
        /// Stores the whole node as JSON and saves PlayerPrefs at once. GetSelectedNode returns
        /// null while the key is absent.
        /// </summary>
        public void SetSelectedNode(NavigationNode node)
        {
            var json = JsonConvert.SerializeObject(node);
            PlayerPrefs.SetString(SELECTED_NODE_KEY, json);
            PlayerPrefs.Save();
        }

        public NavigationNode GetSelectedNode()
        {
            NavigationNode node = null;
            if (PlayerPrefs.HasKey(SELECTED_NODE_KEY))
            {
                var json = PlayerPrefs.GetString(SELECTED_NODE_KEY);
                node = JsonConvert.DeserializeObject<NavigationNode>(json);
            }
            return node;
        }

        /// <summary>
        /// Linear search by exact relative page URL, the value before the CDN root is added.
        /// Returns an empty string before the payload loads or when no page file matches.
        /// </summary>
        public string GetPageHash(string url)
        {
            var hash = string.Empty;

            if (m_subjectPagePayload != null && m_subjectPagePayload.m_pageFiles != null)
            {
                foreach (var kvp in this.m_subjectPagePayload.m_pageFiles)
                {
                    var pageFileInfo = kvp.Value;
                    if(pageFileInfo.m_pageUrl == url)
                    {
                        hash = kvp.Value.m_pageHash;
                        break;
                    }
                }
            }
            return hash;
        }



        /// <summary>
        /// First entry whose m_apiKeys equals the key exactly gives its label. The result is an
        /// empty string when none matches or the data failed to load.
        /// </summary>
        public string GetCategoryName(string apiKey)
        {
            var categoryName = string.Empty;
            if (null != m_subjectCategoryData && m_subjectCategoryData.Length > 0)
            {
                for (int i = 0; i < m_subjectCategoryData.Length; ++i)
                {
                    var item = m_subjectCategoryData[i];
                    if (item != null)
                    {
                        if (item.m_apiKeys == apiKey)
                        {
                            categoryName = item.m_label;
                            break;
                        }
                    }
                }
            }
            return categoryName;
        }

        /// <summary>
        /// Same search as GetCategoryName, but returns the whole entry, or null when none matches.
        /// </summary>
        public SubjectPageCategoryData GetCategoryData(string apiKey)
        {
            SubjectPageCategoryData subjectCategoryJSON = null;
            if (null != m_subjectCategoryData && m_subjectCategoryData.Length > 0)
            {
                for (int i = 0; i < m_subjectCategoryData.Length; ++i)
                {
                    var item = m_subjectCategoryData[i];
                    if (item != null)
                    {
                        if (item.m_apiKeys == apiKey)
                        {
                            subjectCategoryJSON = item;
                            break;
                        }
                    }
                }
            }
            return subjectCategoryJSON;
        }

        /// <summary>
        /// Same exact-key search over the subcategory data, returning null when none matches.
        /// </summary>
        public SubjectPageSubcategoryData GetSubCategoryData(string apiKey)
        {
            SubjectPageSubcategoryData subCategoryJSON = null;
            if (null != m_subjectSubcategoryData && m_subjectSubcategoryData.Length > 0)
            {
                for (int i = 0; i < m_subjectSubcategoryData.Length; ++i)
                {
                    var item = m_subjectSubcategoryData[i];
                    if (item != null)
                    {
                        if (item.m_apiKeys == apiKey)
                        {
                            subCategoryJSON = item;
                            break;
                        }
                    }
                }
            }
            return subCategoryJSON;
        }

        #endregion

        #region INTERNAL METHODS

        private void OnNavigationDataLoaded(SubjectPagesCYDAVIKWebServicesResponse<SubjectPagesPayload> loadedPageText)
        {

            // Hands the callback result to a Unity coroutine so processing can wait across frames
            // for the UI prefab.
            this.StartCoroutine(this.LoadPageText(loadedPageText));
        }


        /// <summary>
        /// Waits for the UI flag, then validates the response. On success it stores the payload,
        /// derives m_classroomKey and raises PageLoaded. On failure it only logs, and
        /// GetActivityIcons still starts but does nothing while m_subjectPagePayload is null.
        /// </summary>
        private IEnumerator LoadPageText(SubjectPagesCYDAVIKWebServicesResponse<SubjectPagesPayload> loadedPageText)
        {
            SubjectPagesCYDAVIKWebServicesResponse<SubjectPagesPayload> loadedNavigationData = null;

            // This is the navigation json file containing all of the data for all of the activity groups we need to load.
            loadedNavigationData = loadedPageText;
            while (!this.m_uiPrefabLoaded)
            {
                yield return null;
            }

            if (null == loadedNavigationData || null == loadedNavigationData.m_payload || false == loadedNavigationData.m_success)
            {
                Debug.LogError("Navigation Data could not be loaded! GameObject: " + name);
            }
            else
            {
                this.m_subjectPagePayload = loadedNavigationData.m_payload;

                if(this.m_subjectPagePayload.m_gradeLevelInfo.Length > 0)
                {
                    // A Preschool, Pre-k or Kindergarten label sets the T-K classroom and stops
                    // the loop. A "1st Grade" label sets the first-and-second-grade classroom but
                    // keeps looping, so ["1st Grade","Kindergarten"] ends as "T-K Classroom".
                    // Labels matching neither leave the key unchanged.
                    foreach(string gradeLevel in this.m_subjectPagePayload.m_gradeLevelInfo)
                    {
                        if(gradeLevel.Contains(PRESCHOOL_ID) || gradeLevel.Contains(PRE_K_ID) || gradeLevel.Contains(KINDERGARTEN_ID))
                        {
                            m_classroomKey = KINDERGARTEN_CLASSROOM_ID;
                            break;
                        }
                        else if(gradeLevel.Contains(FIRST_GRADE_ID))
                        {
                            m_classroomKey = FIRST_AND_SECOND_GRADE_CLASSROOM_ID;
                        }
                    }
                }
                else
                {
                    m_classroomKey = string.Empty;
                }

                if (null != this.PageLoaded)
                {
                    this.PageLoaded(m_subjectPagePayload, m_navigationId);
                }
                else
                {
                    Debug.LogError("no PageLoaded callback registered!!");
                }
              
            }

            // Runs through MEC, so OnDestroy's Timing.KillAllCoroutines can stop it.
            Timing.RunCoroutine(GetActivityIcons());
        }

       
        /// <summary>
        /// Parses a page payload from a string with the same bookkeeping as OnPageDataLoaded: it
        /// records ids, removes the page from the loading list, registers the payload and starts
        /// DataLoaded once.
        /// </summary>
        private void ProcessActivityGroupPayload(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                Debug.LogError("Could not process data");
                return;
            }


            m_groupPayload = JsonConvert.DeserializeObject<ActivityGroupInfoPayload>(data);

            if (m_groupPayload != null)
            {
                m_idsForPlaycount.AddRange(m_groupPayload.m_acitvityIds);
                if (m_loadingPageIDs.Contains(m_groupPayload.m_pageId))
                {
                    m_loadingPageIDs.Remove(m_groupPayload.m_pageId);
                }

                Debug.Log("Group: " + m_groupPayload.m_pageId + " Loaded (" + m_groupPayload.m_acitvityIds.Length + ")");

                ActivityManager.Instance.ActivityGroupPayloads.Add(m_groupPayload);

                if (null == this.m_loadingRoutine)
                {
                    this.m_loadingRoutine = StartCoroutine(this.DataLoaded());
                }
            }
            else
            {
                Debug.LogError("Could not get the Activity Group Info from the response! GameObject: " + name);
            }
        }

        /// <summary>
        /// The request delegate for the page data request. This gets the response json and extracts the activity group
        /// data from it.
        /// </summary>
        /// <param name="originalRequest">The request instance used to create this response.</param>
        /// <param name="response">The response of the original request.</param>
        private void OnPageDataLoaded(HTTPRequest originalRequest, HTTPResponse response)
        {

            if (null != response)
            {
                if (null != originalRequest)
                {
                    // Only a finished, successful request is parsed. Failures are logged, and
                    // OnPageRequestDone removes the requested id afterwards.
                    if (originalRequest.State == HTTPRequestStates.Finished
                        && response.IsSuccess
                        && null != this.m_loadingPageIDs)
                    {
                        this.m_groupPayload = JsonConvert.DeserializeObject<ActivityGroupInfoPayload>(response.DataAsText);

                        if (this.m_groupPayload != null)
                        {
                            this.m_idsForPlaycount.AddRange(this.m_groupPayload.m_acitvityIds);
                            // Removal uses the page id inside the response body. If that differs
                            // from the requested id, the requested id stays listed until
                            // OnPageRequestDone.
                            if (this.m_loadingPageIDs.Contains(this.m_groupPayload.m_pageId))
                            {
                                this.m_loadingPageIDs.Remove(this.m_groupPayload.m_pageId);
                            }

                            ActivityManager.Instance.ActivityGroupPayloads.Add(this.m_groupPayload);

                            // Only the first successful page starts DataLoaded. Later pages just
                            // shorten the list it is polling.
                            if (null == this.m_loadingRoutine)
                            {
                                this.m_loadingRoutine = StartCoroutine(this.DataLoaded());
                            }
                        }
                        else
                        {
                            Debug.LogError("Could not get the Activity Group Info from the response! GameObject: " + name);
                        }
                    }
                    else
                    {
                        Debug.LogError("Request state isn't valid! GameObject: " + name +
                                       " state: " + originalRequest.State +
                                       " code: " + response.StatusCode);
                    }
                }
                else
                {
                    Debug.LogError("original request is null! GameObject: " + name);
                }
            }
            else
            {
                Debug.LogError("Request is null! GameObject: " + name);
            }
        }

        /// <summary>
        /// Send request to the server for play counts base on activity ids.
        /// </summary>
        /// <param name="activityIDs">An array of activity ids.</param>
        /// <returns></returns>
        private IEnumerator GetActivityPlayCount(int[] activityIDs)
        {
            if (null != activityIDs && activityIDs.Length > 0)
            {
                // Sent as an array holding the id array, so ids 1, 2, 3 become "[[1,2,3]]" under
                // "arguments". An empty or null array skips the request and hides the indicator,
                // since nothing else would.
                int[][] jsonParams = new int[][] { activityIDs };
                WebServicesWrapper.instance.ApiRequestWithEndpoint<GetPlaysCYDAVIKWebServicesResponse>(GET_PLAYS_KEY,
                                                                                                    this.ConstructApiParams(JsonConvert.SerializeObject(jsonParams)),
                                                                                                    this.OnGetPlaysComplete);
            }
            else
            {
                Debug.Log("Invalid activity ids when attempting to get play count!");
                LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
            }
            

            yield return null;
        }

        /// <summary>
        /// Parses server data, then assign the payload to each individual activity group.
        /// </summary>
        /// <param name="payload">The play count server response.</param>
        private void OnGetPlaysComplete(GetPlaysCYDAVIKWebServicesResponse payload)
        {
            GetPlaysCYDAVIKWebServicesResponse getPlayWebServiceResponse = null;
            getPlayWebServiceResponse = payload;

            // A missing or empty count map hides the indicator here, because AssignPlayCounts will
            // not run.
            if (null != getPlayWebServiceResponse
                && null != getPlayWebServiceResponse.m_payload
                && getPlayWebServiceResponse.m_payload.Count > 0)
            {
                StartCoroutine(this.AssignPlayCounts(getPlayWebServiceResponse.m_payload));
            }
            else
            {
                Debug.LogError("There was something wrong or missing from the returned payload");
                LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
            }
        }

        /// <summary>
        /// Goes through every group payload held by ActivityManager. For each activity whose key is
        /// in the map, it sets m_playCount and calls that activity's receivedPlayCount callback
        /// with the new value. For example, a map {"42":5} gives activity "42" a count of 5. All
        /// updates happen in one frame, and the indicator is hidden a frame later.
        /// </summary>
        private IEnumerator AssignPlayCounts(Dictionary<string, int> playCounts)
        {
            for (int i = 0; i < ActivityManager.Instance.ActivityGroupPayloads.Count; ++i)
            {
                ActivityGroupInfoPayload payload = ActivityManager.Instance.ActivityGroupPayloads[i];
                foreach (KeyValuePair<string, ActivityGroupInfo> activity in payload.m_activityInfo)
                {
                    if (playCounts.ContainsKey(activity.Key))
                    {
                        payload.m_activityInfo[activity.Key].m_playCount = playCounts[activity.Key];
                        if (activity.Value.receivedPlayCount != null)
                        {
                            activity.Value.receivedPlayCount(activity.Value.m_playCount);
                        }
                    }

                }
            }
            yield return null;
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
        }

        #endregion

        /// <summary>
        /// Grade-specific group keys. Each ends in one of the four-letter grade prefixes declared
        /// below.
        /// </summary>
        public const string FREE_DRAW_FIRST_GRADE_ID = "en-fi-free-draw";
        public const string FREE_DRAW_KINDERGARTEN_ID = "en-tk-free-draw-kind";
        public const string FREE_DRAW_PRESCHOOL_ID = "en-tk-free-draw-pres";
        public const string FREE_DRAW_PREK_ID = "en-tk-free-draw-prek";

        public const string MUSIC_KINDERGARTEN = "en-tk-mu-kind";
        public const string MUSIC_PRESCHOOL = "en-tk-mu-pres";
        public const string MUSIC_PREK = "en-tk-mu-prek";
        public const string MUSIC_FIRST_GRADE = "en-fi-mu-firs";

        public const string KEYBOARD_FIRST_GRADE_ID = "en-fi-mu-kb-firs";
        public const string KEYBOARD_KINDERGARTEN_ID = "en-tk-mu-kb-kind";
        public const string KEYBOARD_PRESCHOOL_ID = "en-tk-mu-kb-pres";
        public const string KEYBOARD_PREK_ID = "en-tk-mu-kb-prek";

        public const string ART_AND_COLORS_KINDERGARTEN = "en-tk-ar-kind";
        public const string ART_AND_COLORS_PRESCHOOL = "en-tk-ar-pres";
        public const string ART_AND_COLORS_PREK = "en-tk-ar-prek";
        public const string ART_AND_MUSIC_FIRST_GRADE = "en-fi-ar-firs";

        /// <summary>
        /// The first two are the values LoadPageText assigns to m_classroomKey.
        /// </summary>
        public const string KINDERGARTEN_CLASSROOM_ID = "T-K Classroom";
        public const string FIRST_AND_SECOND_GRADE_CLASSROOM_ID = "1st & 2nd Grade Classroom";
        public const string KINDERGARTEN_LIBRARY_ID = "T-K Classroom Libraries";
        public const string FIRST_GRADE_LIBRARY_ID = "1st & 2nd Grade Classroom Library";
        /// <summary>
        /// Grade labels that LoadPageText looks for as substrings of the payload's grade level
        /// strings.
        /// </summary>
        public const string PRESCHOOL_ID = "Preschool";
        public const string PRE_K_ID = "Pre-k";
        public const string KINDERGARTEN_ID = "Kindergarten";
        public const string FIRST_GRADE_ID = "1st Grade";
        public const string SECOND_GRADE_ID = "2nd Grade";

        /// <summary>
        /// Four-letter grade tails matching the ends of the grade-specific keys above.
        /// </summary>
        public const string PRESCHOOL_PREFIX = "pres";
        public const string PRE_K_PREFIX = "prek";
        public const string KINDERGARTEN_PREFIX = "kind";
        public const string FIRST_GRADE_PREFIX = "firs";
        public const string SECOND_GRADE_PREFIX = "seco";

        /// <summary>
        /// Suffixes GetInternationalGroupKey appends to the native language code.
        /// </summary>
        public const string FREE_DRAW_ID_SUFFIX = "-tk-free-draw-uniq";
        public const string KEYBOARD_ID_SUFFIX = "-tk-mu-kb-uniq";
        public const string SPEAK_ENGLISH_CATEGORY_SUFFIX = "-tk-sp";
        public const string SPEAK_ENGLISH_ALL_SUFFIX = "-tk-sp-al-uniq";
        public const string MUSIC_AND_SONGS_SUFFIX = "-tk-mu";
        public const string ART_AND_COLORS_SUFFIX = "-tk-ar-uniq";
        /// <summary>
        /// Resources path of the category definitions that LoadTextAssets parses into
        /// m_categoryMappings.
        /// </summary>
        private const string CATEGORY_DEFINITIONS_FILE = "Categories/CategoryDefinitions";
    }
}
