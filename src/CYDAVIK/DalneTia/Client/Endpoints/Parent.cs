/*
 * The parent-account endpoints (settings language, billing, account info, subscription,
 * transactions, password, billing method, children, user settings, child path, FAQ).
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using CYDAVIK.WebServices.V1;
using CYDAVIK.DalneTia.Models.Parent;

namespace CYDAVIK.DalneTia.Client.Endpoints
{
    public static class Parent
    {
        public const string SET_SETTINGS_LANGUAGE = "parent_set_settings_language";
        public const string GET_SETTINGS_LANGUAGE = "parent_get_settings_language";
        public const string GET_BILLING_INFO = "parent_get_billing_info";
        public const string GET_MY_ACCOUNT_INFO = "parent_get_my_account_info";
        public const string SET_MY_ACCOUNT_INFO = "parent_set_my_account_info";
        public const string GET_SUBSCRIPTION_INFO = "parent_get_subscription_info";
        public const string GET_TRANSACTION_HISTORY = "parent_get_transaction_history";
        public const string UPDATE_ACCOUNT_PASSWORD = "parent_update_account_password";
        public const string UPDATE_BILLING_METHOD = "parent_update_billing_method";
        public const string DELETE_CHILD = "parent_delete_child";
        public const string GET_CHILDREN_INFO = "parent_get_children_info";
        public const string GET_USER_SETTINGS = "parent_get_user_settings";
        public const string SET_USER_SETTINGS = "parent_set_user_settings";
        public const string RESET_CHILD_PATH = "parent_reset_child_path";
        public const string VALIDATE_PASSWORD = "parent_validate_password";
        public const string GET_FAQ_CONTENT = "parent_get_faq_content";

        public const string BILLING_TYPE_CREDIT_CARD = "credit_card";
        public const string BILLING_TYPE_PAYPAL = "paypal";

        private static string Arguments(params object[] arguments)
        {
            return JsonConvert.SerializeObject(arguments);
        }

        public static void SetParentSettingsLanguage(string language, Action<SetParentSettingsLanguage> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false, Action onFailure = null, Action onTimeout = null)
        {
            EndpointRequest.Send(SET_SETTINGS_LANGUAGE, Arguments(language), callback, errorCallback, autoManageProgressIndicator, onFailure, onTimeout);
        }

        public static void GetParentSettingsLanguage(Action<GetParentSettingsLanguage> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            EndpointRequest.Send(GET_SETTINGS_LANGUAGE, null, callback, errorCallback, autoManageProgressIndicator);
        }

        public static void GetBillingInfo(Action<GetBillingInfo> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            EndpointRequest.Send(GET_BILLING_INFO, null, callback, errorCallback, autoManageProgressIndicator);
        }

        public static void GetMyAccountInfo(Action<GetMyAccountInfo> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            EndpointRequest.Send(GET_MY_ACCOUNT_INFO, null, callback, errorCallback, autoManageProgressIndicator);
        }

        public static void GetSubscriptionInfo(Action<GetSubscriptionInfo> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            EndpointRequest.Send(GET_SUBSCRIPTION_INFO, null, callback, errorCallback, autoManageProgressIndicator);
        }

        public static void GetTransactionHistory(Action<GetTransactionHistory> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            EndpointRequest.Send(GET_TRANSACTION_HISTORY, null, callback, errorCallback, autoManageProgressIndicator);
        }

        /// <summary>
        /// Arguments are [email, phone]; a null entry leaves that value unchanged.
        /// </summary>
        public static void SetMyAccountInfo(string email, string phone, Action<SetMyAccountInfo> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            EndpointRequest.Send(SET_MY_ACCOUNT_INFO, Arguments(email, phone), callback, errorCallback, autoManageProgressIndicator);
        }

        public static void SetMyAccountInfoEmailOnly(string email, Action<SetMyAccountInfo> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            SetMyAccountInfo(email, null, callback, errorCallback, autoManageProgressIndicator);
        }

        public static void SetMyAccountInfoPhoneOnly(string phone, Action<SetMyAccountInfo> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            SetMyAccountInfo(null, phone, callback, errorCallback, autoManageProgressIndicator);
        }

        public static void UpdateAccountPassword(string currentPassword, string newPassword, Action<UpdateAccountPassword> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            EndpointRequest.Send(UPDATE_ACCOUNT_PASSWORD, Arguments(currentPassword, newPassword), callback, errorCallback, autoManageProgressIndicator);
        }

        public static void UpdateBillingMethodForCreditCard(string nameOnCard, string cardNumber, int cardExpirationMonth, int cardExpirationYear, int cardSecurityCode, int cardZipCode, Action<UpdateBillingMethod> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            Dictionary<string, object> card = new Dictionary<string, object>
            {
                { "cc_name", nameOnCard },
                { "cc_number", cardNumber },
                { "cc_exp_month", cardExpirationMonth },
                { "cc_exp_year", cardExpirationYear },
                { "cc_cvv", cardSecurityCode },
                { "cc_zip_code", cardZipCode }
            };

            EndpointRequest.Send(UPDATE_BILLING_METHOD, Arguments(BILLING_TYPE_CREDIT_CARD, card), callback, errorCallback, autoManageProgressIndicator);
        }

        public static void UpdateBillingMethodForPayPal(Action<UpdateBillingMethod> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            EndpointRequest.Send(UPDATE_BILLING_METHOD, Arguments(BILLING_TYPE_PAYPAL), callback, errorCallback, autoManageProgressIndicator);
        }

        public static void DeleteChild(int childMemberID, Action<DeleteChild> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            EndpointRequest.Send(DELETE_CHILD, Arguments(childMemberID), callback, errorCallback, autoManageProgressIndicator);
        }

        public static void GetChildrenInfo(Action<GetChildrenInfo> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            EndpointRequest.Send(GET_CHILDREN_INFO, null, callback, errorCallback, autoManageProgressIndicator);
        }

        public static void GetUserSettings(List<string> memberIDs, Action<GetUserSettings> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            EndpointRequest.Send(GET_USER_SETTINGS, Arguments(memberIDs ?? new List<string>()), callback, errorCallback, autoManageProgressIndicator);
        }

        public static void SetUserSettings(IEndpointInput input, Action<SetUserSettings> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            EndpointRequest.Send(SET_USER_SETTINGS, input != null ? input.ToJsonString() : null, callback, errorCallback, autoManageProgressIndicator);
        }

        public static void ResetChildPath(int childMemberID, Action<ResetChildPath> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            EndpointRequest.Send(RESET_CHILD_PATH, Arguments(childMemberID), callback, errorCallback, autoManageProgressIndicator);
        }

        public static void ValidatePassword(string password, Action<ValidatePassword> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            EndpointRequest.Send(VALIDATE_PASSWORD, Arguments(password), callback, errorCallback, autoManageProgressIndicator);
        }

        public static void GetFAQContent(string nativeLanguage, Action<GetFAQContent> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            EndpointRequest.Send(GET_FAQ_CONTENT, Arguments(nativeLanguage), callback, errorCallback, autoManageProgressIndicator);
        }
    }
}
