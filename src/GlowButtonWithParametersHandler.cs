/*
 * A button handler that adds highlight behavior driven by string parameters: a timed color flash
 * on tap, or an alpha glow when hold mode is set. An optional account-type check can block the
 * click. HandleParameters parses each present key as JSON and keeps the defaults for missing keys.
 * OnButtonClicked checks the account type first, then chooses a tap flash, a fade before the
 * click, or a plain click. Awake disables the Button component and seeds the image color. Glow on
 * and off apply to every handler under the same parent that has the same object name.
 */
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.DalneTia.UserData;

[ButtonHandlerClass("GlowButtonWithParameters")]
public class GlowButtonWithParametersHandler : ButtonWithParametersHandler
{
    //-------------------------------------
    // Private Members:
    //-------------------------------------
    private const string HIGHLIGHT_COLOR_KEY = "highlight_color";
    private const string HIGHLIGHT_DURATION_KEY = "highlight_duration";
    private const string HIGHLIGHT_HOLD_KEY = "highlight_hold";
    private const string HIGHLIGHT_TAP_KEY = "highlight_tap";
    private const string HIGHLIGHT_TRANSITION_KEY = "highlight_transition_time";

    private const string CHECK_ACCOUNT_KEY = "check_account_type";

    private Color m_highlightColor = Color.white;
    /// <summary>
    /// With the default of 0, a tap flash resets on the next frame.
    /// </summary>
    private float m_highlightDuration = 0f;
    /// <summary>
    /// Seconds for the glow fade; the default is 1.
    /// </summary>
    private float m_highlightTransitionTime = 1f;
    private Color m_originalColor;
    private bool m_highlightTap = false;
    private bool m_highlightHold = false;

    private Image m_image;

    /// <summary>
    /// Stays null unless check_account_type is given; null means no account check.
    /// </summary>
    private string[] m_accountType;

    //-------------------------------------
    // Public Methods:
    //-------------------------------------
    protected override void Awake()
    {
        base.Awake();
        InitializeReferences();
    }

    private void InitializeReferences()
    {
        m_image = GetComponent<Image>();
        if (m_image != null)
        {
            m_originalColor = m_image.color;
        }

        // Disable the default onClick handler for the button. 
        Button button = GetComponent<Button>();
        if (button != null && m_image != null)
        {
            // The image takes the button's normal color, and that becomes the color ResetColor
            // restores.
            m_image.color = button.colors.normalColor;
            m_originalColor = m_image.color;
            // Disabling the Button stops its own onClick and color tinting; clicks come only
            // through this handler's overrides.
            button.enabled = false;
        }
    }

    public override void HandleParameters(Dictionary<string, string> dynamic_parameters)
    {
        base.HandleParameters(dynamic_parameters);

        if (dynamic_parameters != null)
        {
            if (dynamic_parameters.ContainsKey(HIGHLIGHT_DURATION_KEY))
            {
                // Values are JSON text, so a duration is written "0.5" and a flag "true"; text
                // that does not parse makes the deserializer throw.
                m_highlightDuration = JsonConvert.DeserializeObject<float>(dynamic_parameters[HIGHLIGHT_DURATION_KEY]);
            }

            if (dynamic_parameters.ContainsKey(HIGHLIGHT_COLOR_KEY))
            {
                m_highlightColor = JsonConvert.DeserializeObject<Color>(dynamic_parameters[HIGHLIGHT_COLOR_KEY]);
            }

            if (dynamic_parameters.ContainsKey(HIGHLIGHT_HOLD_KEY))
            {
                m_highlightHold = JsonConvert.DeserializeObject<bool>(dynamic_parameters[HIGHLIGHT_HOLD_KEY]);
            }

            if (dynamic_parameters.ContainsKey(HIGHLIGHT_TAP_KEY))
            {
                m_highlightTap = JsonConvert.DeserializeObject<bool>(dynamic_parameters[HIGHLIGHT_TAP_KEY]);
            }

            if (dynamic_parameters.ContainsKey(HIGHLIGHT_TRANSITION_KEY))
            {
                m_highlightTransitionTime = JsonConvert.DeserializeObject<float>(dynamic_parameters[HIGHLIGHT_TRANSITION_KEY]);
            }

            if (dynamic_parameters.ContainsKey(CHECK_ACCOUNT_KEY))
            {
                char separator = ',';
                // Entries are compared exactly later, so with "a, b" the second entry is " b"
                // including the space.
                m_accountType = dynamic_parameters[CHECK_ACCOUNT_KEY].Split(separator);
            }
        }
    }

