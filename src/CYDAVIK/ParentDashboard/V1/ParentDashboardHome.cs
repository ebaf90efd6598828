/*
 * Drives the parents' home screen once its prefab is built. Start maps child object names to tap
 * handlers, finds the two flag images of the language toggle, applies the parent dashboard's
 * current language and sizes the scroll content before handing over to the base page.
 * SetupPointerEventHandler turns the name map into tap actions, so the map must exist by the time
 * it runs. Tapping the toggle flips the dashboard language through TranslationManager over two
 * frames and swaps which flag is shown. Other taps open web popups, external links or other scenes
 * through Transmitter.
 */
using CYDAVIK.Pages.V1;
using System;
using System.Collections;
using System.Collections.Generic;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.ParentDashboard.V1
{
    /// <summary>
    /// Page controller that overrides the data and pointer hooks of BasePageWithParameters. The
    /// asset payload arrives in OnReceivedData, and per-child tap wiring happens in
    /// SetupPointerEventHandler.
    /// </summary>
    public class ParentDashboardHome : BasePageWithParameters
    {
        /// <summary>
        /// Selects one inner dictionary from the asset payload's m_assets; that inner map becomes
        /// m_audioAssets.
        /// </summary>
        private const string ASSETS_KEY                       = "ParentsHome";
        /// <summary>
        /// Hex colour strings without a leading hash, passed as the second argument to
        /// ParentWebviewPopupLoader.Load for the matching popup.
        /// </summary>
        private const string PROGRESS_TRACKER_COLOR           = "fab000";
        private const string TUTORIQ_COLOR                    = "00a7fe";
        private const string PARENT_DASH_COLOR                = "4d99e0";
        /// <summary>
        /// Hierarchy paths resolved with transform.FindChild relative to this page's root. Renaming
        /// or moving any object on the way makes the lookup return null, and the code then only
        /// logs or skips.
        /// </summary>
        private const string CONTENT_RESIZE_PATH              = "Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/ButtonWithParameters";
        private const string CHINESE_TOGGLE_ICON_PATH         = "Content/UIPanel/ButtonWithParameters/LanguageToggle/Container/Button/ImageBG_CN";
        private const string ENGLISH_TOGGLE_ICON_PATH         = "Content/UIPanel/ButtonWithParameters/LanguageToggle/Container/Button/ImageBG_EN";
        /// <summary>
        /// External pages opened with Application.OpenURL by OnWeibo and OnVideos.
        /// </summary>
        private const string URL_WEIBO                        = "http://social.example/kidsapp";
        private const string URL_YOUKU                        = "http://videos.example/channel/kidsapp";
        private const string LCHO_ACCOUNT_TYPE                = "ACCOUNT_TYPE_LIBRARY_HOME_CHECKOUT";

        /// <summary>
        /// Filled by GenerateGameObjectReferences. Only one of the two is active at a time, and the
        /// active one is the toggle button's targetGraphic.
        /// </summary>
        private Image chineseToggleIcon;
        private Image englishToggleIcon;
        private ContentWindowResize m_contentResize;
        /// <summary>
        /// Assigned in the inspector rather than found by path; GenerateGameObjectReferences only
        /// reports when it is missing.
        /// </summary>
        [SerializeField]
        private Button languageToggle;

        /// <summary>
        /// Starts as an empty map, so PreloadAudioButtons sees a non-null value when no payload
        /// arrives. It is replaced by the inner dictionary under ASSETS_KEY when a payload does
        /// arrive.
        /// </summary>
        private Dictionary<string, string> m_audioAssets = new Dictionary<string, string>();

        /// <summary>
        /// Keyed by child GameObject name and built in Start. A child whose name is not a key here
        /// gets no tap action.
        /// </summary>
        private Dictionary<string, Action> m_childActions;

        /// <summary>
        /// Handles the GetAssets response. A missing payload is logged and the previous map is
        /// kept. Both cases end in PreloadAudioButtons.
        /// </summary>
        protected override void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> data)
        {
            if (data.m_payload != null)
            {
                GetAssetsPayload payload = data.m_payload;
                m_audioAssets = payload.m_assets[ASSETS_KEY];
            }
            else
            {
                Debug.LogError("Could not download assets list from GetAssets, using key: " + ASSETS_KEY);
            }

            PreloadAudioButtons();
        }

        protected override void Start()
        {
            // Built first, ahead of base.Start, so the map is ready whenever
            // SetupPointerEventHandler reads it.
            m_childActions = new Dictionary<string, Action>
            {
                { "BackButton", OnBackPressed },
                { "LanguageToggle", this.ToggleLanguage },
                { "ProgressTracker", OnProgressTracker },
                { "TutorIQ", OnTutorIQ},
                { "WeChat", OnWeChat },
                { "Weibo", OnWeibo },
                { "Videos", OnVideos },
                { "TermsAndConditions", OnTermsAndConditions },
                { "PrivacyPolicy", OnPrivacyPolicy },
                { "Settings", OnSettings }
            };

            // References must be found before InitializeTranslation, because SetTranslationToggle
            // writes to both flag images and to the toggle button.
            GenerateGameObjectReferences();
            this.InitializeTranslation();
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);

            // Resize all the scroll view contents
            Transform contentResizeTransform = transform.FindChild(ParentDashboardHome.CONTENT_RESIZE_PATH);
            // Both the transform and its ContentWindowResize are optional; when either is missing,
            // height calculation is simply skipped.
            if (contentResizeTransform != null)
            {
                m_contentResize = contentResizeTransform.GetComponent<ContentWindowResize>();

                if (m_contentResize != null)
                {
                    m_contentResize.CalculateHeight();
                }
            }

            base.Start();
        }

        /// <summary>
        /// Looks up both toggle images by path and checks the serialized button. Each missing piece
        /// logs an error, but the method never stops early. A reference left null here is
        /// dereferenced later in SetEnglishIcon or SetChineseIcon.
        /// </summary>
        private void GenerateGameObjectReferences()
        {
            Transform tempTransform;
            if ((tempTransform = transform.FindChild(CHINESE_TOGGLE_ICON_PATH)) != null)
            {
                chineseToggleIcon = tempTransform.gameObject.GetComponent<Image>();
                if (chineseToggleIcon == null)
                {
                    Debug.LogError("chineseToggleIcon is NULL!");
                }
            }   
            else
            {
                Debug.LogError("Could not locate Chinese toggle icon using path: " + CHINESE_TOGGLE_ICON_PATH);
            }
            
            if ((tempTransform = transform.FindChild(ENGLISH_TOGGLE_ICON_PATH)) != null)
            {
                englishToggleIcon = tempTransform.gameObject.GetComponent<Image>();
                if (englishToggleIcon == null)
                {
                    Debug.LogError("englishToggleIcon is NULL!");
                }
            }               
            else
            {
                Debug.LogError("Could not locate English toggle icon using path: " + ENGLISH_TOGGLE_ICON_PATH);
            }
            
            if (languageToggle == null)
            {
                Debug.LogError("languageToggle Button is not hooked up!");
            }
        }

        /// <summary>
        /// Asks TranslationManager to apply the parent dashboard's current language, then mirrors
        /// that language on the toggle.
        /// </summary>
        private void InitializeTranslation()
        {
            global::Core.Localization.LinguaFranca.Runtime.TranslationManager.instance.SetTranslationToCurrentLanguage_parent_dashboard();
            SetTranslationToggle(global::Core.Localization.LinguaFranca.Runtime.TranslationManager.instance.currentLanguage_parent_dashboard);

        }

        /// <summary>
        /// Shows the flag of the other language. With zh_CN current, the English image is visible
        /// and becomes targetGraphic; with en_US, the Chinese one does. Any other language leaves
        /// both images as they were and only logs.
        /// </summary>
        private void SetTranslationToggle(global::Core.Localization.LinguaFranca.Runtime.Language language)
        {
            if (language == global::Core.Localization.LinguaFranca.Runtime.Language.zh_CN)
            {
                SetEnglishIcon(true);
                SetChineseIcon(false);
            }
            else if (language == global::Core.Localization.LinguaFranca.Runtime.Language.en_US)
            {
                SetEnglishIcon(false);
                SetChineseIcon(true);
            }
            else
            {
                Debug.LogError("Encountered unsupported language: " + language);
            }
        }

        /// <summary>
        /// Only the enabling call takes over targetGraphic, so switching off the partner image
        /// never clears the graphic that was just set.
        /// </summary>
        private void SetEnglishIcon(bool enabled)
        {
            englishToggleIcon.gameObject.SetActive(enabled);
            if (enabled)
            {
                languageToggle.targetGraphic = englishToggleIcon;
            }
        }
        private void SetChineseIcon(bool enabled)
        {
            chineseToggleIcon.gameObject.SetActive(enabled);
            if (enabled)
            {
                languageToggle.targetGraphic = chineseToggleIcon;
            }
        }

        /// <summary>
        /// Opens the progress page in a web popup with its own colour. The final true is passed by
        /// every popup opened from this page.
        /// </summary>
        private void OnProgressTracker()
        {
            ParentWebviewPopupLoader.instance.Load(
                ParentWebviewPopupLoader.ParentWebviewPopups.PROGRESS_TRACKER, PROGRESS_TRACKER_COLOR, true);
        }

        private void OnPrivacyPolicy()
        {
            ParentWebviewPopupLoader.instance.Load(
                ParentWebviewPopupLoader.ParentWebviewPopups.PRIVACY_POLICY, PARENT_DASH_COLOR, true);
        }

        /// <summary>
        /// Routes to the child picker or straight to settings, depending on how many children the
        /// account has and which market the app runs in.
        /// </summary>
        private void OnSettings()
        {
            // Check if we need to go to the select child page
            if (UserDataManager.instance.MasterUserData != null && UserDataManager.instance.MasterUserData.GetChildrenInfoData != null)
            {
                // In the CN market the picker needs two or more children; elsewhere one is enough.
                // Example: a CN account with one child goes to ParentSettings, while the same
                // account in another market goes to ParentSelectChildPage. Zero children always
                // lands on ParentSettings.
                if (UserDataManager.instance.MasterUserData.GetChildrenInfoData.children.Count > 1 ||
                    (AppData.Market != MarketInfo.CN && UserDataManager.instance.MasterUserData.GetChildrenInfoData.children.Count >= 1))
                {
                    Transmitter.instance.Send(new LoadSceneSC("ParentSelectChildPage"));

                }
                else
                {
                    Transmitter.instance.Send(new LoadSceneSC("ParentSettings"));
                }
            }
            else
            {
                // With no master user data or no child info, settings opens directly.
                Transmitter.instance.Send(new LoadSceneSC("ParentSettings"));
            }
        }

        private void OnTermsAndConditions()
        {
            ParentWebviewPopupLoader.instance.Load(
                ParentWebviewPopupLoader.ParentWebviewPopups.TERMS_AND_CONDITIONS, PARENT_DASH_COLOR, true);
        }

        private void OnTutorIQ()
        {
            ParentWebviewPopupLoader.instance.Load(
                ParentWebviewPopupLoader.ParentWebviewPopups.TUTOR_IQ, TUTORIQ_COLOR, true);
        }

        private void OnWeChat()
        {
            WeChatPage.instance.Show();
        }

        private void OnWeibo()
        {
            Application.OpenURL(URL_WEIBO);
        }
        
        private void OnVideos()
        {
            Application.OpenURL(URL_YOUKU);
        }

        /// <summary>
        /// Sends the load for the student home scene first, then clears SceneLoader's action stack.
        /// </summary>
        private void OnBackPressed()
        {
            Transmitter.instance.Send(new LoadSceneSC("StudentHomepageMain"));
            SceneLoader.instance.ClearActionStack();
        }

        /// <summary>
        /// Finds the child's GameObject name in m_childActions and adds the matching action to
        /// OnTapAction. A second call for the same child adds the action again, since += does not
        /// check for duplicates.
        /// </summary>
        protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
        {
            Action childAction;
            if(m_childActions.TryGetValue(child.name, out childAction))
            {
                pointerEventHandler.OnTapAction += childAction;
            }
        }

        /// <summary>
        /// Hides the loading indicator and reports when no audio map is available; no other loading
        /// happens here.
        /// </summary>
        private void PreloadAudioButtons()
        {    
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
            if (m_audioAssets == null)
            {
                Debug.LogError("Couldn't load audio assets for My Tickets. No audio will play");
                return;
            }
        }

        /// <summary>
        /// Logs the click with the parent language stored in the master user data, then runs the
        /// switch as a coroutine so the progress indicator can draw first.
        /// </summary>
        public void ToggleLanguage()
        {
            AnalyticsReceiver.instance.LogClickEvent("native parents:native language toggle:"+ UserDataManager.instance.MasterUserData.SelectedParentLangauge);
            StartCoroutine(DoToggleLanguage());
        }

        /// <summary>
        /// Spreads the switch over frames. The indicator is shown and one frame passes so it draws.
        /// The language then flips, another frame passes, and finally the toggle flags are updated
        /// to match.
        /// </summary>
        IEnumerator DoToggleLanguage()
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
            yield return null;
            global::Core.Localization.LinguaFranca.Runtime.TranslationManager.instance.ToggleLanguage_parent_dashboard();
            yield return null;
            SetTranslationToggle(global::Core.Localization.LinguaFranca.Runtime.TranslationManager.instance.currentLanguage_parent_dashboard);
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
        }        
    }
}
