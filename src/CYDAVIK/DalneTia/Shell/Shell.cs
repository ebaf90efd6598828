/*
 * Hosts the app's navigation bar as one persistent singleton and decides which of its buttons are
 * shown. It reacts to synapse commands for login, logout, connection changes, user-data updates,
 * the offline webview, panel toggling and resource enumeration. Awake maps button names to tap
 * handlers, collects the buttons and calls Regenerate. Regenerate runs SetShellState, which picks
 * a button layout from offline state, market and account type, and then FitResolution, which can
 * hide more buttons for some aspect ratios. The shell is shown and hidden through its CanvasGroup,
 * starts hidden, and most taps become LoadSceneSC or other commands sent through Transmitter.
 */
#region using
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using TMPro;

using CYDAVIK;
using CYDAVIK.Pages.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.Core.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.WebServices.V1;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.DalneTia.Models;
using CYDAVIK.DalneTia.Models.UserDataPayload;
using CYDAVIK.DalneTia.Models.Parent;
using CYDAVIK.Analytics.V1;
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.ResourceEnumerate;
using CYDAVIK.AppSession.V1;
using CYDAVIK.Core.ConnectivityManager;
using System;
using CYDAVIK.Core.Utils.V2;
using Newtonsoft.Json;
using CYDAVIK.Core;
using CYDAVIK.Core.Utils;

using Core.Localization.LinguaFranca.Runtime;
#endregion

