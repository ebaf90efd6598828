/*
 * Loads the shell UI once and keeps it alive across scene loads. Start makes this loader the
 * static instance and destroys any earlier one's GameObject. It then picks the additional-content
 * asset path by market and asks BundleStorage to instantiate the ShellUI prefab. The callback
 * attaches a Shell controller and a canvas auto-resizer.
 */
using CYDAVIK.Core.V1;
using CYDAVIK.Core.V1.AppData;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Assets.V2;
using CYDAVIK.UI.V1;

namespace CYDAVIK.DalneTia.Shell
{
    public class ShellLoader : BasePageLoader
    {
        //----------------------------------------------------------
		//----------------Public params
		//----------------------------------------------------------
        public static readonly string PREFAB_NAME = "ShellUI";
        public static readonly string ASSET_ADDITIONAL_CONTENT = "Shell/ShellAdditionalContent";
        public static readonly string ASSET_ADDITIONAL_CONTENT_INTERNATIONAL = "Shell/ShellAdditionalContent_International";
        public static ShellLoader instance { get; private set; }

        private void Start()
        {
            // A newer loader replaces the old one, so only one persists under DontDestroyOnLoad.
            if(instance != null)
                Destroy(instance.gameObject);
            instance = this;
            DontDestroyOnLoad(this.gameObject);
            // Every market other than US gets the international content asset.
            m_additionalContentJson = (AppData.Market != MarketInfo.US) 
            ? ASSET_ADDITIONAL_CONTENT_INTERNATIONAL 
            : ASSET_ADDITIONAL_CONTENT;
            
            BundleStorage.instance.GetInstantiatedGameObject(PREFAB_NAME, OnGetInstantiatedGameObject, null, this);
        }

        public void OnGetInstantiatedGameObject (bool isSuccess, UnityEngine.GameObject obj, CYDAVIK.Assets.V2.AssetBundleRequest info) 
        {
            // On failure the method returns early, so no Shell controller or resizer is added;
            // info may be null, which the message guards against.
            if (!isSuccess || obj == null) 
            {
                UnityEngine.Debug.LogError ("Can not load object " + (info == null ? "null" : info.bundleName) + "in class " + this.GetType ().Name);
                return;
            }
            InitControllerOfType<Shell> (obj);
            obj.AddComponent<CanvasScaleAutoResizer> ();
        }
    }
}
