/*
 * Shown when the daily time has run out. The parent types a password here and then chooses to
 * adjust or disable the limit. Init finds the outline, error text, footer blocker and password
 * field by name and clears the field, and Update recolors the outline every frame from the error
 * and focus state. The blocker object is active while the field is empty. Both action buttons go
 * through ValidatePassword, which sends the typed text to the server and runs the chosen opener
 * only on a valid reply. The popup closes on a reset message, or once the extend or
 * disable-confirmation popup registers as open. The back button is ignored.
 */
namespace CYDAVIK.DalneTia.Popups
{
  using CYDAVIK.Core.Synapse.V1;
  using CYDAVIK.Core.Utils.V2;
  using System;
  using System.Collections.Generic;
  using TMPro;
  using UnityEngine;
  using UnityEngine.UI;
  using CYDAVIK.DalneTia.Client;
  using Endpoints = CYDAVIK.DalneTia.Client.Endpoints;
  using CYDAVIK.DalneTia.Models.Parent;

  public class UserTimeLimitExpiredPopup : ELAWindow, ISynapseListener<UserTimeLimitResetSC>, ISynapseListener<WindowRegisteredOpenSC>
  {
    public const string ADDITIONAL_CONTENT_NAME = "Popups/" + "UserTimeLimitExpiredPopupAdditionalContent";

    private const string ERROR_TEXT_OBJECT_NAME = "ErrorText";
    private const string PASSWORD_INPUT_OBJECT_NAME = "PasswordInputField";
    private const string BLOCKER_OBJECT_NAME = "Content/UIPanel/Footer/Blocker";
    private const string INPUTFIELD_OUTLINE_OBJECT_NAME = "Outline";

    /// <summary>
    /// Hex strings are parsed with FromHex each time Update applies them, for the error, focused
    /// and idle states.
    /// </summary>
    private string inputFieldOutlineErrorColor = "F84900FF";
    private string inputFieldOutlineActiveColor = "1F9DE9FF";
    private string inputFieldOutlineInactiveColor = "AEAEAEFF";

    /// <summary>
    /// Set before the validation request and cleared in both of its callbacks, so at most one
    /// request is in flight.
    /// </summary>
    private bool requestInProgress = false;

    // User Input Field
    private TextMeshProUGUI errorText;
    private InputField userInputField;
    private GameObject buttonsBlocker;
    private Image inputFieldOutline;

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
      inputFieldOutline = WindowsUtils.FindELAChild<Image>(this.gameObject, INPUTFIELD_OUTLINE_OBJECT_NAME);
      if (this.inputFieldOutline == null)
      {
        Debug.LogError("inputFieldOutline is null on "
          + "Popup_UserTimeLimit_TimeOut prefab. Check that the "
          + "gameobject named "
          + INPUTFIELD_OUTLINE_OBJECT_NAME
          + " exists and that it has an " + nameof(Image) + " component on it.");
      }
      // Starts with the idle color; Update repaints the outline on every frame afterwards.
      this.inputFieldOutline.color = this.inputFieldOutline.color.FromHex(inputFieldOutlineInactiveColor);

      this.errorText = WindowsUtils.FindELAChild<TextMeshProUGUI>(this.gameObject, ERROR_TEXT_OBJECT_NAME);
      if (this.errorText == null)
      {
        Debug.LogError("errorText is null on "
          + "Popup_UserTimeLimit_TimeOut prefab. Check that the "
          + "gameobject named "
          + ERROR_TEXT_OBJECT_NAME
          + " exists and that it has a " + nameof(TextMeshProUGUI) + " component on it.");
      }
      // Hidden until a validation fails.
      this.errorText.gameObject.SetActive(false);

      // Transform.Find with a slash-separated path walks down from this popup's own transform.
      var buttonBlockerTransform = gameObject.transform.Find(BLOCKER_OBJECT_NAME);
      if (buttonBlockerTransform != null)
      {
        buttonsBlocker = buttonBlockerTransform.gameObject;
        if (buttonsBlocker == null)
        {
          Debug.LogError("buttonsBlocker is null on "
            + "Popup_UserTimeLimit_TimeOut prefab. Check that the "
            + "gameobject named "
            + BLOCKER_OBJECT_NAME
            + " exists.");
        }
      }

      this.userInputField = WindowsUtils.FindELAChild<InputField>(this.gameObject, PASSWORD_INPUT_OBJECT_NAME);
      if (this.userInputField == null)
      {
        Debug.LogError("userInputField is null on "
          + "Popup_UserTimeLimit_TimeOut prefab. Check that the "
          + "gameobject named "
          + PASSWORD_INPUT_OBJECT_NAME
          + " exists and that it has a " + nameof(InputField) + " component on it.");
      }
      // Subscribing before clearing means a leftover value changes the text, which fires
      // OnInputFieldValueChanged and re-enables the blocker.
      this.userInputField.onValueChanged.AddListener(OnInputFieldValueChanged);
      this.userInputField.text = string.Empty;
      

      // now that all of the ui parts are instantiated that make sense to, we want to fill
      // in the blanks about our content.  The first thing we do is setup the additionalJson call
      // which will fill in the repeatable sections of content.
      m_additionalContentJson = ADDITIONAL_CONTENT_NAME;

