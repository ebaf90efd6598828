/*
 * Json.NET model of usage statistics. It holds per-key counts for current, daily and stars earned,
 * plus cumulative totals with a per-type breakdown for art, games, songs, puzzles and books.
 */
using System.Collections.Generic;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CYDAVIK.DalneTia.UsageStatistics
{
    public class UsageStatisticsPayload
    {
        /// <summary>
        /// Each of these maps starts empty, so a payload that omits the field leaves an empty
        /// dictionary rather than null.
        /// </summary>
        [JsonConverter(typeof(ObjectOrEmptyArrayConverter<Dictionary<string, int>>))]
        [JsonProperty("current")]
        public Dictionary<string, int> m_current = new Dictionary<string, int>();

        [JsonConverter(typeof(ObjectOrEmptyArrayConverter<Dictionary<string, int>>))]
        [JsonProperty("daily")]
        public Dictionary<string, int> m_daily = new Dictionary<string, int>();

        /// <summary>
        /// Unlike the maps, m_cumulative has no initializer and stays null when the field is
        /// absent.
        /// </summary>
        [JsonProperty("cumulative")]
        public CumulativeStatistics m_cumulative;

        [JsonConverter(typeof(ObjectOrEmptyArrayConverter<Dictionary<string, int>>))]
        [JsonProperty("stars_earned")]
        public Dictionary<string, int> m_stars = new Dictionary<string, int>();
    }

    public class CumulativeStatistics
    {
        [JsonProperty("activities_completed")]
        public int m_activitiesCompleted;

        [JsonProperty("activities_completed_by_type")]
        public ActivitiesType m_activitiesCompletedByType;
    }

    public class ActivitiesType
    {
        [JsonProperty("Art")]
        public int m_art;

        [JsonProperty("Games")]
        public int m_games;

        [JsonProperty("Songs")]
        public int m_songs;

        [JsonProperty("Puzzles")]
        public int m_puzzles;

        [JsonProperty("Books")]
        public int m_books;
    }
}
