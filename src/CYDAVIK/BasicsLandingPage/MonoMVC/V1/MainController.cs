/*
 * Scene controller for the Basics landing page. Awake shows the progress indicator, registers the
 * static instance, clears a webview cookie and requests asset paths for two audio groups and one
 * language payload group. The response fills an audio-path lookup, chosen by market, and a
 * payload-path lookup, chosen by language. LoadUI then hands the model and view to Facade and
 * creates the landing page manager. LoadUI runs even when the request fails, in which case both
 * lookups stay empty and GetAudioAsset and GetPayloadPath return null.
 */
using CYDAVIK.DalneTia.Webview;
using CYDAVIK.BasicsLandingPage.MonoMVC.V1;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using AppData = CYDAVIK.Core.V1.AppData.AppData;

namespace CYDAVIK.BasicsLandingPage.MonoMVC.V1
{

    public class MainController : SceneController, ITranslator
    {
        /// <summary>
        /// Both audio groups are always requested. PrepareAudioPaths decides by market which of
        /// them are used.
        /// </summary>
        private const string AUDIO_GROUP_KEY_EN = "Landing_Subpages_Audio_en";
        private const string AUDIO_GROUP_KEY_CN = "Landing_Subpages_Audio_cn";

        private const string REQUEST_API_AUDIO_ASSET_INFO = "unity_get_assets";

	    /// <summary>
	    /// The language string is appended here, in InitAssetsList and in PreparePayloadPaths, so
	    /// the requested key and the looked-up key match.
	    /// </summary>
	    private string PAYLOAD_KEY = "basics_payload_";
        
        public static MainController instance { get; private set; }

        public static readonly string BUNDLE_ENDPOINT = "unity_get_bundles";
        
        public static readonly string m_variant = "V4_1_4";

        private LandingPageModel m_model;

        /// <summary>
        /// Keys are audio names without ".mp3"; GetAudioAsset strips that extension before looking
        /// one up.
        /// </summary>
        Dictionary<string, string> m_audioPaths = new Dictionary<string, string>();
        Dictionary<string, string> m_payloadPaths = new Dictionary<string, string>();

        public void Translate()
        {
           
        }

        public void TranslateBack()
        {
            
        }
        
        private void Awake()
        {
            // Turned on before loading starts. BasicLandingPageManagerMVC turns it off about a
            // second after the payload is shown.
            LoadingIndicatorHandler.instance.ShowProgressIndicator();
            
            base.Init();

            instance = this;

            UnityWebviewController.instance.m_Webview.CleanCookie("lastactivityarea");
            
            ClientLoggedIn(true);
        }

        /// <summary>
        /// The flag is not read. Each call makes a new model and requests the asset list again.
        /// </summary>
        private void ClientLoggedIn(bool obj)
        {
            m_model = new LandingPageModel();
            m_model.GetStartModelCommands();
            
            InitAssetsList();
           
        }

        public void InitAssetsList() {
            Dictionary<string, string> l_parameters = new Dictionary<string, string>();
            // Hand-built JSON with a single array of three keys, for example
            // [["Landing_Subpages_Audio_en","Landing_Subpages_Audio_cn","basics_payload_<language>"]].
            l_parameters.Add("arguments", "[[\"" + AUDIO_GROUP_KEY_EN + "\",\"" + AUDIO_GROUP_KEY_CN + "\",\"" + PAYLOAD_KEY + MarketAndLanguage.GetLanguageString() + "\"]]");

            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<AssetPathPayload>>(
                REQUEST_API_AUDIO_ASSET_INFO, l_parameters, OnRequestCompleteAudioAssetInfo);
        }

        private void OnRequestCompleteAudioAssetInfo(CYDAVIKWebServicesResponse<AssetPathPayload> jsonPayload)
        {
            // A failed request is only logged. A null response skips path setup, but LoadUI still
            // runs.
            if (jsonPayload == null || !jsonPayload.m_success)
            {
                Debug.LogError(
                    "[MainController]: Failed getting assets!");
            }
	     
            CYDAVIKWebServicesResponse<AssetPathPayload> assetPathResponse = jsonPayload;
            if (assetPathResponse != null)
            {
                PrepareAudioPaths(assetPathResponse.m_payload);
                PreparePayloadPaths(assetPathResponse.m_payload);
            }

            LoadUI();

            
        }



        private void PrepareAudioPaths(AssetPathPayload p_assetPathPayload)
        {
            if (p_assetPathPayload == null)
            {
                return;
            }
            var assetInfo = p_assetPathPayload.assetInfo;
            if (assetInfo == null)
            {
                Debug.LogError("There was no audio paths in the payload.");
                return;
            }
            #region US_PAYLOAD
            // The US market takes the English group dictionary as a whole. Other markets copy
            // English first and then Chinese into the existing dictionary, so a key found in both
            // ends up with the Chinese path.
            if (AppData.Market == MarketInfo.US)
            {
                if (assetInfo.ContainsKey(AUDIO_GROUP_KEY_EN))
                {
                    m_audioPaths = assetInfo[AUDIO_GROUP_KEY_EN];
                }
            }
            else
            {
                if (assetInfo.ContainsKey(AUDIO_GROUP_KEY_EN))
                {
                    foreach (KeyValuePair<string, string> l_kv in assetInfo[AUDIO_GROUP_KEY_EN])
                    {
                        m_audioPaths[l_kv.Key] = l_kv.Value;
                    }
                }

                if (assetInfo.ContainsKey(AUDIO_GROUP_KEY_CN))
                {
                    foreach (KeyValuePair<string, string> l_kv in assetInfo[AUDIO_GROUP_KEY_CN])
                    {
                        m_audioPaths[l_kv.Key] = l_kv.Value;
                    }
                }
            }
            #endregion
        }

        private void PreparePayloadPaths(AssetPathPayload p_assetPathPayload)
        {
            if (p_assetPathPayload == null)
            {
                return;
            }
            Dictionary<string, Dictionary<string, string>> l_assetInfo = p_assetPathPayload.assetInfo;
            string l_payloadGroupKey = PAYLOAD_KEY + MarketAndLanguage.GetLanguageString();
            // Entries are merged into m_payloadPaths, and a repeated key takes the latest value.
            if (l_assetInfo != null && l_assetInfo.ContainsKey(l_payloadGroupKey))
            {
                foreach (KeyValuePair<string, string> l_kv in l_assetInfo[l_payloadGroupKey])
                {
                    m_payloadPaths[l_kv.Key] = l_kv.Value;
                }
            }
        }



        public void LoadUI()
        {
			// Model and view are given to Facade before the landing page manager is created.
			Facade.instance.SetNewModel(m_model);
            Facade.instance.SetNewView(this.GetComponent<View>());
            

			BasicLandingPageManagerMVC.Create(AppData.Market);
		}

        public string GetAudioAsset(string audioKey)
        {
        
				// Every ".mp3" in the key is removed, so "hello.mp3" is looked up as "hello".
				if (audioKey.Contains(".mp3"))
				{
					audioKey = audioKey.Replace(".mp3", string.Empty);
				}

            if (m_audioPaths != null && m_audioPaths.ContainsKey(audioKey))
            {
                return m_audioPaths[audioKey];
            }

            return null;
        }

        public string GetPayloadPath(string p_payloadKey)
        {
            // Returns null for an unknown key, as GetAudioAsset does.
            if (m_payloadPaths != null && m_payloadPaths.ContainsKey(p_payloadKey))
            {
                return m_payloadPaths[p_payloadKey];
            }

            return null;
        }
 
    }
}
