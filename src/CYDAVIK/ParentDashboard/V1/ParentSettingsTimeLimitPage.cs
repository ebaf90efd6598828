/*
 * Lets a parent turn the daily site time limit on or off and choose its length on a two-column
 * picker: column two holds hours and column one holds minutes in 15-minute steps. Each time it is
 * set up, the page finds its UI pieces and waits for the toggle that SetupPointerEventHandler
 * captures. It then mirrors the stored settings into the toggle, picker, dividers and blocker. It
 * loads the stored time, or 8:00 when the stored time is unset, zero or not a multiple of 15
 * minutes, and saves that default. m_hasFinishedInit stays false while code moves the picker, so
 * OnTimeLimitUpdated ignores those moves. It turns true only once the stored values match the
 * picker. Changes go through UpdateAPI, which sends only the fields that changed. The success
 * handler copies the returned values into the cached settings that the wait loops poll. The error
 * handler stops the saving coroutines. Changed values are collected in m_analyticsKVP and logged
 * on native back or on quit.
 */
namespace CYDAVIK.ParentDashboard.V1
{
using UnityEngine;
using System.Collections;
using TMPro;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Core.V1.Settings;
using System.Globalization;

using CYDAVIK.Analytics.V1;
using System.Collections.Generic;

using CYDAVIK.WebServices.V1;
using UnityEngine.UI;
using CYDAVIK.DalneTia.Models.Parent;

using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UI.V1;

public class ParentSettingsTimeLimitPage : GroupedPage, ISynapseListener<NativeBackButtonPressedSC>
{
    /// <summary>
    /// Paths are relative to this page's transform and are resolved in SetObjectReferences.
    /// </summary>
    private const string TIME_LIMIT_PICKER_PATH = "Content/UIPanel/CenterPanel/VerticalPanelScrollView/Viewport/Content/TimeLimit/TimeLimitPicker";
    private const string TIME_LIMIT_TOGGLE_PATH = "Content/UIPanel/CenterPanel/VerticalPanelScrollView/Viewport/Content/TimeLimit/GroupedPageButton/TimeLimitButton/ToggleButton";
    private ToggleButtonAnimatorController TimeLimitToggle { get { return m_timeToggleButton; } }
    private const string BLOCKER_PATH = "Content/UIPanel/CenterPanel/VerticalPanelScrollView/Viewport/Content/TimeLimit/TimeLimitPicker/Blocker";
    private const string HORIZONTAL_LINE_TOP_PATH = "Content/UIPanel/CenterPanel/VerticalPanelScrollView/Viewport/Content/TimeLimit/HorizontalLine_divider_top";
    private const string HORIZONTAL_LINE_BOTTOM_PATH = "Content/UIPanel/CenterPanel/VerticalPanelScrollView/Viewport/Content/TimeLimit/HorizontalLine_divider_bottom";
    private const string CHILD_NAME_PATH = "Content/UIPanel/CenterPanel/VerticalPanelScrollView/Viewport/Content/TimeLimit/GroupedPageButton/TimeLimitButton/TextPanel/ChildName";
    private const string TIME_LIMIT_BUTTON = "TimeLimitButton";

    private const string ASSETS_KEY = "ParentsHome";

    TextMeshProUGUI m_birthdaySelectionText;
    SmallRowCellPicker m_timeLimitPicker;

    Dictionary<string, System.Action> m_childActions;

    ToggleButtonAnimatorController m_timeToggleButton;
    TextToTranslate_ParentDashboard m_translationScript;
    private Dictionary<string, string> m_audioAssets = new Dictionary<string, string>();
    /// <summary>
    /// Latest value of each changed setting, keyed by setting name. It is logged as one event and
    /// replaced with an empty map by OnBackPressed when sendAnalytics is true.
    /// </summary>
    private Dictionary<string, string> m_analyticsKVP = new Dictionary<string, string>();

    private GameObject m_footerGameObject;
    private GameObject m_blockerGameObject;
    private Image m_topDivider;
    private Image m_bottomDivider;

    /// <summary>
    /// Set by OnTimeLimitUpdated when the picker holds a valid, non-zero time. It tells UpdateAPI
    /// to send the minutes.
    /// </summary>
    private bool m_timeValueDirty;

    private Text m_childNameText;
    /// <summary>
    /// While false, picker changes are not saved. It is cleared before code sets the picker, and
    /// set again when the stored time matches the picker or when a save fails.
    /// </summary>
    private bool m_hasFinishedInit;
    /// <summary>
    /// Makes UpdateAPI send the picker time even though m_timeValueDirty is false. HandleSavingTime
    /// uses it for default times set by code.
    /// </summary>
    private bool m_apiOverride;

