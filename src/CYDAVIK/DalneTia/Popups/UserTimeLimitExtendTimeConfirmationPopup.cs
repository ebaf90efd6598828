/*
 * Confirms that extra time was granted. It only points its additional content at its own json and
 * sends button presses straight to the base ELAWindow. It closes itself when an expired or
 * time-left popup registers as open, so a later timeout replaces it instead of stacking on top of
 * it.
 */
namespace CYDAVIK.DalneTia.Popups
{
  using CYDAVIK.Core.Synapse.V1;
  using System;
  using System.Collections.Generic;
  using UnityEngine;

  public class UserTimeLimitExtendTimeConfirmationPopup : ELAWindow, ISynapseListener<WindowRegisteredOpenSC>
  {
    /// <summary>
    /// Additional content json file name
    /// </summary>
    public const string ADDITIONAL_CONTENT_NAME = "Popups/" +  "UserTimeLimitExtendTimeConfirmationPopupAdditionalContent";

    /// <summary>
    /// Initializes and shows.
    /// </summary>
    /// <param name="title">Title.</param>
    /// <param name="message">Message.</param>
    /// <param name="windowsStyle">Windows style.</param>
    /// <param name="externalCallBack">External call back.</param>
    /// <param name="lables">Lables.</param>
    /// <param name="images">Images.</param>
    /// <param name="blockCollect">Block collect.</param>
    public override void InitAndShowWidow(string title, string message, string windowsStyle, Action<string> externalCallBack, List<string> lables, List<Texture2D> images, bool blockCollect = true)
    {
      // now that all of the ui parts are instantiated that make sense to, we want to fill
      // in the blanks about our content.  The first thing we do is setup the additionalJson call
      // which will fill in the repeatable sections of content.
      m_additionalContentJson = ADDITIONAL_CONTENT_NAME;

      // call the base version of this method
      base.InitAndShowWidow(title, message, windowsStyle, externalCallBack, lables, images, blockCollect);
    }

    /// <summary>
    /// Starts the analytic count.
    /// </summary>
    public override void StartAnalyticsView()
    {
      this.AnalyticsReportView();
    }

    /// <summary>
    /// Overridden internal method for button message interaction.
    /// The base method handles all buttons of this window.
    /// </summary>
    /// <param name="buttonName">Button name.</param>
    public override void OnWindowButtonPressed(string buttonName)
    {
      // No button has time-limit logic here; whatever the base does for a button name is the whole
      // behaviour.
      base.OnWindowButtonPressed(buttonName);
    }

    public void HandleSC(WindowRegisteredOpenSC command)
    {
      Type windowType = command.window.GetType();

      // Same rule as the disable confirmation: either time-limit popup opening takes this window's
      // place.
      if (windowType == typeof(UserTimeLimitExpiredPopup) || windowType == typeof(UserTimeLimitTimeLeftPopup))
      {
        this.CloseWindow();
      }
    }
    }
}
