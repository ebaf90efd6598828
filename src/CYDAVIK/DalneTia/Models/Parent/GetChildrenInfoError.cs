namespace CYDAVIK.DalneTia.Models.Parent
{
    using System.Collections.Generic;

    using UnityEngine;

    using WebServices.V1;

    /// <summary>
    /// The list of possible errors that can happen from a request.
    /// </summary>
    public class GetChildrenInfoError : EndpointError
    {
        public GetChildrenInfoError(ErrorCode code) : base(code, allPossibleErrors)
        {
            /* Intentionally left empty. */
        }

        private static List<ResponseError> allPossibleErrors = new List<ResponseError>();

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
                responseErrors.Add(ResponseError.UndocumentedError(code.m_code));
            }
            else
            {
                Debug.LogError("ErrorCode is null.");
            }

            return responseErrors;
        }
    }
}
