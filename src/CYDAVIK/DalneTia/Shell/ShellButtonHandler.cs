/*
 * Handles taps on a shell button that is set up through string parameters. HandleParameters stores
 * the tap sound, hold sounds and audio-wait flag, and sends a DynamicPageLoadSoundSC message for
 * each sound it names; a later click plays the stored tap sound and, if click analytics is set,
 * logs a click.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.Analytics.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.Core.Synapse.V1;
using UnityEngine;
using CYDAVIK.Pages.V1;

namespace CYDAVIK.DalneTia.Shell
{
    [ButtonHandlerClass("ShellButtonHandler")]
    public class ShellButtonHandler : ButtonWithParametersHandler, IAdditionalContentParametersHandler
    {
        public override void OnButtonClicked(GameObject sender)
        {
            ButtonClicked();
        }

        private void ButtonClicked()
        {
            // An empty tap key means no tap sound was set, so the click stays silent.
            if (m_audioTapKey != string.Empty)
                PlayAudio(m_audioTapKey);

            if (!String.IsNullOrEmpty(m_clickAnalytics))
            {
                string pageSectionOnly = AnalyticsTranslator.instance.GetPageSectionOnly();
                // Only the current page section is logged; every other argument is null or false.
                AnalyticsReceiver.instance.LogClickEvent(pageSectionOnly, null, null, false, null);
            }
        }

        public override void HandleParameters(Dictionary<string, string> dynamic_parameters)
        {
            base.HandleParameters(dynamic_parameters);

            if (dynamic_parameters.ContainsKey(SOUND_TAP_PARAM_KEY))
            {
                m_audioTapKey = dynamic_parameters[SOUND_TAP_PARAM_KEY];
                // The sound is announced under this button's GameObject name as soon as it is
                // known, before any click.
                if (m_audioTapKey != string.Empty)
                    Transmitter.instance.Send(new DynamicPageLoadSoundSC(this.gameObject.name, m_audioTapKey));
            }

            if (dynamic_parameters.ContainsKey(SOUND_HOLD_PARAM_KEY) && !String.IsNullOrEmpty(dynamic_parameters[SOUND_HOLD_PARAM_KEY]))
            {
                // The hold value is a ';'-separated list, so "a;b" gives two keys and sends two
                // messages.
                m_audioHoldKey = dynamic_parameters[SOUND_HOLD_PARAM_KEY].Split(new[] {';'});
                foreach (var s in m_audioHoldKey)
                    Transmitter.instance.Send(new DynamicPageLoadSoundSC(this.gameObject.name, s));
            }

            // The value is parsed as JSON, so "true" or "false" is expected; other text makes the
            // call throw.
            if (dynamic_parameters.ContainsKey(AUDIO_WAIT_KEY))
                m_waitForAudio = Newtonsoft.Json.JsonConvert.DeserializeObject<bool>(dynamic_parameters[AUDIO_WAIT_KEY]);
        }
    }
}
