/*
 * Opens Basics subpages under the scene object named SceneController and keeps a stack of visited
 * subpage types. Back navigation pops that stack, and it is stored in PlayerPrefs so it survives a
 * scene reload. A request by enum, by name or by webview key picks a payload key and bundle name,
 * registers a back handler, pushes the type and starts a coroutine. That coroutine asks the assets
 * endpoint for the payload map; its callback downloads the subpage JSON and then instantiates the
 * matching prefab from the BasicsUI bundle, replacing the previous subpage object. The coroutine
 * itself waits for that new payload and logs one page-view analytics event.
 */
namespace CYDAVIK.BasicsSubpages.MonoMVC.V1
{
    using UnityEngine;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine.SceneManagement;
    using UnityEngine.UI;
    using Newtonsoft.Json;
    using CYDAVIK.BasicsLandingPage.V1.Payload;
    using global::Core.Localization.LinguaFranca.Runtime;
    using CYDAVIK.WebServices.V1;
    using CYDAVIK.UI.V1;

    public class BasicSubpageManagerMVC : MonoBehaviour
    {
        /// <summary>
        /// NONE is -1 and the rest count up from 0 (ALPHABET 0, WORD_FAMILIES 1, and so on). The
        /// saved page stack is written with Newtonsoft's default enum handling, which writes these
        /// numbers, so reordering or inserting members changes what an already stored stack
        /// restores.
        /// </summary>
        public enum BasicsSubpageTypes
        {
            NONE = -1, ALPHABET, WORD_FAMILIES, SIGHT_WORDS, SIGHT_WORDS_BEGINNER,
            SIGHT_WORDS_INTERMEDIATE, SIGHT_WORDS_ADVANCED, SIGHT_WORDS_2ND_GRADE,
            BOOKS, NUMBERS_1_10, NUMBERS_11_20, NUMBERS_21_100, SHAPES,
            ANIMATIONS, MY_CARDS, GAMES, TOPICS, COLORS, NUMBERS, FAMILY,
            MUSIC, SPORTS, ENGLISH_SOUNDS
        }

        const string INSTANCE_NAME = "BasicSubpageManager";
        const string CONTAINER_NAME = "SceneController";
        const string SUBPAGE_PLAYER_PREFS = "SUBPAGE_PLAYER_PREFS";
        const string BUNDLE_NAME = "BasicsUI";
        const string ASSETS_ENDPOINT = "unity_get_assets";

        /// <summary>
        /// The prefix for the payload-map key sent to the assets endpoint; a market suffix is
        /// appended to it, giving "basics_payload_en-US" for the US market and
        /// "basics_payload_zh-CN" otherwise.
        /// </summary>
        private string PAYLOAD_KEY = "basics_payload_";

        /// <summary>
        /// Set by Create; the back-button handler is taken from this instance, not from whichever
        /// component is currently running.
        /// </summary>
        private static BasicSubpageManagerMVC m_instance;
        /// <summary>
        /// Static, so the currently shown subpage object is shared by all manager components. Each
        /// new prefab replaces it, and the old object is destroyed only after the new one is set
        /// up.
        /// </summary>
        private static GameObject m_subpageInstance;

        /// <summary>
        /// The type most recently passed to the coroutine path; it returns to NONE when the back
        /// button empties the stack.
        /// </summary>
        private BasicsSubpageTypes m_currentPageType = BasicsSubpageTypes.NONE;
        /// <summary>
        /// When true, OnDestroy deletes the saved page stack. Opening an activity sets it to false
        /// so the stack is still there when the scene is reloaded.
        /// </summary>
        private bool m_shouldClearPrefs;

        /// <summary>
        /// Per-type key into the payload map returned by the assets endpoint; it stays null for
        /// MY_CARDS.
        /// </summary>
        private string m_jsonName;
        private string m_payloadName;
        private string m_bundleName;

        private ISubpage m_currentSubPage;

        /// <summary>
        /// History of opened subpages, with the newest type last and no duplicates, since each add
        /// is guarded by Contains.
        /// </summary>
        private List<BasicsSubpageTypes> m_pagesList = new List<BasicsSubpageTypes>();

        private Language m_changingToLang;
        private Coroutine m_changeLanguageCoroutine;