namespace CYDAVIK.DalneTia.Shell
{
public class Shell : BasePageWithParameters,
    ISynapseListener<ResourceEnumerateSC>,
    ISynapseListener<LoginSuccessSC>,
    ISynapseListener<LogoutSC>,
    ISynapseListener<ConnectionChangeStatusSC>,
    ISynapseListener<UserDataUpdatedSC>,
    ISynapseListener<LoadOfflineContentWebview>,
    ISynapseListener<ChangeShellPanelSC>
{
        #region Constants
        const string ABOUT_ME_LINK              = "AboutMe";
        const string AVATAR_PREFAB_LINK         = "NavBar/NavBarButtonSet/NavigationButtons/NavigationPanel/Avatar";
        const string NAVIGATION_BUTTONS_PREFAB_LINK = "NavBar/NavBarButtonSet/NavigationButtons/NavigationPanel";
        const string OPTIONS_PREFAB_LINK        = "NavBar/NavBarButtonSet";
        const string OPTIONS_BUTTONS_PREFAB_LINK= "options/common";
        const int MAX_AVATAR_NAME_LENGTH        = 14;
        const int MIN_AVATAR_SIZE               = 8;
        
        const string TEACHER_LANDING_LOCATION   = "TeacherLanding";
        const string STUDENT_HOMEPAGE_LOCATION  = "StudentHomepageMain";
        const string GET_ASSETS_ENDPOINT        = "unity_get_assets";
        #endregion

        #region properties
        /// <summary>
        /// Set in Awake to true for every market except MarketInfo.US; each ShellState method reads
        /// it to choose between the language button and the change-user or new-session buttons.
        /// </summary>
        public bool              m_isInternational              = false;

        public bool              m_isPhone                      = true;
        /// <summary>
        /// Both widths are measured once in Awake; Regenerate and ManageShellAlpha report the
        /// cached real-pixel value rather than measuring again.
        /// </summary>
        public float             m_navBarWidth                  = 0;
        public float             m_navBarRealScreenWidth        = 0;
        public Transform         m_contentParent;

        public GameObject        m_navigationButtons;
        public GameObject        m_options;

        /// <summary>
        /// These fields are never assigned directly; Awake copies their current values into
        /// m_childButtons and SetupButtons then fills the dictionary, so code reads buttons through
        /// the dictionary.
        /// </summary>
        private Button           m_avatarButton, m_homeButton, 
                                 m_changeUserButton, m_languageButton, 
								 m_backButton, m_searchButton, m_startNewSessionButton;		

        private TextMeshProUGUI   m_avatarNameText;
        private TextMeshProUGUI   m_ticketText;

        private Image            m_avatarDefaultImage;
        private Image            m_avatarCustomImage;
        private Transform        m_avatarCustomImageParent;

        private GameObject       m_navBar;
        private Button           m_optionsButton;
        private ShellOptionPanel m_shellOptionPanel;

        /// <summary>
        /// Maps a button GameObject name to its tap handler; SetupPointerEventHandler looks up
        /// child names here, and ShellStateParentDemo can replace the avatar entry.
        /// </summary>
        private Dictionary<string, Action> m_childActions;
        /// <summary>
        /// Keyed by the same names as m_childActions; values start as null and SetupButtons
        /// replaces them with the Button components found under the shell.
        /// </summary>
        private Dictionary<string, Button> m_childButtons;
        private Button[] m_buttons;

        /// <summary>
        /// Sent as the only asset key in the request built by GetAudioAssets.
        /// </summary>
        private string m_audioAssetsKey = "shell_audio";

        /// <summary>
        /// Starts true, but Awake ends by hiding the shell, so it reads false until
        /// ManageShellAlpha(true) runs.
        /// </summary>
        private bool m_isActive = true;
        /// <summary>
        /// True while there is no connection or the offline webview is loaded; SetShellState then
        /// uses the offline layout, and the home and back buttons resend LoadOfflineContentWebview.
        /// </summary>
        private bool m_isOffline;
        /// <summary>
        /// Lets ChangeShellPanelSC show the shell with no current user; it is set by
        /// LoadOfflineContentWebview and cleared whenever SetShellState takes the online path.
        /// </summary>
        private bool m_offlineWebview;
        /// <summary>
        /// Set by ReturnToOnline when services had to be reinitialised; the next
        /// ResourceEnumerateSC consumes it to regenerate and restore the session.
        /// </summary>
        private bool m_waitNextResourceEnumarate;
        /// <summary>
        /// When true, Regenerate returns before doing anything; the ResourceEnumerateSC handler
        /// clears it when a pending reconnect completes.
        /// </summary>
        public bool m_doNotRegenerate = false;
        /// <summary>
        /// Awake resets this to false; this class never reads it.
        /// </summary>
        public bool m_cameFromShellBackButton {
            get; set;
        }
        #endregion

    #region getters and setters
    /// <summary>
    /// Hides the base class instance. Awake sets it, and every later Shell destroys itself in its
    /// own Awake.
    /// </summary>
    public new static Shell instance {get; private set;}

    // Will always return the width of the shell in the current scene.  NOT NECESSARILY THE CURRENT SHELL.
    // Note that this is the width in a coordinate space of the canvas. For example, canvas scale set to 
    // scale with window will still define positions in that same 1024x768 space.  However, for overlays,
    // they are actually scaled smaller than that.  So you need to use the canvas's scale factor to get
    // unscaled information (i.e. real pixels and distance to control flows that come outside of a canvas)
    public float navBarWidth {
        get {
            return m_navBar.GetComponent<RectTransform>().rect.width;
        }
        private set {

        }
    }

    // Will always return the width of the shell in real pixels on the device's screen (when used in flows,
    // other places attempting to position something in hard pixels, as not in a canvas).
    public float navBarRealScreenWidth {
        // Converts canvas units to device pixels: for example, a 120-unit nav bar with a canvas
        // scaleFactor of 1.5 gives 180 pixels.
        get {
            print("Shell: Nav bar width: " + (navBarWidth));
            print("Shell: Canvas scaler: " + GetComponent<Canvas>().scaleFactor);
            return navBarWidth * GetComponent<Canvas>().scaleFactor;
        }
        private set {

        }
    }

    public bool isActive
    {
        get { return m_isActive; }
    }
    #endregion
        
        /// <summary>
        /// Awake's order matters: the duplicate check must come before base.Awake, and SetupButtons
        /// must run before the avatar child lookups because they read the dictionary it fills.
        /// </summary>
        protected override void Awake () {
            // A second Shell, for example one in a newly loaded scene, destroys itself so that the
            // first persistent instance stays the only one.
            if (instance != null) {
                Destroy (gameObject);
                return;
            }

            m_isInternational = AppData.Market != MarketInfo.US;

            base.Awake ();

            // Keeps the shell and its synapse listeners alive across scene loads.
            DontDestroyOnLoad (gameObject);

            instance = this;

            // NavBar must be a direct child; if it is missing, .gameObject throws here.
            m_navBar = transform.FindChild ("NavBar").gameObject;
            m_cameFromShellBackButton = false;

            m_childActions = new Dictionary<string, Action> {
                { "AvatarButton", OnAboutMePressed },
                { "HomeButton", OnHomePressed },
                { "ChangeUserButton", OnChangeUserPressed },
                { "LanguageButton", OnLanguagePressed },
                { "BackButton", OnBackPressed },
                { "NewSessionButton", OnStartNewSessionPressed },
                { "SearchButton", OnSearchPressed },
                { "OptionsButton", OnOptionPressed }
            };

            // The Button fields are still null here; SetupButtons swaps each value for the child
            // Button with the same name, and a name with no matching child stays null.
            m_childButtons = new Dictionary<string, Button> {
                { "AvatarButton", m_avatarButton },
                { "HomeButton", m_homeButton },
                { "ChangeUserButton", m_changeUserButton },
                { "LanguageButton", m_languageButton },
                { "NewSessionButton", m_startNewSessionButton },
                { "BackButton", m_backButton },
                { "SearchButton", m_searchButton },
                { "OptionsButton", m_optionsButton }
            };

            m_options = transform.FindChild ("options").gameObject;
            // The option panel component is added at runtime, so ShellOptionPanel never needs to
            // be on the prefab.
            m_shellOptionPanel = m_options.gameObject.AddComponent<ShellOptionPanel>();

            SetupButtons ();
            // Each lookup walks from the avatar button to a named child, so these children must
            // exist under AvatarButton or the chained calls throw.
            m_avatarNameText = m_childButtons["AvatarButton"].transform.FindChild("AvatarNameText").GetComponent<TextMeshProUGUI>();
            m_ticketText = m_childButtons["AvatarButton"].transform.FindChild("TicketsText").GetComponent<TextMeshProUGUI>();
            m_avatarDefaultImage = m_childButtons["AvatarButton"].transform.FindChild("DefaultAvatar").GetComponent<Image> ();
            m_avatarCustomImageParent = m_childButtons["AvatarButton"].transform.FindChild("UserAvatarMask");
            m_avatarCustomImage = m_avatarCustomImageParent.FindChild ("UserAvatar").GetComponent<Image> ();

            // This first Regenerate runs before m_navBarRealScreenWidth is measured below, so the
            // width it reports is 0; the UpdateShellWidth call after the measurement corrects it.
            Regenerate();

            m_navBarWidth = m_navBar.GetComponent<RectTransform>().rect.width;
            // The real-pixel width is canvas width times the canvas scaleFactor, the same formula
            // as navBarRealScreenWidth, but cached once.
            m_navBarRealScreenWidth = m_navBarWidth * GetComponent<Canvas>().scaleFactor;
            LoadingIndicatorHandler.instance.UpdateShellWidth(Mathf.RoundToInt(m_navBarRealScreenWidth));

            print("CHANGE USER BUTTON EXISTS. Active?: " + m_childButtons["ChangeUserButton"].transform.parent.gameObject.activeSelf);

            // Turn off the Shell to start
            ManageShellAlpha(false);
        }

        /// <summary>
        /// Decides visibility for panel-toggle commands: the shell is forced hidden with no current
        /// user outside the offline webview, or in any scene whose name contains "Parent";
        /// otherwise command.isActive is followed.
        /// </summary>
        public void HandleSC(ChangeShellPanelSC command) {
            Scene scene = SceneManager.GetActiveScene();
            //hack - ApplicationEntryPoint is used for accessing preferences sometimes, the logic below
            //is for toggling the shell view but it's not being used so completely avoiding the shell toggling.
            if(scene.name == "ApplicationEntryPoint")
            {
                return;
            }
            // For example, with no user logged in and m_offlineWebview false, the shell stays
            // hidden even when command.isActive is true.
            if((UserDataManager.instance.GetCurrentUser() == null && !m_offlineWebview) || SceneManager.GetActiveScene().name.Contains("Parent"))
            {
                ManageShellAlpha(false);
            }
            else
            {
                ManageShellAlpha(command.isActive);
            }
        }

        #region Handle SC
        public void HandleSC(LoginSuccessSC command) {
            // After login, a full rebuild updates the avatar, tickets and button layout for the
            // new account; it does not change visibility.
            Regenerate();
        }

        public void HandleSC(LogoutSC command) {
            // Logout only hides the shell; the buttons keep their last layout until the next
            // Regenerate.
            ManageShellAlpha(false);
        }

        public void HandleSC(UserDataUpdatedSC command) {
            Regenerate ();
        }

        public void HandleSC(ConnectionChangeStatusSC command) {
            // Offline is the inverse of HasConnection; the rebuild that follows switches between
            // the offline layout and the account layout.
            m_isOffline = command.HasConnection ? false : true;

            Regenerate();
        }

        /// <summary>
        /// Both flags are set before Regenerate so that SetShellState takes the offline branch, and
        /// the shell is shown even if no user is logged in.
        /// </summary>
        public void HandleSC(LoadOfflineContentWebview command) {
            m_isOffline = true;
            m_offlineWebview = true;

            ManageShellAlpha(true);
            Regenerate();
        }
        #endregion

        #region Public Functions
        /// <summary>
        /// Toggles only the NavBar child; the shell's CanvasGroup visibility is handled separately
        /// by ManageShellAlpha.
        /// </summary>
        public void EnableNavigationBar() {
            m_navBar.SetActive(true);
        }

        public void DisableNavigationBar() {
            m_navBar.SetActive(false);
        }
        
        /// <summary>
        /// Rebuilds the shell: the button layout first, then aspect-ratio overrides, then the
        /// option panel, then the width reported to LoadingIndicatorHandler. It does nothing while
        /// m_doNotRegenerate is set.
        /// </summary>
        public void Regenerate() {
            Debug.Log("<color=#ffff00ff>Shell - Regenerate()</color>");
            if(m_doNotRegenerate)
            {
                return;
            }
            Debug.Log("Shell - Regenerate() start");
            SetShellState();
            FitResolution();
            Debug.Log("Shell - Telling Option to Regenerate");
            // The option panel is created in Awake after base.Awake, so this guard covers calls
            // that come before it exists.
            if(m_shellOptionPanel != null)
            {
                m_shellOptionPanel.Regenerate();
            }
            Debug.Log("Shell - Telling UpdateShellWidth");
            // Reports the width cached in Awake; a Regenerate that runs before that measurement
            // reports 0.
            LoadingIndicatorHandler.instance.UpdateShellWidth(Mathf.RoundToInt(m_navBarRealScreenWidth));
            Debug.Log("Shell - Regenerate() finish");
        }
        #endregion

        #region Protected Functions

        #region Setup
        // Get all buttons and store them.
        void SetupButtons() {
            // Passing true includes inactive children, so buttons that are currently hidden are
            // still collected.
            m_buttons = GetComponentsInChildren<Button>(true);

            foreach (Button button in m_buttons)
            {
                // Only names already used as keys are stored; if two buttons share a name, the one
                // found last wins.
                if (m_childButtons.ContainsKey(button.name))
                {
                    m_childButtons[button.name] = button;
                }
            }       
        }

        /// <summary>
        /// Taps on anything inside the option panel are handed to ShellOptionPanel; other children
        /// get the handler stored under their name, and children whose names are not in the map get
        /// no tap action.
        /// </summary>
        protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
        {
            if (child.transform.IsChildOf(m_shellOptionPanel.transform))
            {
                m_shellOptionPanel.SetupPointerEventHandlerFromShell(child, pointerEventHandler);
            }
            else
            {
                Action action;
                if (m_childActions.TryGetValue(child.name, out action))
                {
                    // The delegate is added as it is now, so a later change to m_childActions does
                    // not reach a handler that is already subscribed.
                    pointerEventHandler.OnTapAction += action;
                }
            }
        }
        #endregion

        /// <summary>
        /// Runs after SetShellState and can only hide buttons. It applies when there is no
        /// UserDataManager, or when the user is online, not a library account, and either not a
        /// parent_demo master account or one with full access.
        /// </summary>
        private void FitResolution () {
            // For example, a parent_demo master account without full access fails the inner test,
            // so its layout is left exactly as SetShellState set it.
            if ((UserDataManager.instance == null) || ((UserDataManager.instance.GetMasterAccountType() != "parent_demo" || IsFullAccess()) && !m_isOffline && UserDataManager.instance.GetUserAccountType() != AccountType.LIBRARY)) {
                CanvasScaleInfo.Ratio ratio = CanvasScaleInfo.GetAspectRatio();

                // Only the LT_16_9 and GT_16_9 ratios are adjusted; any other ratio keeps the
                // layout unchanged.
                if (ratio == CanvasScaleInfo.Ratio.LT_16_9 || ratio == CanvasScaleInfo.Ratio.GT_16_9) {
                    Transform navButtonsTransform = transform.FindChild (NAVIGATION_BUTTONS_PREFAB_LINK);

                    if (navButtonsTransform != null) {
                        VerticalLayoutGroup navButtonsVerticalLayoutGroup = navButtonsTransform.GetComponent<VerticalLayoutGroup> ();

                        if (navButtonsVerticalLayoutGroup != null) {
                            // Fixed spacing of 10 canvas units between the navigation buttons for
                            // these ratios.
                            navButtonsVerticalLayoutGroup.spacing = 10;
                        }

                        // These three calls override whatever SetShellState chose for the
                        // language, change-user and new-session buttons, which is why
                        // FitResolution runs second.
                        SetButtonForLanguage (false);
                        SetButtonForChangeUser (false);
						SetButtonForNewSession(false);
                    }
                }
            }
        }

        /// <summary>
        /// The offline check comes first and needs no user data. A null UserDataManager leaves the
        /// previous layout in place. The parent_demo master type is checked before the user's own
        /// account type.
        /// </summary>
        private void SetShellState() {
            Debug.Log ("Shell - SetShellState()");
            if (m_isOffline) {
                ShellStateOffline ();
                return;
            }

            if (UserDataManager.instance == null) {
                Debug.LogWarning ("UserDataManager.instance == null - we need this data to adjust shell buttons");
                return;
            }

            UpdateUserInformation ();
            // Leaving the offline webview is recorded here, because reaching this line means the
            // user is online with user data available.
            m_offlineWebview = false;
            if (UserDataManager.instance.GetMasterAccountType() == "parent_demo")
            {
                Debug.Log("Shell - UserDataManager.instance.GetMasterAccountType() == \"parent_demo\"");
                ShellStateParentDemo();
                return;
            }

            Debug.Log("Shell - UserDataManager.instance.GetUserAccountType() = " + UserDataManager.instance.GetUserAccountType());
            switch (UserDataManager.instance.GetUserAccountType()) {
            case AccountType.TEACHER:
                ShellStateTeacher();
                break;
            case AccountType.LIBRARY:
                ShellStateLibrary ();
                break;
            case AccountType.PARENT:
                ShellStateParent ();
                break;
            case AccountType.STUDENT:
                ShellStateStudent();
                break;
            case AccountType.CHILD:
                ShellStateChild();
                break;
            case AccountType.PARENT_DEMO:
                ShellStateParentDemo();
                break;
            // An unrecognised or missing account type falls back to the child layout.
            default:
                Debug.LogWarning ("API did not return account type");
                ShellStateChild();
                break;
            }
        }

        /// <summary>
        /// Returns an empty string when there is no current user or no first name, so the avatar
        /// label is cleared instead of keeping an old name; otherwise the name is cut to
        /// MAX_AVATAR_NAME_LENGTH.
        /// </summary>
        string GetAvatarName () {
            AccountData cu = UserDataManager.instance.GetCurrentUser();
            if (cu != null)
            {
                if (cu.m_firstname != null)
                {
                    return StringExtensions.Truncate (cu.m_firstname, MAX_AVATAR_NAME_LENGTH);
                }
                else
                {
                    Debug.Log("Could not find current user first name");
                    return string.Empty;
                }
            }
            else
            {
                Debug.Log("Could not find current user");
                return string.Empty;
            }
        }

        /// <summary>
        /// Refreshes the name, ticket count and avatar image from the current user, and returns
        /// early if there is none. A custom avatar loads asynchronously, so the previous images
        /// stay on screen until GetAssetCallback runs.
        /// </summary>
        public void UpdateUserInformation () {
            if (UserDataManager.instance.GetCurrentUser () == null) {
                Debug.LogWarning ("UserDataManager.instance.GetCurrentUser () == null - we need this data to update shell buttons");
                return;
            }
            Debug.Log (GetType () + " class.\nUserDataManager.instance.GetCurrentUser ().m_username = " + UserDataManager.instance.GetCurrentUser ().m_firstname);
            if (m_avatarNameText != null) {
                m_avatarNameText.text = GetAvatarName ();
            } else {
                Debug.LogWarning ("Avatar text box not found");
            }
            if (m_ticketText != null) {
                m_ticketText.text = UserDataManager.instance.GetCurrentUser().m_points.ToString();
            } else {
                Debug.LogWarning ("tickets text box not found");
            }

            // An empty or missing avatar path shows the default image at once and hides the custom
            // image mask.
            if (string.IsNullOrEmpty (UserDataManager.instance.GetCurrentUser ().m_avatar)) {
                m_avatarDefaultImage.gameObject.SetActive (true);
                m_avatarCustomImageParent.gameObject.SetActive (false);
            } else {
                LoadWebAssetRequest<Sprite> assetRequest = new LoadWebAssetRequest<Sprite> ();
                // The CDN root and the avatar path are joined with no separator added, so the
                // stored path has to fit directly onto the root.
                assetRequest.m_url = WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.CdnRootUrl) + UserDataManager.instance.GetCurrentUser ().m_avatar ;
                assetRequest.m_callback = GetAssetCallback;

                WebServicesWrapper.instance.GetAsset<Sprite> (assetRequest);
            }
        }

