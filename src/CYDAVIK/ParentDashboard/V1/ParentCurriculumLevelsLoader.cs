using CYDAVIK.Assets.V2;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.WebServices.V1;
using UnityEngine;

namespace CYDAVIK.ParentDashboard.V1
{
    /// <summary>
    /// Class that instantiates the prefabs of the Grouped Page items
    /// </summary>
    /// 
    /// Loader sits on GameObject
    public class ParentCurriculumLevelsLoader : GroupedPagesLoader
    {
        private ParentCurriculumLevelsRootPage m_rootPage;
        private bool m_pagesLoaded;

        private void Start()
        {
            m_pagesLoaded = false;
            InstantiatePrefabs();
        }

        protected override void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, AssetBundleRequest info)
        {
            base.OnGetInstantiatedGameObject(isSuccess, obj, info);

            switch (obj.name)
            {
                case "ParentCurriculumLevelsRoot":
                    m_rootPage = InitControllerOfType<ParentCurriculumLevelsRootPage>(obj);
                    // Set pre-instantiated content RectTransform as m_prefabsRoot (accessed in OnAllPrefabsLoaded())
                    m_prefabsRoot = m_rootPage.Content;
                    break;

                case "Level5":
                case "Level4":
                case "Level3":
                case "Level2":
                case "Level1":
                    var page = InitControllerOfType<ParentCurriculumLevelsContentPage>(obj);
                    m_rootPage.SubPages.Add(page.GetComponent<RectTransform>());
                    break;

                default:
                    Debug.LogError("Parent Curriculum Levels grouped pages loader cannot handle page: " + obj.name + ". Destroying instantiated prefab");
                    Destroy(obj);
                    break;
            }

        }

        public override void OnPageLoaded(string pageName)
        {
            pages[pageName].ShowPage();

            CYDAVIK.UI.V1.LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
        }
        
        /// <summary>
        /// Handler for changing the pages of parent curriculum levels
        /// </summary>
        /// <param name="command"></param>
        public override void HandleSC(LoadPageSC command)
        {
            if (pages.ContainsKey(command.m_page))
            {
                command.m_lastPage = m_currentPage;    // store this page's name for backward navigation

                pages[command.m_page].gameObject.SetActive(true);

                // on switching pages, defer to each child page's methods to setup it's state
                var childGroupedPages = pages[command.m_page].GetComponentsInChildren<GroupedPage>();
                foreach (var childPage in childGroupedPages)
                {
                    childPage.InitPage();
                }

                if (m_pagesLoaded && m_currentPage != command.m_page)
                {
                    pages[m_currentPage].gameObject.SetActive(false);
                }

                m_currentPage = command.m_page;

                // update the scene's page name
                SceneLoader.instance.UpdateNavigateParameters("pageName", m_currentPage);
            }
        }

        protected override void OnAllPrefabsLoaded()
        {
            m_pagesLoaded = true;
        }
    }

}
