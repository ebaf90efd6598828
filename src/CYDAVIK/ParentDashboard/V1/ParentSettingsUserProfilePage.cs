/*
 * Edits the selected profile's first name, birth month and year, and gender through three dropdown
 * rows. Changes go into the cached user settings and are also sent to the user-settings service.
 * Pointer setup links each named row to a tap handler and a dropdown controller, then caches that
 * row's display label and editor widget. Opening a row closes the others through
 * DisableOtherDropdowns, which saves the previously selected field, calls UpdateAPI and reloads
 * every widget from the cached settings. Changed fields also collect in a key-value map, which is
 * logged as a profileChanged analytics event when a back command is handled or the application
 * quits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Analytics.V1;
using System;
using TMPro;
using System.Linq;
using CYDAVIK.Core.V1.UI;

namespace CYDAVIK.ParentDashboard.V1
{
    public class ParentSettingsUserProfilePage : GroupedPage, ISynapseListener<NativeBackButtonPressedSC>
    {

        #region INNER CLASSES
        /// <summary>
        /// Which dropdown row was opened last. It starts as None and stays set after the row
        /// closes, and SaveInputData and UpdateAPI act only on this field.
        /// </summary>
        private enum SelectedField
        {
            Name,
            Birthday,
            Gender,
            None
        }
        /// <summary>
        /// Numbered so a cast from the stored month number gives the English name (3 gives March).
        /// Those names are also the item names looked up in the birthday picker's month column.
        /// </summary>
        private enum Months
        {
            January = 1,
            February = 2,
            March = 3,
            April = 4,
            May = 5,
            June = 6,
            July = 7,
            August = 8,
            September = 9,
            October = 10,
            November = 11,
            December = 12
        }
        #endregion


        #region CONSTANTS

        private const string GET_FAMILY_ENDPOINT = "user_get_family_info";

        private const string FIRST_NAME_BUTTON = "FirstNameButton";

        private const string BIRTHDAY_BUTTON = "BirthdayButton";

        private const string GENDER_BUTTON = "GenderButton";

        private const string DISPLAY_TEXT_PATH = "UserInput/Text";

        private const string NAME_INPUTFIELD_PATH = "Container/Button/TextboxEditPanel/TextBoxEdit";

        private const string DELETE_PROFILE_PATH = "Content/UIPanel/Footer/DeleteProfile";

        /// <summary>
        /// Passed to DisableOtherDropdowns to close every row. Because it is non-empty, each
        /// dropdown whose key differs from it is deactivated, and since no key matches it, all of
        /// them are.
        /// </summary>
        private const string CLOSE_ALL = "_";//not a valid name for any GameObject

        /// <summary>
        /// Applied as the name input field's character limit on every InitDataFromAPI run.
        /// </summary>
        private const int NAME_MAX_CHAR = 14;
        private const string ASSETS_KEY = "ParentsHome";
        #endregion

        private Toggle toggle;
        private Transform                                       m_deleteProfileButton;


        private Text                                            m_nameSelectionText;

        private InputField                                      m_nameInputField;

        private TextMeshProUGUI                                     m_birthdaySelectionText;

        private TextMeshProUGUI m_genderSelectionText;

        private SmallRowCellPicker                              m_birthdayPicker;

        private ToggleGroupController                           m_genderToggleGroup;

        /// <summary>
        /// Filled in Awake. SetupPointerEventHandler wires only children whose GameObject names are
        /// keys here.
        /// </summary>
        private Dictionary<string, System.Action>               m_childActions;

        /// <summary>
        /// Set by SetToggleGender when the stored gender is neither M nor F. The next UpdateAPI
        /// then sends the default gender even if the gender row was not the one edited, and the
        /// flag is cleared only once that gender is sent.
        /// </summary>
        private bool updateGenderAPI = false;

        /// <summary>
        /// Collects the changed fields (userName, dobYear, dobMonth, gender) with their latest
        /// values. Each key is added once and afterwards overwritten.
        /// </summary>
        private Dictionary<string, string> m_analyticsKVP;

        private TextToTranslate_ParentDashboard m_translationScript;

        /// <summary>
        /// Replaced with the ParentsHome entry of the downloaded asset list in OnReceivedData.
        /// </summary>
        private Dictionary<string, string> m_audioAssets = new Dictionary<string, string>();

        #region Dropdown Animator
        // Fetched from tddc data scripts
        private ToggleDropdownAnimatorController GenderToggle
        {
            // Returns null when no dropdown controller was registered under the gender row's name.
            // The birthday and name properties below work the same way.
            get
            {
                ToggleDropdownAnimatorController controller = null;
                m_dropDowns.TryGetValue(GENDER_BUTTON, out controller);
                return controller;
            }
        }

        private ToggleDropdownAnimatorController BirthdayToggle
        {
            get
            {
                ToggleDropdownAnimatorController controller = null;
                m_dropDowns.TryGetValue(BIRTHDAY_BUTTON, out controller);
                return controller;
            }
        }

        private ToggleDropdownAnimatorController NameToggle
        {
            get
            {
                ToggleDropdownAnimatorController controller = null;
                m_dropDowns.TryGetValue(FIRST_NAME_BUTTON, out controller);
                return controller;
            }
        }
        #endregion

        private SelectedField                                   m_selectedField = SelectedField.None;

        /// <summary>
        /// Keyed by child GameObject name. SetupPointerEventHandler fills it with the first
        /// dropdown controller found on each wired child, and DisableOtherDropdowns walks it.
        /// </summary>
        private Dictionary<string, ToggleDropdownAnimatorController> m_dropDowns = new Dictionary<string, ToggleDropdownAnimatorController>();

        // Keeps track of the currently selected gender, this is the cached value
        private string m_currentSelectedGender = string.Empty;

        #region MonoBehaviour

        protected override void Awake()
        {
            m_analyticsKVP = new Dictionary<string, string>();
            base.Awake();

            // Keys are child GameObject names, so renaming a row in the scene unhooks both its tap
            // handler and its dropdown.
            m_childActions = new Dictionary<string, System.Action>
            {
                { "BackButton", OnBackPressedEvent },
                { FIRST_NAME_BUTTON, OnFirstNameButton },
                { BIRTHDAY_BUTTON, OnBirthdayButton },
                { GENDER_BUTTON, OnGenderButton }
            };

            // Looked up under the page, but only shown by OnFamilyDataLoaded.
            m_deleteProfileButton = transform.FindChild(DELETE_PROFILE_PATH);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // set animator default state
            DisableOtherDropdowns(CLOSE_ALL);
            // The close call above already saved the last field and reloaded the widgets; this
            // runs the reload once more.
            InitDataFromAPI();
            // Cleared after the close-and-save above, so the next profileChanged event holds only
            // changes recorded from here on.
            m_analyticsKVP.Clear();

            if(IsShowing)
            {
                Debug.LogError("LOADING PAGE: ");
                // Logs a page view only when the page is already marked as showing at enable time.
                SendPageviewAnalytics();
            }
        }

        #endregion
        #region Helpers

        /// <summary>
        /// Puts the month first for every language except zh_CN and ja_JP, which get the year
        /// first. For example, month "March" and year "2015" give "March 2015" or "2015 March".
        /// Only the month-first branch moves the picker's first column to the left through
        /// SetColumnOneToLeft.
        /// </summary>
        private void SetFormattedDate(string month, string year)
        {
            bool isGermanLayout = true;

            switch (global::Core.Localization.LinguaFranca.Runtime.TranslationManager.instance.currentLanguage_parent_dashboard)
            {
                case global::Core.Localization.LinguaFranca.Runtime.Language.zh_CN:
                case global::Core.Localization.LinguaFranca.Runtime.Language.ja_JP:
                    isGermanLayout = false;
                    break;
            }

            if(isGermanLayout)
            {
                m_birthdayPicker.SetColumnOneToLeft();
                m_birthdaySelectionText.text = month + " " + year;
            }
            else
            {
                m_birthdaySelectionText.text = year + " " + month;
            }
        }

        /// <summary>
        /// Always waits at least one frame, then keeps waiting frame by frame until the month
        /// column holds an item named after the stored English month (July when there is none). It
        /// then reads that item's displayed, translated text and formats it with the year.
        /// </summary>
        private IEnumerator SetDateTextCoroutine(string year)
        {
            // Hold off so we can grab the translated string
            string month = GetBirthMonth ?? "July";
            GameObject item = null;

            while(item == null)
            {
                item = m_birthdayPicker.GetPickerScrollRect(1).GetItemByName(month);
                yield return null;
            }

            // Grab over the translated output text from the asset so we can render the date properly (its already translated from the start)
            month = GetTranslatedBirthMonth;
            SetFormattedDate(month, year);
        }

        #endregion
        #region Scripting

        /// <summary>
        /// Reads only the cached CurrentMasterUserSettings and makes no service call. Each widget
        /// block runs only when SetupDataScripts cached its component. It is called from OnEnable
        /// and at the end of every DisableOtherDropdowns call.
        /// </summary>
        private void InitDataFromAPI()
        {
            CheckDeleteProfileButtonConditions();

            if (m_birthdayPicker != null)
            {
                // Appends any missing years up to the current one before the columns are
                // initialised and the stored year is selected.
                AddToCurrentYears();
                m_birthdayPicker.InitColumns();
                string birthMonth = GetBirthMonth ?? "July";//default birthday to july, so the setdatetextcoroutine finds an item 
                // Falls back to 1987 only when there are no cached settings, because dobYear
                // otherwise always formats to a string.
                string birthYear = GetBirthYear ?? "1987";

                SetBirthday(birthMonth, birthYear);
                // The label is set by a coroutine because the translated month text comes from a
                // picker item that may not exist yet.
                StartCoroutine(SetDateTextCoroutine(birthYear));
            }

            if (m_genderToggleGroup != null)
            {
                // A stored gender other than M or F caches M and raises updateGenderAPI.
                SetToggleGender(UserDataManager.instance.CurrentMasterUserSettings.gender);
                if (m_genderSelectionText != null)
                {
                    // The label receives "Boy", "Girl" or an empty string, and the translation
                    // script then re-translates it.
                    m_genderSelectionText.text = GetGenderString();
                    m_translationScript.RefreshDumpKeyAndTranslate();
                }
            }

            if (m_nameInputField != null)
            {
                // The input field and the row label both start from the cached first name, so
                // unsaved typing is lost on every reload.
                m_nameInputField.text = UserDataManager.instance.CurrentMasterUserSettings.firstName;
                m_nameInputField.characterLimit = NAME_MAX_CHAR;
            }

            if (m_nameSelectionText != null)
            {
                m_nameSelectionText.text = UserDataManager.instance.CurrentMasterUserSettings.firstName;
            }
        }

        /// <summary>
        /// Null only when no cached settings exist; otherwise the stored year as text, so 2012
        /// gives "2012".
        /// </summary>
        private string GetBirthYear
        {
            get
            {
                string birthYear = null;
                if(UserDataManager.instance.CurrentMasterUserSettings != null)
                {
                    birthYear = UserDataManager.instance.CurrentMasterUserSettings.dobYear.ToString();
                }

                return birthYear;
            }
        }

        /// <summary>
        /// Null when there are no cached settings or the stored month falls outside 1 to 12. For
        /// example, 0 gives null and the callers fall back to July, while 11 gives "November".
        /// </summary>
        private string GetBirthMonth
        {
            get
            {
                string birthMonth = null;
                if (UserDataManager.instance.CurrentMasterUserSettings != null && Enum.IsDefined(typeof(Months), UserDataManager.instance.CurrentMasterUserSettings.dobMonth))
                {
                    birthMonth = ((Months)UserDataManager.instance.CurrentMasterUserSettings.dobMonth).ToString();
                }

                return birthMonth;
            }
        }

        /// <summary>
        /// Finds the month column item named by the English month and returns the content of its
        /// Text component, which is the translated label. Returns null when the settings, the item
        /// or its Text component are missing.
        /// </summary>
        private string GetTranslatedBirthMonth
        {
            get
            {
                string birthMonth = null;
                if (UserDataManager.instance.CurrentMasterUserSettings != null)
                {
                    string normalBirthMonth = ((Months) UserDataManager.instance.CurrentMasterUserSettings.dobMonth).ToString();
                    GameObject month = m_birthdayPicker.GetPickerScrollRect(1).GetItemByName(normalBirthMonth);

                    if (month != null)
                    {
                        Text birthMonthItem = month.GetComponent<Text>();

                        if (birthMonthItem != null)
                        {
                            birthMonth = birthMonthItem.text;
                        }
                    }
                }

                return birthMonth;
            }
        }
        #endregion

        #region PointerEvent Handling
        /// <summary>
        /// Every ToggleDropdownAnimatorController on a wired child is checked, but only the first
        /// is stored under the child's name. Any further one on that child, or on a second child
        /// with the same name, is logged as a duplicate; the tap handler is still added in that
        /// case.
        /// </summary>
        protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
        {
            System.Action childAction = null;
            if (m_childActions.TryGetValue(child.name, out childAction))
            {
                //Added the method as action when pointer event occurs
                pointerEventHandler.OnTapAction += childAction;
                //Add the dropdown controller to the dictionary
                var dropDownControllers = child.GetComponents<ToggleDropdownAnimatorController>();
                if (dropDownControllers != null && dropDownControllers.Length > 0)
                {
                    for (int i = 0; i < dropDownControllers.Length; i++)
                    {
                        if (!m_dropDowns.ContainsKey(child.name))
                        {
                            m_dropDowns.Add(child.name, dropDownControllers[i]);
                            // Component caching runs once for each registered controller, straight
                            // after it is registered.
                            SetupDataScripts(dropDownControllers[i]);
                        }
                        else
                        {
                            Debug.LogError("Duplicate ToggleDropdownAnimatorController entry in m_dropDowns: ParentSettingsUserProfilePage");
                        }

                    }
                }
            }
        }

        // caches data scripts and animation status
        private void SetupDataScripts(ToggleDropdownAnimatorController tddc)
        {
            // Dispatches on the controller's GameObject name. Each row's display label sits under
            // the row at DISPLAY_TEXT_PATH. The name and birthday editors sit on the controller's
            // AnimatorGameObject, while the gender toggle group is on the row itself.
            Transform child;
            var tddcType = tddc.gameObject.name;
            switch (tddcType)
            {
                case FIRST_NAME_BUTTON:
                    // caching Name display text
                    child = tddc.transform.FindChild(DISPLAY_TEXT_PATH);
                    if (child != null)
                    {
                        m_nameSelectionText = child.GetComponent<Text>();
                    }
                    // name input field
                    child = tddc.AnimatorGameObject.transform.FindChild(NAME_INPUTFIELD_PATH);
                    m_nameInputField = child.GetComponent<InputField>();
                    break;
                case BIRTHDAY_BUTTON:
                    m_birthdayPicker = tddc.AnimatorGameObject.GetComponent<SmallRowCellPicker>();
                    // Subscribed at registration, so the picker gets one handler for each
                    // registered birthday controller.
                    m_birthdayPicker.OnValuesChanged += OnBirthdayUpdated;
                    m_birthdaySelectionText = tddc.transform.FindChild(DISPLAY_TEXT_PATH).GetComponent<TextMeshProUGUI>();
                    break;
                case GENDER_BUTTON:
                    m_genderToggleGroup = tddc.gameObject.GetComponent<ToggleGroupController>();
                    child = tddc.transform.FindChild(DISPLAY_TEXT_PATH);
                    if (child != null)
                    {
                        m_genderSelectionText = child.GetComponent<TextMeshProUGUI>();
                        m_translationScript = m_genderSelectionText.gameObject.GetComponent<TextToTranslate_ParentDashboard>();
                    }
                    // A toggle choice updates m_currentSelectedGender immediately; the label and
                    // the service update wait for the next save.
                    m_genderToggleGroup.OnChange += OnGenderToggleClicked;
                    break;
            }
        }

        #endregion

        private void PreloadAudioButtons()
        {
            // The progress indicator is hidden before the asset map is checked, so it is hidden
            // even when that map is missing.
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
            if (m_audioAssets == null)
            {
                Debug.LogError("Couldn't load audio assets for My Tickets. No audio will play");
                return;
            }
        }

        /// <summary>
        /// Keeps the ParentsHome entry of the returned asset map. PreloadAudioButtons runs
        /// afterwards whether or not a payload arrived.
        /// </summary>
        protected override void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> data)
        {
            if (data.m_payload != null)
            {
                GetAssetsPayload getAssetsResponse = data.m_payload;
                m_audioAssets = getAssetsResponse.m_assets[ASSETS_KEY];
            }
            else
            {
                Debug.LogError("Could not download assets list from GetAssets, using key: " + ASSETS_KEY);
            }
            PreloadAudioButtons();
        }

        #region UI Callbacks
        #region Footer

        private void OnBackPressedEvent()
        {
            OnBackPressed(true);
        }

        /// <summary>
        /// Closing all dropdowns first saves the last edited field. sendAnalytics logs the
        /// profileChanged event only when at least one change was recorded. fireEvent broadcasts
        /// the back command; HandleSC passes false so that handling a back command does not send a
        /// new one.
        /// </summary>
        private void OnBackPressed(bool fireEvent = true, bool sendAnalytics = false)
        {
            DisableOtherDropdowns(CLOSE_ALL);

            if (sendAnalytics && m_analyticsKVP.Keys.Count > 0)
            {
                // The event name ends with whether the selected profile is a parent, as given by
                // SelectedIsParentAsString.
                AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@familySettings:profileChanged:" + UserDataManager.instance.SelectedIsParentAsString, m_analyticsKVP));
            }

            if (fireEvent)
            {
                Transmitter.instance.Send<NativeBackButtonPressedSC>(new NativeBackButtonPressedSC());
            }
        }

        /// <summary>
        /// Unity calls this on quit. It logs any recorded changes that a handled back command has
        /// not already reported in this showing.
        /// </summary>
        private void OnApplicationQuit()
        {
            if (m_analyticsKVP.Keys.Count > 0)
            {
                AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@familySettings:profileChanged:" + UserDataManager.instance.SelectedIsParentAsString, m_analyticsKVP));
            }
        }

        public void OnHomeButton()
        {
            Transmitter.instance.Send<LoadSceneSC>(new LoadSceneSC("ParentDashHome"));
        }

        #endregion

        #region Input fields
        /// <summary>
        /// First name pointer event callback.
        /// </summary>
        private void OnFirstNameButton()
        {
            NameToggle.OnClicked();
            // Order matters here: m_selectedField is assigned after DisableOtherDropdowns, so that
            // call saves and sends the row that was open before rather than the name row.
            DisableOtherDropdowns(FIRST_NAME_BUTTON);
            m_selectedField = SelectedField.Name;
        }

        /// <summary>
        /// Birth date pointer event callback.
        /// Perform any preset logic to show the drop down with correct date selected.
        /// </summary>
        private void OnBirthdayButton()
        {
            //update the row selection "display"
            // this was moved to before because we need to focus the picker before the dropdown animates
            m_birthdayPicker.FixLayout();
            BirthdayToggle.OnClicked();
            // As in the name handler, the close-and-save runs for the previously selected row
            // before Birthday becomes the selected field.
            DisableOtherDropdowns(BIRTHDAY_BUTTON);
            m_selectedField = SelectedField.Birthday;
        }
        #endregion

        #region Gender
        /// <summary>
        /// Gender toggle pointer event callback.
        /// </summary>
        private void OnGenderButton()
        {
            GenderToggle.OnClicked();
            // The previous row is saved first; only then does Gender become the selected field.
            DisableOtherDropdowns(GENDER_BUTTON);
            m_selectedField = SelectedField.Gender;
        }
        #endregion

        #endregion

        #region API Calls
        /// <summary>
        /// Builds one settings record for the current member, setting in the optional part only the
        /// changed fields of the selected row (plus a pending default gender). The cached settings
        /// are written before the request is sent, and both callbacks only log, so the cache keeps
        /// the new value whatever the reply.
        /// </summary>
        private void UpdateAPI()
        {

            SetUserSettingsInput.Required required = new SetUserSettingsInput.Required(UserDataManager.instance.CurrentMasterUserSettings.memberID);
            SetUserSettingsInput.Optional optional = new SetUserSettingsInput.Optional();
            bool RequestAPI = false;
            if (m_selectedField == SelectedField.Name)
            {
                if (m_nameInputField != null)
                {
                    if (m_nameInputField.text != UserDataManager.instance.CurrentMasterUserSettings.firstName)
                    {
                        // An emptied name is neither cached nor sent, so the stored name is kept.
                        if (!string.IsNullOrEmpty(m_nameInputField.text))
                        {
                            UserDataManager.instance.SetCurrentMasterUserFirstName(m_nameInputField.text);
                            optional.firstName = m_nameInputField.text;
                            RequestAPI = true;
                            if (!m_analyticsKVP.ContainsKey("userName"))
                            {
                                m_analyticsKVP.Add("userName", m_nameInputField.text);
                            }
                            else
                            {
                                m_analyticsKVP["userName"] = m_nameInputField.text;
                            }
                        }
                    }
                }
            }
            if (m_selectedField == SelectedField.Birthday && UserDataManager.instance.CurrentMasterUserSettings != null)
            {
                int birthYear;
                // A year that does not parse, such as the empty value returned when no picker is
                // cached, is skipped, and the month is still checked.
                if (int.TryParse(BirthdayYear, out birthYear))
                {
                    if (UserDataManager.instance.CurrentMasterUserSettings.dobYear != birthYear)
                    {
                        UserDataManager.instance.CurrentMasterUserSettings.dobYear = birthYear;
                        optional.dobYear = birthYear;
                        RequestAPI = true;
                        if (!m_analyticsKVP.ContainsKey("dobYear"))
                        {
                            m_analyticsKVP.Add("dobYear", birthYear.ToString());
                        }
                        else
                        {
                            m_analyticsKVP["dobYear"] = birthYear.ToString();
                        }

                    }
                }
                string _birthMonth = BirthdayMonth;
                // The picker's month value is the English enum name, so "March" parses to 3, which
                // is then compared with the cached dobMonth.
                Months _monthEnum = (Months)Enum.Parse(typeof(Months), _birthMonth);
                if (Enum.IsDefined(typeof(Months), _monthEnum))
                {
                    if (UserDataManager.instance.CurrentMasterUserSettings.dobMonth != (int)_monthEnum)
                    {
                        UserDataManager.instance.CurrentMasterUserSettings.dobMonth = (int)_monthEnum;
                        optional.dobMonth = (int)_monthEnum;
                        RequestAPI = true;
                        if (!m_analyticsKVP.ContainsKey("dobMonth"))
                        {
                            m_analyticsKVP.Add("dobMonth", ((int)_monthEnum).ToString());
                        }
                        else
                        {
                            m_analyticsKVP["dobMonth"] = ((int)_monthEnum).ToString();
                        }
                    }
                }
            }

            // Also runs when updateGenderAPI is set, so a default gender chosen by SetToggleGender
            // goes out with the next save of any row, or with none selected.
            if (m_selectedField == SelectedField.Gender || updateGenderAPI)
            {
                
                if (!string.IsNullOrEmpty(m_currentSelectedGender))
                {

                    // An empty stored gender always counts as a change.
                    if ((string.IsNullOrEmpty(UserDataManager.instance.CurrentMasterUserSettings.gender)) || UserDataManager.instance.CurrentMasterUserSettings.gender != m_currentSelectedGender)
                    {
                        optional.gender = m_currentSelectedGender;
                        UserDataManager.instance.CurrentMasterUserSettings.gender = m_currentSelectedGender;
                        RequestAPI = true;
                        updateGenderAPI = false;
                        if (!m_analyticsKVP.ContainsKey("gender"))
                        {
                            m_analyticsKVP.Add("gender", m_currentSelectedGender);
                        }
                        else
                        {
                            m_analyticsKVP["gender"] = m_currentSelectedGender;
                        }
                    }
                }
            }

            // Nothing is sent when no field changed, for example when a row is opened and closed
            // with its value unchanged.
            if (RequestAPI)
            {
                SetUserSettingsInput.UserSettings userSettings = new SetUserSettingsInput.UserSettings(required, optional);
                List<SetUserSettingsInput.UserSettings> userSettingsList = new List<SetUserSettingsInput.UserSettings>();
                userSettingsList.Add(userSettings);
                SetUserSettingsInput input = new SetUserSettingsInput(userSettingsList);
                UserDataManager.instance.MasterUserData.SetUserSettings(input, OnSetUserSettingsSuccess, OnSetUserSettingsError, false);
            }
        }
        private void OnSetUserSettingsSuccess(CYDAVIK.DalneTia.Models.Parent.SetUserSettings payload)
        {
            Debug.Log("OnSetUserSettingsSuccess | Payload contents: " + payload.ToString());
        }
        private void OnSetUserSettingsError(IEndpointError error)
        {
            Debug.Log("OnSetUserSettingsError | error contents: " + error.ToString());
        }
        #endregion

        #region Event Callbacks
        /// <summary>
        /// Refreshes the selected row's label from its editor, then hands over to UpdateAPI. With
        /// None selected, only UpdateAPI runs, and it can still send a pending default gender.
        /// </summary>
        private void SaveInputData()
        {
            switch (m_selectedField)
            {
                case SelectedField.Name:
                    if (m_nameSelectionText != null)
                    {
                        m_nameSelectionText.text = GetInputName();
                    }
                    break;
                case SelectedField.Birthday:
                    // The month text comes from the cached dobMonth, which UpdateAPI below has not
                    // yet changed, while the year comes from the picker. The InitDataFromAPI run
                    // that follows inside DisableOtherDropdowns formats the label again from the
                    // updated cache.
                    SetFormattedDate(GetTranslatedBirthMonth, BirthdayYear);
                    break;
                case SelectedField.Gender:
                    if (m_genderSelectionText != null)
                    {
                        m_genderSelectionText.text = GetGenderString();
                        m_translationScript.RefreshDumpKeyAndTranslate();
                    }
                    break;
            }

            UpdateAPI();
        }

        private void OnDoneButton()
        {
            DisableOtherDropdowns(CLOSE_ALL);
        }

        private void OnCancelButton()
        {
            DisableOtherDropdowns(CLOSE_ALL);
        }

        private void OnApplicationPause(bool isPaused)
        {
            if(isPaused == false)
            {
                StartCoroutine(RenewBirthdayTranslation());
            }
        }

        /// <summary>
        /// A bit of an ugly use of coroutines, should see after we're finished with this 
        /// file that there is a better way to do this, this is just for making sure assets
        /// are completely initialized after we're done with the OnEnable/OnDisable calls
        /// </summary>
        private IEnumerator RenewBirthdayTranslation()
        {
            // enable the picker next frame
            yield return null;

            // enable the OnBirthdayUpater next frame
            yield return null;

            OnBirthdayUpdated();
        }

        private void OnBirthdayUpdated()
        {
            if (m_selectedField == SelectedField.Birthday)
            {
            }
        }

        #endregion

        #region Helpers
        #region GenderHelpers

        /// <summary>
        /// Gives back the cached string for the gender
        /// </summary>
        /// <returns>Gets the currently cached string for the gender the user has selected</returns>
        private string GetGenderString()
        {
            // M gives "Boy" and F gives "Girl"; any other value, including empty, gives an empty
            // string. Callers then run the label's translation script on this text.
            string genderString = string.Empty;

            switch (m_currentSelectedGender)
            {
                case "M":
                    {
                        genderString = "Boy";
                        break;
                    }

                case "F":
                    {
                        genderString = "Girl";
                        break;
                    }
            }

            return genderString;
        }

        /// <summary>
        /// Populate the current gender parameter with the name of the toggle clicked (this triggers when the user selects
        /// a new option)
        /// </summary>
        /// <param name="newActive">Gives back the toggle of what was clicked</param>
        private void OnGenderToggleClicked(Toggle newActive)
        {
            // Toggle names other than BoyToggle and GirlToggle leave the cached gender unchanged.
            switch (newActive.name)
            {
                case "BoyToggle":
                    {
                        m_currentSelectedGender = "M";
                        break;
                    }

                case "GirlToggle":
                    {
                        m_currentSelectedGender = "F";
                        break;
                    }
            }
        }

        /// <summary>
        /// Sets the toggle if the user reopens the app after already selecting a toggle
        /// </summary>
        /// <param name="g">The current gender, as a string</param>
        private void SetToggleGender(string g)
        {
            // Any other value, including null or empty, caches M without changing the toggle
            // group's selection and raises updateGenderAPI, so the next UpdateAPI sends M.
            switch (g)
            {
                case "M":
                    m_genderToggleGroup.SelectValueByName("BoyToggle");
                    m_currentSelectedGender = "M";
                    break;
                case "F":
                    m_genderToggleGroup.SelectValueByName("GirlToggle");
                    m_currentSelectedGender = "F";
                    break;
                default:
                    m_currentSelectedGender = "M";
                    updateGenderAPI = true;
                    Debug.LogError("Gender undefined");
                    break;
            }
        }
        #endregion

        #region Birthday Helpers

        /// <summary>
        /// The picker's month column value, as an English month name; empty when no picker is
        /// cached.
        /// </summary>
        private string BirthdayMonth
        {
            get
            {
                string birthMonth = string.Empty;
                if (m_birthdayPicker != null)
                    birthMonth = m_birthdayPicker.pickerColumnOneValue;

                return birthMonth;
            }
        }

        /// <summary>
        /// The picker's year column value; empty when no picker is cached.
        /// </summary>
        private string BirthdayYear
        {
            get
            {
                string birthYear = string.Empty;
                if (m_birthdayPicker != null)
                    birthYear = m_birthdayPicker.pickerColumnTwoValue;

                return birthYear;
            }
        }

        private void SetBirthday(string month, string year)
        {
            // Column one holds months and column two holds years, matching GetPickerScrollRect(1)
            // and GetPickerScrollRect(2) elsewhere.
            m_birthdayPicker.setPickerColumnOneValue(month);
            m_birthdayPicker.setPickerColumnTwoValue(year);
        }

        /// <summary>
        /// Extends the year column from its last item up to the current year. For example, a last
        /// item of "2015" in 2018 appends 2016, 2017 and 2018; the next pass parses "2018", gets
        /// 2019 and stops. Because it starts from the last item, repeated calls add nothing once
        /// the current year is present. i starts at -1 only so the loop is entered.
        /// </summary>
        private void AddToCurrentYears()
        {
            if (m_birthdayPicker != null && m_birthdayPicker.GetPickerScrollRect(2) != null)
            {
                int currentYear = System.DateTime.Today.Year;
                int i = -1;

                while (i < currentYear)
                {
                    //parsing the last item, it's faster, since the data is already in the array in order
                    if (Int32.TryParse(m_birthdayPicker.GetPickerScrollRect(2).LastItemName, out i))
                    {
                        i++;

                        if (i <= currentYear)
                        {
                            m_birthdayPicker.AddItemFromLast(2, i.ToString());
                        }
                        else
                        {
                            break;
                        }
                    }
                    else
                    {
                        // A non-numeric last item stops the fill after logging, leaving the column
                        // as it was.
                        Debug.LogError("Invalid year when populating birth years ParentSettingsUserProfilePage");
                        break;
                    }
                }
            }
        }
        #endregion

        #region NameHelper
        /// <summary>
        /// Gets the string of the first name the user entered
        /// </summary>
        /// <returns>The first name string</returns>
        private string GetInputName()
        {
            string name = string.Empty;

            if (!string.IsNullOrEmpty(m_nameInputField.text))
            {
                name = m_nameInputField.text;
            }

            return name;
        }
        #endregion
        #region Misc
        /// <summary>
        /// Disables every dropdown but the one to keep.
        /// </summary>
        /// <param name="dropdownToKeep"></param>
        private void DisableOtherDropdowns(string dropdownToKeep)
        {
            // With a non-empty name, every other dropdown is deactivated, and with CLOSE_ALL all
            // of them are. A null or empty name instead sets the DrawerIdle trigger on every
            // dropdown. Afterwards the last selected field is saved and the widgets are always
            // reloaded from cache, so every row tap and back press ends in a save and a reload.
            if (m_dropDowns != null)
            {
                foreach (var name in m_dropDowns.Keys)
                {
                    if (!String.IsNullOrEmpty(dropdownToKeep))
                    {
                        if (name != dropdownToKeep)
                        {
                            m_dropDowns[name].DeActivate();
                        }
                    }
                    else
                    {
                        m_dropDowns[name].SetMainAnimTrigger("DrawerIdle");
        
                    }
                }

                // Saving happens only when the dropdown map exists, while the reload below happens
                // in every case.
                SaveInputData();
            }

           
            InitDataFromAPI();
            
        }
        #endregion
        #region Profile Delete

        private void CheckDeleteProfileButtonConditions()
        {
            // Not used at this time.
        }

        private void OnFamilyDataLoaded(CYDAVIKWebServicesResponse<GetFamilyPayload> response)
        {
            // The delete button is shown only when the family has more than two members.
            if (response.m_payload.m_member_info.Count > 2)
            {
                m_deleteProfileButton.gameObject.SetActive(true);
            }
        }

        #endregion

        private void SendPageviewAnalytics()
        {
            // The page name ends with whether the selected profile is a parent, so parent and
            // child views are logged as separate pages.
            string pageName = "native member::native parents::native settings::native general - edit info - " + UserDataManager.instance.SelectedIsParentAsString;
            ViewAnalyticsEvent ev = new ViewAnalyticsEvent(pageName, "native member::native parents", pageName, false, null, null);
            AnalyticsReceiver.instance.LogEvent(ev);
        }
        #endregion

        #region ISynapseListener Implementations

        /// <summary>
        /// Acts only while the page is showing. It closes the rows and saves, logs the recorded
        /// profileChanged event if any changes exist, and does not send the back command again.
        /// </summary>
        public void HandleSC(NativeBackButtonPressedSC command)
        {
            if (IsShowing)
            {
                OnBackPressed(false, true);
            }
        }

        #endregion
    
    }
}
