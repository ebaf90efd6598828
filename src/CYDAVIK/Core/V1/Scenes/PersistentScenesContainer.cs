/*
 * Keeps the pages of persistent scenes (ZooIntro, FarmIntro, ClassroomMain, StudentHomepageMain)
 * alive across scene changes. The loaders sit under this object in the entry scene; each one is
 * known by the scene name it answers for. A scene whose loader is known but whose page is not
 * built (or was unloaded to free memory) is "unloaded": LoadUnloadedPersistentScene runs the
 * loader, which registers the page it built, and then SceneLoader shows it. Showing a persistent
 * scene loads its own empty Unity scene of the same name (putting away the scene it replaces), then
 * enables its page and disables the others.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CYDAVIK.Core.Synapse.V1;
using UnityEngine;

namespace CYDAVIK.Core.V1.Scenes
{
    public class PersistentScenesContainer : MonoBehaviour
    {
        private Dictionary<string, IPersistentSceneLoader> m_loaders = new Dictionary<string, IPersistentSceneLoader>();
        private Dictionary<string, GameObject> m_persistentObjects = new Dictionary<string, GameObject>();

        public static PersistentScenesContainer instance { get; private set; }

        private void Awake()
        {
            instance = this;
            DontDestroyOnLoad(gameObject);

            foreach (MonoBehaviour behaviour in GetComponentsInChildren<MonoBehaviour>(true))
            {
                IPersistentSceneLoader loader = behaviour as IPersistentSceneLoader;

                if (loader != null)
                {
                    m_loaders[loader.GetPersistentSceneName()] = loader;
                }
            }
        }

        /// <summary>
        /// True when a loader answers for the scene but its page is not built.
        /// </summary>
        public bool IsUnloadedPersistentScene(string sceneName)
        {
            return sceneName != null && m_loaders.ContainsKey(sceneName) && !IsPersistantScene(sceneName);
        }

        /// <summary>
        /// True when the scene's page is built and kept here.
        /// </summary>
        public bool IsPersistantScene(string sceneName)
        {
            GameObject persistentObject;

            return sceneName != null && m_persistentObjects.TryGetValue(sceneName, out persistentObject) && persistentObject != null;
        }

        /// <summary>
        /// Runs the scene's loader until its page is built, then lets SceneLoader show it.
        /// </summary>
        public IEnumerator LoadUnloadedPersistentScene(string sceneName, LoadSceneSC command)
        {
            IPersistentSceneLoader loader;

            if (!m_loaders.TryGetValue(sceneName, out loader))
            {
                Debug.LogError("PersistentScenesContainer: no loader for persistent scene " + sceneName);
                SceneLoader.instance.IsLoadingProcessActive = false;
                yield break;
            }

            yield return loader.WaitForStartPersistentScene();

            if (IsPersistantScene(sceneName))
            {
                if (!SceneLoader.instance.LoadScene(sceneName, command.OnComplete)) SceneLoader.instance.IsLoadingProcessActive = false;
            }
            else
            {
                Debug.LogError("PersistentScenesContainer: loader did not register persistent scene " + sceneName);
                SceneLoader.instance.IsLoadingProcessActive = false;
            }
        }

        public void RegisterAsPersistentScene(IPersistentSceneLoader loader, GameObject persistentObject, Transform loaderTransform)
        {
            string sceneName = loader.GetPersistentSceneName();

            m_loaders[sceneName] = loader;
            m_persistentObjects[sceneName] = persistentObject;

            if (loaderTransform != null && !loaderTransform.IsChildOf(transform))
            {
                loaderTransform.SetParent(transform, false);
            }

            persistentObject.transform.SetParent(loaderTransform != null ? loaderTransform : transform, false);

            if (persistentObject.GetComponent<PersistentScene>() == null)
            {
                persistentObject.AddComponent<PersistentScene>();
            }
        }

        /// <summary>
        /// Disables the other persistent pages, loads the scene's own (empty) Unity scene in place of the one
        /// it replaces, then enables the scene's page; parameters are kept in SceneLoader.navigateParameters,
        /// so none are needed here.
        /// </summary>
        public void ShowPersistentObject(string sceneName, Dictionary<string, string> parameters, Action onComplete)
        {
            StartCoroutine(ShowPersistentObjectAfterLoad(sceneName, onComplete));
        }

        private IEnumerator ShowPersistentObjectAfterLoad(string sceneName, Action onComplete)
        {
            foreach (KeyValuePair<string, GameObject> persistentObject in m_persistentObjects)
            {
                if (persistentObject.Value != null && persistentObject.Key != sceneName)
                {
                    persistentObject.Value.SetActive(false);
                }
            }

            yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneName, UnityEngine.SceneManagement.LoadSceneMode.Single);

            if (IsPersistantScene(sceneName))
            {
                m_persistentObjects[sceneName].SetActive(true);
            }

            if (onComplete != null)
            {
                onComplete();
            }
        }

        public void DisableAllPersistentScenes()
        {
            foreach (GameObject persistentObject in m_persistentObjects.Values)
            {
                if (persistentObject != null)
                {
                    persistentObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Frees the page of a scene that is not shown; the scene becomes unloaded and is rebuilt by
        /// its loader on the next request.
        /// </summary>
        public void UnLoadDisabledObjectWithName(string sceneName)
        {
            GameObject persistentObject;

            if (m_persistentObjects.TryGetValue(sceneName, out persistentObject) &&
                (persistentObject == null || !persistentObject.activeSelf))
            {
                m_persistentObjects.Remove(sceneName);

                if (persistentObject != null)
                {
                    Destroy(persistentObject);
                }
            }
        }

        /// <summary>
        /// Destroys every kept page (for a new login); the loaders stay and rebuild on request.
        /// </summary>
        public void CleanPersistentContainer()
        {
            foreach (GameObject persistentObject in m_persistentObjects.Values)
            {
                if (persistentObject != null)
                {
                    Destroy(persistentObject);
                }
            }

            m_persistentObjects.Clear();
        }
    }
}
