/*
 * Carries the results reported when an activity ends and serializes them as a positional JSON
 * array laid out by EndActivityArgumentIndex. EndActivityArgumentsBuilder collects the values,
 * with defaults in its constructor and chained setters for the lesson id, analytics and optional
 * ids, and Build copies them through the private constructor. When an analytics payload is
 * present, ToJSONString serializes the array itself; otherwise it hands the array to
 * AnalyticsTranslator to fill the analytics slot.
 */
using System.Collections.Generic;
using CYDAVIK.Analytics.V1;
using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.Activities.V1
{
    public class EndActivityArgument
    {
        /// <summary>
        /// TOTALCOUNT gives the array length, 8; ANALYTICS and OPTIONAL sit at indices 6 and 7.
        /// </summary>
        public enum EndActivityArgumentIndex
        {
            GAMERESULTID,
            SCORE,
            CUSTOMPOINTS,
            GROUPID,
            TEACHERLESSONID,
            TIMESTAMP,
            ANALYTICS,
            OPTIONAL,
            TOTALCOUNT
        };
        public long gameResultId;
        public int score;
        public int customPoints;
        public int groupId;
        public int teacherLessonId;
        public int timestamp;
        public BaseEventLogPayload baseEventLogPayload;
        public Dictionary<string, string> optionalArgs;


        private EndActivityArgument(EndActivityArgumentsBuilder builder)
        {
            this.gameResultId = builder.gameResultId;
            this.score = builder.score;
            this.customPoints = builder.customPoints;
            this.groupId = builder.groupId;
            this.teacherLessonId = builder.teacherLessonId;
            this.timestamp = builder.timestamp;
            this.baseEventLogPayload = builder.baseEventLogPayload;
            // The dictionary reference is shared with the builder, so BlockId or MemberLessonId
            // calls made on the builder after Build also change this object.
            this.optionalArgs = builder.optionalArgs;
        }

        public string ToJSONString()
        {
            object[] _arguments = new object[(int)EndActivityArgumentIndex.TOTALCOUNT];
            _arguments[(int)EndActivityArgumentIndex.GAMERESULTID] = gameResultId.ToString();
            _arguments[(int)EndActivityArgumentIndex.SCORE] = score.ToString();
            _arguments[(int)EndActivityArgumentIndex.CUSTOMPOINTS] = customPoints.ToString();
            _arguments[(int)EndActivityArgumentIndex.GROUPID] = groupId.ToString();
            _arguments[(int)EndActivityArgumentIndex.TEACHERLESSONID] = teacherLessonId.ToString();
            _arguments[(int)EndActivityArgumentIndex.TIMESTAMP] = timestamp.ToString();

            // An empty dictionary leaves this slot null, so OPTIONAL serializes as null rather
            // than {}.
            if (optionalArgs != null && optionalArgs.Count > 0)
                _arguments[(int)EndActivityArgumentIndex.OPTIONAL] = optionalArgs;

            if (baseEventLogPayload != null)
            {
                _arguments[(int)EndActivityArgumentIndex.ANALYTICS] = baseEventLogPayload;
                // E.g. a builder made with (42, 90), then BlockId("7") and a payload, gives
                // ["42","90","-1","0","0","0",{payload},{"block_id":"7"}].
                return JsonConvert.SerializeObject(_arguments);
            }
            else
            {
                return AnalyticsTranslator.instance.AddActivitiesAnalytics((int)EndActivityArgumentIndex.ANALYTICS, new List<object>(_arguments), null, gameResultId);
            }
        }

        public class EndActivityArgumentsBuilder
        {
            public long gameResultId;
            public int score;
            public int customPoints;
            public int groupId;
            public int teacherLessonId;
            public int timestamp;
            public BaseEventLogPayload baseEventLogPayload;
            public Dictionary<string, string> optionalArgs;

            /// <summary>
            /// customPoints defaults to -1 while the other numbers default to 0; optionalArgs
            /// starts empty so that the id setters can write into it.
            /// </summary>
            public EndActivityArgumentsBuilder(long a_gameResultID, int a_score = 0, int a_customPoints = -1, int a_groupId = 0,
                int a_teacherLessonId = 0, int a_timestamp = 0)
            {
                this.gameResultId = a_gameResultID;
                this.score = a_score;
                this.customPoints = a_customPoints;
                this.groupId = a_groupId;
                this.teacherLessonId = a_teacherLessonId;
                this.timestamp = a_timestamp;
                this.optionalArgs = new Dictionary<string, string>();
            }
            public EndActivityArgumentsBuilder TeacherLessonId(int lessonId)
            {
                this.teacherLessonId = lessonId;
                return this;
            }
            public EndActivityArgumentsBuilder AnalyticsInfo(BaseEventLogPayload baseEventLogPayload)
            {
                this.baseEventLogPayload = baseEventLogPayload;
                return this;
            }

            public EndActivityArgumentsBuilder BlockId(string blockId)
            {
                // "0" counts as no id and leaves the dictionary untouched; a repeated call
                // overwrites the key. blockId must be non-null because Equals is called on it.
                if (!(blockId.Equals("0")))
                {
                    this.optionalArgs["block_id"] = blockId;
                }
                return this;
            }

            public EndActivityArgumentsBuilder MemberLessonId(string memberLessonId)
            {
                // Same rule as BlockId: "0" is skipped and a non-null value is required.
                if (!(memberLessonId.Equals("0")))
                {
                    this.optionalArgs["member_lesson_id"] = memberLessonId;
                }
                return this;
            }

            public EndActivityArgument Build()
            {
                return new EndActivityArgument(this);
            }
        }

    }
}