    public override void OnButtonClicked(GameObject sender)
    {
        if (m_accountType != null)
        {
            bool doesContain = false;
            // Succeeds if any entry equals the master account type from UserDataManager.
            for (int i = 0; i < m_accountType.Length; i++)
            {
                if (m_accountType[i] == UserDataManager.instance.GetMasterAccountType())
                {
                    doesContain = true;
                }
            }

            if (!doesContain)
            {
                // If the user's type is not listed, a feature-unavailable popup opens and the
                // click action is skipped.
                Transmitter.instance.Send(new OpenPopupSC("POPUP_FEATURE_UNAVAILABLE"));
                return;
            }
        }

        // Tap takes precedence when both tap and hold are set.
        if (m_highlightTap)
        {
            StartHighlight();
            base.OnButtonClicked(sender);
        }
        else if (m_highlightHold)
        {
            // In hold mode the click action runs only after the glow fade finishes.
            StartCoroutine(Transition(sender));
        }
        else
        {
            base.OnButtonClicked(sender);
        }
    }

    // Used to turn the glow on when the mouse is down. 
    public override void OnButtonDown(GameObject sender)
    {
        base.OnButtonDown(sender);

        // Make sure the mouse is still down. 
        if (Input.GetMouseButton(0))
        {
            // Glow turns on here only while the left mouse button is still held.
            TurnOnGlow();
        }
    }

    // Used to turn the glow off when the Mouse is up. 
    public override void OnButtonUp(GameObject sender)
    {
        base.OnButtonUp(sender);

        TurnOffGlow();
    }

    public override void OnPointerDown(GameObject sender) 
    {
        base.OnPointerDown(sender);

        // Unlike OnButtonDown, this path turns the glow on without checking the mouse state.
        TurnOnGlow();
    }

    public override void OnHold(GameObject sender)
    {      
        // The glow is turned off before the base hold handling runs.
        TurnOffGlow();

        base.OnHold(sender);
    }

    private void TurnOnGlow() 
    {

        if (m_highlightHold)
        {
            // Searches the whole subtree of the parent, including this object; the button must
            // have a parent transform.
            GlowButtonWithParametersHandler[] m_buttons = transform.parent.GetComponentsInChildren<GlowButtonWithParametersHandler>();
            foreach (GlowButtonWithParametersHandler m_button in m_buttons)
            {
                // Only turn on a button if it has the same name. 
                if (m_button.name == name)
                {
                    // Each coroutine runs on this handler, even when it fades a sibling's object.
                    StartCoroutine(ChangeEffectAlpha(m_button.gameObject, m_highlightTransitionTime, true, false));
                }
            }
        }
    }

    private void TurnOffGlow()
    {
        if (m_highlightHold) 
        {            
            GlowButtonWithParametersHandler[] m_buttons = transform.parent.GetComponentsInChildren<GlowButtonWithParametersHandler>();
            foreach (GlowButtonWithParametersHandler m_button in m_buttons)
            {
                // Only turn off a button if it has the same name. 
                if (m_button.name == name)
                {
                    StartCoroutine(ChangeEffectAlpha(m_button.gameObject, m_highlightTransitionTime, false, true));
                }
            }
        }
    }

    //-------------------------------------
    // Private Methods:
    //-------------------------------------

    private void StartHighlight()
    {
        if (m_image != null)
        {
            m_image.color = m_highlightColor;
            // Only changes the color when an Image exists; otherwise the tap just runs the base
            // click.
            StartCoroutine(ResetColor());
        }
    }

    IEnumerator ResetColor()
    {
        // Holds the highlight color for m_highlightDuration seconds, for example 0.5, then
        // restores the saved color.
        yield return new WaitForSeconds(m_highlightDuration);
        m_image.color = m_originalColor;
    }

    IEnumerator Transition(GameObject sender)
    {
        // Yielding on the nested coroutine waits for the fade to end before the base click runs.
        yield return StartCoroutine(ChangeEffectAlpha(sender, m_highlightTransitionTime, true, false));
        base.OnButtonClicked(sender);
    }
}
