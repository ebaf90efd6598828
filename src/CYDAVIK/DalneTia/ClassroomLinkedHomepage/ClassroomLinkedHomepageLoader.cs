/*
 * Loads the classroom-linked homepage prefab from bundle storage and attaches the
 * ClassroomLinkedHomepage controller to the instance.
 */
using CYDAVIK.Assets.V2;

using UnityEngine;

namespace CYDAVIK.DalneTia.ClassroomLinkedHomepage
{
    public class ClassroomLinkedHomepageLoader : BasePageLoader
    {
        /// <summary>
        /// Resource path of the homepage prefab requested in Start.
        /// </summary>
        public static readonly string PREFAB_NAME = "Pages/ClassroomLinkedAccountUI";

        void Start()
        {
            // Without a BundleStorage instance nothing is requested and no homepage is created.
            if (BundleStorage.instance != null)
            {
                BundleStorage.instance.GetInstantiatedGameObject(
                    PREFAB_NAME,
                    new BundleStorage.GetGameObjectCallback(OnGetInstantiatedGameObject),
                    sender: this);
            }
        }

        /// <summary>
        /// Callback for when the prefab has been downloaded or loaded.
        /// </summary>
        /// <param name="isSuccess">True if the data was successfully downloaded or loaded.</param>
        /// <param name="obj">The GameObject that was loaded. You don't have to use this parameter, because we also pass GUI
        /// to the object it self.</param>
        /// <param name="info">The information about the Asset Request. You can do something with it if you want.
        /// You don't need to use this param at all because the GameObject is already set.</param>
        public void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, AssetBundleRequest info)
        {
            // A failed or null load is only logged; the controller is attached only to a
            // successfully loaded object.
            if (!isSuccess || obj == null)
            {
                UnityEngine.Debug.LogError("Can not load object " + (info == null ? "null" : info.bundleName) + "in class " + GetType().Name);
                return;
            }

            InitControllerOfType<ClassroomLinkedHomepage>(obj);
        }
    }
}
