/*
 * Models the reply to a popup respond request and maps its failure codes; the reply carries no
 * payload fields. GetErrorObject passes the inherited m_error to RespondError. Its switch turns
 * code 100110 into the invalid-key error and 100111 into the missing-data error. Any other code
 * becomes an undocumented error. The two known errors are shared static instances that are also
 * listed in allPossibleErrors.
 */
namespace CYDAVIK.DalneTia.Models.Popup
{
    using System.Collections.Generic;
    using CYDAVIK.WebServices.V1;
    using Newtonsoft.Json;
    using UnityEngine;

    /// <summary>Response to a specific popup prompting the customer for a parental action.</summary>
    public class Respond : Payload
    {
        /// <summary>
        /// Instantiates a new instance of Respond.
        /// </summary>
        public Respond() : base() {}

        public override string ToString()
        {
            // Respond reads no fields, so this log text never changes.
            return string.Format("[Respond] No Payload Information");
        }

        public override IEndpointError GetErrorObject()
        {
            return new RespondError(m_error);
        }
    }

    public class RespondError : EndpointError
    {
        private const int POPUP_KEY_INVALID = 100110;
        private const int RESPONSE_DATA_MISSING = 100111;
        private const string POPUP_KEY_INVALID_MESSAGE = "Popup key is invalid.";
        private const string RESPONSE_DATA_MISSING_MESSAGE = "Response data missing.";

        public RespondError(ErrorCode code) : base(code, allPossibleErrors)
        { }

        private static readonly ResponseError PopupKeyInvalid   = new ResponseError(POPUP_KEY_INVALID, POPUP_KEY_INVALID_MESSAGE);
        private static readonly ResponseError ResponseDataMissing = new ResponseError(RESPONSE_DATA_MISSING, RESPONSE_DATA_MISSING_MESSAGE);

        /// <summary>
        /// Static fields are initialized in the order they are written, so both shared errors
        /// already exist here. If this list were moved above them, it would hold nulls.
        /// </summary>
        private static List<ResponseError> allPossibleErrors = new List<ResponseError> {PopupKeyInvalid, ResponseDataMissing };

        protected override List<ResponseError> GenerateAllPossibleResponseErrors()
        {
            return allPossibleErrors;
        }

        protected override List<ResponseError> GenerateResponseErrors(ErrorCode code)
        {
            List<ResponseError> errors = new List<ResponseError>();
            // A null code only logs an error, and the caller gets an empty list.
            if (code != null)
            {
                switch (code.m_code)
                {
                    case POPUP_KEY_INVALID:
                        errors.Add(PopupKeyInvalid);
                        break;
                    case RESPONSE_DATA_MISSING:
                        errors.Add(ResponseDataMissing);
                        break;
                    // Codes other than 100110 and 100111 are wrapped as undocumented errors with
                    // their number kept.
                    default:
                        errors.Add(ResponseError.UndocumentedError(code.m_code));
                        break;
                }
            }
            else
            {
                Debug.LogError("ErrorCode is null.");
            }

            return errors;
        }
    }
}
