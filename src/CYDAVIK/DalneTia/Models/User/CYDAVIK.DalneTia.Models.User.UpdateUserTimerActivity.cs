/*
 * Models the server's reply after the play-time timer is updated, with the same JSON fields as the
 * read reply but no time-left value. Its error class keeps no documented errors, so
 * GenerateResponseErrors turns any non-null code into a single undocumented error, and for a null
 * code it logs an error and returns an empty list.
 */
using System.Collections.Generic;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using UnityEngine;

namespace CYDAVIK.DalneTia.Models.User
{
    public class UpdateUserTimerActivity : Payload
    {
        [JsonProperty("active")]
        public bool active;

        [JsonProperty("timeup")]
        public bool timeUp;

        [JsonProperty("timeused")]
        public int timeUsed;

        [JsonProperty("timeused_seconds")]
        public int timeusedSeconds;

        [JsonProperty("timelimit")]
        public int timeLimit;

        public UpdateUserTimerActivity()
        {

        }
        public override string ToString()
        {
            return string.Format("[UpdateUserTimerActivity] active:{0}, timeUp:{1}, timeUsed:{2}, timeusedSeconds:{3}, timeLimit:{4}", active, timeUp, timeUsed, timeusedSeconds, timeLimit);
        }

        /// <summary>
        /// Builds the error from the inherited m_error, keeping this reply type paired one to one
        /// with its own error type.
        /// </summary>
        public override IEndpointError GetErrorObject()
        {
            return new UpdateUserTimerActivityError(m_error);
        }
    }

    public class UpdateUserTimerActivityError : EndpointError
    {
        static List<ResponseError> allPossibleErrors = new List<ResponseError>
        {
        };

        /// <summary>
        /// The shared static list goes to the base constructor, so every instance sees the same
        /// empty list.
        /// </summary>
        public UpdateUserTimerActivityError(ErrorCode code) : base(code, allPossibleErrors)
        {

        }

        protected override List<ResponseError> GenerateAllPossibleResponseErrors()
        {
            return allPossibleErrors;
        }

        protected override List<ResponseError> GenerateResponseErrors(ErrorCode code)
        {
            var errors = new List<ResponseError>();

            if (code != null)
            {
                var otherCode = code.m_code;
                errors.Add(ResponseError.UndocumentedError(code.m_code));
            }
            else
            {
                Debug.LogError("ErrorCode is null.");
            }

            return errors;
        }
    }
}
