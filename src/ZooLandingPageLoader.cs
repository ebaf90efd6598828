/*
 * Loads the zoo landing UI for the persistent ZooIntro scene and tracks whether that scene must be
 * reloaded after a memory release. WaitForStartPersistentScene shows the progress indicator, waits
 * a frame, then waits on BundleStorage for the prefab. The callback attaches a ZooLandingPage,
 * registers it as persistent and hides the indicator. HandleSC marks the scene as unloaded if it
 * has loaded before, unless ZooIntro is the current scene, and unloads the disabled object; the
 * next successful load then sends LoadSceneSC to bring the scene back.
 */
using System.Collections;
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.UI.V1;
using UnityEngine;
using AssetBundleRequest = CYDAVIK.Assets.V2.AssetBundleRequest;

/// <summary>
/// Parameters keys for transition:
///     "Transition_ParamsId"
/// </summary>
public class ZooLandingPageLoader : BasePageLoader, ISynapseListener<ReleaseMemorySC>, IPersistentSceneLoader
{
    private const string ADDITIONAL_JSON_FILENAME = "ZooLanding/zoolanding_additional_content";
    public static readonly string PREFAB_NAME = "Pages/ZooUI";

    private bool m_sceneUnloaded;
    private bool m_LoadedOnce;

    public string GetPersistentSceneName()
    {
        return "ZooIntro";
    }
    public IEnumerator WaitForStartPersistentScene()
    {
        LoadingIndicatorHandler.instance.ShowProgressIndicator();
        yield return null;
        yield return BundleStorage.instance.WaitForGameObject(PREFAB_NAME, OnGetInstantiatedGameObject, null, this);
    }

    public void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, AssetBundleRequest info)
    {
        Debug.LogWarning("OnGetInstantiatedGameObject called");
        if (!isSuccess || obj == null)
        {
            Debug.LogError("Can not load object " + (info!=null ? info.bundleName : "null") + "in class " + GetType().Name);
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
            return;
        }
        m_additionalContentJson = ADDITIONAL_JSON_FILENAME;

        var zooLandingPage = InitControllerOfType<ZooLandingPage>(obj);
        PersistentScenesContainer.instance.RegisterAsPersistentScene(this, zooLandingPage.gameObject, transform);
        // The flag is cleared before sending, so the reload request goes out once per release.
        if (m_sceneUnloaded)
        {
            Debug.LogWarning("OnGetInstantiatedGameObject scenewas unloaded call scene.");
            m_sceneUnloaded = false;
            Transmitter.instance.Send(new LoadSceneSC(GetPersistentSceneName()));
        }
        m_LoadedOnce = true;
        LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
    }

    public void HandleSC(ReleaseMemorySC command)
    {
        // A release while ZooIntro is the current scene is ignored, so the active scene is kept.
        if (SceneLoader.instance.currentSceneName == GetPersistentSceneName())
        {
            return;
        }

        if (m_LoadedOnce)
        {
            m_sceneUnloaded = true;
        }
        PersistentScenesContainer.instance.UnLoadDisabledObjectWithName(GetPersistentSceneName());
    }
}
