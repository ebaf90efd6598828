namespace CYDAVIK.DalneTia.Models.Parent
{
    using System.Collections.Generic;

    using UnityEngine;

    using WebServices.V1;

    /// <summary>
    /// The list of possible errors that can happen from a request.
    /// </summary>
    public class GetFAQContentError : EndpointError
    {
        /// <summary>
        /// Error code for an invalid FAQ content key.
        /// </summary>
        private const int INVALID_CONTENT_KEY = 110159;

        public GetFAQContentError(ErrorCode code) : base(code, allPossibleErrors)
        {
            /* Intentionally left empty. */ 
        }

        /// <summary>
        /// Error message for an invalid FAQ content key.
        /// </summary>
        private const string INVALID_CONTENT_KEY_MESSAGE = "One of the given content keys is not accessible.";

        /// <summary>
        /// Response error for an invalid FAQ content key.
        /// </summary>
        private static readonly ResponseError InvalidContentKey = new ResponseError(INVALID_CONTENT_KEY, INVALID_CONTENT_KEY_MESSAGE);

        /// <summary>
        /// List of all possible errors.
        /// </summary>
        private static List<ResponseError> allPossibleErrors = new List<ResponseError>()
        {
            InvalidContentKey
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
                    case INVALID_CONTENT_KEY:
                        responseErrors.Add(InvalidContentKey);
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
