/*
 * Loads and shows the Basics landing page. The static Create picks a prefab by market and asks
 * BundleStorage to instantiate it. OnCallback parents the prefab under the scene container, hides
 * it, stores it as Instance and calls Initialize. Initialize requests the list of payload paths,
 * downloads the payload JSON from the CDN and fills the two activity sections from it. Once the
 * payload has page-view data, Track logs one analytics event. The static m_type and Instance carry
 * state from the static loading steps to the spawned component.
 */
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Assets.V2;
using Core.Localization.LinguaFranca.Runtime;
using CYDAVIK.BasicsLandingPage.V1.Payload;
using CYDAVIK.BasicsSubpages.MonoMVC.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace CYDAVIK.BasicsLandingPage.MonoMVC.V1
{
    public class BasicLandingPageManagerMVC : MonoBehaviour
    {
        public static readonly string BUNDLE_BASICS = "landingpage_basics_android.unity3d";
        public static readonly string ASSETS_KEY = "BasicMainMenu";
        /// <summary>
        /// Web-service endpoint that LoadPayloadList calls to get the payload path list.
        /// </summary>
        private const string ENDPOINT = "unity_get_assets";

        /// <summary>
        /// Create picks the US prefab only for MarketInfo.US and the international prefab for every
        /// other market.
        /// </summary>
        private const string PREFAB_NAME_US = "landingpage_US_MVC_prefab_basicslandingpage";
        private const string PREFAB_NAME_INTERNACIONAL = "landingpage_INT_MVC_prefab_basicslandingpage";

        /// <summary>
        /// Set in Awake from the market location and sent as the asset key, unless
        /// AppData.isOldComVersion is true.
        /// </summary>
        private string PAYLOAD_KEY;

        /// <summary>
        /// BundleStorage loads the prefab from this bundle; the instance is renamed to
        /// INSTANCE_NAME and put under the scene object found by CONTAINER_NAME.
        /// </summary>
        private const string BUNDLE_NAME = "BasicsUI";
        private const string INSTANCE_NAME = "BasicsLandingPage";
        private const string CONTAINER_NAME = "SceneController";

        /// <summary>
        /// OnPayloadListLoaded uses this field name for the US market; every other market uses
        /// m_payloadName.
        /// </summary>
        private const string US_PAYLOAD = "landing_page_US_payload";

        private const string INTERNATIONAL_PAYLOAD = "landing_page_INTERNATIONAL_payload";

        /// <summary>
        /// Static so the static OnCallback can pass the market from Create on to Initialize.
        /// </summary>
        private static MarketInfo m_type;

        /// <summary>
        /// Set in OnCallback and cleared in OnDestroy, so it is null before the prefab loads and
        /// after it is destroyed.
        /// </summary>
        public static BasicLandingPageManagerMVC Instance;

        /// <summary>
        /// Null until GetBasicsLandingInfoCompleted deserializes the download; Track polls it each
        /// frame until then.
        /// </summary>
        protected BasicsLandingPageInfoPayload m_payload;
        private String m_payloadName;

        [SerializeField]
        [TranslationKeyIsValueInInspector("Basics Main Landing")]
        public TextMeshProUGUI m_txtSectionOne;
        [TranslationKeyIsValueInInspector("Basics Main Landing")]
        [SerializeField]
        public TextMeshProUGUI m_txtSectionTwo;
        
        /// <summary>
        /// Filled in order from the payload's first and second sections, one element per subpage.
        /// Each array needs at least as many elements as its section has subpages, or the loop
        /// indexes past its end.
        /// </summary>
        public GameObject[] m_firstSectionActivities;
        public GameObject[] m_secondSectionActivities;
        private void Awake()
        {
            if (MarketAndLanguage.GetMarketLocation() == MarketLocation.US)
            {
                PAYLOAD_KEY = "basics_payload_en-US";
            }
            else 
            {
                PAYLOAD_KEY = "basics_payload_zh-CN";
            }
        }

        /// <summary>
        /// Returns ASSETS_KEY, which is the same for every instance.
        /// </summary>
        public string GetAssetKey() {
            return ASSETS_KEY;
        }

        public static void Create(MarketInfo p_type)
        {
            m_type = p_type;
            string l_prefab;

            if (m_type == MarketInfo.US)
            {
                l_prefab = PREFAB_NAME_US;
            }
            else
            {
                l_prefab = PREFAB_NAME_INTERNACIONAL;
            }

            // Starts the asynchronous bundle load; setup goes on in OnCallback.
            OnPrefabLoaded(l_prefab);

            // Sent right after the load request, without waiting for the prefab to arrive.
            Transmitter.instance.Send(new ChangeShellPanelSC(true));
        }

        private void OnDestroy()
        {
            Instance = null;
        }

        private static void OnPrefabLoaded(String p_prefab)
        {
            BundleStorage.instance.GetInstantiatedGameObject(BUNDLE_NAME, OnCallback, p_prefab, null, false, false, AssetSourceType.REGULAR);
        }

        private static void OnCallback(bool isSuccess, GameObject assetLoaded, AssetBundleRequest request)
        {
            // worldPositionStays is false, so the prefab keeps its local layout under the
            // container. Alpha 0 keeps the page hidden until the payload shows whether a subpage
            // opens instead.
            assetLoaded.transform.SetParent(GameObject.Find(CONTAINER_NAME).transform, false);
            assetLoaded.name = INSTANCE_NAME;
            assetLoaded.GetComponent<CanvasGroup>().alpha = 0;
            Instance = assetLoaded.GetComponent<BasicLandingPageManagerMVC>();
            
            // Initialize starts the payload request. Track runs as a coroutine on the new instance
            // and waits for that request's result.
            Instance.Initialize(m_type);
            Instance.StartCoroutine(Instance.Track());
        }

        IEnumerator Track()
        {
            // Waits one frame at a time while the payload or its page-view list is null or empty,
            // so it can wait forever if the payload never has page-view data.
            while (m_payload == null ||
                   m_payload.analyticsPageView == null ||
                   m_payload.analyticsPageView.Count == 0)
            {
                yield return null;
            }
            
            // Only the first page-view entry is logged.
            ViewAnalyticsEvent data = new ViewAnalyticsEvent(
                    m_payload.analyticsPageView[0].url,
                    m_payload.analyticsPageView[0].area,
                    m_payload.analyticsPageView[0].page_detail);
            AnalyticsReceiver.instance.LogEvent(data);
        }

        private void Initialize(MarketInfo p_type)
        {
            m_type = p_type;
            LoadPayloadList();
        }

        /// <summary>
        /// Sets m_payloadName first, because OnPayloadListLoaded reads it. The request argument is
        /// a list holding one key array: with PAYLOAD_KEY "basics_payload_en-US" it serializes to
        /// [["basics_payload_en-US"]].
        /// </summary>
        private void LoadPayloadList()
        {
             SetPayloadKeyName();
            
            string[] l_keys = { AppData.isOldComVersion() ? "basics_payload" : PAYLOAD_KEY
            };

            List<string[]> getAssetsArguments = new List<string[]>();
            getAssetsArguments.Add(l_keys);

            Dictionary<string, string> l_dictionary = new Dictionary<string, string>();
            l_dictionary.Add("arguments", JsonConvert.SerializeObject(getAssetsArguments));

            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<BasicsPayload>>(ENDPOINT, l_dictionary, OnPayloadListLoaded);

        }

        private void OnPayloadListLoaded(CYDAVIKWebServicesResponse<BasicsPayload> payload)
        {
            // In the US market the field is always US_PAYLOAD, so the US value that
            // SetPayloadKeyName gives m_payloadName is read only when m_type and AppData.Market
            // differ.
            String l_field = (m_type == MarketInfo.US ? US_PAYLOAD : m_payloadName); 

            StartCoroutine(LoadPayload(payload, l_field));
        }

        IEnumerator LoadPayload(CYDAVIKWebServicesResponse<BasicsPayload> p_payload, String p_payloadName)
        {
            // The three checks run in order US, CN, INT, and each non-empty dictionary replaces
            // the last one. If both US and INT have entries, INT wins. If all three are empty, the
            // deserialized basics_payload_language dictionary is used.
            if (p_payload.m_payload.m_assetInfo.m_basicsPayload_US.Count > 0)
            {
                p_payload.m_payload.m_assetInfo.m_basicsPayload = p_payload.m_payload.m_assetInfo.m_basicsPayload_US;
            }

            if (p_payload.m_payload.m_assetInfo.m_basicsPayload_CN.Count > 0)
            {
                p_payload.m_payload.m_assetInfo.m_basicsPayload = p_payload.m_payload.m_assetInfo.m_basicsPayload_CN;
            }

            if (p_payload.m_payload.m_assetInfo.m_basicsPayload_INT.Count > 0)
            {
                p_payload.m_payload.m_assetInfo.m_basicsPayload = p_payload.m_payload.m_assetInfo.m_basicsPayload_INT;
            }
            
            string cdn_content_root_url = WebServicesWrapper.instance.GetDomainWithKey("cdn_content_root_url");
            // The path under p_payloadName is added to the CDN root. If the chosen dictionary has
            // no such name, the indexer throws KeyNotFoundException.
            string l_payloadPath = cdn_content_root_url + p_payload.m_payload.m_assetInfo.m_basicsPayload[p_payloadName];

            WWW l_payloadLoader = new WWW(l_payloadPath);

            // Yielding the WWW suspends the coroutine until the download ends, so text is read
            // only after that.
            yield return l_payloadLoader;

            string l_response = l_payloadLoader.text;

            GetBasicsLandingInfoCompleted(l_response);
        }

        /// <summary>
        /// A "subpage" parameter takes priority over "state". The result is true only when the
        /// subpage manager reports that it showed a subpage.
        /// </summary>
        private bool CheckSubpageOpened()
        {
            bool l_deepLink = false;

            Dictionary<string, string> l_params = SceneLoader.instance.navigateParameters;
            if (l_params != null)
            {
                string l_value;
                if (l_params.TryGetValue("subpage", out l_value)) //local basics navigation
                {
                    l_deepLink = BasicSubpageManagerMVC.Instance.ShowSubpage(l_value);
                }
                else if (l_params.TryGetValue("state", out l_value)) //navigation from the webview
                {
                    l_deepLink = BasicSubpageManagerMVC.Instance.ShowSubpageFromWebview(l_value);
                }
            }

            return l_deepLink;
        }

        #region IconsAnimations
        private void GetBasicsLandingInfoCompleted(string response)
        {
            // BasicSubpageManagerMVC.Create is called before the checks below use
            // BasicSubpageManagerMVC.Instance.
            m_payload = JsonConvert.DeserializeObject<BasicsLandingPageInfoPayload>(response);

            BasicSubpageManagerMVC.Create();

            
            bool l_isSubpageOpened = CheckSubpageOpened();
            // With no deep link, the last subpage is restored only when the previous scene is not
            // the user's go-to location.
            if (!l_isSubpageOpened && SceneLoader.instance.LastSceneName != UserDataManager.instance.GetUserGoToLocation())
            {
                l_isSubpageOpened = BasicSubpageManagerMVC.Instance.VerifyLastSubpage();
            }
            // While a subpage is shown the page stays at alpha 0; OnAllSubpagesClosed makes it
            // visible later.
            if (!l_isSubpageOpened)
            {
                this.gameObject.GetComponent<CanvasGroup>().alpha = 1;
            }


            int i = 0;
            int j = 0;
            // The payload must have at least two sections. Section titles are set from the payload
            // and then re-translated when a translation component is attached.
            m_txtSectionOne.text = m_payload.sections[0].sectionName;

            if (m_txtSectionOne.GetComponent<TextToTranslate_BasicsLandingPage>() != null)
            {
                m_txtSectionOne.GetComponent<TextToTranslate_BasicsLandingPage>().RefreshDumpKeyAndTranslate();
            }

            foreach (Subpage subpage in m_payload.sections[0].subpages)
            {

               
                m_firstSectionActivities[i].GetComponent<UISubpageView>().Initialize(subpage);
                i++;
            }

            m_txtSectionTwo.text = m_payload.sections[1].sectionName;

            if (m_txtSectionTwo.GetComponent<TextToTranslate_BasicsLandingPage>() != null)
            {
                m_txtSectionTwo.GetComponent<TextToTranslate_BasicsLandingPage>().RefreshDumpKeyAndTranslate();
            }

            foreach (Subpage subpage in m_payload.sections[1].subpages)
            {
               
                
                m_secondSectionActivities[j].GetComponent<UISubpageView>().Initialize(subpage);
                j++;
            }

            
            // The progress indicator is turned off after one second, whether the landing page or a
            // subpage was shown.
            StartCoroutine(waitThenTurnOffIndicator());

                    

        }

        /// <summary>
        /// If something screws up this gives just enough time for this screen to render.
        /// </summary>
        private IEnumerator waitThenTurnOffIndicator()
        {
            yield return new WaitForSeconds(1f);
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);

        }
        #endregion

        /// <summary>
        /// The US market gets a fixed "_cn"-suffixed name; every other market gets
        /// INTERNATIONAL_PAYLOAD.
        /// </summary>
        private void SetPayloadKeyName()
        {
            if (AppData.Market == MarketInfo.US)
            {
                m_payloadName = "landing_page_INTERNATIONAL_payload_cn";
            }   
            else
            {
                m_payloadName = INTERNATIONAL_PAYLOAD;
            }
            }

        /// <summary>
        /// Shows the page again after it was kept hidden while subpages were open.
        /// </summary>
        public void OnAllSubpagesClosed()
        {
            gameObject.GetComponent<CanvasGroup>().alpha = 1;
        }
    }
}
