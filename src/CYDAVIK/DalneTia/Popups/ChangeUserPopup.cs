/*
 * Lets a family account switch the active user. On open it turns on the loading indicator, keeps
 * the popup transparent, instantiates one of two layout prefabs depending on the active scene, and
 * requests the family list. When that list arrives, UpdateUserInformation fills the parent button,
 * builds one avatar button per other member and starts avatar downloads, and then the popup is
 * revealed. Picking an account either calls ChangeUser directly or first opens a password popup,
 * whose GetPasswordSC reply comes back through HandleSC. ChangeUser posts the switch and closes
 * the popup; OnChangeUser then updates user data, regenerates the shell and broadcasts a
 * LoadSceneSC.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using CYDAVIK.DalneTia.Shell;
using CYDAVIK.DalneTia.Scenes;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.DalneTia.Webview;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using CYDAVIK.StudentHomepage.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.DalneTia.Models.UserDataPayload;

using CYDAVIK.DalneTia.TeacherLanding;

using UnityEngine.SceneManagement;


namespace CYDAVIK.DalneTia.Popups
{
    /// <summary>
    /// Listens for three synapse messages: LoadSceneSC closes the popup at once, UserDataUpdatedSC
    /// rebuilds the user buttons, and GetPasswordSC carries the entered password into ChangeUser.
    /// </summary>
    public class ChangeUserPopup : ELAWindow
        , ISynapseListener<LoadSceneSC>
        , ISynapseListener<UserDataUpdatedSC>
        , ISynapseListener<GetPasswordSC>
    {
        public static ChangeUserPopup instance { get; private set; }

        private const string PREFAB_PATH_UNITY = "Popup_ChangeUser_NonFullscreen";
        private const string PREFAB_PATH_WEBVIEW = "Popup_ChangeUser_Fullscreen";
        private const string PREFAB_PATH_AVATAR_BUTTON = "AvatarButton_Changeuser";
        private const string WEBVIEW_SCENE_NAME = "GenericEmptyWebview";
        private const string CHANGE_USER_ENDPOINT = "user_change";
        private const string GET_FAMILY_ENDPOINT = "user_get_family_info";
        public const string ADDITIONAL_CONTENT_NAME = "Popups/ChangeUserPopUpAdditionalContent";

        /// <summary>
        /// Set by FindButtons after the layout prefab is instantiated; UpdateUserInformation and
        /// CheckActiveUser dereference it, so the prefab must contain a button whose name includes
        /// "AvatarButton_ChangeuserParent".
        /// </summary>
        private Button m_parentButton = null;
        /// <summary>
        /// Family member whose id equals the account master id; it stays null until family data
        /// arrives, and OnParentUserButtonClick reads it.
        /// </summary>
        private FamilyMember m_parentUser = null;
        /// <summary>
        /// Account being switched to, read by ChangeUser; UpdateUserInformation resets it to the
        /// currently logged-in user.
        /// </summary>
        private FamilyMember m_currentAccount = null;
        /// <summary>
        /// Child avatar buttons in creation order; each button's click lambda captures its index
        /// here, so this list must be rebuilt together with the grid.
        /// </summary>
        private List<Transform> m_childUsers = new List<Transform>();
        private GetFamilyPayload m_getFamilyPayload = null;
        /// <summary>
        /// Maps a full avatar URL to every Image that shows it, so one download fills all members
        /// sharing an avatar; GetAssetCallback looks entries up by request URL.
        /// </summary>
        private Dictionary<string, List<Image>> m_imagePath = new Dictionary<string, List<Image>>();
        public bool m_PreventDoubleCall = false;//This flag prevents double calls from triggering consecutive animations

        private bool IsWebViewScene
        {
            get
            {
                return SceneManager.GetActiveScene().name == WEBVIEW_SCENE_NAME;
            }
        }

        void Start()
        {
                        Transmitter.instance.Send( new HideAllMessageWindowsSC( this ) );
        }

        /// <summary>
        /// Invoke to be class change user when LoadScene sent
        /// </summary>
        /// <param name="command">Load Scene data</param>
        public void HandleSC( LoadSceneSC command )
        {
            // Announces that popups are going away before closing without animation, so a scene
            // change never leaves this popup on screen.
            Transmitter.instance.Send( new AllPopupsDestroyedSC() );

            CloseWindowImediately();
        }

        /// <summary>
        /// The loading indicator and alpha 0 are set first so the half-built popup is never
        /// visible. The prefab must exist before the family request, because the response handler
        /// reads m_parentButton. The popup stays transparent until InitAndShowWindowOnComplete
        /// runs.
        /// </summary>
        public override void InitAndShowWidow( string title, string message, string windowsStyle, Action<string> externalCallBack, List<string> lables, List<Texture2D> images, bool blockClose = true )
        {

            LoadingIndicatorHandler.instance.ShowProgressIndicator(true);//Loading will start until the popup opens.
            GetComponent<CanvasGroup>().alpha = 0;//Hide popup until loadind indicator opens.

            if (IsWebViewScene == true)
            {
                InitPrefabBySceneType();
            }
            else
            {
                InitPrefabByDeviceType();
            }

            m_additionalContentJson = ADDITIONAL_CONTENT_NAME;

            base.InitAndShowWidow( title, message, windowsStyle, externalCallBack, lables, images, blockClose );

            // No arguments are sent; the response goes to InitAndShowWindowOnComplete.
            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<GetFamilyPayload>>( GET_FAMILY_ENDPOINT, null, InitAndShowWindowOnComplete );
        }

        private void InitAndShowWindowOnComplete(CYDAVIKWebServicesResponse<GetFamilyPayload> p_response)
        {
            // If the payload or its member list is null, UpdateUserInformation builds no buttons,
            // but the popup is still revealed below.
            m_getFamilyPayload = p_response.m_payload;

            UpdateUserInformation();

            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);//Loading off until popup has been displayed
            GetComponent<CanvasGroup>().alpha = 1;//Display popup
        }

        private void InitPrefabBySceneType()
        {
            InstantiatePrefab(PREFAB_PATH_WEBVIEW);
        }

        private void InitPrefabByDeviceType()
        {
            InstantiatePrefab(PREFAB_PATH_UNITY);
        }

        /// <summary>
        /// Loads the prefab from Resources and parents it under the popup itself, so FindButtons
        /// can then search the whole hierarchy for the parent button.
        /// </summary>
        private void InstantiatePrefab(string prefabName)
        {
            Transform prefabTransform = Resources.Load<Transform>(prefabName);
            Transform windowTransform = GameObject.Instantiate<Transform>(prefabTransform);
            windowTransform.SetParent(transform);

            FindButtons();

            //    Change USER disable button for parent password in global market
            
            if (MarketAndLanguage.GetMarketLocation() == MarketLocation.INTERNATIONAL)
            {
                    m_parentButton.transform.parent.gameObject.SetActive(false);
            }
                 
        }

        /// <summary>
        /// Ignores the argument and always passes true to the base.
        /// </summary>
        public override void SendCustomEvent( bool p_hasCustomEvent )
        {
            base.SendCustomEvent( true );
        }

        /// <summary>
        /// If several buttons match, the last one found wins; if none match, m_parentButton stays
        /// null.
        /// </summary>
        private void FindButtons()
        {
            Button[] buttons = GetComponentsInChildren<Button>();
            if ( buttons != null )
            {
                foreach ( Button button in buttons )
                {
                    if ( button.gameObject.name.Contains( "AvatarButton_ChangeuserParent" ) )
                    {
                        m_parentButton = button;
                    }
                }
            }
        }

        /// <summary>
        /// If the parent needs a password but is already the current user, nothing happens.
        /// Otherwise a password popup opens, and its reply resumes the switch through
        /// HandleSC(GetPasswordSC).
        /// </summary>
        private void OnParentUserButtonClick()
        {
            m_currentAccount = m_parentUser;

            if ( m_currentAccount.m_requires_password == true )
            {
                if ( UserDataManager.instance.GetCurrentUser().m_id != m_currentAccount.m_id )
                {
                    WindowsManager.instance.OpenPasswordPopup( new GetPasswordSC(), RequiredPasswordType.CHANGE_USER, false );
                }
            }
            else
            {
                ChangeUser();
            }
        }

        /// <summary>
        /// p_childId is the index into m_childUsers that the button captured when it was created.
        /// </summary>
        private void OnChildrenUserButtonClick( int p_childId )
        {
            m_currentAccount = m_childUsers[p_childId].GetComponent<ChangeUserPopupData>().m_userData;

            // Return if the user clicked the current active user
            if (UserDataManager.instance.GetCurrentUser().m_id == m_currentAccount.m_id) return;

            if ( m_currentAccount.m_requires_password == true )
            {
                if ( UserDataManager.instance.GetCurrentUser().m_id != m_currentAccount.m_id )
                {
                    WindowsManager.instance.OpenPasswordPopup( new GetPasswordSC(), RequiredPasswordType.CHANGE_USER, false );
                }
            }
            else
            {
                ChangeUser();
            }
        }

        /// <summary>
        /// Builds a JSON-style array argument. Backslashes are escaped before quotes so the added
        /// escapes are not doubled, and a null password becomes empty. For example, id "42" with
        /// password a"b gives ["42","a\"b"].
        /// </summary>
        public void ChangeUser( string szPassword = "" )
        {
            string change_to_user_id = m_currentAccount.m_id;
            string p_szPassword = ( szPassword ?? "" ).Replace( "\\", "\\\\" ).Replace( "\"", "\\\"" );

            Dictionary<string, string> arguments = new Dictionary<string, string>();
            arguments.Add("arguments", "[" + '"' + change_to_user_id + '"' + "," + '"' + p_szPassword + '"' + "]");

            m_PreventDoubleCall = false;

            // When the target is already the current user, no request is sent and the popup just
            // closes.
            if ( UserDataManager.instance.GetCurrentUser().m_id != change_to_user_id )
            {
                WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<UserDataModel>>( CHANGE_USER_ENDPOINT, arguments, OnChangeUser );
                // Stays true until OnChangeUser clears it.
                StudentHomepageControl.instance.m_changingUser = true;
            }

            OnCloseButtonClick();
        }

        private void OnChangeUser(CYDAVIKWebServicesResponse<UserDataModel> p_type)
        {
            Debug.LogWarning("-------OnChangeUser (CYDAVIKWebServicesResponse<UserDataModel> p_type)");
            // Runs before the success check, so it happens even when the switch fails.
            LastSessionControl.instance.ChangeUser();

            if (p_type.m_success)
            {
                if ( p_type.m_payload != null && p_type.m_payload.m_userInfo != null )
                {
                    UserDataManager.instance.UpdateUserDataModel( p_type.m_payload );
                    Shell.Shell.instance.Regenerate();
                }
                else
                {
                    Debug.LogError("Change user fail payload is null");
                }
            }
            else
            {
                Debug.LogError("Change User fail");
            }

            // Sent in every case. After a failure the user data is unchanged, so this goes to the
            // old user's location.
            Transmitter.instance.Send(new LoadSceneSC(UserDataManager.instance.GetUserGoToLocation()));

            StudentHomepageControl.instance.m_changingUser = false;

        }

        public void HandleSC( UserDataUpdatedSC command )
        {
            UpdateUserInformation();
        }

        public void HandleSC( GetPasswordSC command )
        {
            ChangeUser( command.m_password );
        }

        /// <summary>
        /// Names are the prefab object names. Child avatar buttons are wired directly in
        /// UpdateUserInformation rather than here, and any other name is only reported to
        /// analytics.
        /// </summary>
        public override void OnWindowButtonPressed( string buttonName )
        {
            AnalyticsReportClick(buttonName);

            switch ( buttonName )
            {
                case "LogoutButton":
                    OnLogoutButtonClick();
                    break;
                case "AvatarButton_ChangeuserParent":
                    OnParentUserButtonClick();
                    break;
                case "CloseButton":
                    OnCloseButtonClick();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Rebuilds all user buttons from m_getFamilyPayload. The member with the account master id
        /// goes to the parent button, and every other member gets a newly instantiated avatar
        /// button in the grid.
        /// </summary>
        private void UpdateUserInformation()
        {
            if ( UserDataManager.instance.GetCurrentUser() == null )
            {
                Debug.LogWarning( "UserDataManager.instance.GetCurrentUser () == null" );
                return;
            }

            // These lookups run before any family-data check, so m_parentButton must already be
            // set.
            TextMeshProUGUI parentButtonUserName = m_parentButton.transform.FindChild( "Username" ).GetComponent<TextMeshProUGUI>();
            Image parentButtonUserAvatar = m_parentButton.transform.FindChild( "Avatar/Mask/Image" ).GetComponent<Image>();

            m_currentAccount = ParseUserDataModelToFamilyMember( UserDataManager.instance.GetCurrentUser() );

            // After clearing, downloads still in flight from an earlier build only find Images for
            // URLs that are re-added below.
            m_imagePath.Clear();
            int iChildrenCount = 0;
            bool skip_parent = false;

            if ( m_getFamilyPayload != null && m_getFamilyPayload.m_member_info != null )
            {
                GridLayoutGroup childButtonGrid = GetComponentInChildren<GridLayoutGroup>();
                // Destroy takes effect at the end of the frame, but m_childUsers is cleared
                // immediately, so new indices restart at 0.
                foreach ( Transform child in childButtonGrid.transform )
                {
                    Destroy( child.gameObject );
                }
                m_childUsers.Clear();

                foreach ( FamilyMember _user in m_getFamilyPayload.m_member_info )
                {
                    // The URL is the CDN root plus "/" plus the avatar, built even for an empty
                    // avatar; the download check below skips that case.
                    string imagePath = WebServicesWrapper.instance.GetDomainWithKey( CYDAVIK.WebServices.V1.WebServicesWrapper.DomainKey.CdnRootUrl ) + "/" + _user.m_avatar;

                    // If the parent's Username text is missing, the master member is treated like
                    // any other member and gets a grid button.
                    if ( parentButtonUserName != null && _user.m_id == UserDataManager.instance.GetAccountMasterID() )
                    {
                        parentButtonUserName.text = _user.m_firstname;
                        m_parentUser = _user;

                        // If an earlier member already registered this URL, the parent image joins
                        // that list and no second download starts.
                        if ( m_imagePath.ContainsKey( imagePath ) )
                        {
                            m_imagePath[ imagePath ].Add( parentButtonUserAvatar );
                            continue;
                        }
                        else
                        {
                            m_imagePath.Add( imagePath, new List<Image> { parentButtonUserAvatar } );
                        }
                    }
                    else
                    {
                        Transform changeUserAvatarButton = Resources.Load<Transform>( PREFAB_PATH_AVATAR_BUTTON );
                        Transform avatarButtonTransform = GameObject.Instantiate<Transform>( changeUserAvatarButton );

                        // Passing false keeps the prefab's local layout so the grid can position
                        // it.
                        avatarButtonTransform.SetParent( childButtonGrid.transform, false );

                        Image avatarImage = avatarButtonTransform.FindChild( "Avatar/Mask/Image" ).GetComponent<Image>();

                        // skip_parent marks a URL that is already being downloaded, so the
                        // continue below skips a duplicate request. For example, with two children
                        // sharing an avatar, the first downloads and the second only joins the
                        // list, and one callback sets both.
                        if ( m_imagePath.ContainsKey( imagePath ) )
                        {
                            m_imagePath[ imagePath ].Add( avatarImage );
                            skip_parent = true;
                        }
                        else
                        {
                            m_imagePath.Add( imagePath, new List<Image> { avatarImage } );
                        }

                        TextMeshProUGUI userName = avatarButtonTransform.FindChild( "Username" ).GetComponent<TextMeshProUGUI>();
                        userName.text = _user.m_firstname;

                        m_childUsers.Add( avatarButtonTransform );

                        avatarButtonTransform.gameObject.AddComponent<ChangeUserPopupData>();
                        // Equals m_childUsers.Count - 1 here; each iteration declares a new index,
                        // so every lambda keeps its own value.
                        int index = m_childUsers.IndexOf( avatarButtonTransform );
                        Button button = avatarButtonTransform.gameObject.GetComponent<Button>();

                        button.onClick.AddListener( new UnityEngine.Events.UnityAction( () =>
                        {
                            this.OnChildrenUserButtonClick( index );
                        } ) );

                        avatarButtonTransform.GetComponent<ChangeUserPopupData>().m_userData = _user;

                        iChildrenCount++;
                        if ( skip_parent )
                        {
                            skip_parent = false;
                            continue;
                        }
                    }

                    // Only non-empty avatars are downloaded; otherwise the prefab's default image
                    // remains.
                    if ( _user.m_avatar != string.Empty && _user.m_avatar != null )
                    {
                        LoadWebAssetRequest<Sprite> loadRequest = new LoadWebAssetRequest<Sprite>();
                        loadRequest.m_url = imagePath;
                        loadRequest.m_callback = GetAssetCallback;
                        WebServicesWrapper.instance.GetAsset( loadRequest );
                    }

                }

                // Runs only when family data exists, because it relies on the freshly built
                // m_childUsers.
                CheckActiveUser();
            }
        }

        /// <summary>
        /// Looks the Images up by request URL; a failure only logs, leaving the prefab sprites in
        /// place.
        /// </summary>
        private void GetAssetCallback( bool isSucess, Sprite loadedSprite, LoadWebAssetRequest<Sprite> loadRequestResponse )
        {
            if ( isSucess )
            {
                List<Image> listImages;
                if ( m_imagePath.TryGetValue( loadRequestResponse.m_url, out listImages ) )
                {
                    foreach ( Image image in listImages )
                    {
                        image.sprite = loadedSprite;
                    }
                }
            }
            else
            {
                Debug.Log( "Avatar not found" );
            }
        }

        /// <summary>
        /// Shows the "Selected" marker on the parent button for account type "parent", or on the
        /// child button whose stored member id matches the current user for "child". Any other type
        /// leaves the markers unchanged.
        /// </summary>
        private void CheckActiveUser()
        {
            GameObject s_selected = m_parentButton.transform.FindChild( "Selected" ).gameObject;

            if ( UserDataManager.instance.GetCurrentUser().m_accountType == "parent" )
            {
                s_selected.SetActive( true );

                for ( int i = 0; i < m_childUsers.Count; i++ )
                {
                    m_childUsers[i].FindChild( "Selected" ).gameObject.SetActive( false );

                }
            }
            else if ( UserDataManager.instance.GetCurrentUser().m_accountType == "child" )
            {
                s_selected.SetActive( false );

                for ( int i = 0; i < m_childUsers.Count; i++ )
                {
                    GameObject selected = m_childUsers[i].FindChild( "Selected" ).gameObject;
                    selected.SetActive( false );

                    ChangeUserPopupData data = m_childUsers[i].GetComponent<ChangeUserPopupData>();

                    if ( data && data.m_userData != null && UserDataManager.instance.GetCurrentUser().m_id == data.m_userData.m_id )
                    {
                        selected.gameObject.SetActive( true );
                    }
                }
            }
        }

        public override void CloseWindow()
        {
            base.CloseWindow();
            // Also hides the indicator, which covers closing before the family response has turned
            // it off.
            LoadingIndicatorHandler.instance.ShowProgressIndicator( false );
        }


        /*
         *  Check if the we are in the Teacherlanding Scene
         *  and log analytics that shows teacherlanding page exit
         */

        public void OnCloseButtonClick()
        {
            if (SceneManager.GetActiveScene().name == "TeacherLanding")
            {
                TeacherLandingAnalytics analytics = new TeacherLandingAnalytics();
                analytics.SendAnalyticsChangeUserLogoutPrompt(false);

            }
            CloseWindow();
        }

        private void OnLogoutButtonClick()
        {
            WindowsManager.instance.OpenLogoutConfirmation();
        }

        /// <summary>
        /// Copies six fields from the account data. A null input logs an error and returns null,
        /// which leaves m_currentAccount null.
        /// </summary>
        private FamilyMember ParseUserDataModelToFamilyMember( AccountData p_user )
        {
            if ( p_user == null )
            {
                Debug.LogError( "User cannot be null" );
                return null;
            }

            FamilyMember changeUserModel = new FamilyMember();

            changeUserModel.m_avatar = p_user.m_avatar;
            changeUserModel.m_firstname = p_user.m_firstname;
            changeUserModel.m_gender = p_user.gender;
            changeUserModel.m_id = p_user.m_id;
            changeUserModel.m_requires_password = p_user.m_passwordRequired;
            changeUserModel.m_type_of_user = p_user.m_accountType;

            return changeUserModel;
        }
    }
}