      // call the base version of this method
      base.InitAndShowWidow(title, message, windowsStyle, externalCallBack, lables, images, blockCollect);
    }

    private void Update()
    {
      // Priority is error, then focus, then idle, so the outline keeps the error color while the
      // parent retypes until the next validation hides the error.
      if (this.errorText.gameObject.activeSelf)
      {
        this.inputFieldOutline.color = this.inputFieldOutline.color.FromHex(this.inputFieldOutlineErrorColor);
      }
      else if (this.userInputField.isFocused)
      {
        this.inputFieldOutline.color = this.inputFieldOutline.color.FromHex(this.inputFieldOutlineActiveColor);
      }
      else
      {
        this.inputFieldOutline.color = this.inputFieldOutline.color.FromHex(this.inputFieldOutlineInactiveColor);
      }
    }

    private void OnInputFieldValueChanged(string value)
    {
      // One character is enough to lift the blocker, and deleting the last character puts it back.
      if (this.userInputField.text.Length >= 1)
      {
        this.SetBlockerState(false);
      }
      else
      {
        this.SetBlockerState(true);
      }
    }

    private void SetBlockerState(bool enabled)
    {
      buttonsBlocker.SetActive(enabled);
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
    /// </summary>
    /// <param name="buttonName">Button name.</param>
    public override void OnWindowButtonPressed(string buttonName)
    {
      switch (buttonName)
      {
        // The opener is passed as the success callback, so it runs only after the server confirms
        // the password.
        case Buttons.AdjustTimeLimitButton:
          this.ValidatePassword(this.OpenExtendTimePopup);
          break;
        case Buttons.DisableTimeLimitButton:
          this.ValidatePassword(this.OpenDisableTimeLimitConfirmationPopup);
          break;
        case Buttons.ForgotPasswordButton:
          this.OnForgotPasswordButtonWasClicked();
          break;
      }
    }

    /// <summary>
    /// Opens the disable time limit confirmation popup.
    /// </summary>
    private void OpenDisableTimeLimitConfirmationPopup()
    {
      // Passes this popup's type, which the confirmation popup's HandleArguments accepts as the
      // origin for its No button.
      WindowsManager.instance.OpenDisableTimeLimitConfirmationPopup(this.GetType());
    }

    /// <summary>
    /// Opens the extend time popup.
    /// </summary>
    private void OpenExtendTimePopup()
    {
      WindowsManager.instance.OpenUserTimeLimitExtendTimePopup();
    }

    /// <summary>
    /// Method called by the native side to indicate that the native back button was pressed
    /// </summary>
    public override void HandleNativeBackButtonPressed()
    {
      // Do nothing
    }

    public void HandleSC(UserTimeLimitResetSC command)
    {
      this.CloseWindow();
    }

    public void HandleSC(WindowRegisteredOpenSC command)
    {
      Type windowType = command.window.GetType();

      // Once the next step is open this instance is gone, so returning from the confirmation opens
      // a fresh expired popup through WindowsManager.
      if (windowType == typeof(UserTimeLimitExtendTimePopup) || windowType == typeof(UserTimeLimitDisableTimeLimitConfirmationPopup))
      {
        this.CloseWindow();
      }
    }
    
    private void OnForgotPasswordButtonWasClicked()
    {
      // Opens the password reset page outside the app through Application.OpenURL.
      Application.OpenURL("https://www.kidslearning.example/reset-password");
    }

    private void ValidatePassword(Action successCallback)
    {
      // A second tap while a request is pending is dropped rather than queued.
      if(this.requestInProgress == true)
      {
        return;
      }

      // Clears the previous attempt's error, which also lets Update return the outline to its
      // focus or idle color.
      this.errorText.gameObject.SetActive(false);
      this.requestInProgress = true;
      
      // The password is captured when the request starts, so edits made while waiting do not
      // affect it.
      var currentUserPassword = this.userInputField.text;

      Action<ValidatePassword> successPasswordComparison = (ValidatePassword payload) =>
      {
        // Unity's overloaded equality makes a destroyed window compare equal to null, so a reply
        // that arrives after the popup closed does nothing.
        if (this == null)
        {
          return;
        }

        if(payload.valid == true)
        {
          if(successCallback != null)
          {
            successCallback();
          }
        }
        else
        {
          // A wrong password shows the error text, and Update then paints the outline with the
          // error color.
          this.errorText.gameObject.SetActive(true);
        }

        this.requestInProgress = false;
      };

      Action<CYDAVIK.WebServices.V1.IEndpointError> errorPasswordComparison = (CYDAVIK.WebServices.V1.IEndpointError error) =>
      {
        if (this == null)
        {
          return;
        }

        Debug.LogError("ValidatePassword had an error: " + error.ToString());
        // Endpoint failures are shown with the same error text as a wrong password.
        this.errorText.gameObject.SetActive(true);
        this.requestInProgress = false;
      };

      Endpoints.Parent.ValidatePassword(currentUserPassword, successPasswordComparison, errorPasswordComparison);
    }
  }
}
