/*
 * Loads the pets shop prefab through BundleStorage at Start. A successful callback with a non-null
 * object stores the additional-content asset name and then attaches a PetsShopLandingPage. A
 * failure only logs an error naming the bundle, or "null" when no request info came back.
 */
using CYDAVIK.Assets.V2;
using UnityEngine;

public class PetsShopLandingPageLoader : BasePageLoader
{
    public static readonly string PREFAB_NAME = "Pages/PetsShopUI";
    public static readonly string ASSET_ADDITIONAL_CONTENT = "PetShopAdditionalContent";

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
            InitControllerOfType<PetsShopLandingPage>(obj);
        }
    }
}
