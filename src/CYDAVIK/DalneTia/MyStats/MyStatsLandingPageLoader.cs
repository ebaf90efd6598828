/*
 * Loads and instantiates the MyStats page prefab from bundle storage, points the base loader at
 * the additional content path, and attaches a MyStatsLandingPage controller to the created object.
 */
using CYDAVIK.Assets.V2;
using CYDAVIK.Pages.V1;
using UnityEngine;
using AssetBundleRequest = CYDAVIK.Assets.V2.AssetBundleRequest;

namespace CYDAVIK.DalneTia.MyStats
{
    public class MyStatsLandingPageLoader : BasePageLoader
    {
        private readonly string PREFAB_NAME = "Pages/MyStatsUI";
        private readonly string ADDITIONAL_CONTENT_NAME = "MyStats/MyStatsAdditionalContent";

        private void Start()
        {
            m_additionalContentJson = ADDITIONAL_CONTENT_NAME;
            BundleStorage.instance.GetInstantiatedGameObject(PREFAB_NAME, OnGetInstantiatedGameObject, null, this);
        }

        public void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, AssetBundleRequest info)
        {
            // A failed load or a null object logs the bundle name and attaches no controller.
            if (isSuccess == false || obj == null)
            {
                Debug.LogError("Can not load object " + (info == null ? "null" : info.bundleName) + "in class " + GetType().Name);
                return;
            }

            InitControllerOfType<MyStatsLandingPage>(obj);
        }
    }
}
