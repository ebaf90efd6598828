/*
 * Base for popups whose additional content carries analytics data: button names mapped to click
 * event names, an optional view description and an optional appear event. Once the content text
 * loads successfully, it calls StartAnalyticsView and SendCustomEvent(false). Both are no-ops
 * here, so subclasses choose what is reported by overriding them. Button presses run the base
 * window handling first and then log the mapped click event. Placeholders in the event strings are
 * filled from the account type, the fixed platform name and the analytics translator.
 */
using System;

using UnityEngine;

using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.WebServices.V1;
using CYDAVIK.AppSession.V1;
using CYDAVIK.WebServices;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.DalneTia.Models.UserDataPayload;
using CYDAVIK.DalneTia.Shell;

public class ELAWindow : Window
{
    #region Const

    private const string PLATFORM = "android";

    #endregion
    protected override void OnAssetsTextLoaded (bool isSuccess, TextAsset assetLoaded, CYDAVIK.Assets.V2.AssetBundleRequest request)
    {
        base.OnAssetsTextLoaded (isSuccess, assetLoaded, request);

        // A failed, missing or empty load reports nothing.
        if (isSuccess && assetLoaded != null && !string.IsNullOrEmpty (assetLoaded.text))
        {
            StartAnalyticsView();
            SendCustomEvent (false);
        }
    }

    #region Implements overriden funcitons

    public override void OnWindowButtonPressed (string buttonName)
    {
        base.OnWindowButtonPressed (buttonName);

        AnalyticsReportClick(buttonName);
    }

    #endregion

    #region Analytics event

    public virtual void AnalyticsReportClick (string p_button)
    {
        // No click is reported before the content exists.
        if ( m_popUpContent == null )
        {
            return;
        }

        string str = string.Empty;
        string click_type;

        try
        {
            // If the lookup throws, the error is logged and {accountType} is left unreplaced.
            click_type = UserDataManager.instance.GetUserAccountType().ToString().ToLower();
        }
        catch ( Exception e )
        {
            Debug.LogException ( e );
            click_type = string.Empty;
        }

        // Example: a mapping popup_{platform}_{accountType}_ok with a LIBRARY account becomes
        // popup_android_library_ok, because the account type is lowercased.
        if ( m_popUpContent.m_buttons.ContainsKey ( p_button ) )
        {
            str = m_popUpContent.m_buttons[p_button];

            if ( str.Contains ( "{accountType}" ) && ! string.IsNullOrEmpty ( click_type ) )
            {
                str = str.Replace ( "{accountType}", click_type );
            }

            if ( str.Contains ( "{platform}" ) )
            {
                str = str.Replace ( "{platform}", PLATFORM );
            }
        }

        // A button with no mapping, or one mapped to an empty string, logs no click.
        if ( string.IsNullOrEmpty ( str ) )
        {
            return;
        }

        AnalyticsReceiver.instance.LogClickEvent ( str );
    }

    #endregion

    #region VirtualFunctions for ELA

    public virtual void StartAnalyticsView ()
    {
    }

    /// <summary>
    /// The flag gates the event; ELAWindow's own caller passes false, so the appear event is logged
    /// only by overrides that pass true.
    /// </summary>
    public virtual void SendCustomEvent ( bool p_hasCustomEvent )
    {
        //Send custom event 
        if ( p_hasCustomEvent && m_popUpContent != null && m_popUpContent.m_customEvent != null && !string.IsNullOrEmpty ( m_popUpContent.m_customEvent.m_appearEvent ) )
        {
            AnalyticsReceiver.instance.LogEvent ( new CustomAnalyticsEvent ( m_popUpContent.m_customEvent.m_appearEvent ) );
        }
    }

    #endregion

    public void AnalyticsReportView()
    {
        // Assumes the content is loaded, and each of the four keys read below must be present,
        // since the dictionary indexer throws on a missing key.
        if (m_popUpContent.m_view == null)
        {
            return;
        }

        string url, area, page_detail, page_section;

        url = m_popUpContent.m_view["url"];

        if (url.Contains("{platform}"))
        {
            url = url.Replace("{platform}", PLATFORM);
        }

        if (url.Contains("{section}"))
        {
            url = url.Replace("{section}", AnalyticsTranslator.instance.GetPageSectionOnly());
        }

        area = m_popUpContent.m_view["area"];

        if (area.Contains("{area}"))
        {
            // Without a session token the default outside-paywall area is used; otherwise the
            // translator's most recent page area is used.
            if (string.IsNullOrEmpty(AppSessionManager.instance.GetToken()))
            {
                area = area.Replace("{area}", DEFAULT_AREA_OUTSIDE_PAYWALL);
            }
            else
            {
                area = area.Replace("{area}", AnalyticsTranslator.instance.GetRecentPageArea());
            }
        }

        page_detail = m_popUpContent.m_view["page_detail"];

        if (page_detail.Contains("{section}"))
        {
            page_detail = page_detail.Replace("{section}", AnalyticsTranslator.instance.GetPageSectionOnly());
        }

        page_section = m_popUpContent.m_view["page_section"];

        if (page_section.Contains("{section}"))
        {
            page_section = page_section.Replace("{section}", AnalyticsTranslator.instance.GetPageSectionOnly());
        }

        ViewAnalyticsEvent viewEvent = new ViewAnalyticsEvent(url, area, page_detail, false, null, null);
        AnalyticsReceiver.instance.LogEvent(viewEvent);
    }

    /// <summary>
    /// Empty override, so a tap on the blocker does not close ELA popups unless a subclass
    /// overrides this.
    /// </summary>
    public override void OnBlockerPressed()
    {
    }
}
