/*
 * Requests the furniture shop prefab from BundleStorage when Start runs. The callback logs the
 * bundle name if the load fails or the object is null. Otherwise it records the additional-content
 * name and attaches a FurnitureShopLandingPage controller.
 */
using CYDAVIK.Assets.V2;
using CYDAVIK.WebServices.V1;
using UnityEngine;

public class FurnitureShopLandingPageLoader : BasePageLoader
{
    public static readonly string PREFAB_NAME = "Pages/FurnitureShopLandingUI";
    public static readonly string ASSET_ADDITIONAL_CONTENT = "FurnitureShopAdditionalContent";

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
            // The content name is stored before the controller is attached.
            m_additionalContentJson = ASSET_ADDITIONAL_CONTENT;
            InitControllerOfType<FurnitureShopLandingPage>(obj);
        }
    }
}