	protected override void Awake()
	{
		base.Awake();

        m_childActions = new Dictionary<string, System.Action>();
        m_childActions.Add("BackButton", OnBackPressedEvent);
        m_childActions.Add(TIME_LIMIT_BUTTON, OnTimeLimitTogglePressed);

        InitDataFromAPI();
        // FixLayout needs the picker that InitDataFromAPI just looked up.
        m_timeLimitPicker.FixLayout();
    }
    /// <summary>
    /// A non-null handle means a save of a code-chosen time is in progress. Both handles are
    /// checked so the same save is not started twice.
    /// </summary>
    private Coroutine m_handleZeroCoroutine;
    private Coroutine m_handleFirstTimeAccountSavingCoroutine;

    private void SetObjectReferences()
	{
		Transform childToFindTransform = null;
        if (m_timeLimitPicker == null)
        {
            childToFindTransform = transform.FindChild(TIME_LIMIT_PICKER_PATH);
            if (childToFindTransform != null)
            {
                m_timeLimitPicker = childToFindTransform.GetComponent<SmallRowCellPicker>();
                // Subscribing inside the null check adds the handler only once, even though
                // SetObjectReferences runs on every enable.
                m_timeLimitPicker.OnValuesChanged += OnTimeLimitUpdated;
                m_timeLimitPicker.InitColumns();
            }
        }
        if (m_childNameText == null)
        {
            childToFindTransform = transform.FindChild(CHILD_NAME_PATH);
            if (childToFindTransform != null)
            {
                m_childNameText = childToFindTransform.GetComponent<Text>();
            }
        }

        if(m_blockerGameObject == null)
        {
            childToFindTransform = transform.FindChild(BLOCKER_PATH);
            if(childToFindTransform != null)
            {
                m_blockerGameObject = childToFindTransform.gameObject;
            }
        }

        if(m_topDivider == null)
        {
            childToFindTransform = transform.FindChild(HORIZONTAL_LINE_TOP_PATH);
            if (childToFindTransform != null)
            {
                m_topDivider = childToFindTransform.GetComponent<Image>();
            }
        }

        if(m_bottomDivider == null)
        {
            childToFindTransform = transform.FindChild(HORIZONTAL_LINE_BOTTOM_PATH);
            if (childToFindTransform != null)
            {
                m_bottomDivider = childToFindTransform.GetComponent<Image>();
            }
        }
    }

    private void OnTimeLimitUpdated()
    {
        if (m_hasFinishedInit)
        {
            // A time counts as valid when both columns parse and it is not 0:00. For example, 1:30
            // is sent, but 0:00 goes to the else branch.
            m_timeValueDirty = SelectedHours != -1 && SelectedMinutes != -1 && !(SelectedHours == 0 && SelectedMinutes == 0);

            if (m_timeValueDirty)
            {
                UpdateAPI();
            }
            else
            {
                if(SelectedHours == 0 && SelectedMinutes == 0)
                {
                    // Replaces 0:00 with 0:15 and saves it. The limit is never stored as zero.
                    if(m_handleZeroCoroutine == null)
                    {
                        m_hasFinishedInit = false;
                        SetHours(0);
                        SetMinutes(15);
                        m_handleZeroCoroutine = StartCoroutine(HandleSavingTime());
                    }
                }
            }
        }
    }

    /// <summary>
    /// Waits until the picker has left 0:00, then forces a save of the picker time. It keeps
    /// waiting until GetHoursAPI and GetMinutesAPI report the same non-zero time, then clears both
    /// coroutine handles.
    /// </summary>
    private IEnumerator HandleSavingTime()
    {
        while (SelectedMinutes == 0 && SelectedHours == 0)
        {
            yield return null;
        }

        m_apiOverride = true;
        UpdateAPI();
        while (((SelectedHours != GetHoursAPI) ||
            (SelectedMinutes != GetMinutesAPI))
            || (GetHoursAPI == 0 && GetMinutesAPI == 0))
        {
            yield return null;
        }
        m_hasFinishedInit = true;
        m_handleZeroCoroutine = null;
        m_handleFirstTimeAccountSavingCoroutine = null;
    }

