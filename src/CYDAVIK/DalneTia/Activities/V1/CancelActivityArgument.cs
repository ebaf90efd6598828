/*
 * Holds the data sent when an activity is canceled and turns it into a JSON array whose slots are
 * fixed by CancelActivityArgumentIndex. Instances come only from CancelActivityArgumentsBuilder,
 * which takes the game result id up front and an optional analytics payload through AnalyticsInfo.
 */
using System.Collections.Generic;
using CYDAVIK.Analytics.V1;
using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.Activities.V1
{
    public class CancelActivityArgument
    {
        /// <summary>
        /// Slot positions in the serialized array; TOTALCOUNT is the array length, 2.
        /// </summary>
        public enum CancelActivityArgumentIndex
        {
            GAMERESULTID,
            ANALYTICS,
            TOTALCOUNT
        };

        private CancelActivityArgument(CancelActivityArgumentsBuilder builder)
        {
            this.gameResultId = builder.gameResultId;
            this.baseEventLogPayload = builder.baseEventLogPayload;
        }

        public long gameResultId { get; set; }
        public BaseEventLogPayload baseEventLogPayload { get; set; }

        public string ToJSONString()
        {
            var _arguments = new object[(int)CancelActivityArgumentIndex.TOTALCOUNT];

            // Stored as a string, e.g. 42 becomes "42", which gives ["42", {payload}] when a
            // payload is set.
            _arguments[(int)CancelActivityArgumentIndex.GAMERESULTID] = gameResultId.ToString();

            if (baseEventLogPayload != null)
            {
                _arguments[(int)CancelActivityArgumentIndex.ANALYTICS] = baseEventLogPayload;
                return JsonConvert.SerializeObject(_arguments);
            }
            else
            {
                // Without a payload, the ANALYTICS slot index and a copy of the array go to
                // AnalyticsTranslator, and its return value becomes the JSON.
                return AnalyticsTranslator.instance.AddActivitiesAnalytics((int)CancelActivityArgumentIndex.ANALYTICS, new List<object>(_arguments), null, gameResultId);
            }
        }

        public class CancelActivityArgumentsBuilder
        {
            public long gameResultId;

            public BaseEventLogPayload baseEventLogPayload;

            public CancelActivityArgumentsBuilder(long gameResultId)
            {
                this.gameResultId = gameResultId;
            }

            public CancelActivityArgumentsBuilder AnalyticsInfo(BaseEventLogPayload baseEventLogPayload)
            {
                this.baseEventLogPayload = baseEventLogPayload;
                return this;
            }

            public CancelActivityArgument Build()
            {
                return new CancelActivityArgument(this);
            }
        }
    }
}