        /// <summary>
        /// Only a successful load changes the images; a failure leaves the images
        /// UpdateUserInformation last set.
        /// </summary>
        void GetAssetCallback(bool isSucess, Sprite loadedSprite, LoadWebAssetRequest<Sprite> loadRequestResponse) {
            if (isSucess) {
                // A texture larger than MIN_AVATAR_SIZE in either dimension is kept. For example,
                // 64x64 is used, while 8x8 fails both tests and sets the sprite to null, but the
                // custom mask is still shown.
                if ((loadedSprite.texture.width > MIN_AVATAR_SIZE) || (loadedSprite.texture.height > MIN_AVATAR_SIZE)) {
                    m_avatarCustomImage.sprite = loadedSprite;

                } else {
                    m_avatarCustomImage.sprite = null;
                }
                m_avatarCustomImageParent.gameObject.SetActive (true);
                m_avatarDefaultImage.gameObject.SetActive (false);
            } else {
                Debug.Log ("Avatar not found");
            }
        }

        /// <summary>
        /// Shows or hides the shell through its CanvasGroup, so the GameObject stays active. It
        /// reports the cached real width to LoadingIndicatorHandler when shown and 0 when hidden.
        /// </summary>
        void ManageShellAlpha (bool p_active) {
            CanvasGroup cg = GetComponent<CanvasGroup> ();

            if (p_active) {
                LoadingIndicatorHandler.instance.UpdateShellWidth(Mathf.RoundToInt(m_navBarRealScreenWidth));
                cg.alpha = 1;
                cg.interactable = true;
                cg.blocksRaycasts = true;
                m_isActive = true;
            } else {
                LoadingIndicatorHandler.instance.UpdateShellWidth(0);
                cg.alpha = 0;
                cg.interactable = false;
                cg.blocksRaycasts = false;
                m_isActive = false;
            }
        }
            
