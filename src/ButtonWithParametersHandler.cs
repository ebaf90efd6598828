/*
 * Configures a button from a string dictionary of dynamic parameters and, on tap, plays a sound,
 * optionally shows a popup and optionally requests a scene load. HandleParameters copies scene,
 * popup, analytics and audio settings into fields, and the input callbacks only read those fields,
 * so parameters must be handled before taps or holds do anything. JSON-encoded audio configs take
 * precedence over plain sound keys, and each plain key causes a preload message for that sound. A
 * click runs click analytics, then tap audio, then the popup, then the scene load, in that order.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Pages.V1;
using CYDAVIK.UI.V1;

[ButtonHandlerClass("ButtonWithParameters")]
public class ButtonWithParametersHandler : ButtonHandlerAdditionalContentParametersHandler {

    public const string SOUND_TAP_PARAM_KEY = "sound_tap";
    public const string SOUND_HOLD_PARAM_KEY = "sound_hold";

    public const string SCENE_NAME_PARAM_KEY = "scene_name";
    public const string SCENE_PARAMS_VALUE = "parameters_value";
    public const string SCENE_PARAMS_KEY = "parameters_key";

    public const string POPUP_NAME_PARAM_KEY = "popup_name";
    public const string POPUP_TYPE_PARAM_KEY = "popup_type";
    /// <summary>
    /// Prefixed to the popup_type value to form the full type name for Type.GetType in ShowPopup;
    /// for example, type "X" is looked up as "CYDAVIK.DalneTia.Popups.X".
    /// </summary>
    public const string POPUP_TYPE_NAMESPACE = "CYDAVIK.DalneTia.Popups.";

    public const string AUDIO_WAIT_KEY = "audio_wait";
    public const string BASE_AUDIO_HOLD_KEY = "audio_config_hold";
    public const string BASE_AUDIO_TAP_KEY = "audio_config_tap";

    protected string m_sceneName = string.Empty;
    protected string m_popupName = string.Empty;
    protected string m_popupType = string.Empty;
    protected string m_params = string.Empty;
    protected string m_paramsKey = string.Empty;
    protected string m_audioTapKey = string.Empty;

    /// <summary>
    /// Filled only by splitting the sound_hold string; it stays null when no hold keys were loaded,
    /// which OnHold checks before picking one.
    /// </summary>
    protected string[] m_audioHoldKey;
    protected bool m_waitForAudio = false;

    /// <summary>
    /// Deserialized from the JSON under audio_config_hold; when set, it overrides any sound_hold
    /// keys.
    /// </summary>
    protected SoundConfigParamObject m_baseAudioHold;
    protected SoundConfigParamObject m_baseAudioTap;

    private const bool LOG_EXTRACTIONS = false;

    /// <summary>
    /// Each extraction leaves its field unchanged when the key is absent, so the defaults (empty
    /// strings, false, null) survive for missing entries.
    /// </summary>
    public override void HandleParameters(Dictionary<string, string> dynamic_parameters) {
        base.HandleParameters(dynamic_parameters);

        if (dynamic_parameters != null) {
            // Load scene params
            TryExtractString(dynamic_parameters, SCENE_NAME_PARAM_KEY, ref m_sceneName);
            // Load popup params
            TryExtractString(dynamic_parameters, POPUP_NAME_PARAM_KEY, ref m_popupName);
            TryExtractString(dynamic_parameters, POPUP_TYPE_PARAM_KEY, ref m_popupType);
            TryExtractString(dynamic_parameters, SCENE_PARAMS_VALUE, ref m_params);
            TryExtractString(dynamic_parameters, SCENE_PARAMS_KEY, ref m_paramsKey);

            TryExtractString(dynamic_parameters, LINK_CLICK_KEY, ref m_clickAnalytics);
            TryExtractString(dynamic_parameters, LINK_HOLD_KEY, ref m_holdAnalytics);

            // Parsed as JSON, so the value must be a JSON boolean such as "true"; a malformed
            // value is logged and m_waitForAudio keeps its previous value.
            TryExtractParameter(dynamic_parameters, AUDIO_WAIT_KEY, ref m_waitForAudio);

            // The plain sound_hold string is read only when audio_config_hold is absent or fails
            // to deserialize; the tap settings below follow the same rule.
            if (!TryExtractParameter(dynamic_parameters, BASE_AUDIO_HOLD_KEY, ref m_baseAudioHold)) {
                string audio_hold_str = string.Empty;
                if (TryExtractString(dynamic_parameters, SOUND_HOLD_PARAM_KEY, ref audio_hold_str)) {
                    LoadAudioHold(audio_hold_str);
                }
            }

            if (!TryExtractParameter(dynamic_parameters, BASE_AUDIO_TAP_KEY, ref m_baseAudioTap)) {
                if (TryExtractString(dynamic_parameters, SOUND_TAP_PARAM_KEY, ref m_audioTapKey)) {
                    LoadAudioTap();
                }
            }
        }
    }

    /// <summary>
    /// Returns false and leaves result untouched when the dictionary is null, the key is empty or
    /// the key is absent; a present key always returns true and copies its value as is.
    /// </summary>
    protected bool TryExtractString(Dictionary<string, string> dynamicParameters, string key, ref string result) {
        if (dynamicParameters == null || string.IsNullOrEmpty(key) || !dynamicParameters.ContainsKey(key)) {
            return false;
        }

        result = dynamicParameters[key];

        return true;
    }

    /// <summary>
    /// Assignment happens only after DeserializeObject succeeds, so on a parse exception the error
    /// is logged, false is returned and result keeps its previous value.
    /// </summary>
    protected bool TryExtractParameter<T>(Dictionary<string, string> dynamicParameters, string key, ref T result) {
        if (dynamicParameters == null || string.IsNullOrEmpty(key) || !dynamicParameters.ContainsKey(key)) {
            return false;
        }

        try {
            result = JsonConvert.DeserializeObject<T>(dynamicParameters[key]);
        } catch (Exception e) {
            Debug.LogException(e);

            return false;
        }

        return true;
    }

    private void LoadAudioHold(string audioHoldStr) {
        // Splitting "a;b" gives two keys, "a" and "b", each preloaded under this object's name;
        // "a;;b" also yields an empty key, which is sent too.
        m_audioHoldKey = audioHoldStr.Split(';');

        foreach (string key in m_audioHoldKey) {
            Transmitter.instance.Send(new DynamicPageLoadSoundSC(gameObject.name, key));
        }
    }

    private void LoadAudioTap()
    {
        if (!string.IsNullOrEmpty(m_audioTapKey))
        {
            Transmitter.instance.Send(new DynamicPageLoadSoundSC(gameObject.name, m_audioTapKey));
        }
    }

    /// <summary>
    /// A localized config wins and returns early; otherwise one hold key is picked at random.
    /// Integer Random.Range excludes its maximum, so with 3 keys the index is 0, 1 or 2, and Split
    /// always returns at least one element.
    /// </summary>
    public override void OnHold(GameObject sender) {
        if(m_baseAudioHold != null) {
            if (m_baseAudioHold.m_isLocalized) {
                PlayLocalizedAudio(m_baseAudioHold);
            }
            else {
                Debug.LogError("Non-localized audio configs are not currently supported.");
            }
            return;
        }

        if(m_audioHoldKey != null)
            PlayAudio(m_audioHoldKey[UnityEngine.Random.Range(0, m_audioHoldKey.Length)]);
    }

    /// <summary>
    /// Dragging reports hold analytics only; the hold sound is played by OnHold.
    /// </summary>
    public override void OnStartDrag(GameObject sender) {
        SendHoldAnalytics();
    }

    public override void OnButtonClicked(GameObject sender) {
        SendClickAnalytics();

        if(m_baseAudioTap != null) {
            if(m_baseAudioTap.m_isLocalized) {
                PlayLocalizedAudio(m_baseAudioTap);
            }
            else {
                Debug.LogError("Non-localized audio configs are not currently supported.");
            }
        }
        else if(m_audioTapKey != string.Empty)
            PlayAudio(m_audioTapKey);

        // The popup and the scene load are independent, so one tap can trigger both.
        ShowPopup();

        LoadScene();
    }

    protected void PlayLocalizedAudio(SoundConfigParamObject audio) {
        UnityAudioPlayerLocalized.instance.PlaySound(audio);
    }

    /// <summary>
    /// With audio_wait set, a tap while the same sound is still playing is ignored instead of
    /// starting it again; either way OnTappedSoundStarted is passed as the start callback.
    /// </summary>
    protected void PlayAudio(string key) {
        if (m_waitForAudio) {
            if (!UnityAudioPlayerController.instance.IsPlaying(key)) {
                UnityAudioPlayerController.instance.PlaySoundById(key, OnTappedSoundStarted, null);
            }
        }
        else {
            UnityAudioPlayerController.instance.PlaySoundById(key, OnTappedSoundStarted, null);
        }
    }

    private void ShowPopup() {
        // Returns only when both name and type are empty; if just the name is set, the lookup uses
        // the bare namespace.
        if (string.IsNullOrEmpty(m_popupName) && string.IsNullOrEmpty(m_popupType)) {
            return;
        }

        // A name that is not assembly-qualified is searched for only in the calling assembly and
        // mscorlib; when nothing matches, null is returned and the error below is logged with no
        // popup.
        var type = Type.GetType(POPUP_TYPE_NAMESPACE + m_popupType);
        if (type == null) {
            Debug.LogError("Could not find popup Type");
            return;
        }

        Transmitter.instance.Send(new ShowMessageSC(m_popupName, type, null));
    }

    protected void LoadScene() {
        if (string.IsNullOrEmpty(m_sceneName)) {
            return;
        }

        // A missing value or key is only logged; the load still goes ahead, and with both blank
        // the dictionary sent is {"": ""}.
        if (string.IsNullOrEmpty(m_params)) {
            Debug.Log("No scene parameter found");
        }

        if (string.IsNullOrEmpty(m_paramsKey)) {
            Debug.Log("No scene param key found");
        }

        var dic = new Dictionary<string, string>() {
            { m_paramsKey, m_params},
        };

        // The indicator is shown before the scene request; DynamicBasePageLoader hides it at the
        // end of OnAllPendingContentInstantiated.
        LoadingIndicatorHandler.instance.ShowProgressIndicator(true, null);
        Transmitter.instance.Send(new LoadSceneSC(m_sceneName, dic));
    }

    /// <summary>
    /// Does nothing here; subclasses override it to react when a tapped sound started through
    /// PlayAudio begins.
    /// </summary>
    protected virtual void OnTappedSoundStarted(string soundID) { }
}
