/*
 * Lets the parent choose how many extra minutes to grant and submit them. The chosen amount starts
 * at 15, is changed in steps of 15, 30, 45 or 60 minutes, and is clamped between 15 and the
 * minutes left before midnight. The display is rebuilt through FormatTime after each edit and
 * whenever the localization handler reports translated text. On open the popup asks for the
 * child's remaining time with RequestUserTimeLeftSC. That answer, or later time-left messages, is
 * stored and added to the chosen amount on submit. A successful reply broadcasts
 * UserTimeLimitExtendedSC and opens the confirmation popup, whose registration closes this one,
 * while failures show a retry message.
 */
namespace CYDAVIK.DalneTia.Popups
{
  using CYDAVIK.DalneTia.Client;
  using CYDAVIK.Core.V1.Localization;
  using Endpoints = CYDAVIK.DalneTia.Client.Endpoints;
  using CYDAVIK.DalneTia.Models.User;
  using CYDAVIK.DalneTia.UserData;
  using CYDAVIK.Core.Synapse.V1;
  using CYDAVIK.Core.Utils.V2;
  using CYDAVIK.WebServices.V1;
  using global::Core.Localization.LinguaFranca.Runtime;
  using System;
  using System.Collections.Generic;
  using System.Text;
  using TMPro;
  using UnityEngine;

  public class UserTimeLimitExtendTimePopup : ELAWindow, ISynapseListener<UserTimeLimitResetSC>, ISynapseListener<WindowRegisteredOpenSC>, ISynapseListener<UserTimeLimitTimeLeftSC>, ISynapseListener<ResponseUserTimeLeftSC>
  {
    /// <summary>
    /// Serves as the lower clamp bound, the submit threshold and the step of the +15 button.
    /// </summary>
    private const int MINIMUM_EXTENSION_AMOUNT = 15;

    private const string TIME_EXTENSION_TEXT_OBJECT_NAME = "TimeIndicatorText";
    private const string ERROR_TEXT_OBJECT_NAME = "ErrorText";

    /// <summary>
    /// These English strings are written into the error text and then run through its translation
    /// component.
    /// </summary>
    private const string NETWORK_ERROR_MESSAGE = "Please try again";
    private const string USER_INPUT_ERROR_MESSAGE = "Minimum time is 15 minutes";

    private const string ADDITIONAL_CONTENT_NAME = "Popups/" + "UserTimeLimitExtendTimePopupAdditionalContent";

    private const string LF_HANDLER_OBJECT_NAME = "UIPanel";

    // Time amount properties

    /// <summary>
    /// The number of minutes to extend the time limit by.  Starts at the minimum extension amount.
    /// </summary>
    private int editableTimeLimitExtension = MINIMUM_EXTENSION_AMOUNT;

    /// <summary>
    /// These are written into the text object and translated before AppendFormat uses the
    /// translated text, so translations must keep the {0} and {1} placeholders.
    /// </summary>
    private string editTimeStringFormatWithHours = "{0} hr {1} min";
    private string editTimeStringFormatWithoutHours = "{0} min";

    // Time Amount UI
    private TextMeshProUGUI timeExtensionText;
    private global::Core.Localization.LinguaFranca.Runtime.LFHandlerComponent lFHandler;
    private TextMeshProUGUI errorText;

    private TextToTranslate_Popups errorTextTranslation;
    private TextToTranslate_Popups timeExtensionTextTranslation;

    /// <summary>
    /// Recomputed from the device clock on every edit.
    /// </summary>
    private int minutesLeftInTheDay;
    /// <summary>
    /// Stays 0 until a response or time-left message arrives, and is added to the chosen amount
    /// when the extension is submitted.
    /// </summary>
    private int userTimeLeft;

