/*
 * Lists the FAQ questions and opens a question's answer on the shared content page. Start finds
 * the scroll content and starts an asynchronous load of the phone or tablet question prefab. When
 * that load succeeds, GetFaqData clones the prefab once per FAQ, attaching a FaqContainer that
 * holds a copy of the FAQ and whose OnFaqClicked is wired to the question button. The content page
 * reference is static and is set by the loader through the instance SetContentPage; the static
 * overload uses it to show and fill the answer page. Page views are logged on Awake and again on
 * each load signal for this page.
 */
namespace CYDAVIK.ParentDashboard.V1 {
  using CYDAVIK.Analytics.V1;
  using CYDAVIK.DalneTia.UserData;
  using CYDAVIK.DalneTia.Models.Parent;
  using CYDAVIK.Assets.V2;
  using CYDAVIK.Core.Synapse.V1;
  using CYDAVIK.Core.V1.Settings;
  using CYDAVIK.UI.V1;
  using CYDAVIK.WebServices.V1;
  using System;
  using System.Collections.Generic;
  using System.Text;
  using UnityEngine;
  using DG.Tweening;
	using UnityEngine.UI;
	using TMPro;

  public class ParentFAQsMainPage : GroupedPage, ISynapseListener<LoadPageSC> {

    private const string ASSETS_KEY = "ParentsHome";
    private const string CONTENT_PATH = "Content/UIPanel/CenterPanel/VerticalPanelScrollView/Viewport/Content";
    private const string QUESTION_PREFAB_BASE = "CustomerSupport_FAQ_Question_";
    private const string QUESTION_BUTTON_PATH = "GroupedPageButton/QuestionButton";
    private const string QUESTION_TEXT_PATH    = "GroupedPageButton/QuestionButton/TextPanel/Text";
    private const string FAQ_CONTENT_PAGE = "ParentFAQsContainer";

		#region CONTROLLER VARIABLES
    private Dictionary<string, Action> m_childActions;
    private Transform m_contentTransform;
    private GameObject m_questionPrefab;
    /// <summary>
    /// Static so that the static SetContentPage(Faq) can reach it; it is assigned only through
    /// SetContentPage(ParentFAQsContentPage).
    /// </summary>
    private static ParentFAQsContentPage m_contentPage;
    #endregion

    #region AUDIO
    private Dictionary<string, string> m_audioAssets  = new Dictionary<string, string>();
    #endregion

    #region RESPONSE DATA HANDLERS

		/// <summary>
		/// m_contentPage must already have been set by the loader's call to the other overload. The
		/// click analytics use the tapped FAQ's own analyticsId.
		/// </summary>
		public static void SetContentPage(Faq p_data) {
			// The answer page is shown first: its elements are filled only while it is active.
			Transmitter.instance.Send(new LoadPageSC(FAQ_CONTENT_PAGE));
			m_contentPage.SetFAQ(p_data);
			AnalyticsReceiver.instance.LogClickEvent("native parents:native customer support:native faqs:native faq " + p_data.analyticsId);
		}

		/// <summary>
		/// Same handling as the content page: a null payload keeps the empty dictionary, and
		/// PreloadAudioButtons still runs.
		/// </summary>
		protected override void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> data) {
      if ( data.m_payload != null ) {
        GetAssetsPayload payload = data.m_payload;
        m_audioAssets = payload.m_assets[ ASSETS_KEY ];
      } else {
        Debug.LogError( "Could not download assets list from GetAssets, using key: " + ASSETS_KEY );
      }
      PreloadAudioButtons();
    }
    #endregion

    #region LIFECYCLE
    protected override void Awake() {
			// Logs the list view once when the object wakes; HandleSC logs the same event on each
			// later load signal for FAQS_MAIN.
			ViewAnalyticsEvent analyticsEvent1 = new ViewAnalyticsEvent("native member::native parents::native customer support::native faq", "native member::native parents", "native member::native parents::native customer support::native faq");

			AnalyticsReceiver.instance.LogEvent(analyticsEvent1);

			base.Awake();
		}

    protected override void Start() {
      // Only "BackButton" has an action; SetupPointerEventHandler looks child names up in this
      // table.
      m_childActions = new Dictionary<string, Action> {
        { "BackButton",           OnBackButtonClicked           },
      };
      SetupObjectReferences();
      base.Start();
    }
    #endregion


    #region SETUP METHODS
    private void SetupObjectReferences() {
      Transform item = transform.FindChild(CONTENT_PATH);
      if (item != null) {
        m_contentTransform = item;
      }

      // The list is built from OnPrefabLoaded, so nothing appears until the load succeeds, and a
      // failed load leaves the list empty.
      BundleStorage.instance.GetInstantiatedGameObject( GetPlatformPrefabName( QUESTION_PREFAB_BASE ), OnPrefabLoaded, null, this, recomendedSource: AssetSourceType.REGULAR );
		}

