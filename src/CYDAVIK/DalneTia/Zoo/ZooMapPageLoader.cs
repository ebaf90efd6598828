/*
 * Loads the zoo map UI prefab from resources that are always in the build and attaches a
 * ZooMapPage controller to it. Start sets the additional content JSON name and the asset source,
 * then asks BundleStorage for the instantiated prefab. The callback logs an error and stops on
 * failure or a null object.
 */
using CYDAVIK.Assets.V2;
using CYDAVIK.Pages.V1;
using UnityEngine;
using AssetBundleRequest = CYDAVIK.Assets.V2.AssetBundleRequest;

namespace CYDAVIK.DalneTia.Zoo
{
    /// <summary>
    /// Parameters keys for transition:
    ///     "Transition_ParamsId"
    /// </summary>
    public class ZooMapPageLoader : DynamicBasePageLoader
    {
        private const string ADDITIONAL_JSON_FILENAME = "zoomap_additional_json";
        public static readonly string PREFAB_NAME = "Pages/ZooMapUI";

        void Start()
        {
            m_additionalContentJson = ADDITIONAL_JSON_FILENAME;
            m_mainUIAssetSource = AssetSourceType.RESOURCES_ALWAYS_IN_BUILD;
            BundleStorage.instance.GetInstantiatedGameObject(PREFAB_NAME, OnGetInstantiatedGameObject);
        }

        public void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, AssetBundleRequest info)
        {
            if (!isSuccess || obj == null)
            {
                // info may be null, in which case the message shows the text null instead of a
                // bundle name.
                Debug.LogError("Can not load object " + (info != null ? info.bundleName : "null") + "in class " + GetType().Name);
                return;
            }

            InitControllerOfType<ZooMapPage>(obj);
        }

    }
}
