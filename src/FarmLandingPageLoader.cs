/*
 * Loads the farm landing UI prefab as a persistent scene and brings it back after memory pressure.
 * WaitForStartPersistentScene shows the loading indicator and waits for the prefab. Its callback
 * builds a FarmLandingPage, registers it with the persistent scene container and hides the
 * indicator. A ReleaseMemorySC received while another scene is current unloads the disabled farm
 * object. If the farm had loaded before, m_sceneUnloaded is set, so the next successful load sends
 * LoadSceneSC to return to the farm scene.
 */
using System.Collections;
using System.Collections.Generic;
using CYDAVIK.Assets.V2;
using CYDAVIK.Pages.V1;
using UnityEngine;
using CYDAVIK.UI.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;

public class FarmLandingPageLoader : BasePageLoader, ISynapseListener<ReleaseMemorySC>, IPersistentSceneLoader
{
    public static readonly string PREFAB_NAME = "Pages/FarmUI";
    private static readonly string ANALYTICS_ADDITIONAL_FILANAME = "farmlanding_additional_content";

    /// <summary>
    /// Set only by a memory release after a completed load, and cleared when the next load sends
    /// LoadSceneSC again.
    /// </summary>
    private bool m_sceneUnloaded = false;
    private bool m_LoadedOnce = false;

    public string GetPersistentSceneName()
    {
        return "FarmIntro";
    }

    public IEnumerator WaitForStartPersistentScene()
    {
        LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
        // Lets one frame pass after the indicator is turned on, before the prefab wait starts.
        yield return null;
     
        yield return BundleStorage.instance.WaitForGameObject(PREFAB_NAME, OnGetInstantiatedGameObject, null, this);
    }

    public void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, AssetBundleRequest info)
    {
        // On failure nothing is registered and m_LoadedOnce keeps its previous value.
        if (!isSuccess || obj == null) {
            Debug.LogError("Can not load object " + (info != null ? info.bundleName : "null") + "in class " + GetType().Name);
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
            return;
        }
        
        m_additionalContentJson = ANALYTICS_ADDITIONAL_FILANAME;
        FarmLandingPage landingPage = InitControllerOfType<FarmLandingPage>(obj);
        
        //add persistent scene to container
        PersistentScenesContainer.instance.RegisterAsPersistentScene(this, landingPage.gameObject, transform);
        //reload persistent scene if unloaded but scene was already loaded
        if (m_sceneUnloaded)
        {
            m_sceneUnloaded = false;
            Transmitter.instance.Send(new LoadSceneSC(GetPersistentSceneName()));
        }

        m_LoadedOnce = true;
            
        LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
    }

    public void HandleSC(ReleaseMemorySC command)
    {
        Debug.LogWarning("---HandleSC(ReleaseMemorySC command)");
        
        //disable leaving scene if returned to to it by some pop-ups etc
        if (SceneLoader.instance.currentSceneName == GetPersistentSceneName()) return;

        if (m_LoadedOnce)
        {
            m_sceneUnloaded = true;
        }
        PersistentScenesContainer.instance.UnLoadDisabledObjectWithName(GetPersistentSceneName());
    }
}