    protected override void OnEnable()
    {
        // The view event is logged only when IsShowing is true before base.OnEnable runs.
        if (IsShowing)
        {
            var view = new ViewAnalyticsEvent("native member::native parents::native settings::native permissions - daily time limit - " + UserDataManager.instance.SelectedIsParentAsString,
                                "native member::native parents",
                                "native member::native parents::native settings::native permissions - daily time limit - " + UserDataManager.instance.SelectedIsParentAsString,
                                false);
            AnalyticsReceiver.instance.LogEvent(view);
        }
        
        base.OnEnable();
        // Awake and OnEnable both call this, so the references are looked up again and the setup
        // coroutine restarts on every enable.
        InitDataFromAPI();
        m_timeLimitPicker.FixLayout();
    }

    private void InitDataFromAPI()
    {
        SetObjectReferences();

        StartCoroutine(SetPickerActiveStateCoroutine());
    }

    /// <summary>
    /// The toggle is only assigned in SetupPointerEventHandler, so the coroutine yields until it
    /// exists before reading the stored settings.
    /// </summary>
    private IEnumerator SetPickerActiveStateCoroutine()
    {
        // wait until intialization occurs
        if (TimeLimitToggle == null) {
            while (TimeLimitToggle == null)
            {
                yield return null;
            }
        }

        if (m_childNameText != null && UserDataManager.instance.CurrentMasterUserSettings != null && UserDataManager.instance.CurrentMasterUserSettings.firstName != null)
            m_childNameText.text = UserDataManager.instance.CurrentMasterUserSettings.firstName;

        while(m_timeLimitPicker == null)
        {
            yield return null;
        }
        if (TimeLimitToggle != null)
        {
            var value = UserDataManager.instance.CurrentMasterUserSettings.siteTimeLimitActive;
            var toggleVal = (value) ? ToggleButtonAnimatorController.ToggleStateValues.On : ToggleButtonAnimatorController.ToggleStateValues.Off;
            TimeLimitToggle.SetToggleState(toggleVal, false);
            m_timeLimitPicker.SetActiveState(value);

            SetDividerActive(value);
            // The blocker is active while the limit is off.
            m_blockerGameObject.SetActive(!value);
        }

        if(m_timeLimitPicker != null && m_handleFirstTimeAccountSavingCoroutine == null)
        {
            // Example: a stored value of 130 minutes gives 2 h 10 min. Since 10 % 15 is not 0, the
            // picker is reset to 8:00 and saved. With no settings, both values are -1, which also
            // takes the default path.
            if (GetHoursAPI == -1 && GetMinutesAPI == -1
                || GetHoursAPI == 0 && GetMinutesAPI == 0
                || GetMinutesAPI % 15 != 0)
            {
                m_hasFinishedInit = false;
                SetHours(8);
                SetMinutes(0);
                m_handleFirstTimeAccountSavingCoroutine = StartCoroutine(HandleSavingTime());
            }
            else
            {
                // The stored time is loaded as is. The loop below then waits for the picker to
                // report it before changes are saved.
                m_hasFinishedInit = false;
                SetHours(GetHoursAPI);
                SetMinutes(GetMinutesAPI);
            }
        }
        while (((SelectedHours != GetHoursAPI) ||
            (SelectedMinutes != GetMinutesAPI))
            || (GetHoursAPI == 0 && GetMinutesAPI == 0))
        {
            yield return null;
        }
        m_hasFinishedInit = true;
    }

    /// <summary>
    /// Whole hours of siteTimeLimitMinutes, for example 90 gives 1. Returns -1 when there are no
    /// current settings.
    /// </summary>
    private int GetHoursAPI
    {
        get
        {
            int hours = -1;
            if (UserDataManager.instance.CurrentMasterUserSettings != null)
            {
                    hours = (UserDataManager.instance.CurrentMasterUserSettings.siteTimeLimitMinutes / 60);
            }
            return hours;
        }
    }

    /// <summary>
    /// Remainder minutes of siteTimeLimitMinutes, for example 90 gives 30. Returns -1 when there
    /// are no current settings.
    /// </summary>
    private int GetMinutesAPI
    {
        get
        {
            int mins = -1;
            if (UserDataManager.instance.CurrentMasterUserSettings != null)
            {
                mins = (UserDataManager.instance.CurrentMasterUserSettings.siteTimeLimitMinutes % 60);
            }
            return mins;
        }
    }

