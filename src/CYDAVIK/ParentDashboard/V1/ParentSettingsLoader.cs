/*
 * Instantiates the settings page prefabs and files each one by its name. SettingsRoot becomes the
 * root page, time limit and user profile are kept as hidden standalone pages, and general, audio
 * and permissions are added to the root page's SubPages. Page switching goes through LoadPageSC,
 * and hiding the previous page only starts once all prefabs have loaded.
 */
using UnityEngine;

using CYDAVIK.Assets.V2;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UI.V1;

namespace CYDAVIK.ParentDashboard.V1
{
    public class ParentSettingsLoader : GroupedPagesLoader
    {
        private ParentSettingsUserProfilePage m_userProfile;
        private ParentSettingsTimeLimitPage m_timeLimitPage;
        private ParentSettingsRootPage m_rootPage;

        /// <summary>
        /// Stays false until OnAllPrefabsLoaded; until then HandleSC never deactivates the previous
        /// page.
        /// </summary>
        bool m_pagesLoaded;

        void Start()
        {
            m_pagesLoaded = false;

            InstantiatePrefabs();
        }

        /// <summary>
        /// Every case after SettingsRoot reads m_rootPage, so SettingsRoot has to be handled before
        /// the others or they throw on a null reference. m_prefabsRoot is set to the root page's
        /// Content in each of those cases.
        /// </summary>
        protected override void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, CYDAVIK.Assets.V2.AssetBundleRequest info)
        {
            base.OnGetInstantiatedGameObject(isSuccess, obj, info);
            
            switch (obj.name)
            {
                case "SettingsRoot":
                    m_rootPage = InitControllerOfType<ParentSettingsRootPage>(obj);
                    break;
                case "SettingsTimeLimit":
                    m_timeLimitPage = InitControllerOfType<ParentSettingsTimeLimitPage>(obj);
                    m_timeLimitPage.gameObject.SetActive(false);
                    break;
                case "SettingsUserProfile":
                    m_userProfile = InitControllerOfType<ParentSettingsUserProfilePage>(obj);
                    m_userProfile.gameObject.SetActive(false);
                    m_prefabsRoot = m_rootPage.Content;
                    break;
                case "SettingsGeneral":
                    m_prefabsRoot = m_rootPage.Content;
                    ParentSettingsGeneralPage generalPage = InitControllerOfType<ParentSettingsGeneralPage>(obj);
                    generalPage.SetContentCamera(m_rootPage.ContentCamera);
                    m_rootPage.SubPages.Add(generalPage.GetComponent<RectTransform>());
                    break;
                case "SettingsAudio":
                    m_prefabsRoot = m_rootPage.Content;
                    m_rootPage.SubPages.Add(InitControllerOfType<ParentSettingsAudioPage>(obj).GetComponent<RectTransform>());
                    break;
                case "SettingsPermissions":
                    m_prefabsRoot = m_rootPage.Content;
                    ParentSettingsPermissionsPage permPage = InitControllerOfType<ParentSettingsPermissionsPage>(obj);
                    permPage.SetContentCamera(m_rootPage.ContentCamera);
                    m_rootPage.SubPages.Add(permPage.GetComponent<RectTransform>());
                    break;
                default:
                    // Any prefab with a name not listed above is destroyed rather than kept.
                    Debug.LogError("My Account grouped pages loader cannot handle page: " + obj.name + ". Destroying instantiated prefab");
                    Destroy(obj);
                    break;

            }
        }

        /// <summary>
        /// Shows the named page and hides the loading indicator.
        /// </summary>
        public override void OnPageLoaded(string pageName)
        {
            pages[pageName].ShowPage(true);
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false, null);
        }

        /// <summary>
        /// Names not in pages are ignored. The target page is activated first, so
        /// GetComponentsInChildren, which skips inactive objects, finds its GroupedPages for
        /// InitPage. The previous page name is stored in command.m_lastPage, and the new name is
        /// written to the scene navigation parameters under "pageName".
        /// </summary>
        public override void HandleSC(LoadPageSC command)
        {
            if (pages.ContainsKey(command.m_page))
            {
                command.m_lastPage = m_currentPage;

                pages[command.m_page].gameObject.SetActive(true);

                foreach (GroupedPage groupedPage in pages[command.m_page].GetComponentsInChildren<GroupedPage>())
                {
                    groupedPage.InitPage();
                }

                // For example, after loading, a move from SettingsRoot to SettingsUserProfile
                // deactivates SettingsRoot; a request for the page already shown leaves it active.
                if (m_pagesLoaded && m_currentPage != command.m_page)
                {
                    pages[m_currentPage].gameObject.SetActive(false);
                }

                m_currentPage = command.m_page;
                CYDAVIK.Core.V1.Scenes.SceneLoader.instance.UpdateNavigateParameters("pageName", m_currentPage);
            }
        }

        protected override void OnAllPrefabsLoaded()
        {
            m_pagesLoaded = true;
        }
    }
}