        /// <summary>
        /// Shows avatar, search, home, back and options. Avatar and home are toggled two levels up,
        /// the others one level up. In the US market a library master account gets new session
        /// instead of change user, and language stays hidden; in other markets only language is
        /// shown of the three.
        /// </summary>
        void ShellStateStudent() {
            if (m_childButtons.ContainsKey("AvatarButton"))
            {
                m_childButtons["AvatarButton"].transform.parent.parent.gameObject.SetActive(true);
            }

            if (m_childButtons.ContainsKey("SearchButton"))
            {
                m_childButtons["SearchButton"].transform.parent.gameObject.SetActive(true);
            }

            if (m_childButtons.ContainsKey("HomeButton"))
            {
                m_childButtons["HomeButton"].transform.parent.parent.gameObject.SetActive(true);
            }

            if (m_childButtons.ContainsKey("BackButton"))
            {
                m_childButtons["BackButton"].transform.parent.gameObject.SetActive(true);
            }

            if (m_childButtons.ContainsKey("OptionsButton"))
            {
                m_childButtons["OptionsButton"].transform.parent.gameObject.SetActive(true);
            }

            // instance is this same object once Awake has succeeded, so this reads this shell's
            // market flag.
            if (!instance.m_isInternational) {
                bool isLibrary = UserDataManager.instance.GetMasterAccountType () == "library";
                if (isLibrary) {
                    SetButtonForChangeUser (false);
                    SetButtonForNewSession (true);
                } else {
                    SetButtonForChangeUser (true);
                    SetButtonForNewSession (false);
                }
                SetButtonForLanguage (false);
            } else {
                SetButtonForChangeUser (false);
                SetButtonForLanguage (true);
                SetButtonForNewSession (false);
            }
        }

