/*
 * Loader for the parent home page. Start reads the market and language, then requests the
 * page-build endpoint, and the returned payload decides which additional-content JSON to use.
 * Outside the international market, the loader first fetches the page's audio asset list; in every
 * case it then starts loading the main UI prefab from resources. When the prefab is ready,
 * InitController shows the shell panel and passes the payload, market and audio map to the
 * ParentHomepage controller.
 */
using UnityEngine;
using CYDAVIK.Pages.V1;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Assets.V2;
using CYDAVIK.UnityAudio.V1;
using System.Collections.Generic;
using CYDAVIK.Core.V1.Utils;
using Newtonsoft.Json;
using Core.Localization.LinguaFranca.Runtime;

namespace CYDAVIK.DalneTia.ParentHomePage
{
    /// <summary>
    /// Parent Homepage Loader class
    /// </summary>
    public class ParentHomepageLoader : DynamicBasePageLoader
    {
        private const string ASSETS_ENDPOINT = "unity_get_assets";
        private const string ASSETS_KEY = "parent_homepage";
        
        public static readonly string PREFAB_NAME                   = "UIComponents/ParentHomepageUI"; 
        public static readonly string BUNDLE_PACKAGE_NAME           = "ParentHomeLandingUI_Test.unity3d";
        public static readonly string ASSET_BUNDLE_KEY              = "UIComponents/ParentHomepageUI";        
        /// <summary>
        /// {0} is filled with "with_assessement" or with the market enum's name, as in
        /// parenthomepage_additional_INTERNATIONAL_json.
        /// </summary>
        public static readonly string ADDITIONAL_JSON_FILENAME      = "parenthomepage_additional_{0}_json";
        public static readonly string BUILD_PARENT_HOMEPAGE_ENDPOINT = "homepage_build_parent";
        
        private Language m_currentLanguage;
        private MarketLocation m_currentMarket;
        private ParentHomePagePayload m_payload;
        /// <summary>
        /// Starts empty and stays empty for the international market or after a failed asset fetch,
        /// so in those cases the page preloads no rollover sounds.
        /// </summary>
        private Dictionary<string, string> m_audioAssets = new Dictionary<string, string>();

        string m_additionalPrefabName;

        /// <summary>
        /// Fetch the Manifest URLs and start the creation of the LandingPage
        /// </summary>
        private void Start()
        {
            MarketAndLanguage.Initialize(out m_currentMarket, out m_currentLanguage);

            Debug.Log("currentLanguage = " + m_currentLanguage);
            Debug.Log("currentMarket = " + m_currentMarket);

            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<ParentHomePagePayload>>
                (BUILD_PARENT_HOMEPAGE_ENDPOINT, null, OnEndpointCallback);
        }

        private void OnEndpointCallback(CYDAVIKWebServicesResponse<ParentHomePagePayload> p_response)
        {
            m_payload = p_response.m_payload;
            Debug.Log(GetType() + " class \npayload = " + m_payload);

            if(m_currentMarket != MarketLocation.INTERNATIONAL)
            {
                // This is an exact match on "TRUE"; any other value picks the market-specific
                // file.
                if(m_payload.assessment_center_info.show_button == "TRUE")
                {
                    m_additionalPrefabName = string.Format(ADDITIONAL_JSON_FILENAME, "with_assessement");
                }
                else
                {
                    m_additionalPrefabName = string.Format(ADDITIONAL_JSON_FILENAME, m_currentMarket);
                }

                // The endpoint receives one argument list holding the asset key, serialised as
                // [["parent_homepage"]].
                Dictionary<string, string> parameters = new Dictionary<string, string> { { "arguments", JsonConvert.SerializeObject(new object[] { new string[] { ASSETS_KEY } }) } };

                WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<GetAssetsPayload>>
                (ASSETS_ENDPOINT, parameters, OnAudioAssetsDownloaded);
            }
            else
            {
                m_additionalPrefabName = string.Format(ADDITIONAL_JSON_FILENAME, m_currentMarket);
                StartGetMainUIPrefab(ASSET_BUNDLE_KEY, "NoVariant", null, BUNDLE_PACKAGE_NAME, m_additionalPrefabName, AssetSourceType.RESOURCES_ALWAYS_IN_BUILD);
            }
        }

        private void OnAudioAssetsDownloaded(CYDAVIKWebServicesResponse<GetAssetsPayload> data)
        {
            if (data.m_payload != null && data.m_payload.m_assets.ContainsKey(ASSETS_KEY))
            {
                GetAssetsPayload payload = data.m_payload;
                m_audioAssets = payload.m_assets[ASSETS_KEY];
            }
            else
            {
                // A missing list is not fatal; the page still loads, just without rollover sounds.
                Debug.LogError("Could not download assets list from GetAssets, using key: parent_homepage");
            } 

            StartGetMainUIPrefab(ASSET_BUNDLE_KEY, "NoVariant", null, BUNDLE_PACKAGE_NAME, m_additionalPrefabName, AssetSourceType.RESOURCES_ALWAYS_IN_BUILD);
        }

        /// <summary>
        /// Send Command to Init Page Controller with a successfull prefab load
        /// </summary>
        override public BasePage InitController(GameObject obj)
        {
            Transmitter.instance.Send(new ChangeShellPanelSC(true));

            // The controller receives its data right after InitControllerOfType returns. The three
            // setters supply the values that OnAllPendingContentInstantiated,
            // SetupPointerEventHandler and HandleSC later read.
            ParentHomepage controller = InitControllerOfType<ParentHomepage>(obj);
            controller.SetParentHomePagePayload(m_payload);
            controller.SetCurrentMarketLocation(m_currentMarket);
            controller.SetAudioMap(m_audioAssets);
            return controller;
        }
    }
}
