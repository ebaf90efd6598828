/*
 * Loads the My Tickets page. Start records the additional-content name and asks BundleStorage to
 * instantiate the page prefab. When the asynchronous callback delivers the object, it is handed to
 * the base loader's InitControllerOfType, which attaches a MyTicketsLandingPage controller. A
 * failed or null load is logged and goes no further.
 */
using UnityEngine;
using CYDAVIK.Assets.V2;
using CYDAVIK.Pages.V1;

namespace CYDAVIK.DalneTia.AboutMe
{
    public class MyTicketsPageLoader : BasePageLoader
    {
        readonly string PREFAB_NAME         = "Pages/MyTicketsUI";
        readonly string ADDITIONAL_CONTENT_NAME = "MyTickets/MyTicketsAdditionalContent";

        private void Start()
        {
            // This is stored in the base loader's field before the prefab request starts, so it is
            // already set when the callback runs.
            m_additionalContentJson = ADDITIONAL_CONTENT_NAME;

            BundleStorage.instance.GetInstantiatedGameObject(
                PREFAB_NAME, OnGetInstantiatedGameObject, null, this, false, false, AssetSourceType.REGULAR);
        }

        /// <summary>
        /// Callback from BundleStorage.GetInstantiatedGameObject()
        /// </summary>
        public void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, AssetBundleRequest info)
        {
            if(isSuccess == false || obj == null)
            {
                // The message names the requested bundle when info is present and "null"
                // otherwise; no controller is initialised on this path.
                Debug.LogError("Can not load object " + ( info == null ? "null" : info.bundleName) + "in class " + GetType().Name);
                return;
            }

            //Call generic function to init controller.
            InitControllerOfType<MyTicketsLandingPage>(obj);
        }
    }
}
