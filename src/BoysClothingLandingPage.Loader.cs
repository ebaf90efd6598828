/*
 * Requests the boys' clothing prefab from BundleStorage at Start. When the callback reports
 * success with a non-null object, it records the additional-content asset name and then attaches a
 * BoysClothingLandingPage controller. A failed load only logs the bundle name.
 */
using CYDAVIK.Assets.V2;
using UnityEngine;
using UnityEngine.UI;

public class BoysClothingLandingPageLoader : BasePageLoader
{
    public static readonly string PREFAB_NAME = "Pages/BoysClothingUI";
    public static readonly string ASSET_ADDITIONAL_CONTENT = "BoysClothingAdditionalContent";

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
            InitControllerOfType<BoysClothingLandingPage>(obj);
        }
    }
}
