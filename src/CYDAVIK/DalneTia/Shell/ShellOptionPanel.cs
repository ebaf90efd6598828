/*
 * Runs the shell's options menu. This is a panel of buttons whose visibility depends on the
 * account type, the shell's international flag and the screen shape, and whose taps open password
 * popups, load scenes or send messages. Awake places a full-screen blocker behind the panel, so a
 * tap outside closes both through SetActiveWithEffect. Regenerate is the refresh entry point: it
 * runs Init when needed to cache buttons and build a name-to-handler map, syncs the image-quality
 * toggle with the speedsetting cookie, applies the account rules, and then applies an aspect-ratio
 * pass that can only turn buttons on. Taps reach the handlers when
 * SetupPointerEventHandlerFromShell attaches them to pointer handlers, matched by child GameObject
 * name. The code relies on shared singletons such as UserDataManager, Shell,
 * UnityWebviewController and WindowsManager being present when it runs.
 */
using UnityEngine;
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.DalneTia.Webview;
using System.Collections.Generic;
using UserDataPayload = CYDAVIK.DalneTia.Models.UserDataPayload;
using UnityEngine.UI;
using System.Collections;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.DalneTia.Models.Parent;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.UI.V1;
using CYDAVIK.Pages.V1;
using CYDAVIK.DalneTia.TeacherLanding;
using Core.Localization.LinguaFranca.Runtime;
using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.DalneTia.Shell
{
    /// <summary>
    /// ShellOptionPanel will has same life cycle as shell, unless we delete the object
    /// 
    /// Will intercepte button clicked from unity page. 
    /// For Shell to handle navigation behaviours. 
    /// </summary>
	public class ShellOptionPanel : BasePageWithParameters
	{
        /// <summary>
        /// scene name
        /// </summary>
        private const string PARENT_LINK                  = "ParentDashHome";
        /// <summary>
        /// These scene names are passed to LoadSceneSC. The parent, time-limit and assessments
        /// names are also compared with SceneLoader's current scene, so a tap for the page already
        /// shown does nothing.
        /// </summary>
        private const string TIME_LIMIT_LINK              = "ParentTimeLimitPage";
        private const string TEACHER_LINK                 = "TeacherHomepage";
        private const string PRINTABLES_LINK              = "Printables";
        /// <summary>
        /// Slash-separated path below this panel's transform to the object that holds the option
        /// buttons. Init resolves it with FindChild, and SubscribeButtons then looks only at that
        /// object's direct children by button name.
        /// </summary>
        private const string COMMON_BUTTONS_LINK          = "NavbarOptionsVertical/ShellButtonHandler";
        private const string ASSESSMENTS_LINK             = "AssessmentsMain";
        /// <summary>
        /// A master account type that shows the assessments button on non-phone devices even
        /// without assessment access. Every non-international branch of
        /// ManageButtonsBasedOnAccounts checks it, as an exact string comparison.
        /// </summary>
        private const string LCHO_ACCOUNT_TYPE            = "ACCOUNT_TYPE_LIBRARY_HOME_CHECKOUT";

        /// <summary>
        /// This is parent object for button panels
        /// </summary>
        private GameObject m_commonButtons;
        
        /// <summary>
        /// cache of buttons
        /// </summary>
        private Button m_teacherButton;
        private Button m_parentButton;
        private Button m_languageButton;
        private Button m_assessmentsButton;
        /// <summary>
        /// Change-user and new-session are alternatives: the account logic shows new-session for a
        /// library master account and change-user otherwise.
        /// </summary>
        private Button m_changeUserButton;
        /// <summary>
        /// Maps a button child's exact GameObject name to its tap handler, including time limit and
        /// printables, which have no cached Button field. It stays null until Init runs, and every
        /// Init call replaces it with a fresh map.
        /// </summary>
        private Dictionary<string, System.Action> m_childActions = null;
        private Button m_privacyButton;
        private Button m_imageSettingsButton;
        /// <summary>
        /// Full-screen button built in Awake that sits behind the panel. Its click closes both it
        /// and the panel. It stays null when the panel had no parent at Awake.
        /// </summary>
        private Button m_blocker;
        private Button m_newSessionButton;


	    // Use this for initialization
        protected override void Awake()
        {
            // Base setup runs first. The blocker is then built at once, before any Regenerate, so
            // it already exists whenever the panel is toggled.
            base.Awake();

            this.CreateBlockerForOptionPanel();
        }

        /// <summary>
        /// Builds the handler map and then, only if UserDataManager exists, publishes this panel as
        /// the static instance and caches the buttons. The map is built before the early return, so
        /// tap routing is available even when the buttons are not cached. Regenerate calls this
        /// whenever the language or image-settings button is still null, so it can run more than
        /// once.
        /// </summary>
        private void Init()
        {
            // handler by shell options 
            m_childActions = new Dictionary<string, System.Action>
            {
                {"TeacherButton", OnOptionTeacher},
                {"TimeLimitButton", OnOptionTimeLimit},
                {"ParentButton", OnOptionParent},
                {"AssessmentsButton", OnOptionAssessments},
                {"LanguageButton", OnLanguagePressed},    
                {"ChangeUserButton_Phone", OnChangeUserPressed},
                {"NewSessionButton_Option", OnStartNewSessionPressed},
                {"ImageSettingsButton_INTL", OnImageSettingsPressed},
                {"PrivacyButton", OnPrivacyPressed},
                {"PrintablesButton", OnPrintablesPressed}
            };
            if(UserDataManager.instance == null)
            {
                return;
            }
            // subscriber button with actions via unity
            ShellOptionPanel.instance = this;
            // FindChild resolves the slash path relative to this transform, so the buttons must
            // sit under NavbarOptionsVertical/ShellButtonHandler for the caching below to find
            // them.
            m_commonButtons = this.transform.FindChild(COMMON_BUTTONS_LINK).gameObject;
            if (m_commonButtons != null)
            {
                this.SubscribeButtons(m_commonButtons);
            }


        }

        /// <summary>
        /// Null until Init gets past its UserDataManager check; each later Init call reassigns it
        /// to this panel.
        /// </summary>
        public static ShellOptionPanel instance { get; private set; }

        public bool isActivated
        {
            get; set;
        }
      
        /// <summary>
        /// Caches the buttons that the visibility logic toggles. A missing child leaves its field
        /// null, and most later code checks for that before toggling. The assessments and
        /// image-settings buttons are used without such a check in several places, so those two
        /// children must exist.
        /// </summary>
        private void SubscribeButtons(GameObject panel)
        {
            m_teacherButton = SubscribeButton(panel, "TeacherButton", OnOptionTeacher);
            m_parentButton  = SubscribeButton(panel, "ParentButton", OnOptionParent);
            m_assessmentsButton = SubscribeButton(panel, "AssessmentsButton", OnOptionAssessments);
            m_languageButton = SubscribeButton(panel, "LanguageButton", OnLanguagePressed);
            m_changeUserButton = SubscribeButton(panel, "ChangeUserButton_Phone", OnChangeUserPressed);
            m_imageSettingsButton = SubscribeButton(panel, "ImageSettingsButton_INTL", OnImageSettingsPressed);
            m_privacyButton = SubscribeButton(panel, "PrivacyButton", OnPrivacyPressed);
            m_newSessionButton = SubscribeButton(panel, "NewSessionButton_Option", OnStartNewSessionPressed);
            // The result is not stored; no visibility rule in this class toggles the printables
            // button.
            SubscribeButton(panel, "PrintablesButton", OnPrintablesPressed);
        }

        /// <summary>
        /// Returns the Button component on the direct child named buttonName. It returns null,
        /// after logging a warning, when no such child exists, and a child without a Button also
        /// yields null. No tap handling is attached here; taps reach the handlers through the name
        /// map used by SetupPointerEventHandlerFromShell.
        /// </summary>
        private Button SubscribeButton(GameObject panel, string buttonName, UnityEngine.Events.UnityAction onClick)
        {
            Transform buttonTransform = panel.transform.FindChild(buttonName);
            if (buttonTransform == null)
            {
                Debug.LogWarning("Can not find button " + buttonName + " in " + panel.name);
                return null;
            }
            
            Button button = buttonTransform.gameObject.GetComponent<Button>();
            return button;
        }

        /// <summary>
        /// Callback from webview controller.
        /// </summary>
        /// <param name="child"></param>
        /// <param name="pointerEventHandler"></param>
        public void SetupPointerEventHandlerFromShell(GameObject child, PointerEventHandler pointerEventHandler)
        {
            // Before Init has built the map, nothing is attached, so only calls made after the
            // first Init connect a handler.
            if (m_childActions != null)
            {
                System.Action handler;
                // Matching is by exact name. For example, a child named ParentButton gets
                // OnOptionParent, while a child whose name differs at all, such as one with a
                // (Clone) suffix, gets nothing.
                if (m_childActions.TryGetValue(child.name, out handler))
                {
                    // += adds to the multicast delegate, so calling this twice for the same child
                    // makes one tap run the handler twice.
                    pointerEventHandler.OnTapAction += handler;
                }
            }
        }

        /// <summary>
        /// Visibility control for the option panel on aspect ratios other than 16:9.
        /// </summary>
        private void FitResolution()
        {
            // Regenerate runs this after ManageButtonsBasedOnAccounts, and it only ever switches
            // buttons on, so it can reveal a button the account rules hid. When the ratio is
            // reported as exactly 16:9, nothing here changes.
            var aspectRatio = CanvasScaleInfo.GetAspectRatio();
            if (aspectRatio == CanvasScaleInfo.Ratio.LT_16_9 ||
                aspectRatio == CanvasScaleInfo.Ratio.GT_16_9)
            {
                // True only when the master account type equals library exactly.
                bool isLibrary = UserDataManager.instance.GetMasterAccountType() == "library";

                if (this.m_languageButton)
                {
                    // The language button follows the shell's international flag here.
                    // ManageButtonsBasedOnAccounts hides it in every branch, so on non-16:9
                    // screens an international shell shows it again.
                    m_languageButton.gameObject.SetActive(Shell.instance.m_isInternational);
                }

                // For a parent_demo master account, this block turns on one of the two session
                // buttons before the per-user switch below, which may turn on a session button
                // again.
                if (UserDataManager.instance.GetMasterAccountType() == "parent_demo")
                {
                    if (isLibrary)
                    {
                        if (this.m_newSessionButton)
                        {
                            m_newSessionButton.gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        if (this.m_changeUserButton)
                        {
                            m_changeUserButton.gameObject.SetActive(true);
                        }
                    }
                }

                // Every listed user type except LIBRARY turns on new-session for a library master
                // and change-user otherwise; LIBRARY and unlisted types change nothing. For
                // example, a non-international CHILD has change-user hidden by the account rules,
                // but on a screen reported as LT_16_9 this case shows it again.
                switch (UserDataManager.instance.GetUserAccountType())
                {
                    case UserDataPayload.AccountType.CHILD:
                        if (isLibrary)
                        {
                            if (this.m_newSessionButton)
                            {
                                m_newSessionButton.gameObject.SetActive(true);
                            }
                        }
                        else
                        {
                            if (this.m_changeUserButton)
                            {
                                m_changeUserButton.gameObject.SetActive(true);
                            }
                        }
                        break;
                    // A LIBRARY user gets no session button from this pass, so the state set by
                    // the account rules is kept.
                    case UserDataPayload.AccountType.LIBRARY:
                        break;
                    case UserDataPayload.AccountType.PARENT:
                        if (isLibrary)
                        {
                            if (this.m_newSessionButton)
                            {
                                m_newSessionButton.gameObject.SetActive(true);
                            }
                        }
                        else
                        {
                            if (this.m_changeUserButton)
                            {
                                m_changeUserButton.gameObject.SetActive(true);
                            }
                        }
                        break;
                    case UserDataPayload.AccountType.TEACHER:
                        if (isLibrary)
                        {
                            if (this.m_newSessionButton)
                            {
                                m_newSessionButton.gameObject.SetActive(true);
                            }
                        }
                        else
                        {
                            if (this.m_changeUserButton)
                            {
                                m_changeUserButton.gameObject.SetActive(true);
                            }
                        }
                        break;
                    case UserDataPayload.AccountType.PARENT_DEMO:
                        if (isLibrary)
                        {
                            if (this.m_newSessionButton)
                            {
                                m_newSessionButton.gameObject.SetActive(true);
                            }
                        }
                        else
                        {
                            if (this.m_changeUserButton)
                            {
                                m_changeUserButton.gameObject.SetActive(true);
                            }
                        }
                        break;
                    case UserDataPayload.AccountType.STUDENT:
                        if (isLibrary)
                        {
                            if (this.m_newSessionButton)
                            {
                                m_newSessionButton.gameObject.SetActive(true);
                            }
                        }
                        else
                        {
                            if (this.m_changeUserButton)
                            {
                                m_changeUserButton.gameObject.SetActive(true);
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Refreshes the panel for the current user: it makes sure the buttons are cached, syncs
        /// the image-quality toggle with the cookie, applies the account rules, and then runs the
        /// aspect-ratio pass. The order matters: FitResolution only turns buttons on, so running it
        /// first would let the account rules hide what it revealed. With no UserDataManager it logs
        /// an error and leaves every button as it was.
        /// </summary>
        public void Regenerate()
        {
            if (UserDataManager.instance == null)
            {
                Debug.LogError("UserDataManager.instance == null - we need this data to adjust shell buttons");
                return;
            }

            // These two buttons act as the sign that caching has not happened yet. While either
            // stays null, every Regenerate call runs Init again and rebuilds the handler map.
            if (m_languageButton == null || m_imageSettingsButton == null)
            {
                this.Init();                
            }

            // check the cookie for image settings
            string imageSettings = null;
            // The cookie is read only when the webview instance, its webview and the primary
            // domain all exist. Otherwise imageSettings stays null and the toggle falls back to
            // Standard.
            if (UnityWebviewController.instance != null &&
                UnityWebviewController.instance.m_Webview != null &&
                UnityWebviewController.m_primaryDomain != null)
            {
                imageSettings = UnityWebviewController.instance.m_Webview.GetCookie(UnityWebviewController.m_primaryDomain, "speedsetting");
            }
            
            // Set resolution button to match quality settings
            if (imageSettings != null && imageSettings == "high")
            {
                // Exactly one of the Standard and High children ends up active: High only for the
                // cookie value high, and Standard for anything else, including a missing cookie or
                // a webview that is not ready. Both children must exist under the image-settings
                // button.
                m_imageSettingsButton.transform.FindChild("Standard").gameObject.SetActive(false);
                m_imageSettingsButton.transform.FindChild("High").gameObject.SetActive(true);
            }
            else
            {
                m_imageSettingsButton.transform.FindChild("Standard").gameObject.SetActive(true);
                m_imageSettingsButton.transform.FindChild("High").gameObject.SetActive(false);
            }

            ManageButtonsBasedOnAccounts();
            
            this.FitResolution();
        }

        /// <summary>
        /// Shows or hides the option buttons depending on the account type.
        /// </summary>
        private void ManageButtonsBasedOnAccounts()
        {
            // Decides visibility from the master account type first and the user account type
            // second. Each branch splits on the international flag. The non-international path
            // hides change-user, new-session, language and image settings, and decides assessments
            // by device and access. The international path shows one session button, hides
            // language and assessments, and shows image settings. LIBRARY users are the exception.
            bool isLibrary = UserDataManager.instance.GetMasterAccountType() == "library";
            if (UserDataManager.instance.GetMasterAccountType() == "parent_demo")
            {
                if (m_parentButton)             m_parentButton.gameObject.SetActive(true);
                if (m_teacherButton)            m_teacherButton.gameObject.SetActive(false);
                if(!Shell.instance.m_isInternational)
                {
                    if (m_changeUserButton)         m_changeUserButton.gameObject.SetActive(false);
                    if (m_newSessionButton)         m_newSessionButton.gameObject.SetActive(false);
                    if (m_languageButton)           m_languageButton.gameObject.SetActive(false);
                    if (m_imageSettingsButton)      m_imageSettingsButton.gameObject.SetActive(false);

                    // Assessments appear only on devices not classed as PHONE, and only with
                    // assessment access or the LCHO master type. For example, a tablet with access
                    // shows it, while a phone with access hides it. The assessments button is used
                    // here without a presence check.
                    if (QualityManager.GetDeviceType() != HandheldType.PHONE)
                    {
                        if (UserDataManager.instance.HasAsessementAccess() || UserDataManager.instance.GetMasterAccountType() == LCHO_ACCOUNT_TYPE) //For now simply use a call to has assessment access
                        {
                            m_assessmentsButton.gameObject.SetActive(true);
                        }
                        else
                        {
                            m_assessmentsButton.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        m_assessmentsButton.gameObject.SetActive(false);
                    }
                }
                else
                {
                    // International path: a library master swaps change-user for new-session, and
                    // image settings is the only other optional button shown.
                    if(isLibrary)
                    {
                        if (m_changeUserButton)         m_changeUserButton.gameObject.SetActive(false);
                        if (m_newSessionButton)         m_newSessionButton.gameObject.SetActive(true);
                    }
                    else
                    {
                        if (m_changeUserButton)         m_changeUserButton.gameObject.SetActive(true);
                        if (m_newSessionButton)         m_newSessionButton.gameObject.SetActive(false);
                    }

                    if (m_languageButton)           m_languageButton.gameObject.SetActive(false);
                    if (m_imageSettingsButton)      m_imageSettingsButton.gameObject.SetActive(true);
                    if (m_assessmentsButton)        m_assessmentsButton.gameObject.SetActive(false);
                }
                // Returning here skips the user-type switch entirely, so a parent_demo master with
                // a TEACHER user still shows the parent button and hides the teacher button.
                return;
            }

            // User types without a case leave every button as it was.
            switch (UserDataManager.instance.GetUserAccountType())
            {
                case UserDataPayload.AccountType.CHILD:
                    // A child under a library master loses the parent entry; any other child sees
                    // it.
                    if (m_parentButton)             m_parentButton.gameObject.SetActive(!isLibrary);
                    if (m_teacherButton)            m_teacherButton.gameObject.SetActive(false);
                    if (!Shell.instance.m_isInternational)
                    {
                        if (m_changeUserButton)         m_changeUserButton.gameObject.SetActive(false);
                        if (m_newSessionButton)         m_newSessionButton.gameObject.SetActive(false);
                        if (m_languageButton)           m_languageButton.gameObject.SetActive(false);
                        if (m_imageSettingsButton)      m_imageSettingsButton.gameObject.SetActive(false);

                        if (QualityManager.GetDeviceType() != HandheldType.PHONE)
                        {
                            if (UserDataManager.instance.HasAsessementAccess() || UserDataManager.instance.GetMasterAccountType() == LCHO_ACCOUNT_TYPE) //For now simply use a call to has assessment access
                            {
                                m_assessmentsButton.gameObject.SetActive(true);
                            }
                            else
                            {
                                m_assessmentsButton.gameObject.SetActive(false);
                            }
                        }
                        else
                        {
                            m_assessmentsButton.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        if (isLibrary)
                        {
                            if (m_changeUserButton)     m_changeUserButton.gameObject.SetActive(false);
                            if (m_newSessionButton)     m_newSessionButton.gameObject.SetActive(true);
                        }
                        else
                        {
                            if (m_changeUserButton)     m_changeUserButton.gameObject.SetActive(true);
                            if (m_newSessionButton)     m_newSessionButton.gameObject.SetActive(false);
                        }

                        if (m_languageButton)           m_languageButton.gameObject.SetActive(false);
                        if (m_imageSettingsButton)      m_imageSettingsButton.gameObject.SetActive(true);
                        if (m_assessmentsButton)        m_assessmentsButton.gameObject.SetActive(false);
                    }
                    break;
                // LIBRARY users differ on the international path: all five optional buttons are
                // hidden, with no session button at all. This case never touches the parent and
                // teacher buttons, so they keep their earlier state.
                case UserDataPayload.AccountType.LIBRARY:
                    if (!Shell.instance.m_isInternational)
                    {
                        if (m_changeUserButton)         m_changeUserButton.gameObject.SetActive(false);
                        if (m_newSessionButton)         m_newSessionButton.gameObject.SetActive(false);
                        if (m_languageButton)           m_languageButton.gameObject.SetActive(false);
                        if (m_imageSettingsButton)      m_imageSettingsButton.gameObject.SetActive(false);

                        if (QualityManager.GetDeviceType() != HandheldType.PHONE)
                        {
                            if (UserDataManager.instance.HasAsessementAccess() || UserDataManager.instance.GetMasterAccountType() == LCHO_ACCOUNT_TYPE) //For now simply use a call to has assessment access
                            {
                                m_assessmentsButton.gameObject.SetActive(true);
                            }
                            else
                            {
                                m_assessmentsButton.gameObject.SetActive(false);
                            }
                        }
                        else
                        {
                            m_assessmentsButton.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        if (m_changeUserButton)         m_changeUserButton.gameObject.SetActive(false);
                        if (m_newSessionButton)         m_newSessionButton.gameObject.SetActive(false);
                        if (m_languageButton)           m_languageButton.gameObject.SetActive(false);
                        if (m_imageSettingsButton)      m_imageSettingsButton.gameObject.SetActive(false);
                        if (m_assessmentsButton)        m_assessmentsButton.gameObject.SetActive(false);
                    }
                    break;
                // The parent and teacher entries depend on user type: PARENT and PARENT_DEMO show
                // parent, TEACHER shows teacher, and STUDENT shows teacher unless the master is
                // library.
                case UserDataPayload.AccountType.PARENT:
                    if (m_teacherButton)            m_teacherButton.gameObject.SetActive(false);
                    if (m_parentButton)             m_parentButton.gameObject.SetActive(true);
                    if (!Shell.instance.m_isInternational)
                    {
                        if (m_changeUserButton)         m_changeUserButton.gameObject.SetActive(false);
                        if (m_newSessionButton)         m_newSessionButton.gameObject.SetActive(false);
                        if (m_languageButton)           m_languageButton.gameObject.SetActive(false);
                        if (m_imageSettingsButton)      m_imageSettingsButton.gameObject.SetActive(false);

                        if (QualityManager.GetDeviceType() != HandheldType.PHONE)
                        {
                            if (UserDataManager.instance.HasAsessementAccess() || UserDataManager.instance.GetMasterAccountType() == LCHO_ACCOUNT_TYPE) //For now simply use a call to has assessment access
                            {
                                m_assessmentsButton.gameObject.SetActive(true);
                            }
                            else
                            {
                                m_assessmentsButton.gameObject.SetActive(false);
                            }
                        }
                        else
                        {
                            m_assessmentsButton.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        if (isLibrary)
                        {
                            if (m_changeUserButton)     m_changeUserButton.gameObject.SetActive(false);
                            if (m_newSessionButton)     m_newSessionButton.gameObject.SetActive(true);
                        }
                        else
                        {
                            if (m_changeUserButton)     m_changeUserButton.gameObject.SetActive(true);
                            if (m_newSessionButton)     m_newSessionButton.gameObject.SetActive(false);
                        }

                        if (m_languageButton)           m_languageButton.gameObject.SetActive(false);
                        if (m_imageSettingsButton)      m_imageSettingsButton.gameObject.SetActive(true);
                        if (m_assessmentsButton)        m_assessmentsButton.gameObject.SetActive(false);
                    }
                    break;
                case UserDataPayload.AccountType.TEACHER:
                    if (m_teacherButton)            m_teacherButton.gameObject.SetActive(true);
                    if (m_parentButton)             m_parentButton.gameObject.SetActive(false);
                    if (!Shell.instance.m_isInternational)
                    {
                        if (m_changeUserButton)         m_changeUserButton.gameObject.SetActive(false);
                        if (m_newSessionButton)         m_newSessionButton.gameObject.SetActive(false);
                        if (m_languageButton)           m_languageButton.gameObject.SetActive(false);
                        if (m_imageSettingsButton)      m_imageSettingsButton.gameObject.SetActive(false);

                        if (QualityManager.GetDeviceType() != HandheldType.PHONE)
                        {
                            if (UserDataManager.instance.HasAsessementAccess() || UserDataManager.instance.GetMasterAccountType() == LCHO_ACCOUNT_TYPE) //For now simply use a call to has assessment access
                            {
                                m_assessmentsButton.gameObject.SetActive(true);
                            }
                            else
                            {
                                m_assessmentsButton.gameObject.SetActive(false);
                            }
                        }
                        else
                        {
                            m_assessmentsButton.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        if (isLibrary)
                        {
                            if (m_changeUserButton)         m_changeUserButton.gameObject.SetActive(false);
                            if (m_newSessionButton)         m_newSessionButton.gameObject.SetActive(true);
                        }
                        else
                        {
                            if (m_changeUserButton)         m_changeUserButton.gameObject.SetActive(true);
                            if (m_newSessionButton)         m_newSessionButton.gameObject.SetActive(false);
                        }

                        if (m_languageButton)           m_languageButton.gameObject.SetActive(false);
                        if (m_imageSettingsButton)      m_imageSettingsButton.gameObject.SetActive(true);
                        if (m_assessmentsButton)        m_assessmentsButton.gameObject.SetActive(false);
                    }
                    break;
                case UserDataPayload.AccountType.PARENT_DEMO:
                    if (m_parentButton)             m_parentButton.gameObject.SetActive(true);
                    if (m_teacherButton)            m_teacherButton.gameObject.SetActive(false);
                    if (!Shell.instance.m_isInternational)
                    {
                        if (m_changeUserButton)         m_changeUserButton.gameObject.SetActive(false);
                        if (m_newSessionButton)         m_newSessionButton.gameObject.SetActive(false);
                        if (m_languageButton)           m_languageButton.gameObject.SetActive(false);
                        if (m_imageSettingsButton)      m_imageSettingsButton.gameObject.SetActive(false);

                        if (QualityManager.GetDeviceType() != HandheldType.PHONE)
                        {
                            if (UserDataManager.instance.HasAsessementAccess() || UserDataManager.instance.GetMasterAccountType() == LCHO_ACCOUNT_TYPE) //For now simply use a call to has assessment access
                            {
                                m_assessmentsButton.gameObject.SetActive(true);
                            }
                            else
                            {
                                m_assessmentsButton.gameObject.SetActive(false);
                            }
                        }
                        else
                        {
                            m_assessmentsButton.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        if (isLibrary)
                        {
                            if (m_changeUserButton)         m_changeUserButton.gameObject.SetActive(false);
                            if (m_newSessionButton)         m_newSessionButton.gameObject.SetActive(true);
                        }
                        else
                        {
                            if (m_changeUserButton)         m_changeUserButton.gameObject.SetActive(true);
                            if (m_newSessionButton)         m_newSessionButton.gameObject.SetActive(false);
                        }

                        if (m_languageButton)           m_languageButton.gameObject.SetActive(false);
                        if (m_imageSettingsButton)      m_imageSettingsButton.gameObject.SetActive(true);
                        if (m_assessmentsButton)        m_assessmentsButton.gameObject.SetActive(false);
                    }
                    break;
                case UserDataPayload.AccountType.STUDENT:
                    // A student under a library master loses the teacher entry, the same way CHILD
                    // loses the parent entry.
                    if (m_teacherButton)            m_teacherButton.gameObject.SetActive(!isLibrary);
                    if (m_parentButton)             m_parentButton.gameObject.SetActive(false);
                    if (!Shell.instance.m_isInternational)
                    {
                        if (m_changeUserButton)         m_changeUserButton.gameObject.SetActive(false);
                        if (m_newSessionButton)         m_newSessionButton.gameObject.SetActive(false);
                        if (m_languageButton)           m_languageButton.gameObject.SetActive(false);
                        if (m_imageSettingsButton)      m_imageSettingsButton.gameObject.SetActive(false);

                        if (QualityManager.GetDeviceType() != HandheldType.PHONE)
                        {
                            if (UserDataManager.instance.HasAsessementAccess() || UserDataManager.instance.GetMasterAccountType() == LCHO_ACCOUNT_TYPE) //For now simply use a call to has assessment access
                            {
                                m_assessmentsButton.gameObject.SetActive(true);
                            }
                            else
                            {
                                m_assessmentsButton.gameObject.SetActive(false);
                            }
                        }
                        else
                        {
                            m_assessmentsButton.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        if (isLibrary)
                        {
                            if (m_changeUserButton)         m_changeUserButton.gameObject.SetActive(false);
                            if (m_newSessionButton)         m_newSessionButton.gameObject.SetActive(true);
                        }
                        else
                        {
                            if (m_changeUserButton)         m_changeUserButton.gameObject.SetActive(true);
                            if (m_newSessionButton)         m_newSessionButton.gameObject.SetActive(false);
                        }

                        if (m_languageButton)           m_languageButton.gameObject.SetActive(false);
                        if (m_imageSettingsButton)      m_imageSettingsButton.gameObject.SetActive(true);
                        if (m_assessmentsButton)        m_assessmentsButton.gameObject.SetActive(false);
                    }
                    break;
            }
        }

        /// <summary>
        /// Set change and new session button for Library check out
        /// </summary>
        private void SetChangeUserOrNewSession()
        {
            // Only hides buttons: a library master loses change-user and any other master loses
            // new-session, while the other button is left as it was. Does nothing when
            // UserDataManager is missing.
            if (UserDataManager.instance != null)
            {
                bool isLibrary = UserDataManager.instance.GetMasterAccountType() == "library";
                if (isLibrary)
                {
                    Debug.Log("ShellOption - In Library Turn off ChangeUserButton");
                    if (m_changeUserButton != null)
                    {
                        m_changeUserButton.gameObject.SetActive(false);
                    }
                }
                else
                {
                    Debug.Log("ShellOption - Out off Library Turn off NewSessionButton");
                    if (m_newSessionButton != null)
                    {
                        m_newSessionButton.gameObject.SetActive(false);
                    }
                }
            }
        }

        protected override void OnEnable()
        {
            // Sets the inherited available flag on every activation, including each
            // SetActiveWithEffect(true).
            available = true;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }

        /// <summary>
        /// Creates a blocker behind the ShellOptionPanel that closes it when pressed.
        /// </summary>
        private void CreateBlockerForOptionPanel()
        {
            // The blocker is placed beside the panel under the same parent. Without a parent it is
            // not built, m_blocker stays null, and SetActiveWithEffect toggles only the panel.
            if (transform.parent == null)
            {
                Debug.LogError("ShellOptionPanel has no parent.");
                return;
            }

            var blockerObject = new GameObject("OptionPanelBlocker");
            var blockerRect   = blockerObject.AddComponent<RectTransform>();

            m_blocker = blockerObject.AddComponent<Button>();
            m_blocker.onClick.AddListener(() => SetActiveWithEffect(false));
            m_blocker.transition  = Selectable.Transition.None;
            // An Image is added as the target graphic so the blocker has a Graphic that raycasts
            // can hit. Transition None keeps pressing it from tinting anything.
            m_blocker.targetGraphic = blockerObject.AddComponent<Image>();

            // Putting the blocker at the panel's former sibling index pushes the panel one slot
            // later. uGUI draws later siblings on top, so the panel renders and takes taps above
            // the blocker, and the blocker catches taps everywhere else. For example, with the
            // panel at index 3, the blocker takes 3 and the panel moves to 4.
            var optionPanelIndex = transform.GetSiblingIndex();
            blockerObject.transform.SetParent(transform.parent);
            blockerObject.transform.SetSiblingIndex(optionPanelIndex);
            blockerRect.localScale = Vector2.one;


            // Anchors from 0 to 1 with a zero sizeDelta stretch the blocker to exactly fill its
            // parent's rect.
            blockerRect.anchorMin    = Vector2.zero;
            blockerRect.anchorMax    = Vector2.one;
            blockerRect.pivot        = new Vector2(0.5f, 0.5f);
            blockerRect.sizeDelta    = Vector2.zero;
        }

        /// <summary>
        /// SetActive(bool) for parent of ShellOptionPanel + Blocker
        /// </summary>
        /// <param name="isActive"></param> boolean value, true: show, false: hide
        public void SetActiveWithEffect(bool isActive)
        {
            // The panel and blocker change together, so a hidden panel does not leave a blocker
            // catching taps. Deactivating the panel also stops any coroutine running on it.
            gameObject.SetActive(isActive);
            if (m_blocker != null)
            {
                m_blocker.gameObject.SetActive(isActive);
            }
        }

        /// <summary>
        /// Closes the panel, makes sure a TeacherHomepageController sits on the parent, then asks
        /// for the teacher password with a TeacherHomepageSC. Unlike the parent, assessments and
        /// time-limit handlers, it checks neither for a deactivated account nor for the current
        /// scene.
        /// </summary>
        public void OnOptionTeacher()
        {
            // Close Option Panel
            SetActiveWithEffect(false);


            // Prepare the component, so it can populate labels when the scene is loaded
            if (!transform.parent.gameObject.GetComponent<TeacherHomepageController>())
            {
                // Added only when none exists, so repeated taps never stack several controllers on
                // the parent.
                TeacherHomepageController cTeacher = transform.parent.gameObject.AddComponent<TeacherHomepageController>();
                cTeacher.enabled = true;
            }

            WindowsManager.instance.OpenPasswordPopup(new TeacherHomepageSC(), RequiredPasswordType.TEACHER, true);
        }

        /// <summary>
        /// Closes the panel first, so even a tap that is ignored for a deactivated account, or on
        /// the time-limit scene itself, still hides the menu. Otherwise it logs the click and
        /// requests all user settings, and the parent password popup opens only after that request
        /// succeeds.
        /// </summary>
        public void OnOptionTimeLimit()
        {
            SetActiveWithEffect(false);

            /// if shell is on deactivated mode, we will ignore the transmision
            /// 
            if (Shell.instance.IsDeactivatedAccount())
            {
                return;
            }

            // on the same scene, we will ignore
            if (SceneLoader.instance.currentSceneName.Equals(TIME_LIMIT_LINK))
            {
                return;
            }

            AnalyticsReceiver.instance.LogClickEvent("native shell:native time limit:native student home");

            // The scene request waits on this fetch; on error only a log line is written and no
            // popup appears.
            UserDataManager.instance.MasterUserData.GetAllUserSettings(OnTimerInfoPulled, OnTimerInfoError);
        }

        private void OnTimerInfoPulled(GetUserSettings payload)
        {
            // Success callback: opens the parent-password popup that loads the time-limit scene.
            WindowsManager.instance.OpenPasswordPopup(new LoadSceneSC(TIME_LIMIT_LINK), RequiredPasswordType.PARENTS);
	    }

        private void OnTimerInfoError(IEndpointError error)
        {
            // Failure callback: the panel is already closed, so the tap ends with only this log
            // and nothing visible.
            Debug.LogError("GetAllUserSettings encountered an error: " + error.ToString());
        }

        /// <summary>
        /// Uses the same gate as time limit: close, stop on a deactivated account or when already
        /// on the parent dashboard, log the click, then require the parent password to load the
        /// scene.
        /// </summary>
        public void OnOptionParent()
        {
            // Close Option Panel
            SetActiveWithEffect(false);

            /// if shell is on deactivated mode, we will ignore the transmision
            /// 
            if (Shell.instance.IsDeactivatedAccount())
            {
                return;
            }

            // on the same scene, we will ignore
            if (SceneLoader.instance.currentSceneName.Equals(PARENT_LINK))
            {
                return;
            }

            AnalyticsReceiver.instance.LogClickEvent("native shell:native parent:native student home");
            WindowsManager.instance.OpenPasswordPopup(new LoadSceneSC(PARENT_LINK), RequiredPasswordType.PARENTS);
        }

        /// <summary>
        /// Like OnOptionParent but with no analytics log; the assessments scene also sits behind
        /// the parent password.
        /// </summary>
        public void OnOptionAssessments()
        {            
            // Close Option Panel
            SetActiveWithEffect(false);

            /// if shell is on deactivated mode, we will ignore the transmision
            /// 
            if (Shell.instance.IsDeactivatedAccount())
            {
                return;
            }

            // on the same scene, we will ignore
            if (SceneLoader.instance.currentSceneName.Equals(ASSESSMENTS_LINK))
            {
                return;
            }

            WindowsManager.instance.OpenPasswordPopup(new LoadSceneSC(ASSESSMENTS_LINK), RequiredPasswordType.PARENTS);
        }
	 
        /// <summary>
        /// Toggles the speedsetting cookie between high and absent, and flips the Standard and High
        /// children to match; this is the same state Regenerate reads back. Unlike Regenerate, it
        /// reads the webview and primary domain without checking them, so the webview must be
        /// ready.
        /// </summary>
        public void OnImageSettingsPressed()
        {
            // Close Option Panel
            SetActiveWithEffect(false);

            if (Shell.instance.IsDeactivatedAccount())
            {
                return;
            }

            string imageSettings = UnityWebviewController.instance.m_Webview.GetCookie(UnityWebviewController.m_primaryDomain, "speedsetting");

            // Toggle resolution cookie and corresponding button.
            if (imageSettings != null && imageSettings == "high")
            {
                // Going back to standard removes the cookie instead of writing another value;
                // Regenerate treats any non-high value, including none, as standard.
                UnityWebviewController.instance.m_Webview.CleanCookie("speedsetting");
                
                m_imageSettingsButton.transform.FindChild("Standard").gameObject.SetActive(true);
                m_imageSettingsButton.transform.FindChild("High").gameObject.SetActive(false);
            }
            else
            {
                // Writes high for the primary domain, so the next Regenerate shows High. For
                // example, with the cookie missing, this branch sets high and shows High; the next
                // press finds high and removes it.
                UnityWebviewController.instance.m_Webview.SetCookie(UnityWebviewController.m_primaryDomain, "speedsetting", "high", UnityWebviewController.m_primaryDomain);
                
                m_imageSettingsButton.transform.FindChild("Standard").gameObject.SetActive(false);
                m_imageSettingsButton.transform.FindChild("High").gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Teacher accounts get a logout confirmation. Every other account, and the case with no
        /// UserDataManager, gets the change-user popup. The panel closes after the popup is
        /// requested, and no deactivated-account check is made.
        /// </summary>
        public void OnChangeUserPressed()
        {
            if (UserDataManager.instance != null && UserDataManager.instance.isTeacherAccount)
            {
                WindowsManager.instance.OpenTeacherLogoutConfirmation();
                SetActiveWithEffect(false);
            }
            else
            {
                WindowsManager.instance.OpenChangeUserPopup();
                SetActiveWithEffect(false);
            }
        }

	    public void OnLanguagePressed()
	    {
		    // Runs the language switch as a coroutine so the loading indicator can appear first.
		    // Unity cannot start a coroutine on an inactive object, so this needs the panel
		    // active.
		    StartCoroutine(this.ToggleTranslation());
	    }



	    private IEnumerator ToggleTranslation()
	    {
		    // Each yield return null waits one frame. The first lets the progress indicator draw
		    // before ToggleLanguage runs, and the second gives a frame after the switch before the
		    // panel and blocker close. Closing deactivates this object, which ends the coroutine.
		    LoadingIndicatorHandler.instance.ShowProgressIndicator();
		    yield return null;

		    TranslationManager.instance.ToggleLanguage();
		    yield return null;

		    this.SetActiveWithEffect(false);
		    yield return null;	        
	    }

        /// <summary>
        /// Loads the printables scene through the transmitter directly, with no password popup and
        /// no same-scene check; only a deactivated account blocks it.
        /// </summary>
        public void OnPrintablesPressed()
        {
            // Close Option Panel
            SetActiveWithEffect(false);

            /// if shell is on deactivated mode, we will ignore the transmision
            /// 
            if (Shell.instance.IsDeactivatedAccount())
            {
                return;
            }

            Transmitter.instance.Send(new LoadSceneSC(PRINTABLES_LINK));
        }

        /// <summary>
        /// After the usual close and deactivated-account gate, sends a message named
        /// OnResolutionPressed through the transmitter rather than loading a scene.
        /// </summary>
        public void OnResolutionPressed()
        {
            // Close Option Panel
            SetActiveWithEffect(false);

            /// if shell is on deactivated mode, we will ignore the transmision
            /// 
            if (Shell.instance.IsDeactivatedAccount())
            {
                return;
            }

            Transmitter.instance.Send(new ShowMessageSC("OnResolutionPressed"));
        }

        /// <summary>
        /// Loads PrivacyPolicy by a literal scene name, with no password; on a deactivated account
        /// the tap only closes the panel.
        /// </summary>
        public void OnPrivacyPressed()
        {
            // Close Option Panel
            SetActiveWithEffect(false);

            /// if shell is on deactivated mode, we will ignore the transmision
            /// 
            if (Shell.instance.IsDeactivatedAccount())
            {
                return;
            }

            Transmitter.instance.Send(new LoadSceneSC("PrivacyPolicy"));
        }

        /// <summary>
        /// Requests the start-new-session confirmation window through the transmitter before
        /// closing the panel. There is no deactivated-account check, so it also works on
        /// deactivated accounts.
        /// </summary>
        public void OnStartNewSessionPressed()
        {
            Transmitter.instance.Send(new ShowMessageSC("Popup_StartNewSessionConfirmation", typeof(StartNewSessionConfirmationWindow)));
            SetActiveWithEffect(false);
        }
    }
}
