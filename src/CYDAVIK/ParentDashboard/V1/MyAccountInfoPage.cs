/*
 * Runs the parent account-information page, where one of three collapsible sections (email,
 * password, phone) can be open at a time to edit that value. A chevron tap toggles its dropdown,
 * DisableOtherDropdowns locks and dims the others and shows Done/Cancel, and InitAllInputFields
 * wipes every section so no entries carry over. Done validates only the open section, then hands
 * the value to MasterUserData with success and error callbacks that show or hide the loading
 * indicator, log analytics and refetch account info. The phone input's own text is hidden and
 * mirrored in a formatted Text, and the digit limits, placeholders and validation patterns all
 * depend on AppData.Market.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.DalneTia.Models.Parent;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.V1.AppData;
using Core.Localization.LinguaFranca.Runtime;
using TMPro;


namespace CYDAVIK.ParentDashboard.V1
{
	public partial class MyAccountInfoPage : GroupedPage, ISynapseListener<LoadPageSC>, ISynapseListener<NativeBackButtonPressedSC>
	{
        //These strings must match the contents of the GameObjects in the Scene
        readonly string HOME_PAGE_NAME = "ParentDashHome";
		readonly string CUSTOMER_SUPPORT_PAGE_NAME = "ParentCustomerSupport";

		////----------- constant names based on objects in the scene -------------------

		// text mesh pro display name (current)
		readonly string CURRENT_EMAIL_TEXT_NAME = "CurrentEmailText";

		// input fields
		readonly string NEW_EMAIL_INPUT_FIELD_NAME = "NewEmailInputField";
		readonly string CONFIRM_EMAIL_INPUT_FIELD_NAME = "ConfirmEmailInputField";

		// error text name
		readonly string EMAIL_ERROR_TEXT_NAME = "EmailErrorText";

		// current Password field
		readonly string CURRENT_PASSWORD_TEXT_NAME = "CurrentPasswordInputField";
		// input fields
		readonly string NEW_PASSWORD_INPUT_FIELD_NAME = "NewPasswordInputField";
		readonly string CONFIRM_PASSWORD_INPUT_FIELD_NAME = "ConfirmPasswordInputField";
		// error text name
		readonly string PASSWORD_ERROR_TEXT_NAME = "PasswordErrorText";

		// button
		readonly string DONE_BUTTON_NAME = "Done_button";
		readonly string CANCEL_BUTTON_NAME = "Cancel_button";

		// drop down button names
		readonly string PASSWORD_CHEVRON_NAME = "Password";
		readonly string EMAIL_CHEVRON_NAME = "EmailID";
		readonly string PHONE_NUMBER_CHEVRON_NAME = "PhoneNumber";
		// phone number field
		readonly string PHONE_NUMBER_INPUT_FIELD_NAME = "NewPhoneNumberInputField";
		readonly string CURRENT_PHONE_NUMBER_TEXT_NAME = "CurrentPhoneNumber";
		readonly string PHONE_NUMBER_ERROR_TEXT_NAME = "PhoneNumberErrorText";

		readonly string FORMATTED_TEXT_NAME = "FormattedPhoneText";

		/// <summary>
		/// Sentinel passed to DisableOtherDropdowns to close every section; it is never a key of
		/// m_dropDowns because keys come only from child names listed in m_childActions, so it
		/// always takes the "reset all" branch.
		/// </summary>
		readonly string NONE = "_";

		// tmp error strings
		TextMeshProUGUI m_emailErrorText;
		TextMeshProUGUI m_passwordErrorText;
		TextMeshProUGUI m_currentPhoneNumber;
		TextMeshProUGUI m_phoneNumberErrorText;

		//// input fields
		InputField m_newPhoneNumberTextField;
		InputField m_newEmailTextField;
		InputField m_confirmEmailTextField;
		InputField m_currentPasswordTextField;
		InputField m_newPasswordTextField;
		InputField m_confirmPasswordTextField;

		// button ref
		Button m_doneButton;
		Button m_cancelButton;

		// chevron button refs
		Button m_passwordChevronButton;
		Button m_emailChevronButton;
		Button m_phoneNumberChevronButton;

		TextMeshProUGUI m_currentEmailText;

		// color state
		ToggleDropdownColorState m_emailColorState;
		ToggleDropdownColorState m_passwordColorState;
		ToggleDropdownColorState m_phoneNumberColorState;

		/// <summary>
		/// Filled by SetupPointerEventHandler, keyed by the chevron GameObject name (Password,
		/// EmailID, PhoneNumber); the three toggle properties below return null until a matching
		/// child has been registered.
		/// </summary>
		Dictionary<String, ToggleDropdownAnimatorController> m_dropDowns = new Dictionary<string, ToggleDropdownAnimatorController>();

		bool m_allowValidateInput = true;

		bool m_allowPhoneInputFieldEdit = true;

		private ToggleDropdownAnimatorController PasswordToggle
		{
			get 
			{
                ToggleDropdownAnimatorController chev = null;
                m_dropDowns.TryGetValue(PASSWORD_CHEVRON_NAME, out chev);
                return chev;
			}
		}

		private ToggleDropdownAnimatorController PhoneNumberToggle
		{
			get 
			{
                ToggleDropdownAnimatorController chev = null;
                m_dropDowns.TryGetValue(PHONE_NUMBER_CHEVRON_NAME, out chev);
                return chev;
			}
		}

		private ToggleDropdownAnimatorController EmailToggle
		{
			get 
			{
                ToggleDropdownAnimatorController chev = null;
                m_dropDowns.TryGetValue(EMAIL_CHEVRON_NAME, out chev);
                return chev;
			}
		}

		/// <summary>
		/// For each registered dropdown, re-checks the kept key; when it is valid, the others are
		/// closed, and they stay interactable and bright only while the kept one is inactive
		/// (isActive becomes false == kept.IsActive). Example: after tapping Password so it ends up
		/// active, EmailID and PhoneNumber get isActive false and are disabled and dimmed, and
		/// Done/Cancel are shown; tapping it again so it is inactive re-enables them and hides the
		/// buttons.
		/// </summary>
		private void DisableOtherDropdowns(String dropdownToKeep)
		{
			foreach(String pItem in m_dropDowns.Keys)
			{
				if(!String.IsNullOrEmpty(dropdownToKeep) && m_dropDowns.ContainsKey(dropdownToKeep))
				{
					Boolean isActive = pItem == dropdownToKeep;

					if(!isActive)
					{
						m_dropDowns[pItem].DeActivate();
						// For a non-kept item isActive starts false, so this sets it to true
						// exactly when the kept dropdown is closed.
						isActive = isActive == m_dropDowns[dropdownToKeep].IsActive; // they should never both be true
					}
					else
					{
						// Done/Cancel visibility follows the kept dropdown's state, so the buttons
						// appear only while a section is open.
						ShowHideButtons(m_dropDowns[dropdownToKeep].IsActive);
					}

					SetDropdownGroupEnabledState(m_dropDowns[pItem], isActive);
					m_dropDowns[pItem].GetComponent<ToggleDropdownColorState>().SetColorState(isActive);
				}
				else
				{
					// Key empty, null or not registered (such as NONE): every section is closed,
					// re-enabled and reset to the active color.
					m_dropDowns[pItem].DeActivate();
					SetDropdownGroupEnabledState(m_dropDowns[pItem], true);
					m_dropDowns[pItem].GetComponent<ToggleDropdownColorState>().SetColorState(true);
				}
			}
		}

		///////////////// Refs to child actions ////////////////
		Dictionary<string, Action> m_childActions;

		protected override void Awake()
		{
			// Maps child object names to tap handlers; SetupPointerEventHandler reads this map, so
			// it has to exist before any base-class setup that calls it.
			m_childActions = new Dictionary<string, Action>
			{
				{ "BackButton",OnBackButton},  
				{ "HomeButton",OnHomeButton},
				{ "Cancel_button",OnCancelButton},
				{ "CustomerSupport",OnCustomerSupportButton},
				{ "Done_button",OnDoneButton},
				{ "Password",OnPasswordChevronClicked},
				{ "EmailID",OnEmailChevronClicked},
				{ "PhoneNumber",OnPhoneNumberChevronClicked},
			};

			m_currentEmailText = GetComponentByName<TextMeshProUGUI>(CURRENT_EMAIL_TEXT_NAME);

			m_emailErrorText = GetComponentByName<TextMeshProUGUI>(EMAIL_ERROR_TEXT_NAME);
			m_passwordErrorText = GetComponentByName<TextMeshProUGUI>(PASSWORD_ERROR_TEXT_NAME);
			m_phoneNumberErrorText = GetComponentByName<TextMeshProUGUI>(PHONE_NUMBER_ERROR_TEXT_NAME);

			m_currentPhoneNumber = GetComponentByName<TextMeshProUGUI>(CURRENT_PHONE_NUMBER_TEXT_NAME);

			m_newPhoneNumberTextField = GetComponentByName<InputField>(PHONE_NUMBER_INPUT_FIELD_NAME);
			m_newEmailTextField = GetComponentByName<InputField>(NEW_EMAIL_INPUT_FIELD_NAME);
			m_confirmEmailTextField = GetComponentByName<InputField>(CONFIRM_EMAIL_INPUT_FIELD_NAME);
			m_currentPasswordTextField = GetComponentByName<InputField>(CURRENT_PASSWORD_TEXT_NAME);
			m_newPasswordTextField = GetComponentByName<InputField>(NEW_PASSWORD_INPUT_FIELD_NAME);
			m_confirmPasswordTextField = GetComponentByName<InputField>(CONFIRM_PASSWORD_INPUT_FIELD_NAME);

			m_doneButton = GetComponentByName<Button>(DONE_BUTTON_NAME);
			m_cancelButton = GetComponentByName<Button>(CANCEL_BUTTON_NAME);

			m_passwordChevronButton = GetComponentByName<Button>(PASSWORD_CHEVRON_NAME);
			m_emailChevronButton = GetComponentByName<Button>(EMAIL_CHEVRON_NAME);
			m_phoneNumberChevronButton = GetComponentByName<Button>(PHONE_NUMBER_CHEVRON_NAME);

			// m_formattedText is the visible copy of the phone input; the field's own text is made
			// transparent below.
			m_formattedText = GetComponentByName<Text>(FORMATTED_TEXT_NAME);

			if(m_newPhoneNumberTextField == null)
			{
				Debug.LogError("phone number input field is null");
			}
			if(m_currentPhoneNumber == null)
			{
				Debug.LogError("current phone number display text is null");
			}
			if(m_currentEmailText == null)
			{
				Debug.LogError("current email text is null");
			}
			if(m_emailErrorText == null)
			{
				Debug.LogError("email error text is null");
			}
			if(m_passwordErrorText == null)
			{
				Debug.LogError("password error text is null");
			}
			if(m_newEmailTextField == null)
			{
				Debug.LogError("new email text is null");
			}
			if(m_confirmEmailTextField == null)
			{
				Debug.LogError("confirm email text is null");
			}
			if(m_currentPasswordTextField == null)
			{
				Debug.LogError("current password text is null");
			}
			if(m_newPasswordTextField == null)
			{
				Debug.LogError("new password text is null");
			}
			if(m_confirmPasswordTextField == null)
			{
				Debug.LogError("confirm password text is null");
			}
			if(m_doneButton == null)
			{
				Debug.LogError("done button is null");
			}
			if(m_cancelButton == null)
			{
				Debug.LogError("cancel button is null");
			}
			if(m_passwordChevronButton == null)
			{
				Debug.LogError("password chevron button is null");
			}
			if(m_emailChevronButton == null)
			{
				Debug.LogError("email chevron button is null");
			}

			if(m_newPhoneNumberTextField != null)
			{
				// Integer validation and the number pad keep entries numeric, and the character
				// limit is the bare digit count for the market (e.g. 10 for US), without dashes.
				m_newPhoneNumberTextField.contentType = InputField.ContentType.Custom;
				m_newPhoneNumberTextField.lineType = InputField.LineType.SingleLine;
				m_newPhoneNumberTextField.inputType = InputField.InputType.Standard;
				m_newPhoneNumberTextField.keyboardType = TouchScreenKeyboardType.NumberPad;
				m_newPhoneNumberTextField.characterValidation = InputField.CharacterValidation.Integer;
				m_newPhoneNumberTextField.characterLimit = GetPhoneDigitLimit(AppData.Market);

				// The typed digits are drawn transparent; OnValueChangedPhoneNumber writes the
				// formatted version into m_formattedText, which the user sees instead.
				m_newPhoneNumberTextField.textComponent.color = Color.clear;
				m_newPhoneNumberTextField.onValueChanged.AddListener(OnValueChangedPhoneNumber);

				Text placehold = m_newPhoneNumberTextField.placeholder.GetComponent<Text>();
				placehold.text = GetPhonePlaceholder();
			}

			if(m_newPasswordTextField != null)
			{
				m_newPasswordTextField.onEndEdit.AddListener(OnEnteredNewPassword);
			}

			// Clears all sections and shows the cached current email and phone; Done and Cancel
			// stay hidden until a section is opened.
			InitAllInputFields();
			InitCurrentSettingsFields();

			m_doneButton.gameObject.SetActive(false);
			m_cancelButton.gameObject.SetActive(false);

			// Base setup runs last, after every reference and listener on this page is in place.
			base.Awake();
		}

		/// <summary>
		/// Fills the "current" labels from account data already cached in MasterUserData, without a
		/// web request; the phone must be all digits for Convert.ToInt64 to succeed.
		/// </summary>
		private void InitCurrentSettingsFields()
		{
			GetMyAccountInfo myAccountInfo = UserDataManager.instance.MasterUserData.GetMyAccountInfoData;
			if(myAccountInfo.myAccountInfo != null)
			{
				if(!String.IsNullOrEmpty(myAccountInfo.myAccountInfo.phone))
				{
					m_currentPhoneNumber.text = String.Format(GetPhoneFormatting(myAccountInfo.myAccountInfo.phone, true), Convert.ToInt64(myAccountInfo.myAccountInfo.phone));
				}

				if(!String.IsNullOrEmpty(myAccountInfo.myAccountInfo.email))
				{
					m_currentEmailText.text = myAccountInfo.myAccountInfo.email;
				}
			}
		}

		int DashCount(string s)
		{
			int c = 0;
			for(int i = 0; i < s.Length; i++)
			{
				if(s[i] == '-')
				{
					c++;
				}
			}
			return c;
		}

		Coroutine m_removeDashesCoroutine;

		int m_oldOnValueChangedPhoneLength = 0;
		int m_oldOnValidateInputPhoneLength = 0;
		// last selection start pos after a field scheme
		int m_lastSelectionStartPos = 0;
		int m_lastSelectionEndPos = 0;
		// Im not sure what else to call this
		// this is the length of the text after schemed
		// (the length of the text that the validate function will pass)
		int m_lengthToMatchValidate = 0;

		/// <summary>
		/// Formats only when no formatting coroutine reference is held.
		/// </summary>
		void OnValueChangedPhoneNumber(string val)
		{
			if(m_removeDashesCoroutine == null)
			{
				m_removeDashesCoroutine = StartCoroutine(UpdateFormattedText(val));
			}
		}

		/// <summary>
		/// Yields one frame at a time until the field's text equals the value this run was started
		/// with, then shows the formatted number, or clears the display for an empty field.
		/// </summary>
		System.Collections.IEnumerator UpdateFormattedText(string val)
		{
            while(val != m_newPhoneNumberTextField.text)
            {
                yield return null;
            }

            if(!String.IsNullOrEmpty(val))
            {
                m_formattedText.text = String.Format(GetPhoneFormatting(val, true), Convert.ToInt64(val));
            }
            else
            {
                m_formattedText.text = String.Empty;
            }

            // Clearing the reference lets OnValueChangedPhoneNumber start the next formatting run.
            m_removeDashesCoroutine = null;
		}

		/// <summary>
		/// Validates the password section as soon as editing of the new password ends, so error
		/// text appears before Done is pressed.
		/// </summary>
		void OnEnteredNewPassword(string val)
		{
			CheckPassword(m_currentPasswordTextField.text, val, m_confirmPasswordTextField.text);
		}


		void PhoneUnitTests()
		{
			CheckAndPrint("13800000000", MarketInfo.CN);
			CheckAndPrint("13900000000", MarketInfo.CN);
			CheckAndPrint("15000000000", MarketInfo.CN);
			CheckAndPrint("85260000000", MarketInfo.CN);

			Debug.Log("JP test:");

			CheckAndPrint("03011112222", MarketInfo.JP);
			CheckAndPrint("02011112222", MarketInfo.JP);
			CheckAndPrint("03011112222", MarketInfo.JP);
		}

		void CheckAndPrint(string str, MarketInfo info)
		{
			Debug.Log(str + " evaluates to " + CheckPhoneNumber(str, info));
		}
		/// <summary>
		/// Lazily caches the color component from the email toggle; returns null while that toggle
		/// is not yet registered.
		/// </summary>
		private ToggleDropdownColorState EmailColorState
		{
			get 
			{
				if(m_emailColorState == null && EmailToggle != null)
				{
					m_emailColorState = EmailToggle.GetComponent<ToggleDropdownColorState>();
				}

				return m_emailColorState;
			}
		}

		private ToggleDropdownColorState PasswordColorState
		{
			get 
			{
				if(m_passwordColorState == null && PasswordToggle != null)
				{
					m_passwordColorState = PasswordToggle.GetComponent<ToggleDropdownColorState>();
				}

				return m_passwordColorState;
			}
		}

		private ToggleDropdownColorState PhoneNumberColorState
		{
			get 
			{
				if(m_phoneNumberColorState == null && PhoneNumberToggle != null)
				{
					m_phoneNumberColorState = PhoneNumberToggle.GetComponent<ToggleDropdownColorState>();
				}

				return m_phoneNumberColorState;
			}
		}

		/// <summary>
		/// Every time the page is shown, all sections start closed, enabled and in their active
		/// color.
		/// </summary>
		protected override void OnEnable()
		{
			base.OnEnable();
			ResetColorStates();

			DisableOtherDropdowns(NONE);
		}

		/// <summary>
		/// Toggles first so DisableOtherDropdowns sees the new IsActive value; all input fields are
		/// cleared before it runs so their color reset does not undo the dimming, which also drops
		/// any half-typed entries in the section being closed.
		/// </summary>
		void OnPasswordChevronClicked()
		{
			PasswordToggle.OnClicked();
			InitAllInputFields();

			DisableOtherDropdowns(PASSWORD_CHEVRON_NAME);
		}

		void OnEmailChevronClicked()
		{
			EmailToggle.OnClicked();
			InitAllInputFields();

			DisableOtherDropdowns(EMAIL_CHEVRON_NAME);
		}

		void OnPhoneNumberChevronClicked()
		{
			PhoneNumberToggle.OnClicked();
			InitAllInputFields();

			DisableOtherDropdowns(PHONE_NUMBER_CHEVRON_NAME);
		}

		void ResetColorStates()
		{
			if(PasswordColorState != null)
			{
				PasswordColorState.SetColorState(true);
			}

			if(EmailColorState != null)
			{
				EmailColorState.SetColorState(true);
			}

			if(PhoneNumberColorState != null)
			{
				PhoneNumberColorState.SetColorState(true);
			}
		}

		/// <summary>
		/// On leaving page
		/// </summary>
		public void OnHomeButton()
		{
			InitAllInputFields();

			Transmitter.instance.Send(new LoadSceneSC(HOME_PAGE_NAME, null));
		}

		void OnBackButton()
		{
			OnBackButtonClicked();
		}

		/// <summary>
		/// sendEvent is false when this is reached from HandleSC, so the handler does not send the
		/// same back-button command it is answering.
		/// </summary>
		void OnBackButtonClicked(bool sendEvent = true)
		{
			InitAllInputFields();

			if(sendEvent)
			{
				Transmitter.instance.Send(new NativeBackButtonPressedSC());
			}
		}

		/// <summary>
		/// Discards entries and closes every section, hiding Done and Cancel.
		/// </summary>
		void OnCancelButton()
		{
			InitAllInputFields();
			ResetAllChevronStates();
		}

		void OnCustomerSupportButton()
		{
			InitAllInputFields();

			Transmitter.instance.Send(new LoadSceneSC(CUSTOMER_SUPPORT_PAGE_NAME, null));
		}

		void OnDoneButton()
		{
			Done(m_newEmailTextField.text, m_confirmEmailTextField.text, m_currentPasswordTextField.text, 
				m_newPasswordTextField.text, m_confirmPasswordTextField.text, m_newPhoneNumberTextField.text);
		}

		/// <summary>
		/// Update email, password, or phone and returns to home screen
		/// </summary>
		private void Done(string p_email, string p_confirmEmail, string p_oldPassword, string p_newPassword, string p_confirmPassword, string p_phoneNumber)
		{
			// Only one branch runs. A section must be open and its check must pass; a failing
			// check has already shown its own error text. The password branch first asks the
			// server to verify the old password, and OnPasswordValidated performs the update.
			if(EmailToggle.IsActive && CheckEmail(p_email, p_confirmEmail))
			{
				AnalyticsReceiver.instance.LogClickEvent("native parents:native my account:native account information:native edit email: native done");
				UpdateAccountEmail(p_email);
			}
			else if(PasswordToggle.IsActive && CheckPassword(p_oldPassword, p_newPassword, p_confirmPassword))
			{
				AnalyticsReceiver.instance.LogClickEvent("native parents:native my account:native account information:native edit password:native done");
				ValidatePassword(p_oldPassword);
			}
			else if(PhoneNumberToggle.IsActive && CheckPhoneNumber(p_phoneNumber, AppData.Market))
			{
				AnalyticsReceiver.instance.LogClickEvent("native parents:native my account:native account information:native edit phone number:native done");
				UpdateAccountPhoneNumber(p_phoneNumber);
			}
		}

		private void UpdateAccountPhoneNumber(string p_phoneNumber)
		{
			// Strips everything but digits before sending, e.g. "555-123-4567" becomes
			// "5551234567".
			var cleaned = new string(p_phoneNumber.Where(Char.IsDigit).ToArray());

			LoadingIndicatorHandler.instance.ShowProgressIndicator();

			//The above variables are stored as new User information, send the information to the web service
			UserDataManager.instance.MasterUserData.SetMyAccountInfoPhoneOnly(cleaned, OnPhoneNumberUpdated, OnPhoneNumberUpdateError);

			// The field is cleared right after the request is sent, not when the response arrives.
			CleanPhoneNumberField();
		}

		private void ValidatePassword(string p_password)
		{
			LoadingIndicatorHandler.instance.ShowProgressIndicator();
			UserDataManager.instance.MasterUserData.ValidatePassword(p_password, OnPasswordValidated, OnPasswordValidatedError);
		}

		private void GetMyAccountInfo()
		{
			LoadingIndicatorHandler.instance.ShowProgressIndicator();
			UserDataManager.instance.MasterUserData.GetMyAccountInfo(OnGetMyAccountInfo, OnGetMyAccountInfoError);
		}

		private void UpdateAccountEmail(string p_email)
		{
			LoadingIndicatorHandler.instance.ShowProgressIndicator();

			//The above variables are stored as new User information, send the information to the web service
			UserDataManager.instance.MasterUserData.SetMyAccountInfoEmailOnly(p_email, OnSetMyAccountEmail, OnSetEmailError);

			CleanEmailFields();
		}

		private void UpdateAccountPassword(string p_oldPassword, string p_newPassword)
		{
			LoadingIndicatorHandler.instance.ShowProgressIndicator();

			//The above variables are stored as new User information, send the information to the web service
			UserDataManager.instance.MasterUserData.UpdateAccountPassword(p_oldPassword, p_newPassword, OnAccountPasswordUpdated, OnAccountPasswordUpdatedError);

			CleanPasswordFields();
		}

		/// <summary>
		/// On success, refetches account info so the current-phone label updates through
		/// OnGetMyAccountInfo, then closes all sections.
		/// </summary>
		private void OnPhoneNumberUpdated(SetMyAccountInfo p_payload)
		{
			AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@myAccount:phone number:update"));

			GetMyAccountInfo();

			ResetAllChevronStates();

			FinishUpdatePhoneNumber();
		}

		/// <summary>
		/// Only the first server error message is logged; nothing is shown in the phone error text.
		/// </summary>
		private void OnPhoneNumberUpdateError(IEndpointError errorPayload)
		{
			if(errorPayload.ResponseErrors() != null && errorPayload.ResponseErrors().Count > 0)
			{
				ResponseError responseError = errorPayload.ResponseErrors()[0];
				if (!string.IsNullOrEmpty (responseError.errorMessage)) {
					Debug.LogError(errorPayload.ResponseErrors()[0].errorMessage);
				}
			}

			FinishUpdatePhoneNumber();
		}

		void FinishUpdatePhoneNumber()
		{
			LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
		}

		/// <summary>
		/// Reads the new password from the field rather than from Done's arguments; the fields
		/// still hold those values because ValidatePassword does not clear them.
		/// </summary>
		private void OnPasswordValidated(ValidatePassword p_payload)
		{
			if(p_payload.valid)
			{
				AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@myAccount:password:update"));
				// Send updated password
				UpdateAccountPassword(m_currentPasswordTextField.text, m_newPasswordTextField.text);
			}
			else
			{
				// Old password incorrect
				SetPasswordErrorText("Current password is Incorrect");
			}
			FinishOnPasswordValidated();
		}

		private void OnPasswordValidatedError(IEndpointError error)
		{
			if(error.ResponseErrors() != null && error.ResponseErrors().Count > 0 && !string.IsNullOrEmpty(error.ResponseErrors()[0].errorMessage))
			{
				Debug.LogError(error.ResponseErrors()[0].errorMessage);
			}
			else
			{
				Debug.LogError("Password validation request failed.");
			}
			SetPasswordErrorText("Unable to verify your password. Please try again.");
			FinishOnPasswordValidated();
		}

		private void FinishOnPasswordValidated()
		{
			LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
		}

		/// <summary>
		/// Bare digit count per market: US 10, CN 11, JP 11, anything else 13. With
		/// includeDashCount, the dashes of the placeholder for AppData.Market are added, not those
		/// for info, e.g. US gives 10 + 2 = 12.
		/// </summary>
		private int GetPhoneDigitLimit(MarketInfo info, bool includeDashCount = false)
		{
			int length = 11;

			switch(info)
			{
				case MarketInfo.US:
					{
						length = 10;
						break;
					}

				case MarketInfo.CN:
					{
						length = 11;
						break;
					}

				case MarketInfo.JP:
					{
						length = 11;
						break;
					}

				default:
					{
						length = 13;
						break;
					}
			}

			if(includeDashCount)
			{
				length += GetPhonePlaceholder().Count(x=>x == '-');
			}

			return length;
		}

		/// <summary>
		/// Placeholder pattern for AppData.Market; CN and JP use XXX-XXXX-XXXX (two dashes), and US
		/// and other markets use XXX-XXX-XXXX.
		/// </summary>
		string GetPhonePlaceholder()
		{
			string ph_value = string.Empty;

			switch(AppData.Market)
			{
				case MarketInfo.US:
					{
						ph_value = "XXX-XXX-XXXX";
						break;
					}

				case MarketInfo.CN:
					{
						ph_value = "XXX-XXXX-XXXX";
						break;
					}

				case MarketInfo.JP:
					{
						ph_value = "XXX-XXXX-XXXX";
						break;
					}

				default:
					{
						ph_value = "XXX-XXX-XXXX";
						break;
					}
			}

			return ph_value;
		}

		/// <summary>
		/// Callback for GetMyAccountInfo; updates the current email and phone labels and remembers
		/// the phone only when it is valid for the market.
		/// </summary>
		private void OnGetMyAccountInfo(GetMyAccountInfo p_payload)
		{
			// get current, display the phone number and current email
			if(m_currentEmailText != null)
			{
				m_currentEmailText.text = p_payload.myAccountInfo.email;

				if(!String.IsNullOrEmpty(p_payload.myAccountInfo.phone))
				{
					// A stored phone that fails the market check is shown raw instead of being
					// formatted.
					if(CheckPhoneNumber(p_payload.myAccountInfo.phone, AppData.Market))
					{
						// hold last known phone number for resetting fields
						m_lastKnownPhone = p_payload.myAccountInfo.phone;

						string formatted = String.Format(GetPhoneFormatting(null, false), Convert.ToInt64(m_lastKnownPhone));
						
						m_currentPhoneNumber.text = formatted;
					}
					else
					{
						m_currentPhoneNumber.text = p_payload.myAccountInfo.phone;
					}
				}
				else
				{
					m_currentPhoneNumber.text = string.Empty;
				}
			}
			else
			{
				Debug.LogError("CurrentEmailText reference not found in MyAccountInfo!");
			}

			// Runs after CheckPhoneNumber, so a failed check on the stored phone does not leave
			// the phone error text visible.
			InitAllInputFields();
			FinishOnGetMyAccountInfo();
		}

		private void OnGetMyAccountInfoError(IEndpointError error)
		{
			FinishOnGetMyAccountInfo();
		}

		private void FinishOnGetMyAccountInfo()
		{
			LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
		}

		/// <summary>
		/// Analytics and chevron reset happen before the refetch, which updates the current-email
		/// label.
		/// </summary>
		private void OnSetMyAccountEmail(SetMyAccountInfo p_payload)
		{
			AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@myAccount:email:update"));
			ResetAllChevronStates();
			GetMyAccountInfo();
			FinishOnSetMyAccountInfo();
		}

		private void OnSetEmailError(IEndpointError errorPayload)
		{
			if(errorPayload.ResponseErrors() != null && errorPayload.ResponseErrors().Count > 0)
			{
				ResponseError responseError = errorPayload.ResponseErrors()[0];
				if (!string.IsNullOrEmpty (responseError.errorMessage)) {
					Debug.LogError(errorPayload.ResponseErrors()[0].errorMessage);
				}
			}
			FinishOnSetMyAccountInfo();
		}

		private void FinishOnSetMyAccountInfo()
		{
			LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
		}

		private void OnAccountPasswordUpdated(UpdateAccountPassword p_payload)
		{
			// The password error label doubles as the success message; ResetAllChevronStates does
			// not clear it, so it stays until the password fields are next cleaned.
			SetPasswordErrorText("Password updated");
			ResetAllChevronStates();
			FinishOnAccountPasswordUpdated();
		}

		private void OnAccountPasswordUpdatedError(IEndpointError errorPayload)
		{
			if(errorPayload.ResponseErrors() != null && errorPayload.ResponseErrors().Count > 0)
			{
				ResponseError responseError = errorPayload.ResponseErrors()[0];
				if (!string.IsNullOrEmpty (responseError.errorMessage)) {
					Debug.LogError(errorPayload.ResponseErrors()[0].errorMessage);
				}
			}
			FinishOnAccountPasswordUpdated();
		}

		private void FinishOnAccountPasswordUpdated()
		{
			LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
		}

		/// <summary>
		/// Checks run in order (old, new, confirm present; new equals confirm; length of at least
		/// 5; at least one non-digit), and the first failure sets its message. Example: "12345"
		/// fails with the letters message, "1234a" passes, and any non-digit such as "1234!" also
		/// counts.
		/// </summary>
		private bool CheckPassword(string p_oldPassword, string p_newPassword, string p_confirmPassword)
		{
			if(!string.IsNullOrEmpty(p_oldPassword))
			{
				if(!string.IsNullOrEmpty(p_newPassword))
				{
					if(!string.IsNullOrEmpty(p_confirmPassword))
					{
						if(p_newPassword == p_confirmPassword)
						{
							if(p_newPassword.Length >= 5)
							{
								// new password must contain at least one character that is not a digit

								foreach(char c in p_newPassword)
								{
									if(!Char.IsDigit(c))
									{
										// at least one char is not a digit
										return true;
									}
								}

								// Reached only when every character was a digit; execution falls
								// through to the final return false.
								SetPasswordErrorText("Your password needs to include letters.");
							}
							else
							{
								SetPasswordErrorText("Please create a password that is 5 or more characters long.");
								return false;
							}
						}		
						else
						{
							SetPasswordErrorText("Please try re-entering your new password.");	
							return false;
						}
					}
					else
					{
						SetPasswordErrorText("Please confirm your new password.");
						return false;
					}
				}
				else
				{
					SetPasswordErrorText("Please enter your new password.");
					return false;
				}
			}
			else
			{
				// An empty current password only logs a warning; no message appears on screen.
				Debug.LogWarning("Please try entering your password again.");
			}
			return false;
		}

		/// <summary>
		/// Validates the digits-only form of the input against a market pattern and requires its
		/// length to equal GetPhoneDigitLimit; a failure shows the phone error text, and a success
		/// leaves it as it was.
		/// </summary>
		bool CheckPhoneNumber(string p_phoneNumber, MarketInfo info)
		{
			string clean = new string(p_phoneNumber.Where(Char.IsDigit).ToArray());

			bool passed = true;

			string regEx = string.Empty;

			switch(info)
			{
				case MarketInfo.US:
					{
						// The US pattern tolerates an optional leading digit and separators, but
						// the 10-digit length check below rejects 11 digits, e.g. "(555) 123-4567"
						// passes while "15551234567" fails.
						regEx = "^([0-9]( |-)?)?(\\(?[0-9]{3}\\)?|[0-9]{3})( |-)?([0-9]{3}( |-)?[0-9]{4}|[a-zA-Z0-9]{7})$";
						break;
					}

				case MarketInfo.CN:
					{
						regEx = "^(13[0-9]|14[57]|15[012356789]|17[0678]|18[0-9])[0-9]{8}$";
						// Mainland check: 13800000000 matches the 138 prefix plus 8 digits. On
						// failure the pattern is switched to Hong Kong, where 85260000000 is 852,
						// then 6, then 7 digits, also 11 digits.
						passed = Regex.Match(clean, regEx).Success && clean.Length == GetPhoneDigitLimit(info);

						if(!passed)
						{
							// if not a mainland China number, check if its hong kong has three leading 852
							regEx = "^(852)[569]{1}[0-9]{7}$";
						}

						break;
					}

				case MarketInfo.JP:
					{
						// JP: 0, one of 2/3/4/6/7/8/9, then 0 and 8 more digits, 11 in all, e.g.
						// 09012345678.
						regEx = "^0[2346789]0[0-9]{8}$";
						break;
					}
			}

			// For markets without a case regEx stays empty, and an empty pattern matches any
			// string, so only the 13-digit length decides.
			passed = Regex.Match(clean, regEx).Success && clean.Length == GetPhoneDigitLimit(info);

			if(!passed)
			{
				SetPhoneNumberErrorText("Please enter a valid phone number.");
			}

			return passed;
		}

		/// <summary>
		/// Both entries must be present and identical; a missing confirmation shows the same "does
		/// not match" message as a mismatch.
		/// </summary>
		bool CheckEmail(string p_email, string p_confirmEmail)
		{
			if(!string.IsNullOrEmpty(p_email))
			{
				if(!string.IsNullOrEmpty(p_confirmEmail))
				{
					// valid email address
					if(p_email == p_confirmEmail)
					{
						string emailRegEx = @"^(?!\.)(""([^""\r\\]|\\[""\r\\])*""|([-a-z0-9!#$%&'*+/=?^_`{|}~]|(?<!\.)\.)*)(?<!\.)@[a-z0-9][\w\.-]*[a-z0-9]\.[a-z][a-z\.]*[a-z]$";
						Regex matchRegex = new Regex(emailRegEx, RegexOptions.IgnoreCase);
						if(matchRegex.IsMatch(p_email))
						{
							return true;
						}
						else
						{
							// not valid ref: http://stackoverflow.com/questions/1365407/c-sharp-code-to-validate-email-address
							SetEmailErrorText("Please enter a valid email address.");
							return false;
						}
					}
					else
					{
						SetEmailErrorText("This email address does not match.");
						return false;
					}	
				}
				else
				{
					SetEmailErrorText("This email address does not match.");
					return false;
				}
			}
			else
			{
				SetEmailErrorText("Please enter your email address.");
			}
			return false;
		}

		/// <summary>
		/// Shows the label and sets the English message; outside en_US the label's translation
		/// component, if present, is refreshed so the new text is translated.
		/// </summary>
		void SetPasswordErrorText(string p_text)
		{
			m_passwordErrorText.transform.gameObject.SetActive(true);
			m_passwordErrorText.text = p_text;

			if(TranslationManager.instance.currentLanguage_parent_dashboard != Language.en_US)
			{
				TextToTranslate_ParentDashboard ttt = m_passwordErrorText.transform.gameObject.GetComponent<TextToTranslate_ParentDashboard>();
				
				if(ttt != null)
				{
					ttt.RefreshDumpKeyAndTranslate();
				}
			}
		}

		void SetEmailErrorText(string p_text)
		{
			m_emailErrorText.transform.gameObject.SetActive(true);
			m_emailErrorText.text = p_text;

			if(TranslationManager.instance.currentLanguage_parent_dashboard != Language.en_US)
			{
				TextToTranslate_ParentDashboard ttt = m_emailErrorText.transform.gameObject.GetComponent<TextToTranslate_ParentDashboard>();

				if(ttt != null)
				{
					ttt.RefreshDumpKeyAndTranslate();
				}
			}
		}

		void SetPhoneNumberErrorText(string p_text)
		{
			m_phoneNumberErrorText.transform.gameObject.SetActive(true);
			m_phoneNumberErrorText.text = p_text;

			if(TranslationManager.instance.currentLanguage_parent_dashboard != Language.en_US)
			{
				TextToTranslate_ParentDashboard ttt = m_phoneNumberErrorText.transform.gameObject.GetComponent<TextToTranslate_ParentDashboard>();

				if(ttt != null)
				{
					ttt.RefreshDumpKeyAndTranslate();
				}
			}
		}

		/// <summary>
		/// Resets colors and empties all three sections, including their error labels.
		/// </summary>
		void InitAllInputFields()
		{
			ResetColorStates();

			CleanPhoneNumberField();
			CleanPasswordFields();
			CleanEmailFields();
		}

		string m_lastKnownPhone = string.Empty;

		Text m_formattedText;
		/// <summary>
		/// Also reloads m_lastKnownPhone from the cached account data and restores the market
		/// placeholder, since the input's own text is hidden and the formatted copy is cleared.
		/// </summary>
		void CleanPhoneNumberField()
		{
			m_lastKnownPhone = UserDataManager.instance.MasterUserData.GetMyAccountInfoData.myAccountInfo.phone;
			// clear field
			m_newPhoneNumberTextField.text = string.Empty;
			m_phoneNumberErrorText.text = string.Empty;
			m_formattedText.text = string.Empty;

			Text placehold = m_newPhoneNumberTextField.placeholder.GetComponent<Text>();
			placehold.text = GetPhonePlaceholder();
			placehold.enabled = true;

			m_phoneNumberErrorText.transform.gameObject.SetActive(false);
		}

		void CleanPasswordFields()
		{
			// clear fields
			m_currentPasswordTextField.text = string.Empty;
			m_newPasswordTextField.text = string.Empty;
			m_confirmPasswordTextField.text = string.Empty;
			m_passwordErrorText.text = string.Empty;
			m_passwordErrorText.transform.gameObject.SetActive(false);
		}

		void CleanEmailFields()
		{
			// clear email fields
			m_newEmailTextField.text = string.Empty;
			m_confirmEmailTextField.text = string.Empty;
			m_emailErrorText.text = string.Empty;
			m_emailErrorText.transform.gameObject.SetActive(false);
		}

		/// <summary>
		/// Helper function for getting the specified component. Note
		/// that T needs be marked explicit.
		/// </summary>
		///
		/// <param name="p_objectName">Object name</param>
		///
		/// <returns>Returns the component</returns>
		public T GetComponentByName<T>(string p_objectName)
		{
			// Searches this object and all descendants, inactive ones included, and takes the
			// first Transform whose name matches exactly.
			Component[] m_components = transform.GetComponentsInChildren<Transform>(true);

			foreach(Transform m_component in m_components)
			{
				if(m_component.name == (p_objectName))
				{
					// If the matching object lacks a T component, the result is null with no
					// warning.
					return m_component.GetComponent<T>();
				}
			}

			Debug.LogWarning("No object name " + p_objectName + " was found in " + transform.name);
			return default(T);
		}

		/// <summary>
		/// Only children named in m_childActions get a tap handler, and their toggle controllers
		/// are registered in m_dropDowns under the child's name; a second registration under the
		/// same name is logged and ignored.
		/// </summary>
		protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
		{
			Action action;
			if (m_childActions.TryGetValue(child.name,out action))
			{
				Debug.LogWarning("Setting up handler to button " + child.name);

				// attach handler
				pointerEventHandler.OnTapAction += action;

				// Get all ToggleDropdownAnimatorController
				ToggleDropdownAnimatorController[] cs = child.GetComponents<ToggleDropdownAnimatorController>();

				if(cs != null && cs.Length > 0)
				{
					foreach(ToggleDropdownAnimatorController tddc in cs)
					{
						if(!m_dropDowns.ContainsKey(tddc.gameObject.name))
						{
							m_dropDowns.Add(tddc.gameObject.name, tddc);
						}
						else
						{
							Debug.LogError("Duplicate ToggleDropdownAnimatorController entry in m_dropDowns: ParentSettingsUserProfilePage");
						}
					}
				}
			}
		}

		/// <summary>
		/// Closes and re-enables every section and hides Done/Cancel, leaving field contents as
		/// they are.
		/// </summary>
		void ResetAllChevronStates()
		{
			DisableOtherDropdowns(NONE);
			ShowHideButtons(false);
		}

		void ShowHideButtons(bool val)
		{
			m_doneButton.gameObject.SetActive(val);
			m_cancelButton.gameObject.SetActive(val);
		}

		/// <summary>
		/// Disables both the tap handler and the Button so a locked chevron ignores input.
		/// </summary>
		void SetDropdownGroupEnabledState(ToggleDropdownAnimatorController p_tddc, bool val)
		{
			p_tddc.GetComponent<PointerEventHandler>().enabled = val;
			p_tddc.GetComponent<Button>().interactable = val;
		}

		public void HandleSC(NativeBackButtonPressedSC command)
		{
            // Reacts only while this page is showing, and clears fields without sending the
            // command again.
            if(IsShowing)
			OnBackButtonClicked(false);
		}

		public void HandleSC(LoadPageSC command)
		{
			// Logs the page-view analytics event only for the MyAccountInfo page.
			if(command.m_page == "MyAccountInfo")
			{
				ViewAnalyticsEvent myAccountInfoViewAnalytics = new ViewAnalyticsEvent("native member::native parents::native my account::native account information", "native member::native parents", "native member::native parents::native my account::native account information", false, null, null);
				AnalyticsReceiver.instance.LogEvent(myAccountInfoViewAnalytics);
			}
		}
	}
}