    /// <summary>
    /// Reads -1 only when the picker is missing. If int.TryParse fails, it sets the result to 0, so
    /// unparseable text reads as 0.
    /// </summary>
    private int SelectedHours
    {
        get
        {
            var hours = -1;
            if (m_timeLimitPicker != null)
            {
                int.TryParse(m_timeLimitPicker.pickerColumnTwoValue, out hours);
            }
            return hours;
        }
    }

    private int SelectedMinutes
    {
        get
        {
            var mins = -1;
            if (m_timeLimitPicker != null)
            {
                int.TryParse(m_timeLimitPicker.pickerColumnOneValue, out mins);
            }
            return mins;
        }
    }

    /// <summary>
    /// Hours outside 0 to 23 are ignored and the column keeps its value.
    /// </summary>
    private void SetHours(int hours)
    {
        if (hours >= 0 && hours < 24)
        {
            m_timeLimitPicker.setPickerColumnTwoValue(hours.ToString());
        }
    }

    private void SetMinutes(int mins)
    {
        // Only 0, 15, 30 and 45 are applied. Any other value leaves the minutes column unchanged.
        switch (mins)
        {
            case 0:
            case 15:
            case 30:
            case 45:
                {
                    m_timeLimitPicker.setPickerColumnOneValue(mins.ToString());
                    break;
                }
        }
    }

    protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
	{
        System.Action action;
        if (m_childActions.TryGetValue(child.name, out action))
        {
            pointerEventHandler.OnTapAction += action;
            // Keeps the toggle component that TimeLimitToggle returns and
            // SetPickerActiveStateCoroutine waits for.
            if (child.name == TIME_LIMIT_BUTTON)
            {
                m_timeToggleButton = child.GetComponent<ToggleButtonAnimatorController>();
            }
        }
    }

    public void HandleSC(NativeBackButtonPressedSC command)
    {

        if (IsShowing)
        {
            // Logs pending analytics but does not send another back command.
            OnBackPressed(false, true);
            if (!UserDataManager.instance.TargetChildSet)
            {
                // With no target child selected, the full user settings are requested again.
                UserDataManager.instance.MasterUserData.GetAllUserSettings(null, null, false);
            }
        }

    }

    private void OnApplicationQuit()
    {
        if (m_analyticsKVP.Keys.Count > 0)
        {
            AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@familySettings:timeLimitsChanged:" + UserDataManager.instance.SelectedIsParentAsString, m_analyticsKVP));
        }
    }

    private void PreloadAudioButtons()
    {
        LoadingIndicatorHandler.instance.ShowProgressIndicator(false);


        if (m_audioAssets == null)
        {
            Debug.LogError("Couldn't load audio assets for My Tickets. No audio will play");
            return;
        }
    }

    protected override void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> data)
    {
        if (data.m_payload != null)
        {
            GetAssetsPayload responsePayload = data.m_payload;

            if (responsePayload.m_assets.ContainsKey(ASSETS_KEY))
            {
                m_audioAssets = responsePayload.m_assets[ASSETS_KEY];
            }
        }
        else
        {
            Debug.LogError("Could not download assets list from GetAssets, using key: " + ASSETS_KEY);
        }
        PreloadAudioButtons();
    }

    private void UpdateAPI()
    {
        SetUserSettingsInput.Required required = new SetUserSettingsInput.Required(UserDataManager.instance.CurrentMasterUserSettings.memberID);

        SetUserSettingsInput.Optional optional = new SetUserSettingsInput.Optional();

        // The active flag is sent only when the toggle reports a change. The picker, dividers and
        // blocker are updated to match, and the dirty mark is cleared so the flag is not sent
        // again.
        if (TimeLimitToggle.IsDirty)
        {
            var value = ((TimeLimitToggle.ToggleState == ToggleButtonAnimatorController.ToggleStateValues.On) ? true : false);
            optional.siteTimeLimitActive = value;

            if (!m_analyticsKVP.ContainsKey("siteTimeLimitActive"))
            {
                m_analyticsKVP.Add("siteTimeLimitActive", value.ToString());
            }
            else
            {
                m_analyticsKVP["siteTimeLimitActive"] = value.ToString();
            }
            m_timeLimitPicker.SetActiveState(value);
            SetDividerActive(value);
            m_blockerGameObject.SetActive(!value);

            TimeLimitToggle.ResetDirty();
        }

        if (m_timeValueDirty || m_apiOverride)
        {
            // For 0:00 no minutes are sent, and both flags stay set for the next call.
            if (SelectedHours == 0 && SelectedMinutes == 0)
            {

            }
            else
            {
                // Example: 1 hour 45 minutes gives 1 * 60 + 45 = 105.
                optional.siteTimeLimitMinutes = (SelectedHours * 60 + SelectedMinutes);

                if (!m_analyticsKVP.ContainsKey("siteTimeLimitMinutes"))
                {
                    m_analyticsKVP.Add("siteTimeLimitMinutes", optional.siteTimeLimitMinutes.Value.ToString());
                }
                else
                {
                    m_analyticsKVP["siteTimeLimitMinutes"] = optional.siteTimeLimitMinutes.Value.ToString();
                }
                if (m_timeValueDirty)
                {
                    m_timeValueDirty = false;
                }
                if(m_apiOverride)
                {
                    m_apiOverride = false;
                }

            }
        }

        SetUserSettingsInput.UserSettings userSetting = new SetUserSettingsInput.UserSettings(required, optional);

        List<SetUserSettingsInput.UserSettings> userSettings = new List<SetUserSettingsInput.UserSettings>();
        userSettings.Add(userSetting);

        SetUserSettingsInput payload = new SetUserSettingsInput(userSettings);

        // The request is sent even when neither section added a value.
        UserDataManager.instance.MasterUserData.SetUserSettings(payload, OnSetUserSettingsSuccess, OnSetUserSettingsError, false);
    }

