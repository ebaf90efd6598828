/*
 * Reports login outcomes to analytics and, after logout, sends a request to load the non-member
 * home page scene through the transmitter. Failures, time-outs and unsuccessful logins all go
 * through one helper. That helper maps the error code to a readable reason, stores it on the
 * shared failure event and logs that event. A success logs the second event unchanged.
 */
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.Synapse.V1;
using System.Collections.Generic;

namespace CYDAVIK.AppSession.V1
{
    public class ELAAppSessionManager : AppSessionManager
    {
        /// <summary>
        /// Index 0 is the failure event and index 1 the success event. Both objects are reused, so
        /// the loginFailReason entry is overwritten on each failure.
        /// </summary>
        List<CustomAnalyticsEvent> customAnalyticsEventList = new List<CustomAnalyticsEvent>() {
            
                new CustomAnalyticsEvent("@login:fail"),
                new CustomAnalyticsEvent("@login:success"),
            };

        protected override void OnLoginFailure()
        {
            SendAnalyticsLoginFail(-1);
        }

        protected override void OnLoginTimeOut()
        {
            SendAnalyticsLoginFail(-1);
        }

        protected override void OnLoginSuccess()
        {
            //enter analytics successful login event
            AnalyticsReceiver.instance.LogEvent(customAnalyticsEventList[1]);
        }

        protected override void OnLoginUnsuccessfull(int code)
        {
            SendAnalyticsLoginFail(code);
        }

        void SendAnalyticsLoginFail(int errorCode)
        {
            string loginFailReason = string.Empty;

            switch (errorCode)
            {
                case -1:
                    loginFailReason = "Server Connectivity";
                    break;
                case 100000:
                    loginFailReason = "Invalid email address or password";
                    break;
                case 100304:
                    loginFailReason = "Account can not be logged into with a mobile device";
                    break;
                default:
                    // Any other code, for example 401, is reported as "Unknown Error Code: 401".
                    loginFailReason = "Unknown Error Code: " + errorCode;
                    break;
            }

            customAnalyticsEventList[0].kvp["loginFailReason"] = loginFailReason;
            AnalyticsReceiver.instance.LogEvent(customAnalyticsEventList[0]);
        }

        protected override void LoadSceneAfterLogout()
        {
            Transmitter.instance.Send(new LoadSceneSC("NonMemberHomePage", null, false));
        }
    }
}
