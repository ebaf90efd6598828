/*
 * Starts loading the toy store prefab from BundleStorage. In the callback it either logs the
 * failed bundle, or sets the additional-content asset name and attaches a ToyStoreLandingPage
 * controller to the new object.
 */
using CYDAVIK.Assets.V2;
using UnityEngine;

public class ToyStoreLandingPageLoader : BasePageLoader
{
    public static readonly string PREFAB_NAME = "Pages/ToyStoreUI";
    public static readonly string ASSET_ADDITIONAL_CONTENT = "ToyStoreAdditionalContent";

    // Use this for initialization
    void Start()
    {
        BundleStorage.instance.GetInstantiatedGameObject(PREFAB_NAME, OnGetInstantiatedGameObject, null, this);
    }

    public void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, CYDAVIK.Assets.V2.AssetBundleRequest info)
    {
        if (!isSuccess || obj == null)
        {
            Debug.LogError("Can not load object " + (info == null ? "null": info.bundleName) + "in class " + this.GetType().Name);
        }
        else
        {
            m_additionalContentJson = ASSET_ADDITIONAL_CONTENT;
            InitControllerOfType<ToyStoreLandingPage>(obj);
        }
    }
}