    private void SetDividerActive(bool value)
    {
        // HexToColor("e0e0e0") gives Color32(224, 224, 224, 255). The bottom divider uses "0b45a9"
        // only while active, and the top divider always uses "e0e0e0".
        Color activeColor = value == false ? HexToColor("e0e0e0") : HexToColor("0b45a9");
        m_bottomDivider.color = activeColor;
        m_topDivider.color = HexToColor("e0e0e0");
    }

    /// <summary>
    /// Reads three two-digit hex pairs as red, green and blue with full alpha. The string needs at
    /// least six characters.
    /// </summary>
    public Color HexToColor(string hex)
    {
        byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
        return new Color32(r, g, b, 255);
    }

    void OnSetUserSettingsSuccess(SetUserSettings payload)
    {
        // Copies the returned minutes and active flag into each cached entry with the same
        // memberID. When CurrentMasterUserSettings is one of those entries, this is what lets the
        // wait loops finish.
        foreach (var userSettings in payload.userSettings)
        {
            foreach (var setting in UserDataManager.instance.MasterUserData.GetUserSettingsData.userSettings)
            {
                if (setting.memberID == userSettings.memberID)
                {
                    setting.siteTimeLimitMinutes = userSettings.siteTimeLimitMinutes;
                    setting.siteTimeLimitActive = userSettings.siteTimeLimitActive;
                }
            }

        }

        Debug.Log(string.Concat("OnSetUserSettingsSuccess | Payload contents: ", payload.ToString()));
    }

    void OnSetUserSettingsError(IEndpointError error)
    {
        Debug.Log(string.Concat("OnSetUserSettingsError | error contents: ", error.ToString()));

        // The refused save ends the wait for the saved time, so the parent's next change is saved again.
        if (m_handleZeroCoroutine != null)
        {
            StopCoroutine(m_handleZeroCoroutine);
            m_handleZeroCoroutine = null;
        }
        if (m_handleFirstTimeAccountSavingCoroutine != null)
        {
            StopCoroutine(m_handleFirstTimeAccountSavingCoroutine);
            m_handleFirstTimeAccountSavingCoroutine = null;
        }
        m_hasFinishedInit = true;
    }


    private void OnBackPressedEvent()
    {
        // Tapping the on-screen back button sends the native back command without logging
        // analytics here.
        OnBackPressed();
    }

	private void OnBackPressed(bool sendNativeBack=true, bool sendAnalytics = false)
	{
        if(sendAnalytics)
        { 
            if (m_analyticsKVP.Keys.Count > 0)
            {
                AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@familySettings:timeLimitsChanged:" + UserDataManager.instance.SelectedIsParentAsString, m_analyticsKVP));
                // Replacing the map ensures the same changes are not logged again by a later back
                // or by OnApplicationQuit.
                m_analyticsKVP = new Dictionary<string, string>();
            }
        }
        if (sendNativeBack)
        {
            Transmitter.instance.Send(new NativeBackButtonPressedSC());
        }
    }

    private void OnTimeLimitTogglePressed()
    {
        // UpdateAPI sends siteTimeLimitActive only if this click leaves the toggle marked dirty.
        TimeLimitToggle.OnClicked();
        UpdateAPI();
    }


}
}
