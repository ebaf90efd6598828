/*
 * Models the response to a billing-method update as two strings, update and type, and maps its
 * error code to response errors. GetErrorObject wraps the inherited m_error in
 * UpdateBillingMethodError, which knows three codes of its own plus one entry taken from
 * SharedEndpointErrorResponseErrors. Codes outside those four become undocumented-error entries,
 * and a null code yields an empty list after a Unity log line.
 */
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.Models.Parent
{
    [System.Serializable]
    public class UpdateBillingMethod: Payload
    {
        /// <summary>
        /// Both fields are kept as raw strings from the JSON; nothing in this type parses or checks
        /// their values.
        /// </summary>
        [JsonProperty("update")]
        public string update;
        
        [JsonProperty("type")]
        public string type;

        public override string ToString() {
            return string.Format("[UpdateBillingMethod] update:{0}, type:{1}", update, type);
        }

        public override IEndpointError GetErrorObject() {
            return new UpdateBillingMethodError(m_error);
        }
    }
    
    public class UpdateBillingMethodError : EndpointError
    {
        private const int REQUEST_RECEIVED_BUT_UPDATE_FAILED = 110122;
        private const int CREDIT_CARD_EXPIRED = 110123;
        private const int INVALID_INPUT = 110124;
        
        private const string REQUEST_RECEIVED_BUT_UPDATE_FAILED_MESSAGE = "The request was received, but the update failed.";
        private const string CREDIT_CARD_EXPIRED_MESSAGE = "Credit card is expired.";
        private const string INVALID_INPUT_MESSAGE = "One or more inputs was invalid.";

        public UpdateBillingMethodError(ErrorCode code)
        	: base(code, allPossibleErrors) { }

        /// <summary>
        /// These three entries must be declared before allPossibleErrors, because static
        /// initializers run in textual order and the list would otherwise capture nulls.
        /// </summary>
        static readonly ResponseError RequestReceivedButUpdateFailed
         = new ResponseError(REQUEST_RECEIVED_BUT_UPDATE_FAILED, REQUEST_RECEIVED_BUT_UPDATE_FAILED_MESSAGE);

        static readonly ResponseError CreditCardExpired
         = new ResponseError(CREDIT_CARD_EXPIRED, CREDIT_CARD_EXPIRED_MESSAGE);

        static readonly ResponseError InvalidInput 
         = new ResponseError(INVALID_INPUT, INVALID_INPUT_MESSAGE);

        // All possible errors must be listed here.
        static System.Collections.Generic.List<ResponseError> allPossibleErrors = new System.Collections.Generic.List<ResponseError>
        {
            RequestReceivedButUpdateFailed,
            CreditCardExpired,
            InvalidInput,
            SharedEndpointErrorResponseErrors.RequestDidNotReceive200Response
        };

        protected override System.Collections.Generic.List<ResponseError> GenerateAllPossibleResponseErrors()
        {
            return allPossibleErrors;
        }

        protected override System.Collections.Generic.List<ResponseError> GenerateResponseErrors(ErrorCode code)
        {
            System.Collections.Generic.List<ResponseError> output = new System.Collections.Generic.List<ResponseError>();

            // Each non-null code adds exactly one entry to the list.
            if(code != null)
            {
                switch(code.m_code)
                {
                    case REQUEST_RECEIVED_BUT_UPDATE_FAILED:
                        output.Add(RequestReceivedButUpdateFailed);
                        break;
                    case CREDIT_CARD_EXPIRED:
                        output.Add(CreditCardExpired);
                        break;
                    case INVALID_INPUT:
                        output.Add(InvalidInput);
                        break;             
                    // The literal has no named constant here. It selects the shared entry, which
                    // is also listed in allPossibleErrors, so the switch and the list have to
                    // change together.
                    case 110114:
                        output.Add(SharedEndpointErrorResponseErrors.RequestDidNotReceive200Response);
                        break;
                    // Any other code, for example 110125, is passed to
                    // ResponseError.UndocumentedError along with its value.
                    default:
                        output.Add(ResponseError.UndocumentedError(code.m_code));
                        break;
                }
            }
            else
            {
                UnityEngine.Debug.LogError("ErrorCode is null.");
            }

            return output;
        }
    }
}
