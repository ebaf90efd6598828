/*
 * Builds the JSON argument array for starting a jigsaw or freedraw user-art activity. Instances
 * come only from the nested builder, since the constructor is private. ToJSONString fills a
 * six-slot list in StartUserArtArgumentIndex order. When there is no analytics payload and the
 * type is jigsaw, AnalyticsTranslator produces the string. Otherwise the payload goes into the
 * ANALYTICS slot and the list is serialized with Json.NET.
 */
using System.Collections.Generic;
using UnityEngine;

using CYDAVIK.Analytics.V1;

using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.Activities.V1
{
	public class StartUserArtArgument
	{
		/// <summary>
		/// Passed to AnalyticsTranslator as the cid, in both cid arguments, for jigsaw activities.
		/// </summary>
		private const int CID_MAKE_PUZZLE = 5;
		/// <summary>
		/// Slot positions in the list built by ToJSONString; TOTALCOUNT equals the slot count, 6.
		/// </summary>
		public enum StartUserArtArgumentIndex
		{
			ACTIVITYTYPE		= 0,
			IMAGEPATH			= 1,
			LEVEL				= 2,
			PATHID				= 3,
			LESSONID			= 4,
			ANALYTICS			= 5,
			TOTALCOUNT			= 6,
		}

		public enum StartUserArtActivityType
		{
			jigsaw,
			freedraw
		}

		public StartUserArtActivityType activityType;
		public string imagePath;
		public int activityLevel;
		public int pathId;
		public int lessonId;
		public BaseEventLogPayload baseEventLogPayload { get; set; }
		
		/// <summary>
		/// Only the full builder constructor sets this; when non-empty, it is sent to analytics as
		/// a pageDetail addendum.
		/// </summary>
		protected string pageDetail;

		private StartUserArtArgument(StartUserArtArgumentBuilder builder)
		{
			activityType = builder.m_activityType;
			imagePath = builder.m_imagePath;
			activityLevel = builder.m_activityLevel;
			pathId = builder.m_pathId;
			lessonId = builder.m_lessonId;
			baseEventLogPayload	= builder.m_baseEventLogPayload;
			pageDetail = builder.m_pageDetail;
		}
		
		public string ToJSONString()
		{
			// The activity type is written by its enum name, e.g. "jigsaw". Numbers are sent as
			// strings, and a null imagePath becomes an empty string.
			List<object> argument = new List<object>()
			{
				activityType.ToString(),
				imagePath??string.Empty,
				activityLevel.ToString(),
				pathId.ToString(),
				lessonId.ToString(),
				null
			};
			
			// A freedraw activity with no payload skips this branch and is serialized with a null
			// ANALYTICS slot.
			if(baseEventLogPayload == null && activityType == StartUserArtActivityType.jigsaw)
			{
				Dictionary<string, string> addendum = null;
				if(!string.IsNullOrEmpty(pageDetail))
				{
					addendum = new Dictionary<string, string>();
					addendum["pageDetail"] = pageDetail;
				}
				return AnalyticsTranslator.instance.AddActivitiesAnalytics(CID_MAKE_PUZZLE, argument, CID_MAKE_PUZZLE.ToString(), null, pathId.ToString(), lessonId.ToString(), addendum);
			}			
			argument[(int)StartUserArtArgumentIndex.ANALYTICS] = baseEventLogPayload;
			return JsonConvert.SerializeObject(argument);
		}

		public class StartUserArtArgumentBuilder
		{
			public StartUserArtActivityType m_activityType;
			public string m_imagePath;
			public int m_activityLevel;
			public int m_pathId;
			public int m_lessonId;
			public BaseEventLogPayload m_baseEventLogPayload { get; set; }
			public string m_pageDetail;

			public StartUserArtArgumentBuilder(StartUserArtActivityType activityType, string imagePath, int activityLevel = 0, int pathId = 0, int lessonId = 0, string pageDetail = "")
			{
				m_activityType = activityType;
				m_imagePath = imagePath;
				m_activityLevel = activityLevel;
				m_pathId = pathId;
				m_lessonId = lessonId;
				m_pageDetail = pageDetail;
			}

			/// <summary>
			/// Leaves the image path, level, ids and pageDetail at their defaults; pageDetail
			/// cannot be set later, since the builder has no method for it.
			/// </summary>
			public StartUserArtArgumentBuilder(StartUserArtActivityType activityType)
			{
				m_activityType = activityType;
			}

			public StartUserArtArgumentBuilder imagePath(string imagePath)
			{
				m_imagePath = imagePath;
				return (this);
			}

			public StartUserArtArgumentBuilder activityLevel(int level)
			{
				m_activityLevel = level;
				return (this);
			}

			public StartUserArtArgumentBuilder pathId(int pathId)
			{
				m_pathId = pathId;
				return (this);
			}

			public StartUserArtArgumentBuilder lessonId(int lessonId)
			{
				m_lessonId = lessonId;
				return(this);
			}

			public StartUserArtArgumentBuilder analyticsInfo(BaseEventLogPayload baseEventLogPayload)
			{
				m_baseEventLogPayload = baseEventLogPayload;
				return(this);
			}

			public StartUserArtArgument Build()
			{
				return (new StartUserArtArgument(this));
			}
		}
	}
}
