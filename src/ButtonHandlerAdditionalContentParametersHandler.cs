/*
 * Reads click and hold analytics names from dynamic parameters and logs them as click events,
 * skipping empty names.
 */
using UnityEngine;
using CYDAVIK.Pages.V1;
using CYDAVIK.Analytics.V1;
using System.Collections.Generic;

public class ButtonHandlerAdditionalContentParametersHandler : ButtonHandler, IAdditionalContentParametersHandler
{

  // Constants
  public const string LINK_CLICK_KEY = "analytics_click";
  public const string LINK_HOLD_KEY = "analytics_hold";

  //Variables
  public string m_clickAnalytics = string.Empty;
  public string m_holdAnalytics = string.Empty;

  /// <summary>
  /// Missing keys keep their earlier values, and a null dictionary changes nothing.
  /// </summary>
  public virtual void HandleParameters(Dictionary<string, string> dynamic_parameters)
  {

    if(dynamic_parameters == null)
    {
      return;
    }

    if (dynamic_parameters.ContainsKey(LINK_CLICK_KEY))
    {
      m_clickAnalytics = dynamic_parameters[LINK_CLICK_KEY];
    }

    if (dynamic_parameters.ContainsKey(LINK_HOLD_KEY))
    {
      m_holdAnalytics = dynamic_parameters[LINK_HOLD_KEY];
    }
  }

  protected void SendClickAnalytics()
  {
    SendClickAnalytics(m_clickAnalytics);
  }

  protected void SendHoldAnalytics()
  {
    // The hold name is logged through the same click-event call as taps.
    SendClickAnalytics(m_holdAnalytics);
  }

  protected void SendClickAnalytics(string analytics)
  {
    if (string.IsNullOrEmpty(analytics))
    {
      return;
    }

    AnalyticsReceiver.instance.LogClickEvent(analytics);
  }
}
