using CYDAVIK.Assets.V2;
using CYDAVIK.Core.V1.Settings;
using UnityEngine;

namespace CYDAVIK.ParentDashboard.V1
{
    /// <summary>
    /// Loads the curriculum overview landing page (scene "ParentCurriculumLanding"), as the learning-path landing
    /// loader does for its page.
    /// </summary>
    public class ParentCurriculumLandingLoader : BasePageLoader
    {
        private readonly string PREFAB_NAME_PREFIX = "CurriculumLanding_";
        private readonly string ADDITIONAL_CONTENT_NAME = "ParentCurriculumLevel/ParentCurriculumLandingAdditionalContent";

        void Start()
        {
            m_additionalContentJson = ADDITIONAL_CONTENT_NAME;
            BundleStorage.instance.GetInstantiatedGameObject(PREFAB_NAME_PREFIX + QualityManager.DeviceTypeString, OnGetInstantiatedGameObject,
                null, this, false, false, AssetSourceType.REGULAR);
        }

        private void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, AssetBundleRequest info)
        {
            if (!isSuccess || obj == null)
            {
                Debug.LogError("Can not load object " + (info == null ? "null" : info.bundleName) + " in class " + GetType().Name);
                return;
            }

            InitControllerOfType<ParentCurriculumLandingPage>(obj);
        }
    }
}
