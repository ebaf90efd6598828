/*
 * Manual test harness that calls the parent-account requests of MasterUserDataManager and logs
 * what comes back. Start caches the manager from the UserDataManager singleton. RunTests must run
 * after Start, because mudm is set only there, and it fires each Test method in a fixed order.
 * Most tests send one plausible request and one or more with malformed input. Every request gets a
 * pair of handlers that log either the payload's ToString on success or the IEndpointError's
 * ToString on failure. Nothing is asserted, so the results are read from the Unity console.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.DalneTia.Models.Parent;
using CYDAVIK.WebServices.V1;

public class TestParentEndpoints : MonoBehaviour
{
    /// <summary>
    /// This field is set only in Start and is null until then. Any Test method called earlier
    /// throws NullReferenceException on its first request.
    /// </summary>
    MasterUserDataManager mudm;

    // Use this for initialization
    void Start ()
    {
        // This reads through the singleton, so UserDataManager.instance must exist before this
        // component starts, or this line throws.
        mudm = UserDataManager.instance.MasterUserData;
    }

    /// <summary>
    /// Requests go out in this order, and RunTests does not wait for earlier responses before
    /// starting the next test.
    /// </summary>
    public void RunTests()
    {
        TestSetParentSettingsLanguage();
        TestGetParentSettingsLanguage();
        TestGetBillingInfo();
        TestGetMyAccountInfo();
        TestGetSubscriptionInfo();
        TestGetTransactionHistory();
        TestSetMyAccountInfo();
        TestUpdateAccountPassword();
        TestUpdateBillingMethod();
        TestDeleteChild();
        TestGetChildrenInfo();
        TestGetUserSettings();
        TestResetChildPath();
        TestSetUserSettings();
        TestValidatePassword();
    }

    void TestSetParentSettingsLanguage()
    {
        // This call sends a two-letter language code. The next one sends free text, so if the
        // service rejects it, the error handler's logging is exercised.
        mudm.SetParentSettingsLanguage("en", OnSetParentSettingsLanguageSuccess, OnSetParentSettingsLanguageError, false, null, null);
        mudm.SetParentSettingsLanguage("INVALID DATA", OnSetParentSettingsLanguageSuccess, OnSetParentSettingsLanguageError, false, null, null);
    }

    /// <summary>
    /// The success and error handlers below all follow this pattern. The callback's parameter type
    /// sets which payload class the manager must supply, and only its ToString is logged.
    /// </summary>
    void OnSetParentSettingsLanguageSuccess(SetParentSettingsLanguage payload)
    {
        Debug.Log("OnSetParentSettingsLanguageSuccess | Payload contents: " + payload.ToString());
    }

    void OnSetParentSettingsLanguageError(IEndpointError error)
    {
        Debug.Log("OnSetParentSettingsLanguageError | error contents: " + error.ToString());
    }

    void TestGetParentSettingsLanguage()
    {
        mudm.GetParentSettingsLanguage(OnGetParentSettingsLanguageSuccess, OnGetParentSettingsLanguageError, false);
    }

    void OnGetParentSettingsLanguageSuccess(GetParentSettingsLanguage payload)
    {
        Debug.Log("OnGetParentSettingsLanguageSuccess | Payload contents: " + payload.ToString());
    }

    void OnGetParentSettingsLanguageError(IEndpointError error)
    {
        Debug.Log("OnGetParentSettingsLanguageError | error contents: " + error.ToString());
    }

    void TestGetBillingInfo()
    {
        // The read-only tests (language, billing, account, subscription, transaction history and
        // children) each send one request with no input. So only a success payload or a
        // service-side error can show up.
        mudm.GetBillingInfo(OnGetBillingInfoSuccess, OnGetBillingInfoError, false);
    }

    void OnGetBillingInfoSuccess(GetBillingInfo payload)
    {
        Debug.Log("OnGetBillingInfoSuccess | Payload contents: " + payload.ToString());
    }

    void OnGetBillingInfoError(IEndpointError error)
    {
        Debug.Log("OnGetBillingInfoError | error contents: " + error.ToString());
    }

    void TestGetMyAccountInfo()
    {
        mudm.GetMyAccountInfo(OnGetMyAccountInfoSuccess, OnGetMyAccountInfoError, false);
    }

    void OnGetMyAccountInfoSuccess(GetMyAccountInfo payload)
    {
        Debug.Log("OnGetMyAccountInfoSuccess | Payload contents: " + payload.ToString());
    }

    void OnGetMyAccountInfoError(IEndpointError error)
    {
        Debug.Log("OnGetMyAccountInfoError | error contents: " + error.ToString());
    }

    void TestGetSubscriptionInfo()
    {
        mudm.GetSubscriptionInfo(OnGetSubscriptionInfoSuccess, OnGetSubscriptionInfoError, false);
    }

    void OnGetSubscriptionInfoSuccess(GetSubscriptionInfo payload)
    {
        Debug.Log("OnGetSubscriptionInfoSuccess | Payload contents: " + payload.ToString());
    }

    void OnGetSubscriptionInfoError(IEndpointError error)
    {
        Debug.Log("OnGetSubscriptionInfoError | error contents: " + error.ToString());
    }

    void TestGetTransactionHistory()
    {
        mudm.GetTransactionHistory(OnGetTransactionHistorySuccess, OnGetTransactionHistoryError, false);
    }

    void OnGetTransactionHistorySuccess(GetTransactionHistory payload)
    {
        Debug.Log("OnGetTransactionHistorySuccess | Payload contents: " + payload.ToString());
    }

    void OnGetTransactionHistoryError(IEndpointError error)
    {
        Debug.Log("OnGetTransactionHistoryError | error contents: " + error.ToString());
    }

    void TestSetMyAccountInfo()
    {
        int rand = UnityEngine.Random.Range(0, 1000001);

        string testEmail = "testparentendpoint" + rand + "@test.com";
        string invalidEmail = "BAD EMAIL";

        string numPassword = "123456789";
        string invalidPassword = "cheese-whiz";

        // The numeric password set here is the same string that TestUpdateAccountPassword later
        // passes as a new password.
        mudm.SetMyAccountInfo(testEmail, numPassword, OnSetMyAccountInfoSuccess, OnSetMyAccountInfoError, false);
        mudm.SetMyAccountInfo(invalidEmail, invalidPassword, OnSetMyAccountInfoSuccess, OnSetMyAccountInfoError, false);
    }

    void OnSetMyAccountInfoSuccess(SetMyAccountInfo payload)
    {
        Debug.Log("OnSetMyAccountInfoSuccess | Payload contents: " + payload.ToString());
    }

    void OnSetMyAccountInfoError(IEndpointError error)
    {
        Debug.Log("OnSetMyAccountInfoError | error contents: " + error.ToString());
    }

    void TestUpdateAccountPassword()
    {
        string currentPassword = "password";
        string newPassword = "password123";

        string currentNumPassword = "123456789";

        string emptyString = string.Empty;

        // The three calls form a chain. The first changes "password" to "password123". The second
        // passes "password123" as the current password to set "123456789", so its outcome depends
        // on whether the first change was applied. The third sends an empty new password.
        mudm.UpdateAccountPassword(currentPassword, newPassword, OnUpdateAccountPasswordSuccess, OnUpdateAccountPasswordError, false);
        mudm.UpdateAccountPassword(newPassword, currentNumPassword, OnUpdateAccountPasswordSuccess, OnUpdateAccountPasswordError, false);
        mudm.UpdateAccountPassword(newPassword, emptyString, OnUpdateAccountPasswordSuccess, OnUpdateAccountPasswordError, false);
    }

    void OnUpdateAccountPasswordSuccess(UpdateAccountPassword payload)
    {
        Debug.Log("OnUpdateAccountPasswordSuccess | Payload contents: " + payload.ToString());
    }

    void OnUpdateAccountPasswordError(IEndpointError error)
    {
        Debug.Log("OnUpdateAccountPasswordError | error contents: " + error.ToString());
    }

    void TestUpdateBillingMethod()
    {
        // Real example
        string firstLast = "TestFirstName TestLastName";
        string number = "111222333444";
        int year = 2020;
        int month = 1;
        int cvv = 111;
        int zipcode = 91206;

        // Char sequences in first and last names, and different variables in credit card fields
        string badString = "@!#$ ";
        string wrongType = "-3";
        int outOfBoundsMonth = -12500;
        int outOfBoundsYear = -777;
        int outOfBoundsCVV = -999999;
        int outOfBoundsZip = -56;

        // The first request uses well-formed card fields. The second swaps in a name made only of
        // symbols, a negative number string and negative ints. The third switches to PayPal, which
        // takes no card fields.
        mudm.UpdateBillingMethodForCreditCard(firstLast, number, year, month, cvv, zipcode, OnUpdateBillingMethodSuccess, OnUpdateBillingMethodError, false);
        mudm.UpdateBillingMethodForCreditCard(badString, wrongType, outOfBoundsMonth, outOfBoundsYear, outOfBoundsCVV, outOfBoundsZip, OnUpdateBillingMethodSuccess, OnUpdateBillingMethodError, false);
        mudm.UpdateBillingMethodForPayPal(OnUpdateBillingMethodSuccess, OnUpdateBillingMethodError, false);
    }

    void OnUpdateBillingMethodSuccess(UpdateBillingMethod payload)
    {
        Debug.Log("OnUpdateBillingMethodSuccess | Payload contents: " + payload.ToString());
    }

    void OnUpdateBillingMethodError(IEndpointError error)
    {
        Debug.Log("OnUpdateBillingMethodError | error contents: " + error.ToString());
    }

    void TestDeleteChild()
    {
        int normalID = 123;
        int badID = -10;

        // This sends a positive ID, then a negative one, through the same handlers. The log text
        // is the only way to tell the two results apart.
        mudm.DeleteChild(normalID, OnDeleteChildSuccess, OnDeleteChildError, false);
        mudm.DeleteChild(badID, OnDeleteChildSuccess, OnDeleteChildError, false);
    }

    void OnDeleteChildSuccess(DeleteChild payload)
    {
        Debug.Log("OnDeleteChildSuccess | Payload contents: " + payload.ToString());
    }

    void OnDeleteChildError(IEndpointError error)
    {
        Debug.Log("OnDeleteChildError | error contents: " + error.ToString());
    }

    void TestGetChildrenInfo()
    {
        mudm.GetChildrenInfo(OnGetChildrenInfoSuccess, OnGetChildrenInfoError, false);
    }

    void OnGetChildrenInfoSuccess(GetChildrenInfo payload)
    {
        Debug.Log("OnGetChildrenInfoSuccess | Payload contents: " + payload.ToString());
    }

    void OnGetChildrenInfoError(IEndpointError error)
    {
        Debug.Log("OnGetChildrenInfoError | error contents: " + error.ToString());
    }
    void TestGetUserSettings()
    {
    }

    void OnGetUserSettingsSuccess(GetUserSettings payload)
    {
        Debug.Log("OnGetUserSettingsSuccess | Payload contents: " + payload.ToString());
    }

    void OnGetUserSettingsError(IEndpointError error)
    {
        Debug.Log("OnGetUserSettingsError | error contents: " + error.ToString());
    }

    void TestResetChildPath()
    {
        int normalID = 123;
        int badID = -10;

        // Like TestDeleteChild, this sends a positive ID and a negative one.
        mudm.ResetChildPath(normalID, OnResetChildPathSuccess, OnResetChildPathError, false);
        mudm.ResetChildPath(badID, OnResetChildPathSuccess, OnResetChildPathError, false);
    }

    void OnResetChildPathSuccess(ResetChildPath payload)
    {
        Debug.Log("OnResetChildPathSuccess | Payload contents: " + payload.ToString());
    }

    void OnResetChildPathError(IEndpointError error)
    {
        Debug.Log("OnResetChildPathError | error contents: " + error.ToString());
    }

    /// <summary>
    /// Builds four SetUserSettingsInput requests and sends them in order. Each one is a one-element
    /// list of UserSettings that pairs a Required uid with an Optional block. The four are: full
    /// settings, a rename of the same uid, an empty uid, and an unexpected gender value.
    /// </summary>
    void TestSetUserSettings()
    {
        // a bunch of variables to set the masteruserdatamanager up for success
        #region Variable Declarations
        // Mastery Uid
        string mUid = "123456";

        // setupuserinfo information
        string child_name = "Test";
        // These are nullable because the Optional members they are assigned to take nullable
        // values. A plain int or bool member would not accept an int? or bool? without a cast.
        int? dob_year = 2000;
        int? dob_month = 1;
        string gender = "M";
        string teacher_id = "123456";
        string learning_path_id = "1";

        bool? clothing_boy = true;
        bool? clothing_girl = false;

        string user_name_voice_over = "SAL-ee";
        bool? user_name_voice_over_enabled = true;
        bool? allow_lang_toggle = true;

        // parentsettings setting
        bool? allow_spend_tickets = true;
        bool? audio_no_background_music = true;
        double? audio_master_volume = .5;
        bool? audio_ticket_effects = true;
        bool? decorations_halloween = true;
        bool? decorations_thanksgiving = true;
        bool? decorations_winter_holidays = true;
        #endregion

        #region Set Up Good User
        // Setupuserinfo - only needs a mastery uid (required), everything else is optional
        SetUserSettingsInput.Required goodRequired = new SetUserSettingsInput.Required(mUid);
        SetUserSettingsInput.Optional goodOptional = new SetUserSettingsInput.Optional();
        goodOptional.firstName = child_name;
        goodOptional.dobYear = dob_year;
        goodOptional.dobMonth = dob_month;
        goodOptional.gender = gender;
        goodOptional.teacherID = teacher_id;
        goodOptional.learningPathID = learning_path_id;
        goodOptional.clothingBoy = clothing_boy;
        goodOptional.clothingGirl = clothing_girl;
        goodOptional.userNameVoiceOver = user_name_voice_over;
        goodOptional.userNameVoiceOverEnabled = user_name_voice_over_enabled;
        goodOptional.allowLangToggle = allow_lang_toggle;
        goodOptional.allowSpendTickets = allow_spend_tickets;
        goodOptional.audioNoBackgroundMusic = audio_no_background_music;
        goodOptional.audioMasterVolume = audio_master_volume;
        goodOptional.audioTicketEffects = audio_ticket_effects;
        goodOptional.decorationsHalloween = decorations_halloween;
        goodOptional.decorationsThanksgiving = decorations_thanksgiving;
        goodOptional.decorationsWinterHolidays = decorations_winter_holidays;

        // Put the optional and required parameters together to create a UserSettings instance
        SetUserSettingsInput.UserSettings goodUserSettings = new SetUserSettingsInput.UserSettings(goodRequired, goodOptional);

        // Add a UserSettings instance to a List<UserSettings>
        List<SetUserSettingsInput.UserSettings> goodUserSettingsList = new List<SetUserSettingsInput.UserSettings>();
        // The list has only one UserSettings entry, so each request changes a single user.
        goodUserSettingsList.Add(goodUserSettings);

        // Create an instance of SetUserSettingsInput
        SetUserSettingsInput goodInput = new SetUserSettingsInput(goodUserSettingsList);
        #endregion

        #region Set Up User With Correct Mastery Uid and New Name
        // Setting a new name to a similar user
        string oldMasteryUid = "123456";
        // This reuses the first input's uid "123456" and sets only firstName. So it differs from
        // the full request in the name and in every field it leaves unassigned.
        string newName = "TestNew";

        SetUserSettingsInput.Required requiredOldUserId = new SetUserSettingsInput.Required(oldMasteryUid);
        SetUserSettingsInput.Optional editedOptional = new SetUserSettingsInput.Optional();
        editedOptional.firstName = newName;
        SetUserSettingsInput.UserSettings editedUserSettings = new SetUserSettingsInput.UserSettings(requiredOldUserId, editedOptional);

        List<SetUserSettingsInput.UserSettings> editedUserSettingsList = new List<SetUserSettingsInput.UserSettings>();
        editedUserSettingsList.Add(editedUserSettings);

        SetUserSettingsInput nameEditedInput = new SetUserSettingsInput(editedUserSettingsList);
        #endregion

        #region Set Up User With Bad Mastery Uid
        // Setting Mastery Uid to empty string
        string badMasteryUid = string.Empty;
        string originalName = "Test";

        // Here the required uid is string.Empty, and firstName goes back to "Test".
        SetUserSettingsInput.Required requiredEmptyId = new SetUserSettingsInput.Required(badMasteryUid);
        SetUserSettingsInput.Optional returnOptional = new SetUserSettingsInput.Optional();
        returnOptional.firstName = originalName;
        SetUserSettingsInput.UserSettings userSettingsBadMUID = new SetUserSettingsInput.UserSettings(requiredEmptyId, returnOptional);

        List<SetUserSettingsInput.UserSettings> returnUserSettingsList = new List<SetUserSettingsInput.UserSettings>();
        returnUserSettingsList.Add(userSettingsBadMUID);

        SetUserSettingsInput badUserNameInput = new SetUserSettingsInput(returnUserSettingsList);
        #endregion

        #region Set Up User With Incorrect Data
        // Setting Gender to a string different from what's expected
        string wrongGender = "WRONG";

        // This uses a valid uid and sets only gender, to a value unlike the "M" in the first
        // input.
        SetUserSettingsInput.Required genderRequired = new SetUserSettingsInput.Required(mUid);
        SetUserSettingsInput.Optional genderOptional = new SetUserSettingsInput.Optional();
        genderOptional.gender = wrongGender;
        SetUserSettingsInput.UserSettings userSettingsGender = new SetUserSettingsInput.UserSettings(genderRequired, genderOptional);

        List<SetUserSettingsInput.UserSettings> returnGenderList = new List<SetUserSettingsInput.UserSettings>();
        returnGenderList.Add(userSettingsGender);

        SetUserSettingsInput badGenderInput = new SetUserSettingsInput(returnGenderList);
        #endregion

        // All four requests use the same two handlers, so log lines can only be matched to their
        // inputs by content.
        mudm.SetUserSettings(goodInput, OnSetUserSettingsSuccess, OnSetUserSettingsError, false);
        mudm.SetUserSettings(nameEditedInput, OnSetUserSettingsSuccess, OnSetUserSettingsError, false);
        mudm.SetUserSettings(badUserNameInput, OnSetUserSettingsSuccess, OnSetUserSettingsError, false);
        mudm.SetUserSettings(badGenderInput, OnSetUserSettingsSuccess, OnSetUserSettingsError, false);
    }

    void OnSetUserSettingsSuccess(SetUserSettings payload)
    {
        Debug.Log("OnSetUserSettingsSuccess | Payload contents: " + payload.ToString());
    }

    void OnSetUserSettingsError(IEndpointError error)
    {
        Debug.Log("OnSetUserSettingsError | error contents: " + error.ToString());
    }

    void TestValidatePassword()
    {
        string password = "password";
        string bad = string.Empty;

        // This checks "password" and then an empty string. If TestUpdateAccountPassword has run,
        // which of these is the current password depends on which of its updates were accepted.
        mudm.ValidatePassword(password, OnValidatePasswordSuccess, OnValidatePasswordError, false);
        mudm.ValidatePassword(bad, OnValidatePasswordSuccess, OnValidatePasswordError, false);
    }

    void OnValidatePasswordSuccess(ValidatePassword payload)
    {
        Debug.Log("OnValidatePasswordSuccess | Payload contents: " + payload.ToString());
    }

    void OnValidatePasswordError(IEndpointError error)
    {
        Debug.Log("OnValidatePasswordError | error contents: " + error.ToString());
    }
}