        /// <summary>
        /// Hides avatar, search, home, back and options; only the language button can appear, and
        /// only outside the US market.
        /// </summary>
        void ShellStateLibrary () {
            if (m_childButtons.ContainsKey("AvatarButton"))
            {
                m_childButtons["AvatarButton"].transform.parent.parent.gameObject.SetActive(false);
            }

            if (m_childButtons.ContainsKey("SearchButton"))
            {
                m_childButtons["SearchButton"].transform.parent.gameObject.SetActive(false);
            }

            if (m_childButtons.ContainsKey("HomeButton"))
            {
                m_childButtons["HomeButton"].transform.parent.parent.gameObject.SetActive(false);
            }

            if (m_childButtons.ContainsKey("BackButton"))
            {
                m_childButtons["BackButton"].transform.parent.gameObject.SetActive(false);
            }

            if (m_childButtons.ContainsKey("OptionsButton"))
            {
                m_childButtons["OptionsButton"].transform.parent.gameObject.SetActive(false);
            }

            if (!instance.m_isInternational) {
                SetButtonForChangeUser (false);
                SetButtonForLanguage (false);
                SetButtonForNewSession (false);
            } else {
                SetButtonForChangeUser (false);
                SetButtonForLanguage (true);
                SetButtonForNewSession (false);
            }
        }

        /// <summary>
        /// Leaves only home and back visible, which resend LoadOfflineContentWebview while offline;
        /// language is shown only outside the US market.
        /// </summary>
        void ShellStateOffline() {
            if (m_childButtons.ContainsKey("AvatarButton"))
            {
                m_childButtons["AvatarButton"].transform.parent.parent.gameObject.SetActive(false);
            }

            if (m_childButtons.ContainsKey("SearchButton"))
            {
                m_childButtons["SearchButton"].transform.parent.gameObject.SetActive(false);
            }

            if (m_childButtons.ContainsKey("HomeButton"))
            {
                m_childButtons["HomeButton"].transform.parent.parent.gameObject.SetActive(true);
            }

            if (m_childButtons.ContainsKey("BackButton"))
            {
                m_childButtons["BackButton"].transform.parent.gameObject.SetActive(true);
            }

            if (m_childButtons.ContainsKey("OptionsButton"))
            {
                m_childButtons["OptionsButton"].transform.parent.gameObject.SetActive(false);
            }

            if (!instance.m_isInternational) {
                SetButtonForChangeUser (false);
                SetButtonForLanguage (false);
                SetButtonForNewSession (false);
            } else {
                SetButtonForChangeUser (false);
                SetButtonForLanguage (true);
                SetButtonForNewSession (false);
            }
        }

