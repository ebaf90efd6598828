namespace CYDAVIK.DalneTia.Models.Parent
{
    using System.Collections.Generic;

    using UnityEngine;

    using WebServices.V1;

    /// <summary>
    /// The list of possible errors that can happen from a request.
    /// </summary>
    public class GetMyAccountInfoError : EndpointError
    {
        /// <summary>
        /// Error code for there not being an email address found.
        /// </summary>
        private const int NO_EMAIL_ADDRESS_FOUND = 110117;

        public GetMyAccountInfoError(ErrorCode code) : base(code, allPossibleErrors)
        {
            /* Intentionally left empty. */
        }

        /// <summary>
        /// Error message for there not being an email address found.
        /// </summary>
        private const string NO_EMAIL_ADDRESS_FOUND_MESSAGE = "No email address found.";

        /// <summary>
        /// Response error for there not being an email address found.
        /// </summary>
        private static readonly ResponseError NoEmailAddressFound = new ResponseError(NO_EMAIL_ADDRESS_FOUND, NO_EMAIL_ADDRESS_FOUND_MESSAGE);

        /// <summary>
        /// List of all possible errors.
        /// </summary>
        private static List<ResponseError> allPossibleErrors = new List<ResponseError>()
        {
            NoEmailAddressFound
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
                    case NO_EMAIL_ADDRESS_FOUND:
                        responseErrors.Add(NoEmailAddressFound);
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
