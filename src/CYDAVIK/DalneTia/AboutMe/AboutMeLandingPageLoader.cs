using UnityEngine;
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.DalneTia.UserData;

namespace CYDAVIK.DalneTia.AboutMe
{
    /// <summary>
    /// Creates an instance of the AboutMe landing page
    /// </summary>
    public class AboutMeLandingPageLoader : BasePageLoader
    {
        #region Constants

        /// <summary>
        /// Name of the prefab to load
        /// </summary>
        private readonly string PREFAB_NAME_PHONE = "Pages/AboutMeUI_Phone";

        /// <summary>
        /// Name of the prefab to load
        /// </summary>
        private readonly string PREFAB_NAME_TABLET = "Pages/AboutMeUI_Tablet";

        /// <summary>
        /// Name of the prefab to load
        /// </summary>
        private readonly string PREFAB_NAME_LIBRARY = "Pages/LibraryAboutMeUI";

        /// <summary>
        /// Name of the game object to be loaded
        /// </summary>
        private readonly string GAMEOBJECT_NAME = "AboutMeUI";

        /// <summary>
        /// Name of the additional content to show on the parent landing page
        /// </summary>
        public static readonly string ASSET_ADDITIONAL_CONTENT = "AboutMe/AboutMeAdditionalContent";
        public static readonly string ASSET_ADDITIONAL_CONTENT_INTERNATIONAL = "AboutMe/AboutMeAdditionalContent_International";

        /// <summary>
        /// Name of the additional content library UI to show on the parent landing page
        /// </summary>
        private readonly string ADDITIONAL_CONTENT_NAME_LIBRARY = "AboutMe/AboutMeLibraryAdditionalContent";

        #endregion

        #region Implementation

        /// <Include>
        ///		<Calls module ="Assets" function ="BundleStorage.GetInstantiatedGameObject"/>
        ///		<Calls module ="AppData" function ="AppData.Market"/>
        ///		<Calls module = "Assets" function ="QualityManager.IsWideScreen"/>
        ///		<Calls module = "DalneTia" function ="UserDataManager.GetMasterAccountType"/>
        ///</Include>
        /// <summary>
        /// Start this instance.
        /// </summary>
        private void Start()
        {
            // Get the correct prefab for the screen type
            string prefab = string.Empty;

            //Library users need a different set of data.
            if (UserDataManager.instance.GetMasterAccountType() == "library")
            {
                //Library additional content does not involve international localization
                m_additionalContentJson = ADDITIONAL_CONTENT_NAME_LIBRARY;
                prefab = PREFAB_NAME_LIBRARY;
            }
            else
            {
                m_additionalContentJson = (AppData.Market != default(MarketInfo)) ? ASSET_ADDITIONAL_CONTENT_INTERNATIONAL : ASSET_ADDITIONAL_CONTENT;

                bool isPhone = QualityManager.IsWideScreen();
                prefab = (isPhone) ? PREFAB_NAME_PHONE : PREFAB_NAME_TABLET;
            }

            BundleStorage.instance.GetInstantiatedGameObject(prefab, OnGetInstantiatedGameObject, null, this);
        }

        /// <summary>
        /// Called when the game object is loaded
        /// </summary>
        /// <param name="isSuccess"></param>
        /// <param name="obj"></param>
        public void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, AssetBundleRequest info)
        {
            if (isSuccess == false || obj == null)
            {
                Debug.LogError("Can not load object " + ((info == null) ? "null" : info.bundleName) + "in class " + this.GetType().Name);
                return;
            }

            // Set the name  of the game object
            obj.name = GAMEOBJECT_NAME;

            InitControllerOfType<AboutMeLandingPage>(obj);
        }

        #endregion
    }
}
