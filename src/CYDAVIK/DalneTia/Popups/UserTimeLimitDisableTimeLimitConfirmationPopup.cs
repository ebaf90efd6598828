/*
 * Asks the parent to confirm turning off the daily time limit, and remembers which popup led here
 * so the No button can reopen it. That origin is set by HandleArguments from the opener's first
 * argument, and is overwritten later by the expired or reset messages if they arrive while this
 * window is open. Yes sends a one-entry settings update that sets the limit flag to false for the
 * current member. On success it broadcasts UserTimeLimitDisabledSC and closes. It also closes
 * itself whenever an expired or time-left popup registers as open, so it never stays on screen
 * behind one of them.
 */
namespace CYDAVIK.DalneTia.Popups
{
  using CYDAVIK.DalneTia.Client;
  using Endpoints = CYDAVIK.DalneTia.Client.Endpoints;
  using CYDAVIK.DalneTia.Models.Parent;
  using CYDAVIK.DalneTia.UserData;
  using CYDAVIK.Analytics.V1;
  using CYDAVIK.Core.Synapse.V1;
  using System;
  using System.Collections.Generic;
  using UnityEngine;

  public class UserTimeLimitDisableTimeLimitConfirmationPopup : ELAWindow, ISynapseListener<UserTimeLimitExpiredSC>, ISynapseListener<UserTimeLimitResetSC>, ISynapseListener<WindowRegisteredOpenSC>
  {
    /// <summary>
    /// Additional content json file name
    /// </summary>
    public const string ADDITIONAL_CONTENT_NAME = "Popups/" +  "UserTimeLimitDisableTimeLimitConfirmationPopupAdditionalContent";

    /// <summary>
    /// Internal member used to record what the type is for the object that destroys this window
    /// </summary>
    private Type windowTypeThatCreatedThisWindow;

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
    /// Method called by the native side to indicate that the native back button was pressed
    /// </summary>
    public override void HandleNativeBackButtonPressed()
    {
      // Back is treated exactly like No, so it reopens the originating popup instead of only
      // dismissing this one.
      this.OnWindowButtonPressed(Buttons.NoButton);
    }

    /// <summary>
    /// Overridden internal method for button message interaction.
    /// </summary>
    /// <param name="buttonName">Button name.</param>
    public override void OnWindowButtonPressed(string buttonName)
    {
      switch (buttonName)
      {
        case Buttons.NoButton:
          // When the origin was never set (null), neither branch matches and No does nothing.
          if (this.windowTypeThatCreatedThisWindow == typeof(UserTimeLimitExpiredPopup))
          {
            this.OpenTimeLimitExpiredPopup();
          }
          else if (this.windowTypeThatCreatedThisWindow == typeof(UserTimeLimitTimeLeftPopup))
          {
            this.OpenTimeLimitTimeLeftPopup();
          }
          break;
        case Buttons.YesButton:
          this.DisableUserTimeLimit();
          break;
      }
    }

    /// <summary>
    /// Sets the time limit as disbled for the user.
    /// </summary>
    private void DisableUserTimeLimit()
    {
      // The request is a batch with a single entry: the required part carries the member id and
      // the optional part sets siteTimeLimitActive to false.
      var requiredOptions = new SetUserSettingsInput.Required(UserDataManager.MemberId);
      var optionalOptions = new SetUserSettingsInput.Optional();

      optionalOptions.siteTimeLimitActive = false;

      var userSettings = new SetUserSettingsInput.UserSettings(requiredOptions, optionalOptions);

      var userSettingsList = new List<SetUserSettingsInput.UserSettings>();
      userSettingsList.Add(userSettings);

      var setUserSettingsInput = new SetUserSettingsInput(userSettingsList);

      Endpoints.Parent.SetUserSettings(setUserSettingsInput, this.OnSetUserSettingsSuccess, this.OnSetUserSettingsError);

      // The analytics event is logged when the request is sent, before the server has answered.
      AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@disableTimeLimit"));
    }

    private void OnSetUserSettingsSuccess(SetUserSettings payload)
    {
      // Listeners are told the limit is off before this window closes.
      Transmitter.instance.Send(new UserTimeLimitDisabledSC());
      this.CloseWindow();
    }

    private void OnSetUserSettingsError(CYDAVIK.WebServices.V1.IEndpointError error)
    {
      Debug.LogError("UserTimeLimitDisableTimeLimitConfirmationPopup | OnSetUserSettingsError error: " + error.ToString());
    }

    private void OpenTimeLimitExpiredPopup()
    {
      WindowsManager.instance.OpenUserTimeLimitExpiredPopup();
    }

    private void OpenTimeLimitTimeLeftPopup()
    {
      WindowsManager.instance.OpenUserTimeLimitTimeLeftPopup();
    }

    public void HandleSC(UserTimeLimitExpiredSC command)
    {
      // The latest message wins, replacing any origin passed through HandleArguments.
      this.windowTypeThatCreatedThisWindow = typeof(UserTimeLimitExpiredPopup);
    }

    public void HandleSC(UserTimeLimitResetSC command)
    {
      this.windowTypeThatCreatedThisWindow = typeof(UserTimeLimitTimeLeftPopup);
    }

    public void HandleSC(WindowRegisteredOpenSC command)
    {
      Type windowType = command.window.GetType();

      // Reopening either originating popup, whether from No or from elsewhere, dismisses this
      // confirmation.
      if (windowType == typeof(UserTimeLimitExpiredPopup) || windowType == typeof(UserTimeLimitTimeLeftPopup))
      {
        this.CloseWindow();
      }
    }

    public override void HandleArguments(List<object> arguments)
    {
      if (arguments != null && arguments.Count > 0)
      {
        // Only the first argument is read, and it must be a Type; any other object makes the cast
        // throw InvalidCastException.
        var windowType = (Type)arguments[0];
        if (windowType != typeof(UserTimeLimitTimeLeftPopup) && windowType != typeof(UserTimeLimitExpiredPopup))
        {
          // An unsupported type is logged and the stored origin is left unchanged.
          Debug.LogWarning("HandleArguments for " + this.GetType().Name + " could not handle the passed type of: " + windowType.Name);
        }
        else
        {
          this.windowTypeThatCreatedThisWindow = windowType;
        }
      }
      else
      {
        Debug.LogError("HandleArguments for " + this.GetType().Name + " could not handle the pass arguments!");
      }
    }
  }
}
