using Newtonsoft.Json;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.Models.V1
{
    /// <summary>
    /// Payload for the get user usage statistics web service
    /// </summary>
    public class UserUsageStatisticsPayload : Payload
    {
        #region Properties

        /// <summary>
        /// Current statistics
        /// </summary>
        [JsonProperty("current")]
        public UserUsageStatisticsCurrent current;

        /// <summary>
        /// Cumulative statistics
        /// </summary>
        [JsonProperty("cumulative")]
        public UserUsageStatisticsCumalitve cumulative;

        /// <summary>
        /// Daily statistics
        /// </summary>
        [JsonProperty("daily")]
        public UserUsageStatisticsDaily daily;

        #endregion
    }

    #region Sub-Objects

    /// <summary>
    /// Payload for the get user usage statistics web service
    /// </summary>
    public class UserUsageStatisticsCurrent
    {
        #region Properties

        /// <summary>
        /// Number of tickets available
        /// </summary>
        [JsonProperty("tickets")]
        public int tickets;

        #endregion
    }

    /// <summary>
    /// Payload for the get user usage statistics web service
    /// </summary>
    public class UserUsageStatisticsCumalitve
    {
        #region Properties

        /// <summary>
        /// Stars earned currently
        /// </summary>
        [JsonProperty("stars_earned")]
        public UserUsageStatisticsStarsEarned starsEarned;

        /// <summary>
        /// Activities completed currently
        /// </summary>
        [JsonProperty("activities_completed")]
        public int activitiesCompleted;

        /// <summary>
        /// Activities completed spit by type
        /// </summary>
        [JsonProperty("activities_completed_by_type")]
        public UserUsageStatisticsActivitiesCompletedByType activitiesCompletedByType;

        #endregion
    }

    /// <summary>
    /// Payload for the get user usage statistics web service
    /// </summary>
    public class UserUsageStatisticsStarsEarned
    {
        #region Properties

        /// <summary>
        /// Number of white stars awarded
        /// </summary>
        [JsonProperty("white_stars")]
        public int whiteStars;

        /// <summary>
        /// Number of gold stars awarded
        /// </summary>
        [JsonProperty("gold_stars")]
        public int goldStars;

        #endregion
    }

    /// <summary>
    /// Payload for the user usage statistics web service
    /// </summary>
    public class UserUsageStatisticsActivitiesCompletedByType
    {
        #region Properties

        /// <summary>
        /// Number of art activities completed
        /// </summary>
        [JsonProperty("Art")]
        public int art;

        /// <summary>
        /// Number of games activities completed
        /// </summary>
        [JsonProperty("Games")]
        public int games;

        /// <summary>
        /// Number of song activities completed
        /// </summary>
        [JsonProperty("songs")]
        public int songs;

        /// <summary>
        /// Number of book activities completed
        /// </summary>
		[JsonProperty("books")]
        public int books;

        /// <summary>
        /// Number of puzzle activities completed
        /// </summary>
        [JsonProperty("puzzles")]
        public int puzzles;

        #endregion
    }

    /// <summary>
    /// Payload for the user usage statistics web service
    /// </summary>
    public class UserUsageStatisticsDaily
    {
        #region Properties

        /// <summary>
        /// Number of tickets earned today
        /// </summary>
        [JsonProperty("tickets_earned")]
        public int ticketsEarned;
        #endregion
    }

    #endregion

}
