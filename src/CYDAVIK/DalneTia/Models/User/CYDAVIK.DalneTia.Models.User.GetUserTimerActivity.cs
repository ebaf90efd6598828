/*
 * Models the server's reply about a child's play-time timer, mapping JSON keys onto public fields
 * through Newtonsoft attributes, and supplies an error object when a reply fails. The paired error
 * class keeps an empty list of known errors, so any non-null error code is wrapped as one
 * undocumented error, while a null code is logged and gives an empty list.
 */
using System.Collections.Generic;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using UnityEngine;

namespace CYDAVIK.DalneTia.Models.User
{
    public class GetUserTimerActivity : Payload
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

        /// <summary>
        /// Worked out from the two int fields, so timeLimit 30 and timeUsed 12 give 18; it goes
        /// negative once timeUsed passes timeLimit, and timeusedSeconds plays no part in it.
        /// </summary>
        public int TimeLeft
        {
            get { return timeLimit - timeUsed; }
        }

        public GetUserTimerActivity()
        {

        }
        public override string ToString()
        {
            return string.Format("[GetUserTimerActivity] active:{0}, timeUp:{1}, timeUsed:{2}, timeusedSeconds:{3}, timeLimit:{4}", active, timeUp, timeUsed, timeusedSeconds, timeLimit);
        }

        public override IEndpointError GetErrorObject()
        {
            return new GetUserTimerActivityError(m_error);
        }
    }

    public class GetUserTimerActivityError : EndpointError
    {
        static List<ResponseError> allPossibleErrors = new List<ResponseError>
        {
        };

        public GetUserTimerActivityError(ErrorCode code) : base(code, allPossibleErrors)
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
