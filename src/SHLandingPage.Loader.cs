/*
 * Creates the student homepage's persistent scene. WaitForStartPersistentScene builds a new
 * GameObject carrying StudentHomepageControl and waits three seconds. It then registers that
 * object as the persistent scene under this transform and adds the scene name to the scene
 * loader's stack-reset list.
 */
using System.Collections;
using UnityEngine;
using CYDAVIK.DalneTia;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.StudentHomepage.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;


public class StudentHomeLandingPageLoader : MonoBehaviour, IPersistentSceneLoader
{
    public static readonly string PREFAB_NAME = "Pages/StudentHomeLandingUI";

    private StudentHomepageControl m_control;

    // IPersistentSceneLoader
    public string GetPersistentSceneName()
    {
        // The same name serves as the persistent scene's name and as the entry passed to
        // AddStackResetScene.
        return "StudentHomepageMain";
    }
    // IPersistentSceneLoader
    public System.Collections.IEnumerator WaitForStartPersistentScene()
    {
        GameObject go = new GameObject();
        m_control = go.AddComponent<StudentHomepageControl>();

        yield return new WaitForSeconds(3);

        PersistentScenesContainer.instance.RegisterAsPersistentScene(this, m_control.gameObject, transform);

        SceneLoader.instance.AddStackResetScene(GetPersistentSceneName());
    }
}
