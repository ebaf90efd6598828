/*
 * Loads a page's main UI prefab, then a JSON text asset listing additional content, instantiates
 * each content prefab under the page and finally passes per-content parameters to handler
 * components. Control runs StartGetMainUIPrefab → OnUIGameObjectInstantiated → InitController →
 * ExtractAdditionalAssets → OnAdditionalAssetsTextLoaded → OnGameObjectLoaded per entry →
 * OnAllPendingContentInstantiated. m_pendingContent counts outstanding prefab requests, and the
 * finishing coroutine starts when it reaches zero. Objects from an earlier content load are queued
 * in m_contentToRemove and destroyed at the end, so reloading the text replaces content instead of
 * duplicating it.
 */
using CYDAVIK.DalneTia.AssetLoader;
using CYDAVIK.Assets.V2;
using AssetBundleRequest = CYDAVIK.Assets.V2.AssetBundleRequest;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using CYDAVIK.UI.V1;

namespace CYDAVIK.Pages.V1
{
    public class DynamicBasePageLoader : BasePageLoader
    {
        protected AssetSourceType m_mainUIAssetSource;
        protected string m_mainUIBundleKey;
        protected string m_mainUIPrefabName;
        protected AssetLifeCycleType m_mainUILifeCycle;
        protected string m_mainUIBundlePackageName;
        protected DynamicPagesAdditionalContent m_dynamicPageAdditionalContent;
        protected TextAsset m_additionalContentTextAsset;
        /// <summary>
        /// Prefab requests not yet answered: incremented per request and decremented in the
        /// OnGameObjectLoaded paths, with the finishing step starting at zero.
        /// </summary>
        private int m_pendingContent;
        /// <summary>
        /// Maps each content entry to its GameObject; entries with hierarchy path "self" map to the
        /// page instance itself.
        /// </summary>
        protected Dictionary<AdditionalContent, GameObject> m_loadedContent = new Dictionary<AdditionalContent, GameObject>();
        /// <summary>
        /// Objects from the previous content set, destroyed in OnAllPendingContentInstantiated
        /// except the page instance, which "self" entries may have put here.
        /// </summary>
        private List<GameObject> m_contentToRemove = new List<GameObject>();


        public void StartGetMainUIPrefab(string assetBundleKey,
            string variant,
            string prefabName,
            string bundlePackageName,
            string additionalJsonName,
            AssetSourceType assetSource)
        {
            m_mainUIAssetSource = assetSource;
            m_mainUIBundleKey = assetBundleKey;
            m_mainUIBundlePackageName = bundlePackageName;
            m_mainUIPrefabName = prefabName;
            // Name of the text asset that ExtractAdditionalAssets later loads from resources.
            m_additionalContentJson = additionalJsonName;
            m_pendingContent = 0;
            m_loadedContent = new Dictionary<AdditionalContent, GameObject>();
            AssetLifeCycleType lifeCycle = AssetLifeCycleType.REGULAR;
            if (IsForPersistantContainer())
            {
                lifeCycle = AssetLifeCycleType.PERSISTENT;
            }

            m_mainUILifeCycle = lifeCycle;

            // Passes this loader as the request sender; the result arrives in
            // OnUIGameObjectInstantiated.
            BundleStorage.instance.GetInstantiatedGameObject(assetBundleKey, OnUIGameObjectInstantiated, prefabName, this, false, false, assetSource);
        }

        public virtual void OnUIGameObjectInstantiated(bool isSuccess, GameObject gameObject, AssetBundleRequest request)
        {
            if (isSuccess)
            {
                m_gameObjectInstance = gameObject;
                InitController(gameObject);
            }
            else
            {
                // On failure only a log is written: no additional content is loaded, and the
                // loading indicator is not hidden by this class.
                Debug.Log(GetType() + ", Error during gameObject instantiate");
            }                                                                                            
        }

        public override BasePage InitController(GameObject obj)
        {
            m_gameObjectInstance = obj;
            // Starts loading the additional content first; the finishing coroutine yields one
            // frame before GetComponent<DynamicBasePage>, so the component found or added here
            // exists by then even if the text loads at once.
            ExtractAdditionalAssets();
            var result = obj.GetComponent<DynamicBasePage>();
            if (result == null)
            {
                result = obj.AddComponent<DynamicBasePage>();
            }

            return result;
        }

        /// <summary>
        /// The finishing step looks up DynamicBasePage, so the page notification reaches T only
        /// when T derives from DynamicBasePage.
        /// </summary>
        public T InitControllerOfType<T>(GameObject obj) where T : BasePage
        {
            m_gameObjectInstance = obj;
            ExtractAdditionalAssets();
            var result = obj.GetComponent<T>();
            if (result == null)
            {
                result = obj.AddComponent<T>();
            }

            return result;
        }

        protected override void ExtractAdditionalAssets()
        {
            Debug.Log("Extracting additional assets from bundle or resource");

            // The content description is always read from resources built into the app, whatever
            // source the main UI used.
            BundleStorage.instance.GetUnityObject<TextAsset>(m_additionalContentJson, OnAdditionalAssetsTextLoaded, AssetSourceType.RESOURCES_ALWAYS_IN_BUILD, null);
        }

