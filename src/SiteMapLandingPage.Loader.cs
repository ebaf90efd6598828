/*
 * Loads the site map landing prefab from an asset bundle, using a separate prefab for the CN
 * market, and on success attaches a SiteMapLandingPage controller to the instantiated object.
 */
using CYDAVIK.Assets.V2;
using UnityEngine;

public class SiteMapLandingPageLoader : BasePageLoader
{
    public static readonly string PREFAB_NAME = "Pages/SiteMapLandingUI";
    public static readonly string ASSET_ADDITIONAL_CONTENT = "SiteMapLandingPageAdditionalContent";

    private string m_localizedPrefabName;

    // Use this for initialization
    void Start()
    {
        m_localizedPrefabName = PREFAB_NAME;

        CYDAVIK.Core.V1.AppData.MarketInfo market = CYDAVIK.Core.V1.Utils.MarketAndLanguage.GetMarketInfo();

        if (market == CYDAVIK.Core.V1.AppData.MarketInfo.CN)
        {
            // For the CN market the name becomes "Pages/SiteMapLandingUI_CN"; every other market
            // keeps the plain name.
            m_localizedPrefabName += "_CN";
        }

        BundleStorage.instance.GetInstantiatedGameObject(m_localizedPrefabName, OnGetInstantiatedGameObject, null, this);
    }

    public void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, CYDAVIK.Assets.V2.AssetBundleRequest info)
    {
        if (!isSuccess || obj == null)
        {
            Debug.LogError("Can not load object " + (info == null ? "null": info.bundleName) + "in class " + this.GetType().Name);
        }
        else
        {
            // Set before InitControllerOfType runs, so the additional-content name is in place
            // when the controller is attached. On failure only an error is logged, naming the
            // bundle or "null" when no request info came back.
            m_additionalContentJson = ASSET_ADDITIONAL_CONTENT;
            InitControllerOfType<SiteMapLandingPage>(obj);
        }
    }
}