        /// <summary>
        /// Avatar, home and back are always shown; search and options need full access. Outside the
        /// US market with full access, both change user and new session are hidden.
        /// </summary>
        void ShellStateParentDemo() {
            if (m_childActions.ContainsKey("AvatarButton"))
            {
                // From this point the avatar entry maps to home; only later
                // SetupPointerEventHandler lookups see the change.
                m_childActions["AvatarButton"] = OnHomePressed;
            }
            if (m_childButtons.ContainsKey("AvatarButton"))
            {
                m_childButtons["AvatarButton"].transform.parent.parent.gameObject.SetActive(true);
            }

            if (m_childButtons.ContainsKey("SearchButton"))
            {
                if (IsFullAccess() == false)
                {
                    m_childButtons["SearchButton"].transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    m_childButtons["SearchButton"].transform.parent.gameObject.SetActive(true);
                }
            }

            if (m_childButtons.ContainsKey("HomeButton"))
            {
                m_childButtons["HomeButton"].transform.parent.parent.gameObject.SetActive(true);
            }

            if (m_childButtons.ContainsKey("BackButton"))
            {
                m_childButtons["BackButton"].transform.parent.gameObject.SetActive(true);
            }

            if (m_childButtons.ContainsKey("OptionsButton"))
            {
                if (IsFullAccess() == false)
                {
                    m_childButtons["OptionsButton"].transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    m_childButtons["OptionsButton"].transform.parent.gameObject.SetActive(true);
                }
            }

            // A library master account gets new session instead of change user wherever this demo
            // layout shows either one.
            bool isLibrary = UserDataManager.instance.GetMasterAccountType () == "library";

            if (!instance.m_isInternational) {
                if (isLibrary) {
                    SetButtonForChangeUser (false);
                    SetButtonForNewSession (true);
                } else {
                    SetButtonForChangeUser (true);
                    SetButtonForNewSession (false);
                }
                SetButtonForLanguage (false);
            } else {
                SetButtonForLanguage (true);
                if (IsFullAccess() == false)
                {
                    if (isLibrary) {
                        SetButtonForChangeUser (false);
                        SetButtonForNewSession (true);
                    } else {
                        SetButtonForChangeUser (true);
                        SetButtonForNewSession (false);
                    }
				} 
                else
                {
                    SetButtonForChangeUser (false);
                    SetButtonForNewSession (false);
                }
            }
        }

        /// <summary>
        /// Applies the same layout as ShellStateStudent.
        /// </summary>
        void ShellStateChild () {
            if (m_childButtons.ContainsKey("AvatarButton"))
            {
                m_childButtons["AvatarButton"].transform.parent.parent.gameObject.SetActive(true);
            }

            if (m_childButtons.ContainsKey("SearchButton"))
            {
                m_childButtons["SearchButton"].transform.parent.gameObject.SetActive(true);
            }

            if (m_childButtons.ContainsKey("HomeButton"))
            {
                m_childButtons["HomeButton"].transform.parent.parent.gameObject.SetActive(true);
            }

            if (m_childButtons.ContainsKey("BackButton"))
            {
                m_childButtons["BackButton"].transform.parent.gameObject.SetActive(true);
            }

            if (m_childButtons.ContainsKey("OptionsButton"))
            {
                m_childButtons["OptionsButton"].transform.parent.gameObject.SetActive(true);
            }

            if (!instance.m_isInternational) {
                bool isLibrary = UserDataManager.instance.GetMasterAccountType () == "library";
                if (isLibrary) {
                    SetButtonForChangeUser (false);
                    SetButtonForNewSession (true);
                } else {
                    SetButtonForChangeUser (true);
                    SetButtonForNewSession (false);
                }
                SetButtonForLanguage (false);
            } else {
                SetButtonForChangeUser (false);
                SetButtonForLanguage (true);
                SetButtonForNewSession (false);
            }
        }

        /// <summary>
        /// Applies the same layout as ShellStateStudent.
        /// </summary>
        void ShellStateParent () {
            if (m_childButtons.ContainsKey("AvatarButton"))
            {
                m_childButtons["AvatarButton"].transform.parent.parent.gameObject.SetActive(true);
            }

            if (m_childButtons.ContainsKey("SearchButton"))
            {
                m_childButtons["SearchButton"].transform.parent.gameObject.SetActive(true);
            }

            if (m_childButtons.ContainsKey("HomeButton"))
            {
                m_childButtons["HomeButton"].transform.parent.parent.gameObject.SetActive(true);
            }

            if (m_childButtons.ContainsKey("BackButton"))
            {
                m_childButtons["BackButton"].transform.parent.gameObject.SetActive(true);
            }

            if (m_childButtons.ContainsKey("OptionsButton"))
            {
                m_childButtons["OptionsButton"].transform.parent.gameObject.SetActive(true);
            }


            if (!instance.m_isInternational) {
                bool isLibrary = UserDataManager.instance.GetMasterAccountType () == "library";
                if (isLibrary) {
                    SetButtonForChangeUser (false);
                    SetButtonForNewSession (true);
                } else {
                    SetButtonForChangeUser (true);
                    SetButtonForNewSession (false);
                }
                SetButtonForLanguage (false);
            } else {
                SetButtonForChangeUser (false);
                SetButtonForLanguage (true);
                SetButtonForNewSession (false);
            }
        }