        /// <summary>
        /// Set by OnPayloadLoaded when a subpage JSON finishes loading; the creation coroutine
        /// polls it.
        /// </summary>
        private BasicsSubpageInfoPayload m_payload;
        /// <summary>
        /// The payload already reported to analytics. The coroutine compares references against it
        /// so it does not log the previous page's payload again.
        /// </summary>
        private BasicsSubpageInfoPayload m_oldPayload;

        /// <summary>
        /// Maps the state strings sent by the webview to subpage types. Lookups use the default
        /// case-sensitive comparer, so "Alphabet" does not match. A null key makes TryGetValue
        /// throw ArgumentNullException.
        /// </summary>
        private static readonly Dictionary<string, BasicSubpageManagerMVC.BasicsSubpageTypes> WEBVIEW_TO_UNITY_ARGUMENT_MAP =
            new Dictionary<string, BasicSubpageManagerMVC.BasicsSubpageTypes>()
            {
                { "alphabet", BasicsSubpageTypes.ALPHABET },
                { "word_families", BasicsSubpageTypes.WORD_FAMILIES },
                { "sight_words", BasicsSubpageTypes.SIGHT_WORDS },
                { "1to10", BasicsSubpageTypes.NUMBERS_1_10 },
                { "11to20", BasicsSubpageTypes.NUMBERS_11_20 },
                { "21to100", BasicsSubpageTypes.NUMBERS_21_100 },
                { "shapes", BasicsSubpageTypes.SHAPES },
                { "more_english_sounds", BasicsSubpageTypes.ENGLISH_SOUNDS },
                { "animations", BasicsSubpageTypes.ANIMATIONS },
                { "games", BasicsSubpageTypes.GAMES },
                { "colors", BasicsSubpageTypes.COLORS },
                { "family", BasicsSubpageTypes.FAMILY },
                { "music", BasicsSubpageTypes.MUSIC },
                { "sports", BasicsSubpageTypes.SPORTS },
                { "numbers", BasicsSubpageTypes.NUMBERS }
            };

        /// <summary>
        /// Captured in Awake. The back handler compares it with the active scene to decide whether
        /// to reload this scene instead of swapping subpages in place.
        /// </summary>
        private string sceneName;

        public static BasicSubpageManagerMVC Instance { get => m_instance; set => m_instance = value; }

        private float m_escapeKeyLastTime = 0.0f;

        /// <summary>
        /// Builds a new GameObject named BasicSubpageManager under SceneController and stores the
        /// added component as the static instance. A scene object named SceneController must
        /// already exist, or Find returns null and SetParent throws.
        /// </summary>
        public static void Create()
        {
            GameObject l_subpageContainer = new GameObject();
            l_subpageContainer.transform.SetParent(GameObject.Find(CONTAINER_NAME).transform, false);
            l_subpageContainer.name = INSTANCE_NAME;
            m_instance = l_subpageContainer.AddComponent<BasicSubpageManagerMVC>();
        }

        /// <summary>
        /// Subscribes to activity clicks for this component's lifetime; OnDestroy removes the
        /// handler. Also records the scene this manager belongs to.
        /// </summary>
        private void Awake()
        {
            LandingPageIC.OnActivityWasClicked += OnActivityWasClicked;
            m_shouldClearPrefs = true;
            sceneName = SceneManager.GetActiveScene().name;
        }

        // Use this for initialization
        private void Start()
        {
            // Reset again in Start, so the default on each new manager is to clear the saved stack
            // on destroy.
            m_shouldClearPrefs = true;
        }

        private void OnDestroy()
        {
            // The handler is removed first so a destroyed manager no longer receives activity
            // clicks.
            LandingPageIC.OnActivityWasClicked -= OnActivityWasClicked;

            // The stack is kept only if an activity was opened since the last Start; otherwise
            // leaving the scene forgets the subpage history.
            if (m_shouldClearPrefs)
            {
                PlayerPrefs.DeleteKey(SUBPAGE_PLAYER_PREFS);
                PlayerPrefs.Save();
            }
            this.StopAllCoroutines();
        }

