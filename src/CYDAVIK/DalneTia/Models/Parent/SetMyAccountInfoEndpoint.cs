/*
 * Defines the payload for the account-info update response, which carries no fields of its own,
 * and the error class that turns its server error code into response errors. GetErrorObject hands
 * the payload's m_error to SetMyAccountInfoError, whose constructor passes that code and the
 * static list of known errors to EndpointError. GenerateResponseErrors maps one integer code to
 * one of four fixed ResponseError entries and sends any other code to an undocumented-error entry.
 */
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.DalneTia.Models.Parent
{
    public class SetMyAccountInfo : Payload
    {
        /// <summary>
        /// Returns a fixed message because the type declares no fields to show.
        /// </summary>
        public override string ToString() {
            return string.Format("[SetMyAccountInfo] No payload information available.");
        }

        public override IEndpointError GetErrorObject() {
            // Builds a new error object from the inherited m_error on every call; nothing is
            // cached on the payload.
            return new SetMyAccountInfoError(m_error);
        }
    }
    
    public class SetMyAccountInfoError : EndpointError
    {
        // Error codes
        private const int INVALID_EMAIL_FORMAT = 110147;
        private const int INVALID_FIELD_SUBMITTED = 110149;
        private const int EMAIL_NOT_UNIQUE_TO_DATABASE = 110150;
        private const int PHONE_NOT_UNIQUE_TO_DATABASE = 110151;

        private const string INVALID_EMAIL_FORMAT_MESSAGE = "Invalid email format.";
        private const string INVALID_FIELD_SUBMITTED_MESSAGE = "Invalid field submitted.";
        private const string EMAIL_NOT_UNIQUE_TO_DATABASE_MESSAGE = "Email not unique to database.";
        private const string PHONE_NOT_UNIQUE_TO_DATABASE_MESSAGE = "Phone not unique to database.";

        public SetMyAccountInfoError(ErrorCode code) : base(code, allPossibleErrors) { }

        /// <summary>
        /// These static readonly fields must stay above allPossibleErrors, because static
        /// initializers run in textual order and moving the list above them would fill it with
        /// nulls.
        /// </summary>
        static readonly ResponseError InvalidEmailFormat
         = new ResponseError(INVALID_EMAIL_FORMAT, INVALID_EMAIL_FORMAT_MESSAGE);
        
        static readonly ResponseError InvalidFieldSubmitted
         = new ResponseError(INVALID_FIELD_SUBMITTED, INVALID_FIELD_SUBMITTED_MESSAGE);

        static readonly ResponseError EmailNotUniqueToDatabase
         = new ResponseError(EMAIL_NOT_UNIQUE_TO_DATABASE, EMAIL_NOT_UNIQUE_TO_DATABASE_MESSAGE);

        static readonly ResponseError PhoneNotUniqueToDatabase
         = new ResponseError(PHONE_NOT_UNIQUE_TO_DATABASE, PHONE_NOT_UNIQUE_TO_DATABASE_MESSAGE);


        // All possible errors must be listed here.
        static System.Collections.Generic.List<ResponseError> allPossibleErrors = new System.Collections.Generic.List<ResponseError>
        {
            InvalidEmailFormat,
            InvalidFieldSubmitted,
            EmailNotUniqueToDatabase,
            PhoneNotUniqueToDatabase
        };

        protected override System.Collections.Generic.List<ResponseError> GenerateAllPossibleResponseErrors()
        {
            return allPossibleErrors;
        }

        protected override System.Collections.Generic.List<ResponseError> GenerateResponseErrors(ErrorCode code)
        {
            System.Collections.Generic.List<ResponseError> output = new System.Collections.Generic.List<ResponseError>();

            // A null code is logged through Unity and yields an empty list, while a non-null code
            // always yields exactly one entry.
            if(code != null) {
                // Each case label must equal one of the constants above and its entry must be
                // listed in allPossibleErrors; a code with no case, such as 110148, falls to
                // default.
                switch(code.m_code) {
                    case INVALID_EMAIL_FORMAT:
                        output.Add(InvalidEmailFormat);
                        break;
                    case INVALID_FIELD_SUBMITTED:
                        output.Add(InvalidFieldSubmitted);
                        break;
                    case EMAIL_NOT_UNIQUE_TO_DATABASE:
                        output.Add(EmailNotUniqueToDatabase);
                        break;
                    case PHONE_NOT_UNIQUE_TO_DATABASE:
                        output.Add(PhoneNotUniqueToDatabase);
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
