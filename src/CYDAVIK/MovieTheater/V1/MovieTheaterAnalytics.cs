/*
 * Loads a JSON text asset from BundleStorage when constructed and deserializes it into a map from
 * category name to analytics parameters. LogCategory sends the stored view event for a category,
 * and LogPlayAll sends its click event name. Until the load callback succeeds the map is empty, so
 * both log methods silently do nothing; a failed load keeps it empty.
 */
using System.Collections.Generic;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Assets.V2;
using Newtonsoft.Json;
using UnityEngine;

namespace CYDAVIK.MovieTheater.V1
{
    public class MovieTheaterAnalytics
    {
        /// <summary>
        /// The whole map is replaced on a successful load; it is never merged or added to.
        /// </summary>
        private Dictionary<string, MovieTheaterAnalyticsParameters> m_moviePageMap = new Dictionary<string, MovieTheaterAnalyticsParameters>();

        private const string ANALYTICS_NAME = "MovieTheater/MovieTheaterAdditionalAnalytics";

        private const string MOVIE_THEATER_PLAY_ALL_EVENT = "@movieTheater:playAll";
        private const string VIDEO_CATEGORY_NAME = "video category"; 
        private const string PLAYLIST_RANK_NAME = "playlist rank";
        private const string CID_NAME = "cid";

        private const string PLAY_ALL = "play_all";

        public class MovieTheaterAnalyticsParameters
        {
            public ViewAnalyticsEvent analyticsEvent;

            public string play_All;
        };

        public MovieTheaterAnalytics()
        {
            BundleStorage.instance.GetUnityObject<TextAsset>(ANALYTICS_NAME, this.OnAssetsTextLoaded, AssetSourceType.RESOURCES_ALWAYS_IN_BUILD);
        }

        protected void OnAssetsTextLoaded(bool isSuccess, TextAsset assetLoaded, CYDAVIK.Assets.V2.AssetBundleRequest request)
        {
            if (!isSuccess)
            {
                return;
            }

            // The asset text must be a JSON object whose keys are category names and whose values
            // match MovieTheaterAnalyticsParameters fields.
            m_moviePageMap = JsonConvert.DeserializeObject<Dictionary<string, MovieTheaterAnalyticsParameters>>(assetLoaded.text);
        }
			
        public void LogPlayAll(string category)
        {
            if (!m_moviePageMap.ContainsKey(category))
            {
                return;
            }

            var analytic = m_moviePageMap[category];
            // A category with a null or empty play_All is skipped, so only configured click names
            // are logged.
            if (!string.IsNullOrEmpty(analytic.play_All))
            {
                AnalyticsReceiver.instance.LogClickEvent(analytic.play_All);
            }
        }  
        public void LogCategory(string category)
        {
            if (!m_moviePageMap.ContainsKey(category))
            {
                return;
            }

            var analytic = m_moviePageMap[category];
            // The stored event is passed on as-is, including when the JSON left analyticsEvent
            // unset.
            AnalyticsReceiver.instance.LogEvent(analytic.analyticsEvent);

        }
    }
}