        /// <summary>
        /// Runs when an activity is opened from a subpage. It marks the Shell flag that
        /// VerifyLastSubpage later reads, keeps the prefs on destroy, and saves the stack including
        /// the current page. That lets returning to this scene reopen the same subpage.
        /// </summary>
        private void OnActivityWasClicked()
        {
            //Tell the world we closed the landing page via Shell back button, we'll need this later for canceling/deleting player prefs
            CYDAVIK.DalneTia.Shell.Shell.instance.m_cameFromShellBackButton = true;

            //Once we go by the back folloing and activity we should not clear the prefs
            //We'll use our variavle to track this as we do not want to delete the prefs EVERY time we
            //go to a subPage
            m_shouldClearPrefs = false;

            // NONE is never pushed, so the saved stack holds only real subpages.
            if (!m_pagesList.Contains(m_currentPageType) && m_currentPageType != BasicsSubpageTypes.NONE)
            {
                m_pagesList.Add(m_currentPageType);
            }

            UpdatePlayerPrefs();
        }

        /// <summary>
        /// Returns if subpage has been displayed from prefs
        /// </summary>
        /// <returns>True if subpage is loaded from back. False if not</returns>
        public bool VerifyLastSubpage()
        {
            // This bool is used to track of we cameFromShellBackButton or if
            // we got loaded here on a new reload.
            if (CYDAVIK.DalneTia.Shell.Shell.instance.m_cameFromShellBackButton)
            {
                // The flag is consumed here, so only the first check after coming back restores a
                // subpage.
                CYDAVIK.DalneTia.Shell.Shell.instance.m_cameFromShellBackButton = false;
                // Restoring requires the Shell flag and a saved key; if either is missing the
                // method returns false and m_pagesList is left as it was.
                if (PlayerPrefs.HasKey(SUBPAGE_PLAYER_PREFS))
                {
                    try
                    {
                        // Any JSON parse failure is swallowed and turned into null, which is
                        // logged below.
                        m_pagesList = JsonConvert.DeserializeObject<List<BasicsSubpageTypes>>(PlayerPrefs.GetString(SUBPAGE_PLAYER_PREFS));
                    }
                    catch
                    {
                        // After a failed parse m_pagesList stays null and is not replaced in this
                        // method.
                        m_pagesList = null;
                    }

                    if (m_pagesList != null)
                    {
                        if (m_pagesList.Count > 0)
                        {
                            // The top of the stack is popped before showing because ShowSubpage
                            // pushes the type again. For example, [ALPHABET, SHAPES] becomes
                            // [ALPHABET] and then [ALPHABET, SHAPES] once SHAPES is shown.
                            BasicsSubpageTypes selectedPage = m_pagesList[m_pagesList.Count - 1];
                            m_pagesList.RemoveAt(m_pagesList.Count - 1);
                            // Passing true skips the back-handler registration, which is not sent
                            // again for a page restored from history.
                            ShowSubpage(selectedPage, true);
                            // A stored NONE makes ShowSubpage log and return, and the method then
                            // falls through to false.
                            if (selectedPage != BasicsSubpageTypes.NONE)
                            {
                                return true;
                            }
                        }
                    }
                    else
                    {
                        Debug.LogError(String.Format("Failed converting {0} to list of subpages names", PlayerPrefs.GetString(SUBPAGE_PLAYER_PREFS)));
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Shows a SubPage
        /// </summary>
        /// <returns>True if the subpage was shown, false otherwise</returns>
        /// <param name="state">Current state received from the webview</param>
        public bool ShowSubpageFromWebview(string state)
        {
            BasicSubpageManagerMVC.BasicsSubpageTypes subpageType;
            // Example: the state "1to10" maps to NUMBERS_1_10, whose name goes through the string
            // overload and is parsed back into the enum. Unknown states return false without
            // logging.
            if (BasicSubpageManagerMVC.WEBVIEW_TO_UNITY_ARGUMENT_MAP.TryGetValue(state, out subpageType))
            {
                return this.ShowSubpage(subpageType.ToString());
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Shows a SubPage
        /// </summary>
        /// <returns>True if the subpage was shown, false otherwise</returns>
        /// <param name="subpageName">Name of a BasicsSubpageTypes value.</param>
        public bool ShowSubpage(string subpageName)
        {
            // Null or empty names return false before any parsing.
            if (string.IsNullOrEmpty(subpageName))
            {
                return false;
            }

            // Any exception from the enum overload is also caught here and reported as false.
            // MY_CARDS lands here, because it has no bundle or JSON name and throws "No subpage
            // content found".
            try
            {
                // Parsing ignores case, so "shapes" gives SHAPES. Enum.Parse also accepts numeric
                // strings, so "3" gives SIGHT_WORDS_BEGINNER. The name "none" parses to NONE; the
                // call below logs it and returns, and this method still returns true.
                BasicSubpageManagerMVC.BasicsSubpageTypes t = (BasicSubpageManagerMVC.BasicsSubpageTypes)Enum.Parse(typeof(BasicSubpageManagerMVC.BasicsSubpageTypes), subpageName, true);
                this.ShowSubpage(t, false);
            }
            catch (ArgumentException ex)
            {
                Debug.LogError("Invalid conversion from string to enum BasicSubpageManagerMVC.BasicsSubpageTypes. exception =" + ex);

                return false;
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Shows a  SubPage
        /// </summary>
        /// <param name="p_type">BasicSubpageTypes Subpage type.</param>
        public void ShowSubpage(BasicsSubpageTypes p_type, Boolean p_fromBackButton = false)
        {
            // Each case sets the payload key and bundle name. The three ranged number subpages
            // share numbers_subpage_basics with NUMBERS and differ only in payload key.
            switch (p_type)
            {
                case BasicsSubpageTypes.ALPHABET:
                    // ALPHABET first asks the Shell panel to be shown if it is inactive.
                    PatchForSubPageQ();
                    m_jsonName = "alphabet_payload";
                    m_bundleName = "alphabet_subpage_basics";
                    break;
                case BasicsSubpageTypes.WORD_FAMILIES:
                    m_jsonName = "wordfamilies_payload";
                    m_bundleName = "wordfamilies_subpage_basics";
                    break;
                case BasicsSubpageTypes.SIGHT_WORDS:
                    m_jsonName = "sightwords_payload_2ndgrade";
                    m_bundleName = "sightwords_subpage_basics";
                    break;
                case BasicsSubpageTypes.SIGHT_WORDS_BEGINNER:
                    m_jsonName = "sightwords_beginner_payload";
                    m_bundleName = "sightwords_beginner_subpage_basics";
                    break;
                case BasicsSubpageTypes.SIGHT_WORDS_INTERMEDIATE:
                    m_jsonName = "sightwords_intermediate_payload";
                    m_bundleName = "sightwords_intermediate_subpage_basics";
                    break;
                case BasicsSubpageTypes.SIGHT_WORDS_ADVANCED:
                    m_jsonName = "sightwords_advanced_payload";
                    m_bundleName = "sightwords_advanced_subpage_basics";
                    break;
                case BasicsSubpageTypes.SIGHT_WORDS_2ND_GRADE:
                    m_jsonName = "sightwords_secondgrade_payload";
                    m_bundleName = "sightwords_secondgrade_subpage_basics";
                    break;
                case BasicsSubpageTypes.BOOKS:
                    m_jsonName = "books_payload";
                    m_bundleName = "books_subpage_basics";
                    break;
                case BasicsSubpageTypes.NUMBERS_1_10:
                    m_jsonName = "num1to10_payload";
                    m_bundleName = "numbers_subpage_basics";
                    break;
                case BasicsSubpageTypes.NUMBERS_11_20:
                    m_jsonName = "num11to20_payload";
                    m_bundleName = "numbers_subpage_basics";
                    break;
                case BasicsSubpageTypes.NUMBERS_21_100:
                    m_jsonName = "num21to100_payload";
                    m_bundleName = "numbers_subpage_basics";
                    break;
                case BasicsSubpageTypes.SHAPES:
                    m_jsonName = "shapes_payload";
                    m_bundleName = "shapes_subpage_basics";
                    break;
                case BasicsSubpageTypes.ANIMATIONS:
                    m_jsonName = "animations_payload";
                    m_bundleName = "animations_subpage_basics";
                    break;
                case BasicsSubpageTypes.MY_CARDS:
                    m_jsonName = null;
                    m_bundleName = null;
                    break;
                case BasicsSubpageTypes.GAMES:
                    m_jsonName = "games_payload";
                    m_bundleName = "games_subpage_basics";
                    break;
                case BasicsSubpageTypes.TOPICS:
                    m_jsonName = "topics_payload";
                    m_bundleName = "topics_subpage_basics";
                    break;
                case BasicsSubpageTypes.ENGLISH_SOUNDS:
                    m_jsonName = "englishsounds_payload";
                    m_bundleName = "english_sounds_subpage_basics";

                    // English sounds also sends a message that sets the webview cookie to the
                    // English sounds menu path.
                    CYDAVIK.Core.Synapse.V1.Transmitter.instance.Send(new CYDAVIK.Core.V1.Scenes.SetWebviewCookieSC("/html5/abc/basics/menu_englishsounds"));
                    break;
                case BasicsSubpageTypes.COLORS:
                    m_jsonName = "colors_payload";
                    m_bundleName = "color_subpage_basics";
                    break;
                case BasicsSubpageTypes.NUMBERS:
                    m_jsonName = "numbers_payload";
                    m_bundleName = "numbers_subpage_basics";
                    break;
                case BasicsSubpageTypes.FAMILY:
                    m_jsonName = "family_payload";
                    m_bundleName = "family_subpage_basics";
                    break;
                case BasicsSubpageTypes.MUSIC:
                    m_jsonName = "music_payload";
                    m_bundleName = "music_subpage_basics";
                    break;
                case BasicsSubpageTypes.SPORTS:
                    m_jsonName = "sports_payload";
                    m_bundleName = "sports_subpage_basics";
                    break;
                case BasicsSubpageTypes.NONE:
                    Debug.LogError("This SubpageType does not exist");
                    return;
            }

            // pick the appropriate payload name for this language
            GetPayload(TranslationManager.instance.currentLanguage);

            // The payload name was copied from m_jsonName just above, whatever the language. The
            // only case with both names empty is MY_CARDS.
            if (String.IsNullOrEmpty(m_bundleName) && String.IsNullOrEmpty(m_jsonName))
            {
                throw new Exception("No subpage content found");
            }

            // If accessing subpage from SceneNav, check if was already been placed on the
            // stack
            if (!p_fromBackButton)
            {
                // A "subpage" navigation parameter means this scene was loaded to open a subpage.
                // In that case a back handler is not registered, so each reload does not stack
                // another one.
                Dictionary<string, string> loadParameters = CYDAVIK.Core.V1.Scenes.SceneLoader.instance.navigateParameters;

                bool cameFromSceneNav = false;
                if (loadParameters != null && loadParameters.ContainsKey("subpage"))
                {
                    cameFromSceneNav = true;
                }

                if (!cameFromSceneNav)
                {
                    // Registers the static instance's back handler with the message system. This
                    // happens only for fresh openings, not for back or restore navigation.
                    BasicSubpageManagerSC sc = new BasicSubpageManagerSC(m_instance.OnBackButtonClicked);
                    CYDAVIK.Core.Synapse.V1.Transmitter.instance.Send(sc);
                }
            }

            // Pushing before the load starts means the stack already holds the type even if the
            // payload or prefab later fails to load.
            if (!m_pagesList.Contains(p_type))
            {
                m_pagesList.Add(p_type);
            }

            // Unity's overloaded equality makes a destroyed component compare equal to null. A
            // destroyed manager cannot start coroutines, so this scene is requested again with the
            // subpage as a parameter, and the request is not added to the scene stack.
            if (this != null)
            {
                StartCoroutine(this.CreateSubpageCoroutine(m_bundleName, m_payloadName));
                m_currentPageType = p_type;
            }
            else
            {
                var pageToSwitch = p_type.ToString();
                Debug.Log("mbf sceneName = " + sceneName + " subpage = " + pageToSwitch + " " + Time.time);
                var param = new Dictionary<string, string>();
                param.Add("subpage", pageToSwitch);

                var sc = new LoadSceneSC(sceneName, param);
                sc.m_doNotStack = true;

                CYDAVIK.Core.Synapse.V1.Transmitter.instance.Send(sc);
            }
        }

        /// <summary>
        /// The endpoint arguments are a JSON list holding one string array, for example
        /// [["basics_payload_en-US"]]; the old-version branch sends [["basics_payload"]]. The loop
        /// below runs once per frame until OnPayloadLoaded stores a new payload with at least one
        /// page-view entry. Only the first entry is logged, together with the grade level derived
        /// from the subpage name.
        /// </summary>
        private IEnumerator CreateSubpageCoroutine(string bundleName, string p_payloadName)
        {
            Debug.Log("CreateSubpageCoroutine, bundleName = " + bundleName);

            string[] basics = new string[1];
            if (CYDAVIK.Core.V1.AppData.AppData.isOldComVersion())
                basics[0] = "basics_payload";
            else if (CYDAVIK.Core.V1.Utils.MarketAndLanguage.GetMarketLocation() == CYDAVIK.Core.V1.Utils.MarketLocation.US)
                basics[0] = PAYLOAD_KEY + "en-US";
            else
                basics[0] = PAYLOAD_KEY + "zh-CN";

            var myList = new List<string[]>();
            myList.Add(basics);

            var jsonParams = new Dictionary<string, string>();
            jsonParams.Add("arguments", JsonConvert.SerializeObject(myList));

            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<CYDAVIK.BasicsLandingPage.V1.Payload.BasicsPayload>>
                (ASSETS_ENDPOINT, jsonParams, OnPayloadListLoaded, null, null);

            // The reference check against m_oldPayload keeps the loop waiting while m_payload
            // still holds the previous subpage's payload from an earlier opening.
            while (this.m_payload == null
                || this.m_payload.analyticsPageView == null
                 || this.m_payload.analyticsPageView.Count == 0
                || this.m_payload == m_oldPayload)
            {
                yield return null;
            }

            var contentGradeLevel = GetContentGradeLevelIfValid();

            CYDAVIK.Analytics.V1.ViewAnalyticsEvent dict = new CYDAVIK.Analytics.V1.ViewAnalyticsEvent(
                m_payload.analyticsPageView[0].url, m_payload.analyticsPageView[0].area, m_payload.analyticsPageView[0].page_detail, false, contentGradeLevel);
            CYDAVIK.Analytics.V1.AnalyticsReceiver.instance.LogEvent(dict);

            // Recording the logged payload lets the next opening wait for a different payload
            // object.
            m_oldPayload = this.m_payload;
        }

        /// <summary>
        /// Uses m_payloadName as it is when the response arrives, not the name captured when the
        /// request was sent.
        /// </summary>
        private void OnPayloadListLoaded(CYDAVIKWebServicesResponse<BasicsPayload> payload)
        {
            this.StartCoroutine(this.LoadPayload(payload, this.m_payloadName));
        }

        private IEnumerator LoadPayload(CYDAVIKWebServicesResponse<BasicsPayload> p_payload, string p_payloadName)
        {
            // The three market maps are checked in a fixed order, so the last non-empty one wins.
            // If US and INT both have entries, INT is used; if all are empty, m_basicsPayload
            // keeps whatever the response held.
            if (p_payload.m_payload.m_assetInfo.m_basicsPayload_US.Count > 0)
                p_payload.m_payload.m_assetInfo.m_basicsPayload = p_payload.m_payload.m_assetInfo.m_basicsPayload_US;
            if (p_payload.m_payload.m_assetInfo.m_basicsPayload_CN.Count > 0)
                p_payload.m_payload.m_assetInfo.m_basicsPayload = p_payload.m_payload.m_assetInfo.m_basicsPayload_CN;
            if (p_payload.m_payload.m_assetInfo.m_basicsPayload_INT.Count > 0)
                p_payload.m_payload.m_assetInfo.m_basicsPayload = p_payload.m_payload.m_assetInfo.m_basicsPayload_INT;

            // For any non-English language, a key missing from the map falls back to the same key
            // with "_cn" appended when that exists. For example, "shapes_payload" becomes
            // "shapes_payload_cn".
            if (TranslationManager.instance.currentLanguage != Language.en_US)
            {
                if (!p_payload.m_payload.m_assetInfo.m_basicsPayload.ContainsKey(p_payloadName) && p_payload.m_payload.m_assetInfo.m_basicsPayload.ContainsKey(p_payloadName + "_cn"))
                    p_payloadName = p_payloadName + "_cn";
            }

            // The map value is a path relative to the domain stored under cdn_content_root_url. A
            // key still missing here makes the indexer throw KeyNotFoundException.
            string payloadPath = WebServicesWrapper.instance.GetDomainWithKey("cdn_content_root_url") + p_payload.m_payload.m_assetInfo.m_basicsPayload[p_payloadName];


            WWW payloadLoader = new WWW(payloadPath);
            // Yielding a WWW suspends the coroutine until the download completes or fails.
            yield return payloadLoader;
            // A download error or an empty body is logged and ends the coroutine, so m_payload is
            // not updated and no prefab is requested.
            if (!string.IsNullOrEmpty(payloadLoader.error))
            {
                Debug.LogError("Failed loading subpage json file with key '" + p_payloadName + "': " + payloadLoader.error);
                yield break;
            }
            string response = payloadLoader.text;
            if (string.IsNullOrEmpty(response))
            {
                Debug.LogError("Empty subpage json file with key '" + p_payloadName + "'");
                yield break;
            }

            Debug.Log("Loaded subpage json file with key '" + p_payloadName + "' and got text:\n" + response);
            // Deserialization exceptions are not caught here and would end this coroutine.
            BasicsSubpageInfoPayload payload = JsonConvert.DeserializeObject<BasicsSubpageInfoPayload>(response);



            this.OnPayloadLoaded(payload);
        }

        /// <summary>
        /// The prefab name is the payload's subpageName, then an optional "_INT", then a fixed
        /// suffix. For example, "sightwords" outside the US market on a non-old version gives
        /// "sightwords_INTpage_monoMVC_prefab_basicssubpages".
        /// </summary>
        private void OnPayloadLoaded(BasicsSubpageInfoPayload p_payload)
        {
            m_payload = p_payload;

            string prefabName = m_payload.subpageName;
            // there's a special case for the international sight words version, add the USInt extension for this case
            if (!CYDAVIK.Core.V1.AppData.AppData.isOldComVersion() && CYDAVIK.Core.V1.AppData.AppData.Market != CYDAVIK.Core.V1.AppData.MarketInfo.US && m_payload.subpageName.Contains("sightwords"))
            {
                prefabName += "_INT";
                Debug.Log("Loading the sightwords main landing page for international version");
            }

            prefabName += "page_monoMVC_prefab_basicssubpages";

            Debug.Log("m_payload.subpageName = " + m_payload.subpageName + "\nSubpage PrefabName = " + prefabName);

            // The bundle storage calls OnPrefabLoaded with an instantiated copy of the named
            // prefab from the BasicsUI bundle.
            CYDAVIK.Assets.V2.BundleStorage.instance.GetInstantiatedGameObject(BUNDLE_NAME,
                         OnPrefabLoaded, prefabName);
        }

        private void OnPrefabLoaded(bool isSuccess, GameObject assetLoaded, CYDAVIK.Assets.V2.AssetBundleRequest request)
        {
            // The progress indicator is hidden whether or not the load succeeded.
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
            if (isSuccess)
            {
                // The old subpage is kept aside until the new one is parented and initialized, so
                // it is destroyed only after its replacement is in place.
                GameObject oldSubpage = null;
                if (m_subpageInstance != null)
                {
                    oldSubpage = m_subpageInstance;
                    m_subpageInstance = null;
                }

                m_subpageInstance = assetLoaded;
                m_subpageInstance.transform.SetParent(GameObject.Find(CONTAINER_NAME).transform, false);
                // The object is named after the payload's subpageType field, not the prefab name.
                m_subpageInstance.name = m_payload.subpageType;

                string titleString = string.Empty;
                // The first Text found in the prefab hierarchy supplies the title; without one the
                // title stays empty.
                if ((bool)m_subpageInstance.GetComponentInChildren<Text>())
                {
                    titleString = m_subpageInstance.GetComponentInChildren<Text>().text;
                }

                // The prefab's root must carry an ISubpage component; without one the cast yields
                // null and Initialize throws. Initialize runs before SetContent and
                // SetTitleString.
                ISubpage subpageInstance = (ISubpage)m_subpageInstance.GetComponent(typeof(ISubpage));
                subpageInstance.Initialize(m_payload);
                subpageInstance.SetContent(m_payload.content);
                subpageInstance.SetTitleString(titleString);

                if (oldSubpage != null)
                {
                    Destroy(oldSubpage);
                }
            }
        }

        /// <summary>
        /// Pops the current page and shows the one below it. For example, [ALPHABET, SHAPES]
        /// becomes [ALPHABET], and ALPHABET is shown without being pushed again because it is
        /// already present. An empty stack closes the subpage area and notifies the landing page.
        /// </summary>
        private void OnBackButtonClicked()
        {
            Debug.Log("m_pagesList.Count = " + m_pagesList.Count, this);
            Debug.Log("mbf m_pagesList = " + (m_pagesList.Count > 0 ? m_pagesList[m_pagesList.Count - 1].ToString() : "empty") + " " + Time.time);

            var currentsceneName = SceneManager.GetActiveScene().name;
            // In-place swapping happens only while the scene captured in Awake is still active;
            // otherwise the branch below reloads that scene.
            if (sceneName == currentsceneName)
            {
                if (m_subpageInstance != null)
                {
                    // Title audio is paused before the page changes; the subpage object must have
                    // a SubpageTitleSound component.
                    m_subpageInstance.GetComponent<CYDAVIK.BasicsSubpages.Utils.SubpageTitleSound>().Pause();
                }

                if (m_pagesList.Count > 0)
                {
                    m_pagesList.RemoveAt(m_pagesList.Count - 1);
                }

                if (m_pagesList.Count > 0)
                {
                    BasicsSubpageTypes nextPage = m_pagesList[m_pagesList.Count - 1];
                    // true skips re-registering a back handler for this step back.
                    ShowSubpage(nextPage, true);
                }
                else
                {
                    Destroy(m_subpageInstance);
                    m_subpageInstance = null;
                    m_currentPageType = BasicsSubpageTypes.NONE;
                    CYDAVIK.BasicsLandingPage.MonoMVC.V1.BasicLandingPageManagerMVC.Instance.OnAllSubpagesClosed();
                }

                // Saves the shortened stack; an empty stack is saved as "[]".
                UpdatePlayerPrefs();
            }
            else
            {
                // Reopens the top page by reloading the manager's scene without stacking it, so
                // the stack must hold at least one entry here or the index is out of range.
                var pageToSwitch = m_pagesList[m_pagesList.Count - 1];
                var pageName = pageToSwitch.ToString();
                Debug.Log("mbf sceneName = " + sceneName + " subpage = " + pageName + " " + Time.time);
                var param = new Dictionary<string, string>();
                param.Add("subpage", pageName);

                var sc = new LoadSceneSC(sceneName, param);
                sc.m_doNotStack = true;

                CYDAVIK.Core.Synapse.V1.Transmitter.instance.Send(sc);
            }
        }

        /// <summary>
        /// Writes the stack as JSON, for example [0,11] for ALPHABET then SHAPES, and saves right
        /// away so the stack is stored even if the app stops before a later save.
        /// </summary>
        private void UpdatePlayerPrefs()
        {
            PlayerPrefs.SetString(SUBPAGE_PLAYER_PREFS, JsonConvert.SerializeObject(m_pagesList));
            PlayerPrefs.Save();
        }
        private void OnPrefabFail(string p_error)
        {
            Debug.Log("BasicSubpageManagerMVC, p_error = " + p_error);
        }

        /// <summary>
        /// The language argument is not read; the payload name is always the per-type JSON name,
        /// and the "_cn" fallback happens later in LoadPayload.
        /// </summary>
        private void GetPayload(Language lang)
        {
            m_payloadName = m_jsonName;
        }

        /// <summary>
        /// Sends a message to turn the Shell panel on, but only when the Shell reports it inactive.
        /// </summary>
        private void PatchForSubPageQ()
        {
            // Match the kinks :( 
            // unity may be hidden if the page was loaded via webpage to webpage back navigation
            // So go ahead and activate it
            if (!CYDAVIK.DalneTia.Shell.Shell.instance.isActive)
            {
                CYDAVIK.Core.Synapse.V1.Transmitter.instance.Send(new ChangeShellPanelSC(true));
            }
        }
        //returns content grade level if not empty, otherwise will return en empty string
        public string GetContentGradeLevelIfValid()
        {
            // Null payloads and empty subpage names give an empty string.
            if (m_payload == null || string.IsNullOrEmpty(m_payload.subpageName))
            {
                return string.Empty;
            }

            var gradeLevel = string.Empty;
            // The checks are case-insensitive and run in order, so the first match wins. For
            // example, "sightwords_beginner" gives "prek" and "sightwords_secondgrade" gives
            // "second". A name with none of the four words gives an empty string.
            if (m_payload.subpageName.ToLower().Contains("beginner"))
            {
                gradeLevel = "prek";
            }
            else if (m_payload.subpageName.ToLower().Contains("intermediate"))
            {
                gradeLevel = "kindergarten";
            }
            else if (m_payload.subpageName.ToLower().Contains("advanced"))
            {
                gradeLevel = "first";
            }
            else if (m_payload.subpageName.ToLower().Contains("second"))
            {
                gradeLevel = "second";
            }
            return gradeLevel;
        }
    }
}
