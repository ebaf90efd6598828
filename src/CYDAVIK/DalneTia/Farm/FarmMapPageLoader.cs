/*
 * On Start, sets the additional JSON name and marks the main UI as a resource always in the build,
 * then requests the farm map prefab. The callback logs and stops on failure, and otherwise builds
 * a FarmMapPage controller from the loaded object.
 */
using CYDAVIK.Pages.V1;

namespace CYDAVIK.DalneTia.Farm
{
    public class FarmMapPageLoader : DynamicBasePageLoader
    {
        public static readonly string PREFAB_NAME = "Pages/FarmMapUI";
        private const string ADDITIONAL_JSON_FILENAME = "farmmap_additional_json";

        private void Start()
        {
            // Both fields are assigned before the prefab request goes out.
            m_additionalContentJson = ADDITIONAL_JSON_FILENAME;
            m_mainUIAssetSource = CYDAVIK.Assets.V2.AssetSourceType.RESOURCES_ALWAYS_IN_BUILD;
            CYDAVIK.Assets.V2.BundleStorage.instance.GetInstantiatedGameObject(PREFAB_NAME, OnGetInstantiatedGameObject);
        }
        
        public void OnGetInstantiatedGameObject(bool isSuccess, UnityEngine.GameObject obj, CYDAVIK.Assets.V2.AssetBundleRequest info)
        {
            if (!isSuccess || obj == null) {
                UnityEngine.Debug.LogError("Can not load object " + (info != null ? info.bundleName : "null") + "in class " + GetType().Name);
                return;
            }

            InitControllerOfType<FarmMapPage>(obj);
        }
    }
}
