/*
 * Loads the TimeLimitWarningUI prefab from the asset bundles at Start and hands it to a
 * TimeLimitWarning controller, adding a CanvasScaleAutoResizer on success.
 */
using CYDAVIK.Assets.V2;
using CYDAVIK.UI.V1;
using UnityEngine;

namespace CYDAVIK.DalneTia.TimeLimitWarning
{
    public class TimeLimitWarningLoader : BasePageLoader
    {
        public static readonly string PREFAB_NAME = "TimeLimitWarningUI";
        public static readonly string ASSET_ADDITIONAL_CONTENT = PREFAB_NAME + "/" + PREFAB_NAME + "AdditionalContent";

        public static TimeLimitWarningLoader instance { get; private set; }

        void Start()
        {
            // Unlike the page itself, a newer loader replaces the older one: the previous
            // instance's object is destroyed and this one is kept across scenes.
            if (instance != null)
            {
                Destroy(instance.gameObject);
            }
            instance = this;
            DontDestroyOnLoad(gameObject);

            // Resolves to TimeLimitWarningUI/TimeLimitWarningUIAdditionalContent.
            m_additionalContentJson = ASSET_ADDITIONAL_CONTENT;

            BundleStorage.instance.GetInstantiatedGameObject(PREFAB_NAME, OnGetInstantiatedGameObject, sender: this);
        }

        public void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, AssetBundleRequest info)
        {
            // On failure an error naming the bundle, or null when no request info came back, is
            // logged and no retry is made.
            if (!isSuccess || obj == null)
            {
                Debug.LogError("Can not load object " + ((info != null) ? info.bundleName : "null") + "in class " + GetType().Name);
            }
            else
            {
                this.InitControllerOfType<TimeLimitWarning>(obj);

                obj.AddComponent<CanvasScaleAutoResizer>();
            }
        }
    }

}
