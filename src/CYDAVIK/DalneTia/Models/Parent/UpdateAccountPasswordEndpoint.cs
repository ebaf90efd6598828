/*
 * Models the response to a password change, which returns a Cookies object holding two strings,
 * and maps its error code to response errors. GetErrorObject wraps the inherited m_error in
 * UpdateAccountPasswordError, whose GenerateResponseErrors turns the two documented codes into
 * fixed entries and any other non-null code into an undocumented-error entry.
 */
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.Models.Parent
{
    public class UpdateAccountPassword : Payload
    {
        /// <summary>
        /// Bound to the cookies key. It stays null if the response omits that key, and ToString
        /// then prints an empty value for it.
        /// </summary>
        [JsonProperty("cookies")] 
        public Cookies cookies;
        
        
        public override string ToString()
        {
            // Unlike the ToString of the other payloads, this one also prints m_error, so a failed
            // response shows its error next to the cookies.
            return string.Format("[UpdateAccountPassword] cookies:{0}\n[UpdateAccountPasswordErrorCode] m_error:{1}", cookies, m_error);
        }

        public override IEndpointError GetErrorObject()
        {
            return new UpdateAccountPasswordError(m_error);
        }
    }
    
    /// <summary>
    /// Plain holder for the plog and ulog strings, with no Payload base and no error handling of
    /// its own.
    /// </summary>
    public class Cookies
    {
        [JsonProperty("plog")] public string plog;
        [JsonProperty("ulog")] public string ulog;
        
        public override string ToString()
        {
            return string.Format("[Cookies] plog:{0}, ulog:{1}", plog, ulog);
        }
    }
    
    public class UpdateAccountPasswordError : EndpointError
    {
        private const int INCORRECT_CURRENT_PASSWORD = 110120;
        private const int NEW_PASSWORD_DOES_NOT_MEET_REQUIREMENTS = 110121;

        private const string INCORRECT_CURRENT_PASSWORD_MESSAGE = "Incorrect current password.";
        private const string NEW_PASSWORD_DOES_NOT_MEET_REQUIREMENTS_MESSAGE = "New password does not meet requirements.";

        public UpdateAccountPasswordError(ErrorCode code) : base(code, allPossibleErrors) { }

        /// <summary>
        /// Must stay above allPossibleErrors, since the list reads these fields during static
        /// initialization in declaration order.
        /// </summary>
        static readonly ResponseError IncorrectCurrentPassword
         = new ResponseError(INCORRECT_CURRENT_PASSWORD, INCORRECT_CURRENT_PASSWORD_MESSAGE);

        static readonly ResponseError NewPasswordDoesNotMeetRequirements
         = new ResponseError(NEW_PASSWORD_DOES_NOT_MEET_REQUIREMENTS, NEW_PASSWORD_DOES_NOT_MEET_REQUIREMENTS_MESSAGE);

        static System.Collections.Generic.List<ResponseError> allPossibleErrors = new System.Collections.Generic.List<ResponseError>
        {
            IncorrectCurrentPassword,
            NewPasswordDoesNotMeetRequirements,
        };

        protected override System.Collections.Generic.List<ResponseError> GenerateAllPossibleResponseErrors()
        {
            return allPossibleErrors;
        }

        protected override System.Collections.Generic.List<ResponseError> GenerateResponseErrors(ErrorCode code)
        {
            System.Collections.Generic.List<ResponseError> output = new System.Collections.Generic.List<ResponseError>();

            // A null code is logged and leaves the list empty; every non-null code adds exactly
            // one entry.
            if(code != null) {
                switch(code.m_code) {
                    case INCORRECT_CURRENT_PASSWORD:
                        output.Add(IncorrectCurrentPassword);
                        break;
                    case NEW_PASSWORD_DOES_NOT_MEET_REQUIREMENTS:
                        output.Add(NewPasswordDoesNotMeetRequirements);
                        break;
                    default:
                        output.Add(ResponseError.UndocumentedError(code.m_code));
                        break;
                }
            } else {
                UnityEngine.Debug.LogError("ErrorCode is null.");
            }

            return output;
        }
    }
}
