/*
 * Picks the phone or tablet WeChat prefab at Start and loads it from the asset bundles. On success
 * it wires the prefab to a WeChatPage, parents it under the dashboard container and initializes
 * it.
 */
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Assets.V2;
using UnityEngine;

namespace CYDAVIK.ParentDashboard.V1
{
    public class WeChatPageLoader : BasePageLoader
    {
        private readonly string PHONE_PREFAB_NAME = "WeChat_PopUp_phone";

        private readonly string TABLET_PREFAB_NAME = "WeChat_PopUp_tablet";

        private readonly string PARENT_OBJ_NAME = "ParentDashboardWeChatContainer";

        void Start()
        {
            string prefabToLoad = string.Empty;

            // load appropriate prefab based on device type
            if (QualityManager.GetDeviceType() != HandheldType.TABLET)
            {
                // Every device type other than TABLET gets the phone prefab.
                prefabToLoad = PHONE_PREFAB_NAME;
            }
            else
            {
                prefabToLoad = TABLET_PREFAB_NAME;
            }

            // load it
            BundleStorage.instance.GetInstantiatedGameObject(prefabToLoad, OnGetInstantiatedGameObject, sender: this);
        }

        private void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, AssetBundleRequest info)
        {
            if (!isSuccess || obj == null)
            {
                Debug.LogError("Can not load object " + ((info == null) ? "null" : info.bundleName) + "in class " + name);
            }
            else
            {
                this.InitControllerOfType<WeChatPage>(obj);

                // The container is looked up by name across the scene; if it is absent, the page
                // stays at the scene root.
                GameObject parentObj = GameObject.Find(PARENT_OBJ_NAME);
                if (parentObj != null)
                {
                    obj.transform.SetParent(parentObj.transform);
                }
                WeChatPage weChatPage = obj.GetComponent<WeChatPage>();
                // Initialize runs after parenting and ends by hiding the page, so the page stays
                // invisible until Show is called.
                weChatPage.Initialize();
            }
        }

    }
}
