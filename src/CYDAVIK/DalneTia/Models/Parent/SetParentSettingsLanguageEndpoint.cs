/*
 * Models the response to setting the parent-settings language and maps its error code to response
 * errors. Newtonsoft.Json binds the parent_settings_lang key to newLanguage. GetErrorObject wraps
 * the payload's m_error in SetParentSettingsLanguageError, which knows a single documented code
 * and treats every other non-null code as undocumented.
 */
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.DalneTia.Models.Parent
{
    public class SetParentSettingsLanguage: Payload
    {
        /// <summary>
        /// The attribute string decides which JSON key fills this field, so renaming the field does
        /// not affect deserialization, but changing the string does.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("parent_settings_lang")] public string newLanguage;

        public override string ToString() {
            return string.Format("[SetParentSettingsLanguage] newLanguage:{0}", newLanguage);
        }

        public override IEndpointError GetErrorObject() {
            return new SetParentSettingsLanguageError(m_error);
        }
    }
    
    public class SetParentSettingsLanguageError : EndpointError
    {
        // Error codes
        private const int BAD_LANGUAGE_PARAMETER = 1101123;
        private const string BAD_LANGUAGE_PARAMETER_MESSAGE = "Language not allowed for the current domain.";
        
        
        public SetParentSettingsLanguageError(ErrorCode code) : base(code, allPossibleErrors) {}

        /// <summary>
        /// Declared before allPossibleErrors so that the list captures an initialized value rather
        /// than null.
        /// </summary>
        static readonly ResponseError BadLanguageParameter
            = new ResponseError(BAD_LANGUAGE_PARAMETER, BAD_LANGUAGE_PARAMETER_MESSAGE);

        // All possible errors must be listed here.
        static System.Collections.Generic.List<ResponseError> allPossibleErrors = new System.Collections.Generic.List<ResponseError>
        {
            BadLanguageParameter,
        };

        protected override System.Collections.Generic.List<ResponseError> GenerateAllPossibleResponseErrors()
        {
            return allPossibleErrors;
        }

        protected override System.Collections.Generic.List<ResponseError> GenerateResponseErrors(ErrorCode code)
        {
            System.Collections.Generic.List<ResponseError> output = new System.Collections.Generic.List<ResponseError>();

            // For a null code the method logs and returns an empty list instead of throwing.
            if(code != null) {
                switch(code.m_code) {
                    case BAD_LANGUAGE_PARAMETER:
                        output.Add(BadLanguageParameter);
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