    private void GetFaqData() {

      GetFAQContent faqs;

      // "en" selects the default-language data; any other selected language uses the localized
      // data.
      if ( UserDataManager.instance.MasterUserData.SelectedParentLangauge == "en" ) {
        faqs = UserDataManager.instance.MasterUserData.GetDefaultLanguageFAQContentData;
      }
      else {
        faqs = UserDataManager.instance.MasterUserData.GetLocalizedLanguageFAQContentData;
      }

      foreach (Faq faqData in faqs.faqs)
      {
        AddFaq(faqData);
      }

      // The loaded prefab is only a template: once every FAQ has been cloned from it, it is
      // destroyed and the field cleared, so building the list again needs a new load.
      Destroy(m_questionPrefab);
      m_questionPrefab = null;
    }

    private void AddFaq(Faq p_faq) {
      GameObject questionPrefab = Instantiate(m_questionPrefab, m_contentTransform, false);

      // The row's button and label are both driven by the container's copy of the FAQ, not by
      // p_faq itself.
      FaqContainer faqContainer = questionPrefab.AddComponent<FaqContainer>();
      faqContainer.SetupData();

      // copy the data from the source to the target
      faqContainer.m_data.CopyDataFromSource(p_faq);

      Transform item = questionPrefab.transform.FindChild(QUESTION_BUTTON_PATH);
      if (item != null) {
        Button btn = item.GetComponent<Button>();

        // Clicking the row calls OnFaqClicked on this row's own copied data.
        btn.onClick.AddListener(faqContainer.m_data.OnFaqClicked);
      }

      item = questionPrefab.transform.FindChild(QUESTION_TEXT_PATH);
      if (item != null) {
        TextMeshProUGUI textField = item.GetComponent<TextMeshProUGUI>();
        if (textField != null) {
          textField.text = faqContainer.m_data.questionTx;

          TextToTranslate_ParentDashboard id = textField.gameObject.GetComponent<TextToTranslate_ParentDashboard>();

          if (id != null) {
            id.RefreshDumpKeyAndTranslate();
          }
        }
      }
    }

    private void OnPrefabLoaded( bool success, GameObject go, AssetBundleRequest request ) {
      if ( success ) {
        m_questionPrefab = go;
        GetFaqData();
      }
    }

    public void OnDestroy() {
      m_questionPrefab = null;
    }

    /// <summary>
    /// Appends "Tablet" for every device type other than PHONE, so only phones get the "Phone"
    /// variant.
    /// </summary>
    private string GetPlatformPrefabName(string value) {
      var builder = new StringBuilder();
      builder.Append(value);
      builder.Append(QualityManager.GetDeviceType() != HandheldType.PHONE ? "Tablet" : "Phone");
      return builder.ToString();
    }
    #endregion
    /// <summary>
    /// Called by ParentFAQsLoader; because the field is static, the latest call applies to every
    /// main page instance.
    /// </summary>
    public void SetContentPage(ParentFAQsContentPage p_contentPage) {
      m_contentPage = p_contentPage;
    }

    #region ON CLICKS
    /// <summary>
    /// Only sends the native back signal; unlike the content page, this page logs no back-button
    /// analytics.
    /// </summary>
    private void OnBackButtonClicked() {
      Transmitter.instance.Send( new NativeBackButtonPressedSC() );
    }
    #endregion

    #region AUDIO
    private void PreloadAudioButtons() {

      LoadingIndicatorHandler.instance.ShowProgressIndicator( false );

      if ( m_audioAssets == null ) {
        Debug.LogError( "Couldn't load audio assets for My Tickets. No audio will play" );
        return;
      }
    }

    #endregion

    protected override void SetupPointerEventHandler( GameObject child, PointerEventHandler pointerEventHandler ) {
      Action action;
      if ( m_childActions.TryGetValue( child.name, out action ) ) {
        pointerEventHandler.OnTapAction += action;
      }
    }

    /// <summary>
    /// Matches FAQS_MAIN only, so load signals for the other FAQ pages are ignored here.
    /// </summary>
    public void HandleSC( LoadPageSC command ) {
      if ( command.m_page == ParentFAQsLoader.FAQS_MAIN ) {
        ViewAnalyticsEvent analyticsEvent = new ViewAnalyticsEvent("native member::native parents::native customer support::native faq", "native member::native parents", "native member::native parents::native customer support::native faq");

        AnalyticsReceiver.instance.LogEvent(analyticsEvent);
      }
    }
	}
}
