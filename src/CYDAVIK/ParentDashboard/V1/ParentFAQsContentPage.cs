/*
 * Shows one FAQ answer. SetFAQ empties the scroll content, writes the question into the subheader
 * and clones a text or video element prefab for each answer element, using the phone or tablet
 * variant of each prefab by device type. Start first caches the subheader and content transforms
 * and starts asynchronous loads of both element prefabs, whose callbacks store them only on
 * success, so SetFAQ needs both loads to have finished. The current FAQ's analyticsId is kept
 * between calls and tags the back-button and page-view analytics. Back taps and the native back
 * signal share one handler whose flags decide whether a signal is sent and whether analytics are
 * logged.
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
  using System.Collections.Generic;
  using System.Text;
  using TMPro;
  using UnityEngine;
  using DG.Tweening;

  public class ParentFAQsContentPage : GroupedPage, ISynapseListener<LoadPageSC>, ISynapseListener<NativeBackButtonPressedSC> {

    /// <summary>
    /// Key into the GetAssets payload; the main FAQ page reads the same key.
    /// </summary>
    private const string ASSETS_KEY = "ParentsHome";

    private const string QUESTION_SUBHEADER_TEXT_PATH  = "Content/UIPanel/SubHeader/TextPanel/Text";
    private const string CONTENT_PATH                  = "Content/UIPanel/CenterPanel/VerticalPanelScrollView/Viewport/Content";
    /// <summary>
    /// Base names are completed by GetPlatformPrefabName, e.g. "CustomerSupport_FAQ_Element_Video_"
    /// becomes "CustomerSupport_FAQ_Element_Video_Tablet" on any non-phone device.
    /// </summary>
    private const string VIDEO_PREFAB_BASE             = "CustomerSupport_FAQ_Element_Video_";
    private const string TEXT_PREFAB_BASE              = "CustomerSupport_FAQ_Element_Text_";
    /// <summary>
    /// Page name passed to each video button; it equals ParentFAQsLoader.FAQS_VIDEOPLAYER, the name
    /// under which the loader sets up the player page.
    /// </summary>
    private const string PLAYER_PAGE_NAME              = "ParentFAQsVideoPlayer";
    /// <summary>
    /// These two paths are relative to each instantiated video element, not to this page.
    /// </summary>
    private const string TIMING_PATH                   = "ImageBG/TextBackground/VideoTimingText";
    private const string VIDEO_TITLE_PATH              = "Text";

    #region REFERENCES
    private GameObject m_videoPrefab;
    private GameObject m_textPrefab;
    private TextMeshProUGUI m_questionSubheaderText;
    private Transform m_contentTransform;
    #endregion

    #region CONTROLLER VARIABLES
    /// <summary>
    /// Maps a child GameObject name to its tap action; SetupPointerEventHandler looks names up
    /// here, so only "BackButton" gets an action.
    /// </summary>
    private Dictionary<string, System.Action> m_childActions;
    /// <summary>
    /// analyticsId of the FAQ last given to SetFAQ; it stays empty until then, and while it is
    /// empty the back button logs no analytics.
    /// </summary>
    private string m_currentFaqID                       = string.Empty;
    #endregion

    #region AUDIO
    private Dictionary<string, string> m_audioAssets    = new Dictionary<string, string>();
    #endregion

    //response from getassets
    protected override void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> data) {
      // With no payload the earlier empty dictionary is kept; in both branches PreloadAudioButtons
      // runs, which hides the progress indicator.
      if ( data.m_payload != null ) {
        GetAssetsPayload payload = data.m_payload;
        m_audioAssets = payload.m_assets[ ASSETS_KEY ];
      } else {
        Debug.LogError( "Could not download assets list from GetAssets, using key: " + ASSETS_KEY );
      }
      PreloadAudioButtons();
    }
    #region LIFECYCLE
    protected override void Start() {
      // SetupPointerEventHandler calls TryGetValue on this table, so it has to exist before any
      // pointer handler is set up.
      m_childActions = new Dictionary<string, System.Action> {
          { "BackButton",           OnBackButtonClickedEvent           },
      };
      SetupObjectReferences();
      base.Start();
    }
    /// <summary>
    /// Appends "Tablet" for every device type other than PHONE, so only phones get the "Phone"
    /// variant.
    /// </summary>
    private string GetPlatformPrefabName(string value) {
      var builder = new StringBuilder(value);
      builder.Append(QualityManager.GetDeviceType() != HandheldType.PHONE ? "Tablet" : "Phone");
      return builder.ToString();
    }
    #endregion
    private void ClearPage() {
      if (m_contentTransform != null) {
        // Walks from the last child down so the indices stay valid as children are removed.
        for (int index = m_contentTransform.childCount - 1; index >= 0; index--) {
          Destroy(m_contentTransform.GetChild(index).gameObject);
        }
      }
    }
    public void OnDestroy() {
      m_videoPrefab = null;
      m_textPrefab = null;
    }
    /// <summary>
    /// Rebuilds the answer for p_data. The old elements are removed even when p_data is null, so a
    /// null FAQ leaves an empty page and keeps the previous analytics ID.
    /// </summary>
    public void SetFAQ(Faq p_data) {
      if (m_contentTransform != null && m_contentTransform.childCount > 0) {
        ClearPage();
      }

      if (p_data == null) {
        Debug.LogError("Faq was null");
        return;
      }

      m_currentFaqID = p_data.analyticsId;

      // Set question text
      if (m_questionSubheaderText != null && !string.IsNullOrEmpty(p_data.questionTx)) {
        m_questionSubheaderText.text = p_data.questionTx;

        TextToTranslate_ParentDashboard id = m_questionSubheaderText.GetComponent<TextToTranslate_ParentDashboard>();

        if (id != null) {
          id.RefreshDumpKeyAndTranslate();
        }
      }

      // Loop through elements
      if (p_data.elements != null) {
        // Elements are laid out in list order; the type compare is exact, and an element that is
        // neither "TEXT" nor "VIDEO", or whose body or video data is missing, adds nothing.
        for (int i = 0; i < p_data.elements.Count; i++) {

          if (p_data.elements[i] != null) {
            // Add text element

            if (p_data.elements[i].elementType == "TEXT" && !string.IsNullOrEmpty(p_data.elements[i].bodyTx)) {

              // worldPositionStays is false so the clone takes the content's layout space;
              // m_textPrefab must already have been stored by OnTextPrefabLoaded.
              GameObject textElement = Instantiate(m_textPrefab, m_contentTransform, false);
              TextMeshProUGUI textObject = textElement.GetComponentInChildren<TextMeshProUGUI>();

              if (textObject != null) {
                textObject.text = p_data.elements[i].bodyTx;

                TextToTranslate_ParentDashboard id = textObject.GetComponent<TextToTranslate_ParentDashboard>();

                if (id != null) {
                  id.RefreshDumpKeyAndTranslate();
                }
              }
            }

            // Add video element
            if (p_data.elements[i].elementType == "VIDEO" && p_data.elements[i].videoContent != null) {

              GameObject elementPrefab = Instantiate(m_videoPrefab, m_contentTransform, false);

              // The timing text is set only when length is non-empty; otherwise the prefab's own
              // text stays.
              Transform elementItem = elementPrefab.transform.FindChild(TIMING_PATH);

              if (elementItem != null) {
                TextMeshProUGUI textField = elementItem.GetComponent<TextMeshProUGUI>();
                if (textField != null && p_data.elements[i] != null && p_data.elements[i].videoContent != null && !string.IsNullOrEmpty(p_data.elements[i].videoContent.length)) {
                  textField.text = p_data.elements[i].videoContent.length;
                }
              }

              elementItem = elementPrefab.transform.FindChild(VIDEO_TITLE_PATH);

              if (elementItem != null) {
                TextMeshProUGUI textField = elementItem.GetComponent<TextMeshProUGUI>();
                if (textField != null && p_data.elements[i] != null && p_data.elements[i].videoContent != null && !string.IsNullOrEmpty(p_data.elements[i].videoContent.title)) {
                  textField.text = p_data.elements[i].videoContent.title;

                  TextToTranslate_ParentDashboard id = textField.gameObject.GetComponent<TextToTranslate_ParentDashboard>();

                  if (id != null) {
                    id.RefreshDumpKeyAndTranslate();
                  }
                }

                // The button handler sits on the element root, and its params are set only when
                // the title child was found, because this block is inside that check.
                ParentHowToVideosButtonHandler videoButton = elementPrefab.GetComponent<ParentHowToVideosButtonHandler>();
                if (videoButton != null && p_data.elements[i] != null && p_data.elements[i].videoContent != null) {

                  // The title passed to the button comes from the default-language FAQ list,
                  // matched by analyticsId and by the same element index i, so the player gets the
                  // default-language title even when p_data is localized. The loop does not stop
                  // at a match, so the last matching FAQ wins, and with no match the title stays
                  // empty. Example: a localized FAQ "a1" with a video at index 2 gets the title of
                  // element 2 of the default-language FAQ "a1".
                  string currentTitle = string.Empty;

                  foreach (Faq faqItem in CYDAVIK.DalneTia.UserData.UserDataManager.instance.MasterUserData.GetDefaultLanguageFAQContentData.faqs) {
                    if (faqItem.analyticsId == p_data.analyticsId && faqItem.elements != null && i < faqItem.elements.Count && faqItem.elements[i] != null && faqItem.elements[i].videoContent != null) {
                      currentTitle = faqItem.elements[i].videoContent.title;
                    }
                  }

                  videoButton.SetParams(PLAYER_PAGE_NAME, p_data.elements[i].videoContent.url, p_data.elements[i].videoContent.thumbnailUrl, p_data.analyticsId, currentTitle);
                }
              }
            }
          }
        }
      }
    }

    #region SETUP METHODS
    /// <summary>
    /// Each reference is looked up only if it is not already set; both prefab loads are started on
    /// every call and complete through the callbacks below.
    /// </summary>
    private void SetupObjectReferences() {

      Transform item;

      // Setup Main Header
      if (m_questionSubheaderText == null) {
        item = transform.FindChild(QUESTION_SUBHEADER_TEXT_PATH);
        if (item != null) {
          m_questionSubheaderText = item.GetComponent<TextMeshProUGUI>();
        }
      }

      // Setup Content
      if (m_contentTransform == null) {
        item = transform.FindChild(CONTENT_PATH);
        if (item != null) {
          m_contentTransform = item;
        }
      }

      // Setup Text Prefab
      BundleStorage.instance.GetInstantiatedGameObject( GetPlatformPrefabName( TEXT_PREFAB_BASE ), OnTextPrefabLoaded, null, this, recomendedSource: AssetSourceType.REGULAR );
      // Setup Video Prefab

      BundleStorage.instance.GetInstantiatedGameObject( GetPlatformPrefabName( VIDEO_PREFAB_BASE ), OnVideoPrefabLoaded, null, this, recomendedSource: AssetSourceType.REGULAR );
    }
    /// <summary>
    /// On failure the field keeps its old value, so text elements have no prefab to clone.
    /// </summary>
    private void OnTextPrefabLoaded( bool success, GameObject go, AssetBundleRequest request ) {
      if ( success ) {
        m_textPrefab = go;
      }
    }
    private void OnVideoPrefabLoaded( bool success, GameObject go, AssetBundleRequest request ) {
      if ( success ) {
        m_videoPrefab = go;
      }
    }
    #endregion

    #region ON CLICKS
    private void OnBackButtonClickedEvent() {
      OnBackButtonClicked();
    }
    /// <summary>
    /// The tap path uses sendEvent true and sendAnalytics false, and HandleSC uses the reverse, so
    /// the page never re-sends the signal it is reacting to.
    /// </summary>
    private void OnBackButtonClicked( bool sendEvent = true, bool sendAnalytics = false ) {
      if ( !string.IsNullOrEmpty( m_currentFaqID ) ) {
        if ( sendAnalytics ) {
          AnalyticsReceiver.instance.LogClickEvent( "native parents:native breadcrumb interaction:native faq " + m_currentFaqID + ":native back");
        }
      }

      if ( sendEvent ) {
        Transmitter.instance.Send( new NativeBackButtonPressedSC() );
      }
    
		}
		#endregion

		#region RESPONSE HANDLERS

		/// <summary>
		/// Acts only while IsShowing is true, so a back signal raised while another page is showing
		/// logs nothing here.
		/// </summary>
		public void HandleSC(NativeBackButtonPressedSC command) {
      if ( IsShowing ) {
        OnBackButtonClicked( sendEvent: false, sendAnalytics: true );
      }
    }

    protected override void SetupPointerEventHandler( GameObject child, PointerEventHandler pointerEventHandler ) {
      System.Action action;
      // Child names not in m_childActions get no tap action.
      if ( m_childActions.TryGetValue( child.name, out action ) ) {
        pointerEventHandler.OnTapAction += action;
      }
    }
    #endregion

    #region AUDIO
    private void PreloadAudioButtons() {

      // Called from both branches of OnReceivedData, so the indicator is hidden whether or not
      // GetAssets returned a payload.
      LoadingIndicatorHandler.instance.ShowProgressIndicator( false );

      if ( m_audioAssets == null ) {
        Debug.LogError( "Couldn't load audio assets for My Tickets. No audio will play" );
        return;
      }
    }
    #endregion

    public void HandleSC( LoadPageSC command ) {
      // Logs a page view only for the content page's name; the ID is whatever SetFAQ last stored,
      // so it may be empty.
      if ( command.m_page == ParentFAQsLoader.FAQS_CONTENT ) {
        ViewAnalyticsEvent analyticsEvent = new ViewAnalyticsEvent( "native member::native customer support::native faq::native faq " + m_currentFaqID, "native member::native parents", "native member::native customer support::native faq::native faq " + m_currentFaqID );

        AnalyticsReceiver.instance.LogEvent(analyticsEvent);
      }
    }
  }
}