        protected void OnAdditionalAssetsTextLoaded(bool isSuccess, TextAsset assetLoaded, AssetBundleRequest assetLoadRequest)
        {
            if (isSuccess)
            {
                if (assetLoaded != null && !string.IsNullOrEmpty(assetLoaded.text))
                {
                    // Queues every currently loaded object for destruction before the dictionary
                    // is cleared and refilled from the new text.
                    foreach (var currentContent in m_loadedContent)
                    {
                        m_contentToRemove.Add(currentContent.Value);
                    }

                    m_loadedContent.Clear();
                    m_dynamicPageAdditionalContent = JsonConvert.DeserializeObject<DynamicPagesAdditionalContent>(assetLoaded.text);
                    m_additionalContentTextAsset = assetLoaded;
                    foreach (var content in m_dynamicPageAdditionalContent.m_additionalContent)
                    {
                        // "self" entries reuse the page instance without any request, so they do
                        // not count as pending.
                        if (!string.IsNullOrEmpty(content.m_hierarchyPath) && content.m_hierarchyPath.Equals("self"))
                        {
                            m_loadedContent.Add(content, m_gameObjectInstance);
                        }
                        else
                        {
                            // Parses the source name case-insensitively; an unknown name throws
                            // before the request is sent or counted.
                            AssetSourceType assetSource = (AssetSourceType)Enum.Parse(typeof(AssetSourceType), content.m_assetSource, true);
                            BundleStorage.instance.GetInstantiatedGameObject(content.m_bundleKey, OnGameObjectLoaded, content.m_prefabName, content, false, false, assetSource);
                            m_pendingContent++;
                        }
                    }

                    // When every entry is "self", or the list is empty, nothing is pending, so
                    // finishing starts here.
                    if (m_pendingContent == 0)
                    {
                        StartCoroutine(OnAllPendingContentInstantiated());
                    }
                }
                else
                {
                    Debug.LogError("No additional content json found!");
                }
            }
            else
            {
                Debug.LogError("Error to load Additional text asset");
            }
        }

        /// <summary>
        /// Failed loads, missing parents and successful loads all decrement the counter and check
        /// for zero, so one bad entry does not stall the page.
        /// </summary>
        protected void OnGameObjectLoaded(bool isSuccess, GameObject gameObject, AssetBundleRequest goRequest)
        {
            if (!isSuccess)
            {
                Debug.LogErrorFormat("Could not instantiate game object from {0} - {1}", goRequest.bundleName, goRequest.assetName);
                m_pendingContent--;
                if (m_pendingContent == 0)
                {
                    StartCoroutine(OnAllPendingContentInstantiated());
                }
                return;
            }

            // The sender is the AdditionalContent entry that was passed with the request in
            // OnAdditionalAssetsTextLoaded.
            AdditionalContent loadedContent = (AdditionalContent)goRequest.sender;
            if (loadedContent == null)
            {
                Debug.LogError("Something is wrong. The sent content came back as null or not a content at all.");
                return;
            }

            m_pendingContent--;
            gameObject.name = loadedContent.m_instanceName;
            // The parent path is resolved relative to the page root; an unknown path destroys the
            // new object.
            Transform hierarchyPath = m_gameObjectInstance.gameObject.transform.FindChild(loadedContent.m_parentHierarchyPath);
            if (hierarchyPath == null)
            {
                Debug.LogError("DynamicBasePageLoader, Hierarchy path not found");
                UnityEngine.Object.Destroy(gameObject);
                if (m_pendingContent == 0)
                {
                    StartCoroutine(OnAllPendingContentInstantiated());
                }
                return;
            }
            // With worldPositionStays false, the prefab's local position, rotation and scale are
            // kept under the new parent.
            gameObject.transform.SetParent(hierarchyPath, false);
            

            if (loadedContent.m_components != null)
            {
                foreach (var component in loadedContent.m_components)
                {
                    string handlerID = component.m_componentHandler;
                    // The handler string must be a name Type.GetType resolves, meaning
                    // assembly-qualified unless the type lives in the calling assembly or
                    // mscorlib.
                    gameObject.AddComponent(Type.GetType(handlerID));
                }
            }

            // Only entries recorded here receive their dynamic parameters later; failed or
            // unparented ones are skipped.
            m_loadedContent.Add(loadedContent, gameObject);

            if (m_pendingContent == 0)
            {
                StartCoroutine(OnAllPendingContentInstantiated());
            }

        }

        /// <summary>
        /// Destroys the replaced content, waits a frame, notifies the base loader and the page,
        /// hands each entry's dynamic parameters to every parameter-handler component on its
        /// object, then hides the loading indicator.
        /// </summary>
        protected IEnumerator OnAllPendingContentInstantiated()
        {
            for (int i = m_contentToRemove.Count - 1; i >= 0; i--)
            {
                if (m_contentToRemove[i] != m_gameObjectInstance)
                {
                    UnityEngine.Object.Destroy((m_contentToRemove[i]));
                    m_contentToRemove.RemoveAt(i);
                }
            }
            // Object.Destroy takes effect at the end of the frame, so yielding once lets the
            // removed objects disappear before page handlers run.
            yield return null;
            OnAssetsTextLoaded(m_additionalContentTextAsset != null, m_additionalContentTextAsset, null);
            DynamicBasePage dynamicBasePage = m_gameObjectInstance.GetComponent<DynamicBasePage>();
            dynamicBasePage.OnAllPendingContentInstantiated();

            foreach (var pair in m_loadedContent)
            {
                if (pair.Key.m_dynamicParameters != null)
                {
                    // Looks only at components on the content object itself, not its children.
                    var components = pair.Value.GetComponents<IAdditionalContentParametersHandler>();
                    foreach (var auxComponent in components)
                    {
                        auxComponent.HandleParameters(pair.Key.m_dynamicParameters);
                    }
                }
            }

            // Cleared so that a later finish without a newly loaded text passes false and null to
            // OnAssetsTextLoaded.
            m_additionalContentTextAsset = null;

            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
        }
    }
}
