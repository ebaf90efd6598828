/*
 * Drives the general settings page, whose clothing preference toggles, profile avatar and
 * navigation buttons are found by child name or path. Each activation requests family info to
 * download the current member's avatar from the CDN, and waits until both toggles are registered
 * before showing the stored clothing flags. Those toggles come from SetupPointerEventHandler,
 * which needs Start to have built the maps. A click flips a toggle, keeps at least one of the two
 * on, and sends the dirty values through SetUserSettings. On failure the flags saved just before
 * the request are restored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

using CYDAVIK.WebServices.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Analytics.V1;
using CYDAVIK.DalneTia.Models.Parent;

namespace CYDAVIK.ParentDashboard.V1
{
    public class ParentSettingsGeneralPage : GroupedPage
    {
        const string ASSETS_KEY = "ParentsHome";
        Dictionary<string, string> m_audioAssets = new Dictionary<string, string>();
        /// <summary>
        /// Maps an avatar URL to the Images that should receive its sprite. Each family response
        /// adds m_profileImage to the list again, so one URL can hold the same Image more than
        /// once.
        /// </summary>
        Dictionary<string, List<Image>> m_imagePath = new Dictionary<string, List<Image>>();
        const string BOYS_TOGGLE = "BoysClothingButton";
        const string GIRLS_TOGGLE = "GirlsClothingButton";
        const string LEARNING_PATH_LEVEL_BUTTON = "LearningPathLevelButton";
        const string GET_FAMILY_ENDPOINT = "user_get_family_info";
        /// <summary>
        /// Searched relative to this page's transform; if nothing is found, m_profileImage stays
        /// null.
        /// </summary>
        const string PROFILE_ICON_PATH = "Viewport/Content/UserProfile/Container/GroupedPageButton/UserProfileButton/UserAvatarMask/UserAvatarIcon";
        const string LEARNMORE_CLOTHING_PATH = "Viewport/Content/ClothingOptions/LearnMore/ShortText_withLearnMore";

        /// <summary>
        /// Cached on the first InitValuesFromAPICoroutine run that finds PROFILE_ICON_PATH;
        /// SetupImageCoroutine waits for it to be non-null.
        /// </summary>
        Image m_profileImage = null;
        GetFamilyPayload m_getFamilyPayload;

        Dictionary<string, System.Action> m_childActions;
        /// <summary>
        /// Holds the toggles found by SetupPointerEventHandler, keyed by child name; it is null
        /// until Start creates it.
        /// </summary>
        Dictionary<string, ToggleButtonAnimatorController> m_toggleButtons;
        Button m_clothingLearnMoreBtn = null;
        /// <summary>
        /// These two fields hold a copy of the stored clothing flags, taken in UpdateApi before
        /// anything changes, so OnSetUserSettingsError can roll back to them.
        /// </summary>
        bool m_savedClothingBoy;
        bool m_savedClothingGirl;


        private ToggleButtonAnimatorController BoysToggle {
            get {
                return GetToggle(BOYS_TOGGLE);
            }
        }

        private ToggleButtonAnimatorController GirlsToggle {
            get {
                return GetToggle(GIRLS_TOGGLE);
            }
        }

        /// <summary>
        /// Returns null while the map has not been created or the name has not been registered; the
        /// coroutines poll on that null.
        /// </summary>
        private ToggleButtonAnimatorController GetToggle(string name) {
            ToggleButtonAnimatorController ret = null;
            if (m_toggleButtons != null) {
                if (m_toggleButtons.ContainsKey(name)) {
                    if (!m_toggleButtons.TryGetValue(name, out ret)) {
                        Debug.LogError("Toggle " + name + " not found in ParentSettingsGeneralPage");
                    }
                }
            }
            return ret;
        }


        /// <summary>
        /// ParentSettingsLoader.HandleSC calls this on every GroupedPage under a page it shows, so
        /// the toggles are redrawn from stored settings each time.
        /// </summary>
        public override void InitPage()
        {
            StartCoroutine(ResetTogglesCoroutine());
        }
        
        /// <summary>
        /// Waits a frame at a time until both toggles exist, then shows the stored flags with
        /// updateDirty false so nothing is marked for upload. For example, clothingBoy true and
        /// clothingGirl false give Boys On and Girls Off. Unlike InitValuesFromAPICoroutine, it has
        /// no gender fallback when both flags are off.
        /// </summary>
        IEnumerator ResetTogglesCoroutine()
        {
            while (BoysToggle == null ||
                GirlsToggle == null ||
                m_toggleButtons == null) {
                yield return null;
            }

            // Maps the bool to On or Off via an int cast of the enum.
            int boyVal = (UserDataManager.instance.CurrentMasterUserSettings.clothingBoy) ? (int)ToggleButtonAnimatorController.ToggleStateValues.On : (int)ToggleButtonAnimatorController.ToggleStateValues.Off;
            BoysToggle.SetToggleState((ToggleButtonAnimatorController.ToggleStateValues)boyVal, false);
            int girlVal = (UserDataManager.instance.CurrentMasterUserSettings.clothingGirl) ? (int)ToggleButtonAnimatorController.ToggleStateValues.On : (int)ToggleButtonAnimatorController.ToggleStateValues.Off;
            GirlsToggle.SetToggleState((ToggleButtonAnimatorController.ToggleStateValues)girlVal, false);
        }

        protected override void Start()
        {
            // Capacity 2 for the two clothing toggles; the map stays null before this runs, which
            // keeps the coroutines waiting.
            m_toggleButtons = new Dictionary<string, ToggleButtonAnimatorController>(2);
            m_childActions = new Dictionary<string, System.Action>() {
                { "UserProfileButton", OnUserProfileClicked },
                { GIRLS_TOGGLE, OnGirlsClothingClicked },
                { BOYS_TOGGLE, OnBoysClothingClicked },
                { LEARNING_PATH_LEVEL_BUTTON, OnLearningPathLevelClicked }
            };

            InitDataFromAPI();
        }
        
        /// <summary>
        /// Forwards the camera to each active learn-more cell under this page;
        /// GetComponentsInChildren skips inactive objects by default.
        /// </summary>
        public override void SetContentCamera(Camera _camera)
        {
            MediumRowCells_VerticalPanel_LearnMore[] cells = transform.GetComponentsInChildren<MediumRowCells_VerticalPanel_LearnMore>();
            foreach (MediumRowCells_VerticalPanel_LearnMore cell in cells)
            {
                cell.SetContentCamera(_camera);
            }
        }

        /// <summary>
        /// Besides subscribing the tap action, this registers the child's
        /// ToggleButtonAnimatorController under its name. Dictionary.Add throws if the same name is
        /// registered twice.
        /// </summary>
        protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
        {
            Debug.Log("SetupPointerEventHandler " + child.name);
            System.Action action;
            if (m_childActions.TryGetValue(child.name, out action)) {
                pointerEventHandler.OnTapAction += action;
                var btnAnim = child.GetComponent<ToggleButtonAnimatorController>();
                if (btnAnim != null) {
                    m_toggleButtons.Add(child.name, btnAnim);
                }
            }
        }

        void PreloadAudioButtons()
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false, null);

            if (m_audioAssets == null)
            {
                Debug.LogError("Couldn't load audio assets for My Tickets. No audio will play");
            }
        }

        /// <summary>
        /// A missing payload only logs, and both branches hide the loading indicator through
        /// PreloadAudioButtons.
        /// </summary>
        protected override void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> data)
        {
            if(data.m_payload != null)
            {
                CYDAVIK.WebServices.V1.GetAssetsPayload response = data.m_payload;
                m_audioAssets = response.m_assets[ASSETS_KEY];
            }
            else
            {
                Debug.LogError("Could not download assets list from GetAssets, using key: ParentsHome");
            }

            PreloadAudioButtons();
            
        }

        void OnUserProfileClicked()
        {
            // The analytics path ends with the selected user's parent or child marker.
            AnalyticsReceiver.instance.LogClickEvent("native parents:native settings:native general:native edit info:" + UserDataManager.instance.SelectedIsParentAsString);
            // ParentSettingsLoader.HandleSC receives this and activates the SettingsUserProfile
            // page.
            LoadPageSC loadUserProfilePage = new LoadPageSC("SettingsUserProfile", null, false);
            Transmitter.instance.Send(loadUserProfilePage);
        }

        void InitDataFromAPI()
        {
            StartCoroutine(InitValuesFromAPICoroutine());
        }

        /// <summary>
        /// Requesting again on every enable refreshes the avatar and toggles whenever the page is
        /// reactivated.
        /// </summary>
        protected override void OnEnable()
        {
            InitDataFromAPI();
            base.OnEnable();
        }

        void OnLearnMoreClothingClicked()
        {
            AnalyticsReceiver.instance.LogClickEvent("native parents:native settings:native general:native clothing options:native learn more:" + UserDataManager.instance.SelectedIsParentAsString);
        }

        /// <summary>
        /// The Image and the learn-more button are looked up only while still null, so the click
        /// listener is added once rather than on every enable. The family request is sent next,
        /// then the coroutine waits for both toggles and the user settings before drawing them.
        /// </summary>
        IEnumerator InitValuesFromAPICoroutine()
        {
            if (m_profileImage == null)
            {
                Transform imageT = this.transform.FindChild(PROFILE_ICON_PATH);
                if (imageT != null)
                {
                    m_profileImage = imageT.GetComponent<Image>();
                }
            }

            if (m_clothingLearnMoreBtn == null) {
                Transform txtT = this.transform.FindChild(LEARNMORE_CLOTHING_PATH);
                if (txtT != null) {
                    m_clothingLearnMoreBtn = txtT.GetComponent<Button>();
                    if (m_clothingLearnMoreBtn != null) {
                        m_clothingLearnMoreBtn.onClick.AddListener(OnLearnMoreClothingClicked);
                    }
                }
            }

            // Sent before the wait loop, so the response may arrive before the toggles exist;
            // OnSuccessAddChildren relies only on m_profileImage, which SetupImageCoroutine waits
            // for.
            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<GetFamilyPayload>>(GET_FAMILY_ENDPOINT, null, OnSuccessAddChildren);
            
            while (BoysToggle == null ||
                GirlsToggle == null ||
                m_toggleButtons == null ||
                UserDataManager.instance == null ||
                UserDataManager.instance.CurrentMasterUserSettings == null) {
                    yield return null;
            }
            
            bool boyClothing = UserDataManager.instance.CurrentMasterUserSettings.clothingBoy;
            bool girlClothing = UserDataManager.instance.CurrentMasterUserSettings.clothingGirl;

            // When both stored flags are off, defaults come from gender and are marked dirty
            // (updateDirty true). "M" turns on only Boys, "F" only Girls, and any other value
            // turns on both. Nothing is uploaded until the next toggle click runs UpdateApi.
            if (!boyClothing && !girlClothing) {

                string userGender = UserDataManager.instance.CurrentMasterUserSettings.gender;

                switch (userGender) {
                    case "M":
                        SetToggleStateToApi(BoysToggle, true, true);
                        SetToggleStateToApi(GirlsToggle, false, true);
                        break;
                    case "F":
                        SetToggleStateToApi(GirlsToggle, true, true);
                        SetToggleStateToApi(BoysToggle, false, true);
                        break;
                    default:
                        SetToggleStateToApi(BoysToggle, true, true);
                        SetToggleStateToApi(GirlsToggle, true, true);
                        Debug.LogError("No Gender value matched, toggling both");
                        break;
                }
            }
            else {
                // At least one flag is stored, so the values are shown as they are, without
                // marking them dirty.
                SetToggleStateToApi(BoysToggle, boyClothing, false);
                SetToggleStateToApi(GirlsToggle, girlClothing, false);
            }

        }

        /// <summary>
        /// A null toggle is skipped; updateDirty is passed to SetToggleState and decides whether
        /// UpdateApi later sends this value.
        /// </summary>
        void SetToggleStateToApi(ToggleButtonAnimatorController toggle, bool value, bool updateDirty) {
            if (toggle != null) {
                int toggleVal = (value) ? (int)ToggleButtonAnimatorController.ToggleStateValues.On : (int)ToggleButtonAnimatorController.ToggleStateValues.Off;
                toggle.SetToggleState((ToggleButtonAnimatorController.ToggleStateValues)toggleVal, updateDirty);
            }
        }

        /// <summary>
        /// Picks the family member whose m_id equals the master settings memberID. Its URL is the
        /// CDN root, then "/", then m_avatar; for example, avatar "a.png" gives the root followed
        /// by "/a.png". The current profile Image is listed under that URL and a download is
        /// queued.
        /// </summary>
        void OnSuccessAddChildren(CYDAVIKWebServicesResponse<GetFamilyPayload> p_response)
        {
            m_getFamilyPayload = p_response.m_payload;
            
            foreach(FamilyMember member in m_getFamilyPayload.m_member_info)
            {
                if (member != null && UserDataManager.instance.CurrentMasterUserSettings !=null && UserDataManager.instance.CurrentMasterUserSettings.memberID == member.m_id)
                {
                    string url = WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.CdnRootUrl) + "/" + member.m_avatar;

                    if (m_imagePath.ContainsKey(url))
                        m_imagePath[url].Add(m_profileImage);
                    else
                        m_imagePath.Add(url, new List<Image> { m_profileImage });

                    LoadWebAssetRequest<Sprite> req = new LoadWebAssetRequest<Sprite>();
                    req.m_url = url;
                    req.m_callback = GetAssetCallback;

                    // The download starts only after the profile Image has been found.
                    StartCoroutine(SetupImageCoroutine(req));
                }
            }
        }

        /// <summary>
        /// Yields each frame while m_profileImage is null, so the request is never sent if the icon
        /// path is never found.
        /// </summary>
        IEnumerator SetupImageCoroutine(LoadWebAssetRequest<Sprite> loadRequest)
        {
            while(m_profileImage == null)
            {
                yield return null;
            }
            WebServicesWrapper.instance.GetAsset<Sprite>(
                loadRequest
            );
        }

        /// <summary>
        /// On success, assigns the sprite to every Image listed under the request's URL; on
        /// failure, the current sprite is kept.
        /// </summary>
        void GetAssetCallback(bool isSucess, Sprite loadedSprite, LoadWebAssetRequest<Sprite> loadRequestResponse)
        {
            if (isSucess)
            {
                List<Image> allLoadedSprites;
                if (m_imagePath.TryGetValue(loadRequestResponse.m_url, out allLoadedSprites)) {
                    foreach (var img in allLoadedSprites) {
                        img.sprite = loadedSprite;
                    }
                }
            }
            else
            {
                Debug.Log("Avatar not found");
            }
        }

        void OnGirlsClothingClicked() {
            HandleToggleClicked(GIRLS_TOGGLE);
        }

        void OnBoysClothingClicked() {
            HandleToggleClicked(BOYS_TOGGLE);
        }

        void OnLearningPathLevelClicked()
        {
            AnalyticsReceiver.instance.LogClickEvent("native parents:native settings:native general:native learning path level:native edit:" + UserDataManager.instance.SelectedIsParentAsString);
            LoadSceneSC loadPage = new LoadSceneSC("ParentLearningPathLanding", null, false);
            Transmitter.instance.Send(loadPage);
        }

        /// <summary>
        /// Flips the clicked toggle, and if both end up Off, forces the other On with the dirty
        /// flag set so one option always stays selected. For example, Boys On and Girls Off:
        /// clicking Boys turns it Off, both are Off, so Girls is set On and dirty.
        /// </summary>
        void HandleToggleClicked(string name) {
            switch (name) {
                case BOYS_TOGGLE:
                    BoysToggle.OnClicked();
                    if (GirlsToggle.ToggleState == ToggleButtonAnimatorController.ToggleStateValues.Off &&
                        BoysToggle.ToggleState == ToggleButtonAnimatorController.ToggleStateValues.Off) {
                        GirlsToggle.SetToggleState(ToggleButtonAnimatorController.ToggleStateValues.On, true);
                    }
                    break;
                case GIRLS_TOGGLE:
                    GirlsToggle.OnClicked();
                    if (GirlsToggle.ToggleState == ToggleButtonAnimatorController.ToggleStateValues.Off &&
                        BoysToggle.ToggleState == ToggleButtonAnimatorController.ToggleStateValues.Off) {
                        BoysToggle.SetToggleState(ToggleButtonAnimatorController.ToggleStateValues.On, true);
                    }
                    break;
            }
            // Runs after every click, sending only the toggles that report IsDirty.
            UpdateApi();
        }

        /// <summary>
        /// Copies the stored flags first, then writes each dirty toggle's value into local settings
        /// before the server replies. The same value goes into the request's optional fields, and
        /// one analytics event is logged per changed flag. The request carries a single entry for
        /// the master member.
        /// </summary>
        void UpdateApi() {
            SetUserSettingsInput.Required required = new SetUserSettingsInput.Required(UserDataManager.instance.CurrentMasterUserSettings.memberID);
            SetUserSettingsInput.Optional optional = new SetUserSettingsInput.Optional();
            m_savedClothingBoy = UserDataManager.instance.CurrentMasterUserSettings.clothingBoy;
            m_savedClothingGirl = UserDataManager.instance.CurrentMasterUserSettings.clothingGirl;
            if (GirlsToggle.IsDirty) {
                bool girlClothing = (GirlsToggle.ToggleState == ToggleButtonAnimatorController.ToggleStateValues.On) ? true : false;
                UserDataManager.instance.CurrentMasterUserSettings.clothingGirl = girlClothing;
                optional.clothingGirl = girlClothing;
                AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@familySettings:clothing girl:" + ((girlClothing == false) ? "off" : "on")));
            }
            if (BoysToggle.IsDirty) {
                bool boyClothing = (BoysToggle.ToggleState == ToggleButtonAnimatorController.ToggleStateValues.On) ? true : false;
                UserDataManager.instance.CurrentMasterUserSettings.clothingBoy = boyClothing;
                optional.clothingBoy = boyClothing;
                AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@familySettings:clothing boy:" + ((boyClothing == false) ? "off" : "on")));
            }
            SetUserSettingsInput.UserSettings userSetting = new SetUserSettingsInput.UserSettings(required, optional);
            System.Collections.Generic.List<SetUserSettingsInput.UserSettings> userSettingsList = new System.Collections.Generic.List<SetUserSettingsInput.UserSettings>();
            userSettingsList.Add(userSetting);
            SetUserSettingsInput input = new SetUserSettingsInput(userSettingsList);
            UserDataManager.instance.MasterUserData.SetUserSettings(input, OnSetUserSettingsSuccess, OnSetUserSettingsError);
        }

        /// <summary>
        /// Clears both dirty flags, then replaces the local clothing flags with the values the
        /// server returned for the master member.
        /// </summary>
        void OnSetUserSettingsSuccess(SetUserSettings payload)
        {
            GirlsToggle.ResetDirty();
            BoysToggle.ResetDirty();
            if (payload != null) {
                foreach (SetUserSettingsUserSettings user in payload.userSettings) {
                    if (user.memberID == CYDAVIK.DalneTia.UserData.UserDataManager.instance.CurrentMasterUserSettings.memberID) {
                        CYDAVIK.DalneTia.UserData.UserDataManager.instance.CurrentMasterUserSettings.clothingBoy = user.clothingBoy;
                        CYDAVIK.DalneTia.UserData.UserDataManager.instance.CurrentMasterUserSettings.clothingGirl = user.clothingGirl;
                    }
                }
            }

            Debug.Log("OnSetUserSettingsSuccess | Payload contents: " + payload);
        }

        /// <summary>
        /// Restores the copy taken in UpdateApi, redraws the toggles without marking them dirty,
        /// then clears both dirty flags.
        /// </summary>
        void OnSetUserSettingsError(IEndpointError error)
        {
            Debug.Log("OnSetUserSettingsError | error contents: " + error.ToString());
            UserDataManager.instance.CurrentMasterUserSettings.clothingBoy = m_savedClothingBoy;
            UserDataManager.instance.CurrentMasterUserSettings.clothingGirl = m_savedClothingGirl;
            SetToggleStateToApi(BoysToggle, m_savedClothingBoy, false);
            SetToggleStateToApi(GirlsToggle, m_savedClothingGirl, false);
            GirlsToggle.ResetDirty();
            BoysToggle.ResetDirty();
        }
        
    }
}
