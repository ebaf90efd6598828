/*
 * Prepares a page prefab's controller and optionally loads extra page data for it. A subclass
 * calls InitControllerOfType (or InitController) with the instantiated object; that gets or adds
 * the controller component and, when m_additionalContentJson names an asset, asks BundleStorage
 * for that text asset. OnAssetsTextLoaded later deserializes the JSON into a BasePageContent and
 * hands it to the object's BasePageWithParameters component. Awake turns on the loading indicator,
 * and InitControllerOfType turns it off when there is nothing extra to load.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;
using UnityEngine.SceneManagement;
using CYDAVIK.Assets.V2;
using AssetBundleRequest = CYDAVIK.Assets.V2.AssetBundleRequest;
using CYDAVIK.UI.V1;
using CYDAVIK.Pages.V1;

public class BasePageLoader : MonoBehaviour
{
    private GameObject m_objectInstance;
    /// <summary>
    /// Wraps the private field so subclasses can read and replace the instance that
    /// OnAssetsTextLoaded later writes into.
    /// </summary>
    protected GameObject m_gameObjectInstance { get { return m_objectInstance; } set { m_objectInstance = value; } }

    protected BasePageWithParameters m_uiControllerWithParameters;
    protected string m_additionalContentJson;
    private BasePageContent m_basePageContent;

    protected virtual void Awake()        //Called in inherited class
    {
        if (LoadingIndicatorHandler.instance != null)
        {
            // Only the "ApplicationEntryPoint" scene skips the indicator. Nothing happens when no
            // LoadingIndicatorHandler instance exists.
            if (SceneManager.GetActiveScene().name != "ApplicationEntryPoint")
            {
                //Enabled the loading indicator if the scene is not entry point or shell
                LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
            }
        }
    }

    protected bool IsForPersistantContainer()
    {
        // Any parent transform counts, so a loader placed at the scene root returns false.
        return transform.parent != null;
    }

    /// <summary>
    /// Called in parent class (after the components are loaded and defined via BasePageWithParameters.cs)
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public virtual BasePage InitController(GameObject obj)          //Called in parent class
    {
        Debug.Log("Override this function to add you custom controller");

        BasePage ctrl = obj.GetComponent<BasePage>();
        // The load starts asynchronously here, and the controller is returned before the content
        // arrives.
        if (!string.IsNullOrEmpty(m_additionalContentJson))
        {
            ExtractAdditionalAssets();
        }

        if (ctrl == null)
        {
            ctrl = obj.AddComponent<BasePage>();
        }
        return ctrl;
    }

    public virtual T InitControllerOfType<T>(GameObject obj) where T : BasePage
    {
        // This must be stored before the asset request, because OnAssetsTextLoaded drops the
        // content when the instance is null.
        m_gameObjectInstance = obj;

        T ctrl = null;

        if ((ctrl = m_gameObjectInstance.GetComponent<T>()) == null)
        {
            ctrl = m_gameObjectInstance.AddComponent<T>();
        }

        m_uiControllerWithParameters = m_gameObjectInstance.GetComponent<BasePageWithParameters>();

        // Both a BasePageWithParameters component and a non-empty asset name are needed to load
        // data. In every other case there is nothing left to wait for, so the indicator is hidden
        // at once.
        if (m_uiControllerWithParameters != null && !string.IsNullOrEmpty(m_additionalContentJson))
        {
            ExtractAdditionalAssets();
        }else if (LoadingIndicatorHandler.instance != null)
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
        }

        return ctrl;
    }

    protected virtual void ExtractAdditionalAssets()     //Called in InitControlelrOfType - 
    {
        Debug.Log("Extracting additional assets from bundle or resource");

        //Load the Component and related parameter from resource always at build
        BundleStorage.instance.GetUnityObject<TextAsset>(m_additionalContentJson,
            OnAssetsTextLoaded,
            AssetSourceType.RESOURCES_ALWAYS_IN_BUILD
        );
    }

    protected virtual void OnAssetsTextLoaded(bool isSuccess, TextAsset assetLoaded, AssetBundleRequest request)
    {
        if (isSuccess)
        {
            // The data is applied only when the load succeeded, an instance was stored and the
            // text is non-empty; otherwise only an error is logged.
            if (m_gameObjectInstance != null && assetLoaded != null && !string.IsNullOrEmpty(assetLoaded.text))
            {
                m_basePageContent = JsonConvert.DeserializeObject<BasePageContent>(assetLoaded.text);     //Use this Serialization only when a controller is needed
                m_gameObjectInstance.GetComponent<BasePageWithParameters>().AddAdditionalData(m_basePageContent);
            }
            else
            {
                Debug.LogError("No additional content json found!");
            }
        }else
        {
            // Reading request.assetName sits in a try block, so an exception such as a null
            // request is logged instead of escaping the callback.
            try {
                Debug.LogError("Error to load Additional text asset: " + request.assetName);
            }catch(Exception ex)
            {
                Debug.LogError(ex);
            } 
		}
    }
}