    private Animator popupAnim;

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
      lFHandler = WindowsUtils.FindELAChild<global::Core.Localization.LinguaFranca.Runtime.LFHandlerComponent>(this.gameObject, LF_HANDLER_OBJECT_NAME);
      if (lFHandler == null)
      {
        Debug.LogError("LF_HANDLER_OBJECT_NAME is null on "
          + "Popup_UserTimeLimit_AdjustTime prefab. Check that the "
          + "gameobject named "
          + LF_HANDLER_OBJECT_NAME
          + " exists and that it has a " + nameof(LFHandlerComponent) + " component on it.");
      }
      else
      {
        popupAnim = lFHandler.GetComponent<Animator>();
        if (popupAnim == null)
        {
          Debug.LogError("popUpAnim is null on "
            + "Popup_UserTimeLimit_AdjustTime prefab. Check that gameobject named "
            + LF_HANDLER_OBJECT_NAME + " exists and that it has an "
            + nameof(Animator) + " component on it.");
        }
      }
      // Removed again in OnDestroy.
      lFHandler.TextTranslated += OnTextTranslated;

      timeExtensionText = WindowsUtils.FindELAChild<TextMeshProUGUI>(this.gameObject, TIME_EXTENSION_TEXT_OBJECT_NAME);
      if (timeExtensionText == null)
      {
        Debug.LogError("timeExtensionText is null on "
          + "Popup_UserTimeLimit_AdjustTime prefab. Check that the "
          + "gameobject named "
          + TIME_EXTENSION_TEXT_OBJECT_NAME
          + " exists and that it has a " + nameof(TextMeshProUGUI) + " component on it.");
      }
      else
      {
        timeExtensionTextTranslation = timeExtensionText.gameObject.GetComponent<TextToTranslate_Popups>();

        if (timeExtensionTextTranslation == null)
        {
          Debug.LogError("timeExtensionTextTranslation is null on gameobject: " + TIME_EXTENSION_TEXT_OBJECT_NAME + ". Check that the "
              + "gameobject named "
              + TIME_EXTENSION_TEXT_OBJECT_NAME
              + " exists and that it has a " + nameof(TextToTranslate_Popups) + " component on it.");
        }
      }

      errorText = WindowsUtils.FindELAChild<TextMeshProUGUI>(this.gameObject, ERROR_TEXT_OBJECT_NAME);
      if (this.errorText == null)
      {
        Debug.LogError("errorText is null on "
          + "Popup_UserTimeLimit_AdjustTime prefab. Check that the "
          + "gameobject named "
          + ERROR_TEXT_OBJECT_NAME
          + " exists and that it has a " + nameof(TextMeshProUGUI) + " component on it.");
      }
      else
      {
        errorTextTranslation = errorText.gameObject.GetComponent<TextToTranslate_Popups>();

        if (errorTextTranslation == null)
        {
          Debug.LogError("errorTextTranslation is null on gameobject: " + ERROR_TEXT_OBJECT_NAME + ". Check that the "
              + "gameobject named "
              + ERROR_TEXT_OBJECT_NAME
              + " exists and that it has a " + nameof(TextToTranslate_Popups) + " component on it.");
        }
      }

      // Shows the starting 15 minutes and an empty error before the base init runs.
      SetTimeText();
      SetErrorText(string.Empty);

      // The answer comes back through HandleSC(ResponseUserTimeLeftSC); if nothing answers, the
      // submit uses 0 for the remaining time.
      Transmitter.instance.Send(new RequestUserTimeLeftSC());

      // now that all of the ui parts are instantiated that make sense to, we want to fill
      // in the blanks about our content.  The first thing we do is setup the additionalJson call
      // which will fill in the repeatable sections of content.
      m_additionalContentJson = ADDITIONAL_CONTENT_NAME;

      // call the base version of this method
      base.InitAndShowWidow(title, message, windowsStyle, externalCallBack, lables, images, blockCollect);
    }

    public void HandleSC(ResponseUserTimeLeftSC command)
    {
      userTimeLeft = command.userTimeLimitTimeLeft;
    }

