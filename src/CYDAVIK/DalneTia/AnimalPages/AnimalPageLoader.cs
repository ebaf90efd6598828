/*
 * Builds an animal page from the id given at scene load or by a later ChangeAnimalPageSC. The
 * animal's info and the list of animals in its section come from the shared data cache, and then
 * the audio asset map is fetched from a web service. Only after that reply does the loader
 * instantiate the page prefab, or reuse the instance it already has, and hand the page its id,
 * info, list, audio map and bundle name. Every reload goes through the same path from LoadPage to
 * the asset callback, so the fields always hold the most recently requested animal.
 */
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Pages.V1;
using CYDAVIK.WebServices.V1;

using Newtonsoft.Json;

using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.DalneTia.AnimalPages
{
   public class AnimalPageLoader : DynamicBasePageLoader, ISynapseListener<ChangeAnimalPageSC>
    {
        public static readonly string ASSET_BUNDLE_KEY  = "AnimalPageUI";
        public static readonly string PREFAB_NAME       = "Pages/AnimalPageUI";

        const string ADDITIONAL_JSON_FILENAME   = "_additional_json";
        const string ANIMAL_INFO_ENDPOINT       = "animal_get_info";
        const string ASSETS_ENDPOINT            = "unity_get_assets";
        const string ASSETS_KEY                 = "animal_pages_";

        string m_id;
        AnimalInfo m_animalInfo;
        List<string> m_animalList;
        /// <summary>
        /// Starts empty and is replaced when the asset reply contains this animal's key; otherwise
        /// it is reset to an empty map.
        /// </summary>
        Dictionary<string, string> m_audioAssets = new Dictionary<string, string>();

        void Start()
        {
            m_id = SceneLoader.instance.navigateParameters["id"];
            LoadPage();
        }

        public void HandleSC(ChangeAnimalPageSC command)
        {
            m_id = command.m_parameters["id"];
            LoadPage();
        }

        void LoadPage()
        {
            // A missing cache entry ends the load here, so no asset request is sent and no page is
            // set up.
            m_animalInfo = ((ELAMWSDataCache)MWSDataCache.instance).GetAnimalInfo(m_id);
            if (m_animalInfo == null)
            {
                Debug.LogError("Cannot load animal page without animal info");
                return;
            }
            // Passes true only when the section is exactly "farm"; every other section gets the
            // other enumeration.
            m_animalList = ((ELAMWSDataCache)MWSDataCache.instance).GetAnimalEnumerate(m_animalInfo.m_section == "farm" ? true : false);

            // Load the sounds for the media player and VO
            Dictionary<string, string> postData = new Dictionary<string, string> { { "arguments", JsonConvert.SerializeObject( new object[] { new string[] { ASSETS_KEY + m_id } } ) } };
            // The arguments field is a JSON array holding one array with the asset key, so for id
            // cow it is [["animal_pages_cow"]]; the reply is handled in OnAudioAssetsDownloaded.
            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<GetAssetsPayload>>(
                    ASSETS_ENDPOINT,
                    postData,
                    OnAudioAssetsDownloaded);
        }

        void OnAudioAssetsDownloaded(CYDAVIKWebServicesResponse<GetAssetsPayload> data)
        {
            // We must explicitly check
            if (data.m_payload != null && data.m_payload.m_assets.ContainsKey(ASSETS_KEY + m_id))
            {
                GetAssetsPayload payload = data.m_payload;

                m_audioAssets = payload.m_assets[ASSETS_KEY + m_id];
            }
            else
            {
                Debug.LogError("Could not download assets list from GetAssets, using key: animal_pages_" + m_id);
                m_audioAssets = new Dictionary<string, string>();
            }

            m_additionalContentJson     = m_id + ADDITIONAL_JSON_FILENAME;
            m_mainUIAssetSource         = AssetSourceType.RESOURCES_ALWAYS_IN_BUILD;

            // The first load instantiates the prefab and finishes setup in
            // OnGetInstantiatedGameObject; a later animal change reuses the existing instance,
            // sets it up again and extracts the additional assets here.
            if (m_gameObjectInstance == null)
            {
                BundleStorage.instance.GetInstantiatedGameObject(PREFAB_NAME,
                    new BundleStorage.GetGameObjectCallback(OnGetInstantiatedGameObject),
                    null,
                    this);
            }
            else
            {
                AnimalPage animalPage = m_gameObjectInstance.GetComponent<AnimalPage>();
                SetupPage(animalPage);
                ExtractAdditionalAssets();
            }

        }

        public void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, AssetBundleRequest info)
        {
            if (!isSuccess || obj == null)
            {
                Debug.LogError("Can not load object " + (info == null ? "null" : info.bundleName) + "in class " + GetType().Name);
                return;
            }

            AnimalPage animalPage = InitControllerOfType<AnimalPage>(obj);

            SetupPage(animalPage);
        }

        void SetupPage(AnimalPage page)
        {
            // The page is initialized with the id before it receives the info, the animal list,
            // the audio map and the bundle name.
            page.Initialize(m_id);

            page.SetAnimalInfo(m_animalList, m_animalInfo);

            page.SetAudioMap(m_audioAssets);

            page.SetBundleName(ASSET_BUNDLE_KEY);
        }
    }
}