        /// <summary>
        /// Applies the same layout as ShellStateStudent.
        /// </summary>
        void ShellStateTeacher () {
            if (m_childButtons.ContainsKey("AvatarButton"))
            {
                m_childButtons["AvatarButton"].transform.parent.parent.gameObject.SetActive(true);
            }

            if (m_childButtons.ContainsKey("SearchButton"))
            {
                m_childButtons["SearchButton"].transform.parent.gameObject.SetActive(true);
            }

            if (m_childButtons.ContainsKey("HomeButton"))
            {
                m_childButtons["HomeButton"].transform.parent.parent.gameObject.SetActive(true);
            }

            if (m_childButtons.ContainsKey("BackButton"))
            {
                m_childButtons["BackButton"].transform.parent.gameObject.SetActive(true);
            }

            if (m_childButtons.ContainsKey("OptionsButton"))
            {
                m_childButtons["OptionsButton"].transform.parent.gameObject.SetActive(true);
            }

            if (!instance.m_isInternational) {
                bool isLibrary = UserDataManager.instance.GetMasterAccountType () == "library";
                if (isLibrary) {
                    SetButtonForChangeUser (false);
                    SetButtonForNewSession (true);
                } else {
                    SetButtonForChangeUser (true);
                    SetButtonForNewSession (false);
                }
                SetButtonForLanguage (false);
            } else {
                SetButtonForChangeUser (false);
                SetButtonForLanguage (true);
                SetButtonForNewSession (false);
            }
        }

        /// <summary>
        /// An expired account opens the expired-subscription window instead. A parent_demo master
        /// account without full access goes to the user's go-to location rather than AboutMe.
        /// </summary>
        public void OnAboutMePressed () {
            if (IsDeactivatedAccount())
            {
                return;
            }

            if (UserDataManager.instance.GetMasterAccountType() == "parent_demo" && IsFullAccess() == false)
            {
                Transmitter.instance.Send(new LoadSceneSC(UserDataManager.instance.GetUserGoToLocation(), null, false));
            }
            else
            {
                Transmitter.instance.Send (new LoadSceneSC (ABOUT_ME_LINK, null, false));
            }
        }

        /// <summary>
        /// Teacher accounts get a logout confirmation; all others, including when UserDataManager
        /// is null, get the change-user popup.
        /// </summary>
        public void OnChangeUserPressed ()
        {
            if(UserDataManager.instance != null && UserDataManager.instance.isTeacherAccount)
            {
                WindowsManager.instance.OpenTeacherLogoutConfirmation();
            }
            else
            {
                WindowsManager.instance.OpenChangeUserPopup();
            }
        }

        public void OnStartNewSessionPressed ()
        {
            // Only opens the confirmation popup; starting a new session is left to that window.
            Transmitter.instance.Send(new ShowMessageSC("Popup_StartNewSessionConfirmation", typeof(StartNewSessionConfirmationWindow), null));
        }

        /// <summary>
        /// Offline, home reloads the offline webview. Online, a stored session with an empty token
        /// goes through ReturnToOnline instead of navigating. Otherwise the shell is rebuilt and
        /// the user's go-to location is loaded.
        /// </summary>
        public void OnHomePressed () {
            if (m_isOffline) {
                Transmitter.instance.Send (new LoadOfflineContentWebview ());
            } else {
                if(AppSessionManager.instance.HasSessionDataInPlayerPrefs())
                {
                    if(string.IsNullOrEmpty(AppSessionManager.instance.GetToken()))
                    {
                        ReturnToOnline();
                        return;
                    }
                }
                instance.Regenerate();
                string goTo = UserDataManager.instance.GetUserGoToLocation();
                // A go-to of TeacherLanding, or any teacher master account, is sent to
                // StudentHomepageMain instead.
                if(goTo == TEACHER_LANDING_LOCATION || UserDataManager.instance.GetMasterAccountType().Equals("teacher"))
                {
                    print ("Shell: This is a teacher master account, or the current go-to is the teacher-landing. Sending to Student Homepage instead from shell home button.");
                    Transmitter.instance.Send (new LoadSceneSC (STUDENT_HOMEPAGE_LOCATION, null, false));
                }
                else
                {
                    Transmitter.instance.Send (new LoadSceneSC (goTo, null, false));
                }
            }
        }

        /// <summary>
        /// With no resource payload yet, shows the progress indicator, reinitialises web services
        /// and sets a flag so the next ResourceEnumerateSC finishes the job; otherwise regenerates
        /// and restores the session at once.
        /// </summary>
        private void ReturnToOnline()
        {
            if (WebServicesWrapper.instance.resourcePayload == null)
            {
                LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
                WebServicesWrapper.instance.Initialize();
                m_waitNextResourceEnumarate = true;
                return;
            }
            Shell.instance.Regenerate();
            Transmitter.instance.Send(new RestoreSessionSC());
        }

        /// <summary>
        /// Offline, back reloads the offline webview; online, it is sent as a native back-button
        /// command.
        /// </summary>
        public void OnBackPressed () {
            if (m_isOffline) {
                Transmitter.instance.Send (new LoadOfflineContentWebview ());
            } else {
                Transmitter.instance.Send (new NativeBackButtonPressedSC ());
            }
        }
        
        /// <summary>
        /// Null settings are logged but fall through to the toggle branch, as if toggling were
        /// allowed. When toggling is disallowed, the popup opens only while the current language is
        /// en_US; in any other language the click is just logged.
        /// </summary>
        public void OnLanguagePressed(){
            UserSettings settings = UserDataManager.instance.CurrentMasterUserSettings;
            
            if(settings == null)
            {
                Debug.LogError("CurrentMasterUserSettings is null!");
            }

            if(settings != null && settings.allowLangToggle == false)
            {
                AnalyticsReceiver.instance.LogClickEvent("native shell:native language toggle disabled");
                if (TranslationManager.instance.currentLanguage == Language.en_US) {
                    AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@languageTogglePop"));
                    WindowsManager.instance.OpenLanguageTogglePopup();
                }
            }
            else
            {
                AnalyticsReceiver.instance.LogClickEvent("native shell:native language toggle enabled");
                StartCoroutine (ToggleTranslation ());
            }
        }