    /// <summary>
    /// Translation may replace the displayed text, so the amount is reformatted afterwards.
    /// </summary>
    private void OnTextTranslated(object sender, EventArgs e)
    {
      SetTimeText();
    }

    /// <summary>
    /// Formats the time.
    /// </summary>
    /// <returns>The time.</returns>
    /// <param name="time">Time.</param>
    private String FormatTime(int time)
    {
      StringBuilder sb = new StringBuilder();
      // Example: 75 gives hours 1 and minutes 15, which the hour format turns into "1 hr 15 min";
      // 45 gives hours 0 and uses "45 min".
      int hours = time / 60;
      int minutes = time - hours * 60;

      if (hours > 0)
      {
        // The untranslated format is put into the text object so the translation component can
        // translate it in place.
        this.timeExtensionText.text = this.editTimeStringFormatWithHours;
      }
      else
      {
        this.timeExtensionText.text = this.editTimeStringFormatWithoutHours;
      }

      if (this.timeExtensionTextTranslation != null)
      {
        // After this refresh, the text object's current text is read back below as the format
        // string.
        this.timeExtensionTextTranslation.RefreshDumpKeyAndTranslate();
      }

      if (hours > 0)
      {
        // SetTimeText then overwrites the text object with this formatted result.
        sb.AppendFormat(this.timeExtensionText.text, hours, minutes);
      }
      else
      {
        sb.AppendFormat(this.timeExtensionText.text, minutes);
      }

      return sb.ToString();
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
      // Do nothing
    }

    /// <summary>
    /// Overridden internal method for button message interaction.
    /// Buttons not handled here are passed to the base method.
    /// </summary>
    /// <param name="buttonName">Button name.</param>
    public override void OnWindowButtonPressed(string buttonName)
    {
      switch (buttonName)
      {
        case Buttons.Add15Minutes:
          this.EditMinutes(MINIMUM_EXTENSION_AMOUNT);
          break;
        case Buttons.Add30Minutes:
          this.EditMinutes(30);
          break;
        case Buttons.Add45Minutes:
          this.EditMinutes(45);
          break;
        case Buttons.Add1Hour:
          this.EditMinutes(60);
          break;

        case Buttons.Subtract15Minutes:
          this.EditMinutes(-15);
          break;
        case Buttons.Subtract30Minutes:
          this.EditMinutes(-30);
          break;
        case Buttons.Subtract45Minutes:
          this.EditMinutes(-45);
          break;
        case Buttons.Subtract1Hour:
          this.EditMinutes(-60);
          break;

        case Buttons.SubmitButton:
          this.SubmitTimeExtension();
          break;

        // Buttons not listed here, such as any close button, are left to the base window.
        default:
          base.OnWindowButtonPressed(buttonName);
          break;
      }
    }

    /// <summary>
    /// Sets the time text display
    /// </summary>
    private void SetTimeText()
    {
      if (this.timeExtensionText != null)
      {
        this.timeExtensionText.text = this.FormatTime(this.editableTimeLimitExtension);
      }
    }

    /// <summary>
    /// Sets the error text display
    /// </summary>
    private void SetErrorText(string errorMessage)
    {
      if (this.errorText != null)
      {
        this.errorText.text = errorMessage;

        if (this.errorTextTranslation != null)
        {
          this.errorTextTranslation.RefreshDumpKeyAndTranslate();
        }
      }
    }

