/*
 * Defines the JSON shapes of analytics payloads as a three-level inheritance chain:
 * AnalyticsPayload holds session-wide fields, BaseEventLogPayload adds page, key/value, user-agent
 * and timestamp fields, and EventLogPayload adds member, subject, grade and url fields. The
 * JsonProperty attributes set the wire keys, which differ from the field names.
 * EventLogPayloadComparer orders payloads by m_time, ascending.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CYDAVIK.Analytics.V1
{
	[Serializable]
	public class AnalyticsPayload
	{
		[JsonProperty("track_cookie")]
		public string m_trackCookie;
		[JsonProperty("code_base")]
		public string m_codeBase;
		[JsonProperty("area")]
		public string m_area;
		[JsonProperty("app_name")]
		public string m_appName = string.Empty;
		[JsonProperty("connection_status")]
		public string m_connectionStatus = string.Empty;
	}

	[Serializable]
	public class BaseEventLogPayload : AnalyticsPayload
	{
		[JsonProperty("page_info_key")]
		public string m_pageDetailWebview;
		[JsonProperty("page_info_value")]
		public string m_pageDetail;
		[JsonProperty("kvp")]
		public Dictionary<string, string> m_kvp;
		[JsonProperty("user_agent")]
		public string m_userAgent;
		[JsonProperty("time")]
		public double m_time;
		[JsonProperty("standard_user_agent")]
		public string m_defaultUserAgent = string.Empty;
	}

	[Serializable]
	public class EventLogPayload : BaseEventLogPayload
	{
		[JsonProperty("master_account_member_id")]
		public string m_masterAccountMemberId;
		[JsonProperty("subject")]
		public string m_subject;
		[JsonProperty("content_grade_level")]
		public string m_contentGradeLevel;
		[JsonProperty("url")]
		public string m_url;
		[JsonProperty("member_id")]
		public string m_memberId;
	}

	public class EventLogPayloadComparer : IComparer<EventLogPayload>
	{
		public int Compare(EventLogPayload x, EventLogPayload y)
		{
			if (ReferenceEquals(x, y))
			{
				return 0;
			}

			// Orders by the seconds timestamp, ascending; equal times compare as 0, so tied
			// payloads keep no defined order under an unstable sort such as List.Sort.
			return x.m_time.CompareTo(y.m_time);
		}
	}
}