        /// <summary>
        /// Waits one frame after showing the progress indicator, so the indicator can be drawn
        /// before the toggle runs, and one frame after; the indicator is not hidden here.
        /// </summary>
        IEnumerator ToggleTranslation () {
            LoadingIndicatorHandler.instance.ShowProgressIndicator (true);
            yield return null;
            TranslationManager.instance.ToggleLanguage ();
            yield return null;
        }

        /// <summary>
        /// Blocked for expired accounts, which get the expired-subscription window instead of the
        /// Search scene.
        /// </summary>
        public void OnSearchPressed () {
            if (IsDeactivatedAccount())
            {
                return;
            }
            Transmitter.instance.Send (new LoadSceneSC ("Search", null, false));
        }

        public void OnOptionPressed () {
            print ("OnOptionPressed");
            // Uses the options object's own active state, so each press flips the panel open or
            // closed.
            m_shellOptionPanel.SetActiveWithEffect (m_options.activeSelf == false);
        }

        /// <summary>
        /// Has side effects: for an expired account it opens the expired-subscription window and
        /// closes the option panel before returning true.
        /// </summary>
        public bool IsDeactivatedAccount()
        {
            if (UserDataManager.instance.IsExpiredAccount())
            {
                OnSubscriptionExpired();
                return true;
            }
            return false;
        }

        public void OnSubscriptionExpired()
        {
            WindowsManager.instance.OpenSubscriptionExpired();
            m_shellOptionPanel.SetActiveWithEffect(false);

        }
        #endregion
        #region private method
        
        #region SetButtonForAccount
        /// <summary>
        /// The key check always passes, because Awake adds it. The button is found by name under
        /// the navigation panel, and its parent object is toggled, not the button itself.
        /// </summary>
        void SetButtonForChangeUser (bool bOn) {
            if (m_childButtons.ContainsKey("ChangeUserButton"))
            {
                Transform navButtonsTransform = transform.FindChild(NAVIGATION_BUTTONS_PREFAB_LINK);
                Transform currentButtonTransform = navButtonsTransform.FindInTwoLevelChild("ChangeUserButton");

                if (currentButtonTransform.parent != null)
                {
                    currentButtonTransform.parent.gameObject.SetActive(bOn);
                }
            }
        }

        /// <summary>
        /// Same lookup and parent toggle as SetButtonForChangeUser, for the language button.
        /// </summary>
        void SetButtonForLanguage (bool bOn) {
            if (m_childButtons.ContainsKey("LanguageButton"))
            {
                Transform navButtonsTransform = transform.FindChild(NAVIGATION_BUTTONS_PREFAB_LINK);
                Transform currentButtonTransform = navButtonsTransform.FindInTwoLevelChild("LanguageButton");

                if (currentButtonTransform.parent != null)
                {
                    currentButtonTransform.parent.gameObject.SetActive(bOn);
                }
            }
        }

        /// <summary>
        /// Same lookup and parent toggle as SetButtonForChangeUser, for the new-session button.
        /// </summary>
        void SetButtonForNewSession (bool bOn) {
            if (m_childButtons.ContainsKey("NewSessionButton"))
            {
                Transform navButtonsTransform = transform.FindChild(NAVIGATION_BUTTONS_PREFAB_LINK);
                Transform currentButtonTransform = navButtonsTransform.FindInTwoLevelChild("NewSessionButton");

                if (currentButtonTransform.parent != null)
                {
                    currentButtonTransform.parent.gameObject.SetActive(bOn);
                }
            }
        }

        /// <summary>
        /// Looks up the user's go-to location in MWSDataCache.m_goto_permissions. A null
        /// UserDataManager or a location missing from the cache gives false.
        /// </summary>
        bool IsFullAccess() {
            bool isTrue = false;
            if (UserDataManager.instance != null)
            {
                string gotoLocation = UserDataManager.instance.GetUserGoToLocation();
                if (MWSDataCache.m_goto_permissions.ContainsKey(gotoLocation))
                {
                    isTrue = MWSDataCache.m_goto_permissions[gotoLocation];
                }
            }
            return isTrue;

        }
        #endregion

        /// <summary>
        /// Every resource enumeration requests the shell audio assets. If ReturnToOnline is
        /// waiting, the flags are cleared first so Regenerate is not skipped, and then the session
        /// is restored.
        /// </summary>
        public void HandleSC(ResourceEnumerateSC command)
        {
            GetAudioAssets();
            if (m_waitNextResourceEnumarate)
            {
                m_waitNextResourceEnumarate = false;
                Shell.instance.m_doNotRegenerate = false;
                Shell.instance.Regenerate();
                Transmitter.instance.Send(new RestoreSessionSC());
            }
        }

        protected void GetAudioAssets()
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
                
            // The arguments value is a JSON array that holds one array of keys; with the default
            // key it serialises to [["shell_audio"]].
            parameters.Add(ARGUMENTS, JsonConvert.SerializeObject(new object[] { new string[] { m_audioAssetsKey } }));
            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<GetAssetsPayload>>(GET_ASSETS_ENDPOINT, parameters, OnReceivedData);
        }

        /// <summary>
        /// Passes the response straight to the base page handling, with no shell-specific
        /// processing.
        /// </summary>
        protected override void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> response)
        {
            base.OnReceivedData(response);
        }
        #endregion
    }

}