    /// <summary>
    /// Edits the minutes.
    /// </summary>
    /// <param name="minutesToEdit">Minutes to edit.</param>
    private void EditMinutes(int minutesToEdit)
    {
      // At the minimum, any decrease is refused with a shake and the error message, and the amount
      // is left unchanged; from 30, subtracting 45 is allowed and clamps to 15.
      if (this.editableTimeLimitExtension <= MINIMUM_EXTENSION_AMOUNT && minutesToEdit < 0)
      {
        this.popupAnim.SetTrigger("Shake");
        this.SetErrorText(USER_INPUT_ERROR_MESSAGE);
        return;
      }
      else
      {
        this.SetErrorText(string.Empty);
      }

      // Example: at 22:00 this gives 120 minutes; at 21:30:40 it gives 149.33, which the cast
      // truncates to 149.
      TimeSpan totaldayMinutes = new TimeSpan(24, 00, 0);
      TimeSpan nowTimeOfDay = DateTime.Now.TimeOfDay;
      this.minutesLeftInTheDay = (int)(totaldayMinutes - nowTimeOfDay).TotalMinutes;

      // The += stores the unclamped sum first, then Clamp's result replaces it; example: 45 plus
      // 60 at 22:00 stays 105, while at 23:00 the limit is 60, so 105 becomes 60.
      this.editableTimeLimitExtension = Mathf.Clamp(this.editableTimeLimitExtension += minutesToEdit, MINIMUM_EXTENSION_AMOUNT, this.minutesLeftInTheDay);
      // Reaching the midnight cap shakes the popup to show that no more time can be added.
      if (this.editableTimeLimitExtension >= this.minutesLeftInTheDay)
      {
        this.popupAnim.SetTrigger("Shake");
      }

      this.SetTimeText();
    }

    private void SubmitTimeExtension()
    {
      this.SetErrorText(string.Empty);

      // An amount below 15 is not submitted, and no message is shown.
      if (this.editableTimeLimitExtension >= MINIMUM_EXTENSION_AMOUNT)
      {
        if (string.IsNullOrEmpty(UserDataManager.MemberId) == false)
        {
          // The server receives the total remaining time, not the increment: choosing 30 with 10
          // minutes left sends 40.
          Endpoints.User.ExtendUserTimerActivity(UserDataManager.MemberId, this.editableTimeLimitExtension + userTimeLeft, this.OnExtendUserTimerActivitySuccess, this.OnExtendUserTimerActivityError);
        }
        else
        {
          Debug.LogError("SubmitTimeExtension - The current logged in user memberId is null!");
        }
      }
    }

    private void OnExtendUserTimerActivitySuccess(ExtendUserTimerActivity payload)
    {
      // A reply that reports failure shows the same retry message as a network error.
      if (payload.success == true)
      {
        // Listeners hear about the extension before the confirmation popup opens.
        Transmitter.instance.Send(new UserTimeLimitExtendedSC());
        this.OpenExtendTimeConfirmationPopup();
      }
      else
      {
        this.SetErrorText(NETWORK_ERROR_MESSAGE);
      }
    }

    /// <summary>
    /// Opens the extend time confirmation popup.
    /// </summary>
    private void OpenExtendTimeConfirmationPopup()
    {
      WindowsManager.instance.OpenUserTimeLimitExtendTimeConfirmationPopup();
    }

    private void OnExtendUserTimerActivityError(IEndpointError error)
    {
      Debug.LogError("Endpoints.User.ExtendUserTimerActivity encountered an error: " + error.ToString());
      this.SetErrorText(NETWORK_ERROR_MESSAGE);
    }

    public void HandleSC(UserTimeLimitResetSC command)
    {
      this.CloseWindow();
    }

    public void HandleSC(UserTimeLimitTimeLeftSC command)
    {
      // Keeps the remaining time current, so a submit after this message uses the newer value.
      userTimeLeft = command.userTimeLimitTimeLeft;
    }

    public void HandleSC(WindowRegisteredOpenSC command)
    {
      Type windowType = command.window.GetType();

      // The confirmation replaces this popup once it has been opened.
      if (windowType == typeof(UserTimeLimitExtendTimeConfirmationPopup))
      {
        this.CloseWindow();
      }
    }

    protected override void OnDestroy()
    {
      // Unsubscribes so the handler's event no longer calls into this destroyed window.
      if (lFHandler != null)
      {
        lFHandler.TextTranslated -= OnTextTranslated;
      }

      base.OnDestroy();
    }
  }
}
