/*
 * Calls Init on Awake. On Start it creates a KeyboardModel, hands it to the notes loader, and
 * registers the model and this object's View with the Facade.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using SceneController = CYDAVIK.Core.V1.Frameworks.MonoMVC.SceneController;

public class KeyboardSceneController : SceneController
{
    public NotesLoader m_NotesLoader;

    void Awake()
    {
        Init();
    }
    
    void Start()
    {
        m_NotesLoader.KeyboardModel = new KeyboardModel();
        Facade.instance.SetNewModel(m_NotesLoader.KeyboardModel);
        Facade.instance.SetNewView(GetComponent<View>());
    }
}
