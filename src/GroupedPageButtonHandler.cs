/*
 * Opens a page instead of a scene: it reads page_name on top of the inherited parameters, and a
 * click sends analytics, plays the tap audio, then requests the page. The click override replaces
 * the inherited one, so popup and scene settings are read but not acted on.
 */
using CYDAVIK.Core.Synapse.V1;
using UnityEngine;

[ButtonHandlerClass("GroupedPageButton")]
public class GroupedPageButtonHandler : ButtonWithParametersHandler
{
    public const string PAGE_NAME_PARAM_KEY = "page_name";

    protected string m_pageName = string.Empty;

    public override void HandleParameters(System.Collections.Generic.Dictionary<string, string> dynamic_parameters)
    {
        base.HandleParameters(dynamic_parameters);

        if (dynamic_parameters != null)
        {
            TryExtractString(dynamic_parameters, PAGE_NAME_PARAM_KEY, ref m_pageName);
        }
    }
    
    public override void OnButtonClicked(GameObject sender)
    {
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

        LoadPage();
    }

    /// <summary>
    /// An empty page name sends nothing.
    /// </summary>
    protected void LoadPage() {
        if (string.IsNullOrEmpty(m_pageName)) {
            return;
        }

        Transmitter.instance.Send(new LoadPageSC(m_pageName));
    }
}
