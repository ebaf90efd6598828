/*
 * Button that loads a named scene with a single key/value parameter, configured from dynamic
 * parameters. HandleParameters stores the rollover sound key and asks for it to be preloaded, then
 * stores the scene name, parameter key and value, and turns on click analytics only when a
 * link-click key is present. Holding stops content audio and plays the rollover sound; clicking
 * needs a scene name and otherwise only logs.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using System.Collections.Generic;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.UI.V1;

namespace CYDAVIK.Pages.V1
{
    [ButtonHandlerClass("GoToSceneWithParams")]
    public class GoToSceneWithParamsButtonHandler : ButtonHandlerAdditionalContentParametersHandler
    {
        private static readonly string SOUND_ROLLOVER_PARAM_KEY = "sound_rollover";
        private static readonly string SCENE_NAME_PARAM_KEY = "scene_name";

#pragma warning disable 0414
        private static readonly string SCENE_PARAMS_VALUE = "parameters_value";
        private static readonly string SCENE_PARAMS_KEY = "parameters_key";
#pragma warning restore 0414
#pragma warning disable 0169
        /// <summary>
        /// Set to SendClickAnalytics only when LINK_CLICK_KEY is present; otherwise it stays null
        /// and clicks send no analytics.
        /// </summary>
        private System.Action SendLinkClickAnalytics;
#pragma warning restore 0169

        private string m_sceneName = string.Empty;
        private string m_params = string.Empty;
        private string m_paramsKey = string.Empty;
        private string m_audioKey = string.Empty;

        public override void HandleParameters(System.Collections.Generic.Dictionary<string, string> dynamic_parameters)
        {
            base.HandleParameters(dynamic_parameters);
            if (dynamic_parameters != null)
            {
                if (dynamic_parameters.ContainsKey(SOUND_ROLLOVER_PARAM_KEY))
                {
                    m_audioKey = dynamic_parameters[SOUND_ROLLOVER_PARAM_KEY];
                    // The preload is keyed by this button's GameObject name, as the sound is
                    // requested when the parameter is read.
                    Transmitter.instance.Send(new DynamicPageLoadSoundSC(gameObject.name, m_audioKey));
                }
                if (dynamic_parameters.ContainsKey(SCENE_NAME_PARAM_KEY))
                {
                    m_sceneName = dynamic_parameters[SCENE_NAME_PARAM_KEY];
                }
                if (dynamic_parameters.ContainsKey(SCENE_PARAMS_VALUE))
                {
                    m_params = dynamic_parameters[SCENE_PARAMS_VALUE];
                }
                if (dynamic_parameters.ContainsKey(SCENE_PARAMS_KEY))
                {
                    m_paramsKey = dynamic_parameters[SCENE_PARAMS_KEY];
                }
                if (dynamic_parameters.ContainsKey(LINK_CLICK_KEY))
                {
                    SendLinkClickAnalytics = SendClickAnalytics;
                }
            }
        }

        /// <summary>
        /// Plays m_audioKey even when no rollover key was given, in which case the key is the empty
        /// string.
        /// </summary>
        public override void OnHold(GameObject sender)
        {
            UnityAudioPlayerController.instance.StopAllSounds(AudioGroupType.CONTENT_AUDIO);
            UnityAudioPlayerController.instance.PlaySoundById(m_audioKey);
        }

        public override void OnButtonClicked(GameObject sender)
        {
            if (string.IsNullOrEmpty(m_sceneName))
            {
                Debug.LogError("Can't load scene without a scene name");
                return;
            }

            if (string.IsNullOrEmpty(m_params))
                Debug.LogWarning("No scene parameter found");

            if (string.IsNullOrEmpty(m_paramsKey))
                Debug.LogWarning("No scene param key found");

            // Missing values only produce warnings; with both blank, the dictionary sent is {"":
            // ""}.
            var dic = new Dictionary<string, string>() {
                { m_paramsKey, m_params},
            };

            if (SendLinkClickAnalytics != null)
                SendLinkClickAnalytics();

            // Unlike ButtonWithParametersHandler.LoadScene, no loading indicator is shown before
            // this request.
            Transmitter.instance.Send(new LoadSceneSC(m_sceneName, dic));
        }
    }
}
