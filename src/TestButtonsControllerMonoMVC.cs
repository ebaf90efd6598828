/*
 * Offers the same recorder test UI as TestButtonsController, but sends button actions through
 * MonoMVCSoundRecorderController.instance and updates its widgets from the output commands it
 * receives as an IMonoListener. Start wires the button clicks in code and subscribes to the
 * recorder's error, ready and restore events. Settings are looked up under RecorderPresentation
 * rather than under this object, and are passed to StartRecording as m_sessionParams instead of
 * being assigned to the recorder here. The disabled state changes only when an enable or disable
 * output command reaches HandleOC, which sets m_disabled and then applies it in DisableRecording.
 * Recorder errors are turned into a SoundRecorderErrorIC run through the facade, so the red
 * indicator is also set in a HandleOC.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using CYDAVIK.Core.V1.DeviceUtils.SoundRecorder;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

public class TestButtonsControllerMonoMVC : MonoBehaviour, IMonoListener<EnableSoundRecorderOC>, IMonoListener<DisableSoundRecorderOC>, IMonoListener<SoundRecorderErrorOC>, IMonoListener<StartSoundRecordingOC>, IMonoListener<StopSoundRecordingOC>
{
    public Button btnStart;
    public Button btnStop;
    public Button btnSave;
    public Button btnDisable;
    public Button btnCheckMic;
    public Image ProblemsIndicator;
    public Text TakeName;
    /// <summary>
    /// Root under which every named UI lookup in this class searches, so it must be assigned before
    /// Start runs.
    /// </summary>
    public GameObject RecorderPresentation;

    public bool LockStartStopButtons = true;
    public int RecordingDuration = 5;
    public int m_maxNumOfTakes = 2;

    private string sessionName = "Some_Session";
    private bool m_disabled = false;
    private RecorderSessionParams m_sessionParams = null;

    void Start()
    {
        SetSessionName(sessionName);
        SetValidator();

        RecorderController.Instance.OnError += OnErrorEventIndicator;
        RecorderController.Instance.OnReady += OnReadyEventIndicator;
        RecorderController.Instance.OnRestore += OnMicRestored;

        // The five buttons are wired to their handlers here in code.
        btnStart.onClick.AddListener(OnBtnStartClick);
        btnDisable.onClick.AddListener(OnDisableBtnClick);
        btnStop.onClick.AddListener(OnBtnStopClick);
        btnSave.onClick.AddListener(OnBtnSaveClick);
        btnCheckMic.onClick.AddListener(OnBtnCheckMicClick);
    }

    void OnBtnCheckMicClick()
    {
        MonoMVCSoundRecorderController.instance.CheckMicrophone();
    }

    void OnBtnStopClick()
    {
        MonoMVCSoundRecorderController.instance.StopRecording();
    }

    void OnBtnSaveClick()
    {
        MonoMVCSoundRecorderController.instance.SaveTake(-1);
    }

    void OnBtnStartClick()
    {
        // Same gate and lockout as the direct controller: nothing happens while noNewTakes is set.
        if (!RecorderController.Instance.noNewTakes)
        {
            btnDisable.interactable = false;
            btnSave.interactable = false;
            btnStop.interactable = true;

            CollectSettings();
            // Passes the m_sessionParams object that CollectSettings has just filled, with
            // auto-save on completion enabled.
            MonoMVCSoundRecorderController.instance.StartRecording(m_sessionParams, RecordingDuration, true);
        }
    }

    void OnDisableBtnClick()
    {
        // The flag is not flipped here; it changes only when HandleOC receives an enable or
        // disable output command, so the choice reflects the last command handled.
        if (m_disabled)
        {
            MonoMVCSoundRecorderController.instance.EnabeRecording();
        }
        else
        {
            MonoMVCSoundRecorderController.instance.DisabeRecording();
        }
    }

    void OnMicRestored()
    {
        Debug.Log(" %%%%%%%% OnMicRestored");
        ProblemsIndicator.color = Color.green;
    }

    void SetValidator()
    {
        var inputField = GetInputField("MaxNumOfTakes");
        inputField.characterValidation = InputField.CharacterValidation.Integer;
        inputField.onValidateInput += ValidateInput;
    }

    public char ValidateInput(string text, int charIndex, char addedChar)
    {
        char valid = addedChar;
        int v = -1;

        // Same rule as TestButtonsController: the keystroke is kept only if the resulting text
        // parses as an integer from 0 to maxMaxNumOfTakes.
        if (!int.TryParse(TextAfterTyping(GetInputField("MaxNumOfTakes"), text, charIndex, addedChar), out v) || v < 0 || v > RecorderController.Instance.maxMaxNumOfTakes)
        {
            valid = '\0';
        }
        return valid;
    }

    /// <summary>
    /// The field's text once addedChar is typed at charIndex, in place of the selection if there is one.
    /// </summary>
    public static string TextAfterTyping(InputField field, string text, int charIndex, char addedChar)
    {
        // Anchor and focus are ordered with Min and Max because a selection dragged backwards has
        // its anchor after its focus; for example, anchor 3 and focus 1 give the range 1 to 3.
        int selStart = Mathf.Min(field.selectionAnchorPosition, field.selectionFocusPosition);
        int selEnd = Mathf.Max(field.selectionAnchorPosition, field.selectionFocusPosition);
        // A non-empty selection that fits inside text is replaced by the typed character, so "123"
        // with 1 to 3 selected and '9' typed becomes "19". Otherwise the character is inserted at
        // charIndex clamped into 0 to text.Length, so charIndex 5 on "12" appends and gives "12x".
        return (selEnd > selStart && selEnd <= text.Length)
            ? text.Remove(selStart, selEnd - selStart).Insert(selStart, addedChar.ToString())
            : text.Insert(Mathf.Clamp(charIndex, 0, text.Length), addedChar.ToString());
    }

    /// <summary>
    /// Fills m_sessionParams from the UI but, unlike TestButtonsController, leaves the recorder's
    /// sessionParams alone; the object reaches the recorder through StartRecording.
    /// </summary>
    private void CollectSettings()
    {
        bool autoAssign = GetToggleState("AutoAssign");
        bool stopAfter = GetToggleState("StopAfterMaxTakes");
        string saveLoc = GetTextFieldContent("SaveLocation");
        int numTakes = GetIntValueFromField("MaxNumOfTakes");

        // An empty or non-numeric field reads as 0 and falls back to the smaller of
        // m_maxNumOfTakes and maxMaxNumOfTakes, which is then kept in m_maxNumOfTakes.
        if (numTakes == 0)
        {
            numTakes = Mathf.Min(m_maxNumOfTakes, RecorderController.Instance.maxMaxNumOfTakes);
            m_maxNumOfTakes = numTakes;
        }

        // Created once and reused, so each start hands over the same object with refreshed values.
        if (m_sessionParams == null)
        {
            m_sessionParams = new RecorderSessionParams();
        }
        m_sessionParams.autoAssignNames = autoAssign;
        m_sessionParams.maxNumOfTakes = numTakes;
        m_sessionParams.currentSessionName = sessionName;
        m_sessionParams.saveLocation = saveLoc;
        if (stopAfter)
        {
            m_sessionParams.overloadBehavior = TakesOverloadBehaviour.STOP_SESSION;
        }
        else
        {
            m_sessionParams.overloadBehavior = TakesOverloadBehaviour.REPLACE_FIRST;
        }

        string s = "autoAssign = " + autoAssign + "\nstopAfterMaxTakes = " + stopAfter + "\nsaveLocation = " + saveLoc + "\nmaxNumOfTakesValue = " + numTakes + "\n";
        Debug.Log(s);
    }

    void SetSessionName(string name)
    {
        var sessionNameGameObj = SearchUtils.FindChild(RecorderPresentation.transform, "SessionName", true);
        var sessionNameText = sessionNameGameObj.gameObject.GetComponent<Text>();
        sessionNameText.text = name;
    }

    int GetIntValueFromField(string fieldName, int defaultValue = 0)
    {
        int numTakes = defaultValue;
        string textNumTakes = GetTextFieldContent(fieldName);
        Int32.TryParse(textNumTakes, out numTakes);
        return numTakes;
    }

    string GetTextFieldContent(string fieldName)
    {
        // Finds the named object under RecorderPresentation, then its first descendant called
        // Text, and reads that label.
        var textObj = SearchUtils.FindChild(RecorderPresentation.transform, fieldName, true);
        textObj = SearchUtils.FindChild(textObj, "Text", true);
        var textValue = textObj.gameObject.GetComponent<Text>();
        return textValue.text;
    }

    void SetTextFieldContent(string fieldName, string content)
    {
        var textObj = SearchUtils.FindChild(RecorderPresentation.transform, fieldName, true);
        textObj = SearchUtils.FindChild(textObj, "Text", true);
        var textValue = textObj.gameObject.GetComponent<Text>();
        textValue.text = content;
    }

    bool GetToggleState(string toggleName)
    {
        var toggleObj = SearchUtils.FindChild(RecorderPresentation.transform, toggleName, true);
        var toggle = toggleObj.gameObject.GetComponent<Toggle>();
        return toggle.isOn;
    }

    InputField GetInputField(string fieldName)
    {
        var inputObj = SearchUtils.FindChild(RecorderPresentation.transform, fieldName, true);
        var input = inputObj.gameObject.GetComponent<InputField>();
        return input;
    }



    //Callbacks

    public void OnErrorEventIndicator()
    {
        Debug.Log(" 88888888 Error Event!");
        // Instead of colouring the indicator here, runs SoundRecorderErrorIC through
        // Facade.instance so the colour change happens in HandleOC(SoundRecorderErrorOC).
        Facade.instance.Run(new SoundRecorderErrorIC());
    }

    public void OnReadyEventIndicator()
    {
        Debug.Log(" 88888888 Ready Event!");
    }

    public void OnEnableEventIndicator()
    {
        Debug.Log(" 88888888 Enable Event!");
    }

    public void OnDisableEventIndicator()
    {
        Debug.Log(" 88888888 Disable Event!");
    }

    public void OnStartRecordingEventIndicator()
    {
        Debug.Log(" 88888888 StartRecording Event!");
        // Reached through HandleOC(StartSoundRecordingOC); shows the take name the recorder
        // currently holds.
        TakeName.text = RecorderController.Instance.sessionParams.currentTakeName;
    }

    void OnStopRecordingEventIndicator()
    {
        // Reached through HandleOC(StopSoundRecordingOC); reverses the lockout OnBtnStartClick
        // applied.
        btnDisable.interactable = true;
        btnSave.interactable = true;
        btnStop.interactable = false;
        btnSave.interactable = true;
    }

    public void DisableRecording()
    {
        // Does not change m_disabled; it applies the value the HandleOC overloads just stored.
        // True relabels the button ENABLE, locks Start and Stop and disables the recorder. False
        // re-enables Start, relabels DISABLE and enables the recorder.
        if (m_disabled)
        {
            SetTextFieldContent("DisableBtn", "ENABLE");
            btnStop.interactable = false;
            btnStart.interactable = false;
            Debug.Log(" *********** DISABLE recording.");
            RecorderController.Instance.DisableRecording();
        }
        else
        {
            btnStart.interactable = true;
            SetTextFieldContent("DisableBtn", "DISABLE");
            Debug.Log(" *********** ENABLE recording.");
            RecorderController.Instance.EnableRecording();
        }
    }


    //================================== MonoMVC ==================================

    public virtual float HandleOC(EnableSoundRecorderOC command)
    {
        // Clearing the flag first makes DisableRecording take its enable branch.
        m_disabled = false;
        DisableRecording();
        return 0.0f;
    }

    public virtual float HandleOC(DisableSoundRecorderOC command)
    {
        // Setting the flag first makes DisableRecording take its disable branch.
        m_disabled = true;
        DisableRecording();
        return 0.0f;
    }

    public virtual float HandleOC(SoundRecorderErrorOC command)
    {
        Debug.Log(" =========== SoundRecorderErrorOC ===========");
        // The only place in this class that turns the indicator red; OnMicRestored sets it back to
        // green.
        ProblemsIndicator.color = Color.red;
        return 0.0f;
    }

    public virtual float HandleOC(StopSoundRecordingOC command)
    {
        // Restores the buttons once a stop output command arrives.
        OnStopRecordingEventIndicator();
        return 0.0f;
    }

    public virtual float HandleOC(StartSoundRecordingOC command)
    {
        // Updates the take name once a start output command arrives.
        OnStartRecordingEventIndicator();
        return 0.0f;
    }
}
