using System.Collections.Generic;

using UnityEngine;

using CYDAVIK.Analytics.V1;

using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.Activities.V1
{
	/**
	 * Class encapsulating the arguments needed to start a book activity's EventLog.
	 * Instantiate this class by calling:
	 * 		StartActivityArgument sa = new StartActivityArgument.StartActivityArgumentsBuilder(<mandatory parameter...>)[.<optional parameter(s)>].Build();
	 * The following parameters are mandatory, at least for EventLog purposes:
	 * 		cid
	 * These optional parameter(s) are recommended for EventLog purposes:
	 * 		level
	 * 		pathId
	 * 		lessonId
	 * These optional parameters will be used as part of the arguments I/F if available:
	 * 		activityName
	 * 		instance
	 * 		url
	 * 		area
	 * 		timestamp
	 * 
	 * Provisions are made to facilitate extending EventLog optional parameters:
	 * 		optionalInfo
	 */
	public class StartActivityArgument
	{
		// Indices of mandatory and optional params used for the eventLog's start method arguments
		public enum StartActivityArgumentIndex
		{
			CID						= 0,
			ACTIVITYNAME			= 1,
			LEVEL					= 2,
			PATHID					= 3,
			LESSONID				= 4,
			INSTANCE				= 5,
			URL						= 6,
			AREA					= 7,
			TIMESTAMP				= 8,
			ANALYTICS				= 9,
			OPTIONAL				= 10,
			TOTALCOUNT				= 11,
		}
		
		/*
		 * Mandatory parameter(s) -- must be specified in constructor -- except cid, which can be specified in the Builder
		 */
		public string cid { get; set; }
		
		/*
		 * Optional parameters
		 */
		public string activityName { get; set; }
		public int level { get; set; }
		public int pathId { get; set; }
		public int lessonId { get; set; }
		public string instance { get; set; }
		public string url { get; set; }
		public string area { get; set; }
		public int timestamp { get; set; }
		public BaseEventLogPayload baseEventLogPayload { get; set; }
		
		/*
		 * Additional parameters -- may or may not be anayltics parameters
		 */
		public Dictionary<string, string> optionalInfo;
		protected string pageDetail;
		
		// Note: Making the constructor private forces consumers to use the builder class to ensure setting up StartActivityArgument struct, hence "private"
		private StartActivityArgument(StartActivityArgumentsBuilder builder)
		{
			cid = builder.m_cid;
			activityName = builder.m_activityName;
			level = builder.m_level;
			pathId = builder.m_pathId;
			lessonId = builder.m_lessonId;
			instance = builder.m_instance;
			url = builder.m_url;
			area = builder.m_area;
			timestamp = builder.m_timestamp;
			baseEventLogPayload	= builder.m_baseEventLogPayload;
			optionalInfo = builder.m_optionalInfo;
			pageDetail = builder.m_pageDetail;
		}
		
		public string ToJSONString()
		{
			List<object> argument = new List<object>()
			{
				cid,
				activityName ?? string.Empty,
				level.ToString(),
				pathId.ToString(),
				lessonId.ToString(),
				instance ?? string.Empty,
				url ?? string.Empty,
				area ?? string.Empty,
				timestamp.ToString(),
				null,
				optionalInfo
			};
			
			if(baseEventLogPayload == null)
			{
				Dictionary<string, string> addendum = null;
				if(!string.IsNullOrEmpty(pageDetail))
				{
					addendum = new Dictionary<string, string>();
					addendum["pageDetail"] = pageDetail;
				}
				
				return AnalyticsTranslator.instance.AddActivitiesAnalytics(9, argument, cid.ToString(), null, pathId.ToString(), lessonId.ToString(), addendum);
			}			
			argument[(int)StartActivityArgumentIndex.ANALYTICS] = baseEventLogPayload;
			return JsonConvert.SerializeObject(argument);
		}

		public class StartActivityArgumentsBuilder
		{
			// Mirroring of outer class properties ready for the builder pattern
			public string m_cid;
			public string m_activityName;
			public int m_level;
			public int m_pathId;
			public int m_lessonId;
			public string m_instance;
			public string m_url;
			public string m_area;
			public int m_timestamp;
			public BaseEventLogPayload m_baseEventLogPayload;
			public Dictionary<string, string> m_optionalInfo;
			public string m_pageDetail;
			
			/**
			 * Constructor of StartActivityArgumentsBuilder where the optional params are specified as function parameters
			 * (named C# parameters and hence sparse argument lists now allowed)
			 */
			public StartActivityArgumentsBuilder(int cid, string activityName = "", int level = 0, int pathId = 0, int lessonId = 0, string instance = "", string url = "", string area = "", int timestamp = 0, string pageDetail = "", Dictionary<string, string> optionalInfo = null)
			{
				m_cid = cid.ToString();
				m_activityName = activityName;
				m_level = level;
				m_pathId = pathId;
				m_lessonId = lessonId;
				m_instance = instance;
				m_url = url;
				m_area = area;
				m_timestamp = timestamp;
				m_optionalInfo = optionalInfo;
				m_pageDetail = pageDetail;
			}
			
			/**
			 * Constructor of StartActivityArgumentsBuilder where all of the mandatory params must be passed
			 * in as positional arguments.
			 */
			public StartActivityArgumentsBuilder(string cid)
			{
				m_cid = cid;
			}
			
			/*
			 * Methods required in the builder pattern
			 */
			public StartActivityArgumentsBuilder activityName(string name)
			{
				m_activityName = name;
				return(this);
			}
			
			public StartActivityArgumentsBuilder level(int level)
			{
				m_level = level;
				return(this);
			}

			public StartActivityArgumentsBuilder pathId(int pathId)
			{
				m_pathId = pathId;
				return(this);
			}

			public StartActivityArgumentsBuilder lessonId(int lessonId)
			{
				m_lessonId = lessonId;
				return(this);
			}

			public StartActivityArgumentsBuilder instance(string instance)
			{
				m_instance = instance;
				return(this);
			}

			public StartActivityArgumentsBuilder url(string url)
			{
				m_url = url;
				return(this);
			}

			public StartActivityArgumentsBuilder area(string area)
			{
				m_area = area;
				return(this);
			}

			public StartActivityArgumentsBuilder timestamp(int timestamp)
			{
				m_timestamp = timestamp;
				return(this);
			}
			
			public StartActivityArgumentsBuilder analyticsInfo(BaseEventLogPayload baseEventLogPayload)
			{
				m_baseEventLogPayload = baseEventLogPayload;
				return(this);
			}

			public StartActivityArgumentsBuilder optionalInfo(Dictionary<string, string> optionalInfo)
			{
				m_optionalInfo = optionalInfo;
				return(this);
			}

			/**
			 * The Build() method merely creates the outer class instance that automatically gets the builder properties set up nicely
			 */
			public StartActivityArgument Build()
			{
				return(new StartActivityArgument(this));
			}
		} // class StartActivityArgumentsBuilder
	} // class StartActivityArgument
}
