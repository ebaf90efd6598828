/*
 * Models the reply to extending a user's timer activity, which is read as a single "success" flag,
 * and maps its failures. GetErrorObject passes the inherited m_error to
 * ExtendUserTimerActivityError, which knows no specific codes. Its allPossibleErrors list is
 * empty, and every non-null code becomes an undocumented error. A null code is logged and gives an
 * empty list.
 */
namespace CYDAVIK.DalneTia.Models.User
{
    using System.Collections.Generic;
    using CYDAVIK.WebServices.V1;
    using Newtonsoft.Json;
    using UnityEngine;

    public class ExtendUserTimerActivity : Payload
    {
        [JsonProperty("success")]
        public bool success;

        /// <summary>
        /// Instantiates a new instance of ExtendUserTimerActivity.
        /// </summary>
        public ExtendUserTimerActivity() : base() {}

        public override string ToString()
        {
            // A bool formats as True or False, e.g. "[ExtendUserTimerActivity] success:True".
            return string.Format("[ExtendUserTimerActivity] success:{0}",
                success);
        }

        public override IEndpointError GetErrorObject()
        {
            return new ExtendUserTimerActivityError(m_error);
        }
    }

    public class ExtendUserTimerActivityError : EndpointError
    {   
        public ExtendUserTimerActivityError(ErrorCode code) : base(code, allPossibleErrors)
        { }

        /// <summary>
        /// This list is empty because the switch below has only a default branch.
        /// </summary>
        private static List<ResponseError> allPossibleErrors = new List<ResponseError>();

        protected override List<ResponseError> GenerateAllPossibleResponseErrors()
        {
            return allPossibleErrors;
        }

        protected override List<ResponseError> GenerateResponseErrors(ErrorCode code)
        {
            List<ResponseError> errors = new List<ResponseError>();
            if (code != null)
            {
                switch (code.m_code)
                {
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
