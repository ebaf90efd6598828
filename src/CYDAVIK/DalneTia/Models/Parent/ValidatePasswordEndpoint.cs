/*
 * Models the password-validation response as a single valid flag and maps its error code to
 * response errors through ValidatePasswordError.
 */
using CYDAVIK.WebServices;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.DalneTia.Models.Parent
{
    [System.Serializable]
    public class ValidatePassword : Payload
    {
        /// <summary>
        /// A missing valid key leaves the flag at its default of false, which reads the same as a
        /// password judged invalid.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("valid")]
        public bool valid;

        public override string ToString()
        {
            return string.Format("[ValidatePassword] valid:{0}", valid);
        }

        public override IEndpointError GetErrorObject()
        {
            // Creates the error object from the inherited m_error on each call.
            return new ValidatePasswordError(m_error);
        }

    }

    public class ValidatePasswordError : EndpointError
    {

        private const int INVALID_INPUT = 100000;

        private const string INVALID_INPUT_MESSAGE = "Input is invalid (bad formatting or no arguments supplied).";

        public ValidatePasswordError(ErrorCode code) : base(code, allPossibleErrors) {	}

        /// <summary>
        /// Declared before allPossibleErrors so that the list holds this instance and not null.
        /// </summary>
        static readonly ResponseError InvalidInput = new ResponseError(INVALID_INPUT, INVALID_INPUT_MESSAGE);

        // All possible errors must be listed here.
        static System.Collections.Generic.List<ResponseError> allPossibleErrors = new System.Collections.Generic.List<ResponseError>
        {
            InvalidInput
        };

        protected override System.Collections.Generic.List<ResponseError> GenerateAllPossibleResponseErrors()
        {
            return allPossibleErrors;
        }

        protected override System.Collections.Generic.List<ResponseError> GenerateResponseErrors(ErrorCode code)
        {
            System.Collections.Generic.List<ResponseError> output = new System.Collections.Generic.List<ResponseError>();

            // Only INVALID_INPUT maps to its own entry; any other non-null code becomes an
            // undocumented-error entry, and a null code is logged and returns an empty list.
            if(code != null) {
                switch(code.m_code) {
                    case INVALID_INPUT:
                        output.Add(InvalidInput);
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
