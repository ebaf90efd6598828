using System.Collections.Generic;
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.UI.V1;
using UnityEngine;

namespace CYDAVIK.ParentDashboard.V1
{
    /// <summary>
    /// Loads the pages of a grouped-pages scene (handed on in the order of m_pagePrefabs),
    /// keeps them by name and switches between them on LoadPageSC. The first page of the list (or the
    /// page named by the scene's "pageName" parameter) is shown once every page is in.
    /// </summary>
    public class GroupedPagesLoader : BasePageLoader, ISynapseListener<LoadPageSC>
    {
        /// <summary>Names of the page prefabs of the group, root page first (set in the scene).</summary>
        public List<string> m_pagePrefabs = new List<string>();

        /// <summary>Parent of the pages loaded next; the loader itself until a page sets its content here.</summary>
        protected Transform m_prefabsRoot;

        protected Dictionary<string, GroupedPage> pages = new Dictionary<string, GroupedPage>();

        protected string m_currentPage;

        /// <summary>Additional-content names of the pages, by the index of m_pagePrefabs (empty: none; set in the scene).</summary>
        public List<string> m_pageAdditionalContents = new List<string>();

        private GameObject[] m_loadedPrefabs;
        private int m_answeredPrefabs;

        /// <summary>
        /// Asks for every page at once, so that all are in before the first of them starts; they are handed on in
        /// the order of m_pagePrefabs, each with its additional content, once the last one is in.
        /// </summary>
        protected void InstantiatePrefabs()
        {
            m_loadedPrefabs = new GameObject[m_pagePrefabs.Count];
            m_answeredPrefabs = 0;
            if (m_pagePrefabs.Count == 0)
            {
                StartCoroutine(OnPrefabsLoaded());
            }
            for (int i = 0; i < m_pagePrefabs.Count; i++)
            {
                int index = i;
                BundleStorage.instance.GetInstantiatedGameObject(m_pagePrefabs[index], (isSuccess, obj, info) =>
                {
                    if (isSuccess && obj != null)
                    {
                        obj.name = m_pagePrefabs[index];
                        m_loadedPrefabs[index] = obj;
                    }
                    else
                    {
                        Debug.LogError("Grouped pages loader cannot load page: " + m_pagePrefabs[index]);
                    }
                    if (++m_answeredPrefabs == m_pagePrefabs.Count)
                    {
                        for (int page = 0; page < m_loadedPrefabs.Length; page++)
                        {
                            if (m_loadedPrefabs[page] != null)
                            {
                                m_additionalContentJson = page < m_pageAdditionalContents.Count ? m_pageAdditionalContents[page] : null;
                                OnGetInstantiatedGameObject(true, m_loadedPrefabs[page], info);
                            }
                        }
                        StartCoroutine(OnPrefabsLoaded());
                    }
                }, null, this, false, false, AssetSourceType.REGULAR);
            }
        }

        /// <summary>
        /// Loads the additional content of the page just handed to InitControllerOfType, for that page (the pages
        /// of a group share this loader, so the text can come in after the next page is in).
        /// </summary>
        protected override void ExtractAdditionalAssets()
        {
            GameObject page = m_gameObjectInstance;
            BundleStorage.instance.GetUnityObject<TextAsset>(m_additionalContentJson, (isSuccess, text, request) =>
            {
                m_gameObjectInstance = page;
                OnAssetsTextLoaded(isSuccess, text, request);
            }, AssetSourceType.RESOURCES_ALWAYS_IN_BUILD);
        }

        /// <summary>
        /// Parents the page under m_prefabsRoot and registers it by name; subclasses add its controller.
        /// </summary>
        protected virtual void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, CYDAVIK.Assets.V2.AssetBundleRequest info)
        {
            Transform parent = m_prefabsRoot != null ? m_prefabsRoot : transform;
            obj.transform.SetParent(parent, false);
        }

        /// <summary>
        /// Leaves every page up for two frames, so that each starts and gets its additional content, then shows
        /// only the first.
        /// </summary>
        private System.Collections.IEnumerator OnPrefabsLoaded()
        {
            yield return null;
            yield return null;
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                GroupedPage page = child.GetComponent<GroupedPage>();
                if (page != null)
                {
                    pages[child.name] = page;
                    child.gameObject.SetActive(false);
                }
            }

            string firstPage = null;
            if (SceneLoader.instance != null && SceneLoader.instance.navigateParameters != null)
            {
                SceneLoader.instance.navigateParameters.TryGetValue("pageName", out firstPage);
            }
            if (string.IsNullOrEmpty(firstPage) || !pages.ContainsKey(firstPage))
            {
                firstPage = m_pagePrefabs.Find(name => pages.ContainsKey(name));
            }
            if (firstPage == null)
            {
                Debug.LogError("Grouped pages loader has no page to show");
                LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
                yield break;
            }

            HandleSC(new LoadPageSC(firstPage));
            OnAllPrefabsLoaded();
            OnPageLoaded(firstPage);
        }

        protected virtual void OnAllPrefabsLoaded()
        {
        }

        public virtual void OnPageLoaded(string pageName)
        {
            pages[pageName].ShowPage(true);
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
        }

        /// <summary>
        /// Shows the asked page of this group and hides the current one.
        /// </summary>
        public virtual void HandleSC(LoadPageSC command)
        {
            if (!pages.ContainsKey(command.m_page))
            {
                return;
            }

            command.m_lastPage = m_currentPage;
            pages[command.m_page].gameObject.SetActive(true);

            foreach (GroupedPage groupedPage in pages[command.m_page].GetComponentsInChildren<GroupedPage>())
            {
                groupedPage.InitPage();
            }

            if (m_currentPage != null && m_currentPage != command.m_page)
            {
                pages[m_currentPage].gameObject.SetActive(false);
            }

            m_currentPage = command.m_page;
            if (SceneLoader.instance != null)
            {
                SceneLoader.instance.UpdateNavigateParameters("pageName", m_currentPage);
            }
        }
    }
}
