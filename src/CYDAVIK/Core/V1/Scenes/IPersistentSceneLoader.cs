/*
 * A loader whose page stays alive across scene changes inside PersistentScenesContainer. The
 * container runs WaitForStartPersistentScene when the scene is requested while its page is not
 * loaded; the loader then registers the page it built.
 */
using System.Collections;

namespace CYDAVIK.Core.V1.Scenes
{
    public interface IPersistentSceneLoader
    {
        string GetPersistentSceneName();

        IEnumerator WaitForStartPersistentScene();
    }
}
