using System.Collections.Generic;
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.UI.V1;
using UnityEngine;

namespace CYDAVIK.ParentDashboard.V1
{
    /// <summary>
    /// Loads the pages of a grouped-pages scene one after the other (in the order of m_pagePrefabs),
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

        private int m_nextPrefab;

        protected void InstantiatePrefabs()
        {
            m_nextPrefab = 0;
            LoadNextPrefab();
        }

        private void LoadNextPrefab()
        {
            if (m_nextPrefab >= m_pagePrefabs.Count)
            {
                OnPrefabsLoaded();
                return;
            }

            string pageName = m_pagePrefabs[m_nextPrefab++];
            BundleStorage.instance.GetInstantiatedGameObject(pageName, (isSuccess, obj, info) =>
            {
                if (isSuccess && obj != null)
                {
                    obj.name = pageName;
                    OnGetInstantiatedGameObject(isSuccess, obj, info);
                }
                else
                {
                    Debug.LogError("Grouped pages loader cannot load page: " + pageName);
                }
                LoadNextPrefab();
            }, null, this, false, false, AssetSourceType.REGULAR);
        }

        /// <summary>
        /// Parents the page under m_prefabsRoot and registers it by name; subclasses add its controller.
        /// </summary>
        protected virtual void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, CYDAVIK.Assets.V2.AssetBundleRequest info)
        {
            Transform parent = m_prefabsRoot != null ? m_prefabsRoot : transform;
            obj.transform.SetParent(parent, false);
        }

        private void OnPrefabsLoaded()
        {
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
                return;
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
