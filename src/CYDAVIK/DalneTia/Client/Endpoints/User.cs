/*
 * The user endpoints: family members of the account and the daily play-time timer of a member.
 */
using System;
using Newtonsoft.Json;
using CYDAVIK.WebServices.V1;
using CYDAVIK.DalneTia.Models.User;

namespace CYDAVIK.DalneTia.Client.Endpoints
{
    public static class User
    {
        public const string GET_FAMILY_INFO = "user_get_family_info";
        public const string GET_TIMER_ACTIVITY = "user_get_timer_activity";
        public const string UPDATE_TIMER_ACTIVITY = "user_update_timer_activity";
        public const string EXTEND_TIMER_ACTIVITY = "user_extend_timer_activity";

        public static void GetFamilyInfo(Action<GetFamilyInfo> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            EndpointRequest.Send(GET_FAMILY_INFO, null, callback, errorCallback, autoManageProgressIndicator);
        }

        public static void GetUserTimerActivity(string memberId, Action<GetUserTimerActivity> callback, Action<IEndpointError> errorCallback)
        {
            EndpointRequest.Send(GET_TIMER_ACTIVITY, JsonConvert.SerializeObject(new object[] { memberId }), callback, errorCallback);
        }

        /// <summary>
        /// Adds the given number of played seconds to the member's time used today.
        /// </summary>
        public static void UpdateUserTimerActivity(string memberId, int seconds, Action<UpdateUserTimerActivity> callback, Action<IEndpointError> errorCallback)
        {
            EndpointRequest.Send(UPDATE_TIMER_ACTIVITY, JsonConvert.SerializeObject(new object[] { memberId, seconds }), callback, errorCallback);
        }

        /// <summary>
        /// Extends today's limit of the member by the given minutes.
        /// </summary>
        public static void ExtendUserTimerActivity(string memberId, int minutes, Action<ExtendUserTimerActivity> callback, Action<IEndpointError> errorCallback)
        {
            EndpointRequest.Send(EXTEND_TIMER_ACTIVITY, JsonConvert.SerializeObject(new object[] { memberId, minutes }), callback, errorCallback);
        }
    }
}
