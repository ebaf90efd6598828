namespace CYDAVIK.DalneTia.Models.Parent
{
    using System.Collections.Generic;

    using UnityEngine;

    using WebServices.V1;

    /// <summary>
    /// The list of possible errors that can happen from a request.
    /// </summary>
    public class GetSubscriptionInfoError : EndpointError
    {
        public GetSubscriptionInfoError(ErrorCode code) : base(code, allPossibleErrors)
        {
            /* Intentionally left empty. */   
        }
        
        private static List<ResponseError> allPossibleErrors = new List<ResponseError>()
        {
            SharedEndpointErrorResponseErrors.RequestDidNotReceive200Response
        };

        protected override List<ResponseError> GenerateAllPossibleResponseErrors()
        {
            return allPossibleErrors;
        }

        /// <summary>
        /// Adds errors to list of errors determined from an error code.
        /// </summary>
        protected override List<ResponseError> GenerateResponseErrors(ErrorCode code)
        {
            List<ResponseError> responseErrors = new List<ResponseError>();

            if (code != null)
            {
                int errorCode = code.m_code;
                switch (errorCode)
                {
                    /* Base64 decoding has failed or Wordpress JWT validation error. */
                    case 110114:
                        responseErrors.Add(SharedEndpointErrorResponseErrors.RequestDidNotReceive200Response);
                        break;
                    default:
                        responseErrors.Add(ResponseError.UndocumentedError(code.m_code));
                        break;
                }
            }
            else
            {
                Debug.LogError("ErrorCode is null.");
            }

            return responseErrors;
        }
    }
}
