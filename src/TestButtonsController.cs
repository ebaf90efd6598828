/*
 * Drives the RecorderController singleton directly from a test UI, and provides a helper that
 * finds UI objects by name in a transform hierarchy. TestButtonsController reads its settings by
 * searching its own children for named toggles and input fields and their "Text" children, so the
 * hierarchy must use those exact names. Start fills in the session name, installs the take-count
 * validator and subscribes to the recorder's events. The public button methods then call the
 * recorder, and the event callbacks update button states, the take name and the problems indicator
 * colour. StartRecording gathers settings into a reused RecorderSessionParams and assigns it to
 * the recorder before starting.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using CYDAVIK.Core.V1.DeviceUtils.SoundRecorder;

public static class SearchUtils
{
    /// <summary>
    /// Returns the first descendant of parent whose name equals childName, searching depth-first: a
    /// non-matching child's whole subtree is searched before its next sibling. For example, if
    /// Root's first child A has a child named Text and Root's second child is also named Text, a
    /// search for "Text" from Root returns A's child. Returns null when nothing matches, including
    /// when parent has no children.
    /// </summary>
    public static Transform FindChild(Transform parent, string childName, bool lookInChildren = false, bool ignoreCase = false)
    {
        Transform result = null;
        // With ignoreCase, both the target and each candidate name are lowered with ToLower, so
        // "text" matches "Text".
        if (ignoreCase)
        {
            childName = childName.ToLower();
        }

        for (int i = 0, cnt = parent.childCount; i < cnt; i++)
        {
            var child = parent.GetChild(i);
            var nameToCheck = child.name;

            if (ignoreCase)
            {
                nameToCheck = nameToCheck.ToLower();
            }

            if (childName == nameToCheck)
            {
                result = child;
            }
            else
            {
                result = FindChild(child, childName, lookInChildren, ignoreCase);
            }

            // Stops at the first hit, whether it is this child itself or something inside it.
            // Otherwise result is overwritten on the next pass, so a null from one subtree does
            // not block a later sibling's match.
            if (result != null)
            {
                break;
            }
        }
        return result;
    }
}

public class TestButtonsController : MonoBehaviour
{
    public Button btnStart;
    public Button btnStop;
    public Button btnSave;
    public Button btnDisable;
    /// <summary>
    /// Turned red on recorder errors, and green when the microphone is restored or CheckMicrophone
    /// finds hardware.
    /// </summary>
    public Image ProblemsIndicator;
    public Text TakeName;

    /// <summary>
    /// When true, disabling recording also makes Start and Stop non-interactable; when false, they
    /// keep their current state.
    /// </summary>
    public bool LockStartStopButtons = true;
    /// <summary>
    /// Passed unchanged as the duration argument of StartRecording.
    /// </summary>
    public int RecordingDuration = 5;
    /// <summary>
    /// Fallback take limit used when the MaxNumOfTakes field reads 0. CollectSettings may lower it
    /// to the recorder's maxMaxNumOfTakes, and the lowered value is kept for later calls.
    /// </summary>
    public int m_maxNumOfTakes = 2;

    private string sessionName = "Some_Session";
    /// <summary>
    /// Flipped on every DisableRecording call; true means recording is currently disabled.
    /// </summary>
    private bool m_disabled = false;
    /// <summary>
    /// Created by the first CollectSettings and reused afterwards, so the same object is handed to
    /// the recorder each time.
    /// </summary>
    private RecorderSessionParams m_sessionParams = null;

    void Start()
    {
        SetSessionName(sessionName);
        SetValidator();

        // Event subscriptions are added once in Start; the Ready, Enable and Disable handlers only
        // log.
        RecorderController.Instance.OnDisable += OnDisableEventIndicator;
        RecorderController.Instance.OnError += OnErrorEventIndicator;
        RecorderController.Instance.OnReady += OnReadyEventIndicator;
        RecorderController.Instance.OnEnable += OnEnableEventIndicator;
        RecorderController.Instance.OnStartRecording += OnStartRecordingEventIndicator;
        RecorderController.Instance.OnRestore += OnMicRestored;
        RecorderController.Instance.OnStopRecording += OnStopRecordingEventIndicator;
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

    /// <summary>
    /// Used as the MaxNumOfTakes field's onValidateInput callback. It builds the text the field
    /// would hold after the keystroke and returns '\0', which InputField treats as a rejected
    /// character, unless that text is an integer from 0 to maxMaxNumOfTakes. For example, with "1"
    /// in the field and '5' typed at the end, the candidate is "15"; if maxMaxNumOfTakes were 10,
    /// the keystroke is dropped. A lone '-' fails the parse and is rejected too.
    /// </summary>
    public char ValidateInput(string text, int charIndex, char addedChar)
    {
        char valid = addedChar;
        int v = -1;

        if (!int.TryParse(TestButtonsControllerMonoMVC.TextAfterTyping(GetInputField("MaxNumOfTakes"), text, charIndex, addedChar), out v) || v < 0 || v > RecorderController.Instance.maxMaxNumOfTakes)
        {
            valid = '\0';
        }
        return valid;
    }

    /// <summary>
    /// Reads the UI into m_sessionParams and assigns it to the recorder; StartRecording calls it
    /// first so the new take uses the current UI values.
    /// </summary>
    private void CollectSettings()
    {
        bool autoAssign = GetToggleState("AutoAssign");
        bool stopAfter = GetToggleState("StopAfterMaxTakes");
        string saveLoc = GetTextFieldContent("SaveLocation");
        int numTakes = GetIntValueFromField("MaxNumOfTakes");

        // An empty or non-numeric MaxNumOfTakes field reads as 0 and triggers the fallback. With
        // m_maxNumOfTakes 2 and maxMaxNumOfTakes 5 the limit is 2. With maxMaxNumOfTakes 1 the
        // limit is 1, and m_maxNumOfTakes keeps 1 for later calls.
        if (numTakes == 0)
        {
            numTakes = Mathf.Min(m_maxNumOfTakes, RecorderController.Instance.maxMaxNumOfTakes);
            m_maxNumOfTakes = numTakes;
        }

        if (m_sessionParams == null)
        {
            m_sessionParams = new RecorderSessionParams();
        }
        m_sessionParams.autoAssignNames = autoAssign;
        m_sessionParams.maxNumOfTakes = numTakes;
        m_sessionParams.currentSessionName = sessionName;
        m_sessionParams.saveLocation = saveLoc;
        // A checked StopAfterMaxTakes toggle selects STOP_SESSION; unchecked selects
        // REPLACE_FIRST.
        if (stopAfter)
        {
            m_sessionParams.overloadBehavior = TakesOverloadBehaviour.STOP_SESSION;
        }
        else
        {
            m_sessionParams.overloadBehavior = TakesOverloadBehaviour.REPLACE_FIRST;
        }

        RecorderController.Instance.sessionParams = m_sessionParams;

        string s = "autoAssign = " + autoAssign + "\nstopAfterMaxTakes = " + stopAfter + "\nsaveLocation = " + saveLoc + "\nmaxNumOfTakesValue = " + numTakes + "\n";
        Debug.Log(s);
    }

    void SetSessionName(string name)
    {
        // Writes the name into the Text component of the first descendant called SessionName.
        var sessionNameGameObj = SearchUtils.FindChild(transform, "SessionName", true);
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

    /// <summary>
    /// Finds the named object, then that object's first descendant called Text, and returns its
    /// Text component's string. SetTextFieldContent uses the same two-step lookup to relabel
    /// DisableBtn.
    /// </summary>
    string GetTextFieldContent(string fieldName)
    {
        var textObj = SearchUtils.FindChild(transform, fieldName, true);
        textObj = SearchUtils.FindChild(textObj, "Text", true);
        var textValue = textObj.gameObject.GetComponent<Text>();
        return textValue.text;
    }

    void SetTextFieldContent(string fieldName, string content)
    {
        var textObj = SearchUtils.FindChild(transform, fieldName, true);
        textObj = SearchUtils.FindChild(textObj, "Text", true);
        var textValue = textObj.gameObject.GetComponent<Text>();
        textValue.text = content;
    }

    /// <summary>
    /// Reads isOn from the Toggle on the first descendant with the given name.
    /// </summary>
    bool GetToggleState(string toggleName)
    {
        var toggleObj = SearchUtils.FindChild(transform, toggleName, true);
        var toggle = toggleObj.gameObject.GetComponent<Toggle>();
        return toggle.isOn;
    }

    InputField GetInputField(string fieldName)
    {
        var inputObj = SearchUtils.FindChild(transform, fieldName, true);
        var input = inputObj.gameObject.GetComponent<InputField>();
        return input;
    }



    //Callbacks

    public void OnErrorEventIndicator()
    {
        Debug.Log(" 88888888 Error Event!");
        // Any recorder error turns the indicator red; only the restore event or a successful
        // CheckMicrophone sets it back to green.
        ProblemsIndicator.color = Color.red;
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

    public void OnStartRecordingEventIndicator(RecorderParams parameters)
    {
        Debug.Log(" 88888888 StartRecording Event!");
        // Shows the take name the recorder holds once recording starts; the parameters argument is
        // not read.
        TakeName.text = RecorderController.Instance.sessionParams.currentTakeName;
    }

    /// <summary>
    /// When no hardware is found this only logs the microphone name. The red colour comes from the
    /// error event, not from here.
    /// </summary>
    public void CheckMicrophone()
    {
        bool hardwarAvailable = RecorderController.Instance.isHardwareAvailable;
        if (!hardwarAvailable)
        {
            Debug.Log("Microphone [" + RecorderController.Instance.usedMic + "] is not connected!");
        }
        else
        {
            ProblemsIndicator.color = Color.green;
        }
    }

    /// <summary>
    /// Acts as a toggle. The first call disables recording and relabels the button ENABLE; the next
    /// enables it and relabels it DISABLE. The caption therefore names the action the next click
    /// performs.
    /// </summary>
    public void DisableRecording()
    {
        m_disabled = !m_disabled;
        if (m_disabled)
        {
                SetTextFieldContent("DisableBtn", "ENABLE");
            if (LockStartStopButtons)
            {
                btnStop.interactable = false;
                btnStart.interactable = false;
            }
            Debug.Log(" *********** DISABLE recording.");
            RecorderController.Instance.DisableRecording();
        }
        else
        {
            // Re-enabling restores only Start; Stop stays non-interactable until a recording
            // starts.
            btnStart.interactable = true;
            SetTextFieldContent("DisableBtn", "DISABLE");
            Debug.Log(" *********** ENABLE recording.");
            RecorderController.Instance.EnableRecording();
        }
    }

    public void SaveTake()
    {
        Debug.Log(" *********** SAVE a Take.");
        int takesCount = RecorderController.Instance.sessionParams.takes.Length;
        if (takesCount > 0)
        {
            // Random.Range with int arguments excludes the upper bound, so with 3 takes the index
            // is 0, 1 or 2. With no takes, nothing is saved.
            RecorderController.Instance.SaveTake(UnityEngine.Random.Range(0, takesCount));
        }
    }

    public void StartRecording()
    {
        // Does nothing while the recorder reports noNewTakes. Otherwise it locks Disable and Save
        // for the length of the recording and enables Stop.
        if (!RecorderController.Instance.noNewTakes)
        {
            btnDisable.interactable = false;
            btnSave.interactable = false;
            btnStop.interactable = true;
            Debug.Log(" *********** START recording.");
            // Settings are collected before starting so the recorder holds fresh parameters; true
            // turns on auto-save when the take completes.
            CollectSettings();
            RecorderController.Instance.StartRecording(RecordingDuration, true);
        }
    }

    public void StopRecording()
    {
        Debug.Log(" *********** STOP recording.");
        RecorderController.Instance.StopRecording();
    }

    void OnStopRecordingEventIndicator()
    {
        // Undoes the button lockout StartRecording applied, so Disable and Save work again and
        // Stop is locked.
        btnDisable.interactable = true;
        btnSave.interactable = true;
        btnStop.interactable = false;
        btnSave.interactable = true;
    }
}
