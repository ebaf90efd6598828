/*
 * Instantiates the customer support group's page prefabs and attaches a page controller to each,
 * chosen by the instantiated object's name. Start starts the instantiation, and each resulting
 * object is handed to OnGetInstantiatedGameObject. An object whose name matches none of the three
 * page names is logged as an error and destroyed.
 */
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.WebServices.V1;
using UnityEngine;

namespace CYDAVIK.ParentDashboard.V1
{
    /// <summary>
    /// Class that instantiates the prefabs of the Grouped Page items
    /// </summary>
    /// 
    /// Loader sits on GameObject
    public class ParentCustomerSupportLoader : GroupedPagesLoader
    {
        /// <summary>
        /// Public so other code can match against the names; ParentCustomerSupportPage.HandleSC
        /// compares against CUSTOMER_SUPPORT_PAGE_NAME.
        /// </summary>
        public const string CUSTOMER_SUPPORT_PAGE_NAME = "ParentCustomerSupport";
        public const string HOW_TO_VIDEOS_PAGE_NAME = "ParentHowToVideos";
        public const string HOW_TO_VIDEO_PLAYER_PAGE_NAME = "HowToVideoPlayer";

        private void Start()
        {
            InstantiatePrefabs();
        }

        protected override void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, AssetBundleRequest info)
        {
            base.OnGetInstantiatedGameObject(isSuccess, obj, info);

            // Matching is by exact, case-sensitive name, so any other name falls to the default
            // case.
            switch (obj.name)
            {
                case CUSTOMER_SUPPORT_PAGE_NAME:
                    InitControllerOfType<ParentCustomerSupportPage>(obj);
                    break;

                case HOW_TO_VIDEOS_PAGE_NAME:
                    InitControllerOfType<ParentHowToVideosPage>(obj);
                    break;

                case HOW_TO_VIDEO_PLAYER_PAGE_NAME:
                    InitControllerOfType<ParentHowToVideoPlayerPage>(obj);
                    break;

                default:
                    Debug.LogError("Customer support grouped pages loader cannot handle page: " + obj.name + ". Destroying instantiated prefab");
                    Destroy(obj);
                    break;
            }

        }
    }
}
