/*
 * Instantiates the FAQ pages and attaches a controller to each one according to the instantiated
 * object's name. Start triggers InstantiatePrefabs, and each result comes back through
 * OnGetInstantiatedGameObject, which runs the base handling first and then sets up the main,
 * content or video player controller. The content page is handed to the main page so that a tapped
 * question can fill it.
 */
namespace CYDAVIK.ParentDashboard.V1 {
  using CYDAVIK.Assets.V2;
  using UnityEngine;

	public class ParentFAQsLoader : GroupedPagesLoader {
    /// <summary>
    /// These names must match the instantiated objects' names; ParentFAQsMainPage and
    /// ParentFAQsContentPage use the same strings for the content and player pages.
    /// </summary>
    public const string FAQS_MAIN                       = "ParentFAQsMain";
    public const string FAQS_CONTENT                    = "ParentFAQsContainer";
    public const string FAQS_VIDEOPLAYER                = "ParentFAQsVideoPlayer";

    private ParentFAQsMainPage m_mainPage;
    private ParentFAQsContentPage m_contentPage;

    private void Start() {
      InstantiatePrefabs();
    }

    #region SETUP METHODS

    protected override void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, AssetBundleRequest info) {
      base.OnGetInstantiatedGameObject(isSuccess, obj, info);

      switch (obj.name) {
        case FAQS_MAIN:
          m_mainPage = InitControllerOfType<ParentFAQsMainPage>(obj);
          break;
        case FAQS_CONTENT:
          m_contentPage = InitControllerOfType<ParentFAQsContentPage>( obj );
          // The link is made only if the main page already exists; a content page that arrives
          // first is stored here but not passed on.
          if ( m_mainPage != null ) {
            m_mainPage.SetContentPage( m_contentPage );
          }
          break;
        case FAQS_VIDEOPLAYER:
          InitControllerOfType<ParentHowToVideoPlayerPage>(obj);
          break;
        // Any other name is logged and its object is destroyed.
        default:
          Debug.LogError( "Customer support grouped pages loader cannot handle page: " + obj.name + ". Destroying instantiated prefab" );
          Destroy( obj );
          break;
      }
    }
    #endregion
  }
}
