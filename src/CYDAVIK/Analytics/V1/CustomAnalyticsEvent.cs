/*
 * Defines an analytics event with a caller-chosen url, which is written into the payload after the
 * base event fields.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.DalneTia.UserData;
using Newtonsoft.Json;

namespace CYDAVIK.Analytics.V1
{
	[Serializable]
	public class CustomAnalyticsEvent : AnalyticEvents
	{
		[JsonProperty("url")]
		public string url;

		public CustomAnalyticsEvent(string urlIn, Dictionary<string, string> kvp = null, string subject = null, string contentGradeLevel = null, bool forceSend = false) : base(kvp, subject, contentGradeLevel, forceSend)
		{
			url = urlIn;
			// Adds a leading "@" when it is absent, so "quiz" becomes "@quiz"; a null or empty url
			// is kept as given.
			if (string.IsNullOrEmpty(url) == false && url.StartsWith("@") == false)
			{
				url = "@" + url;
			}
		}

		public override void UpdateEvent(EventLogPayload eventLogPayload)
		{
			base.UpdateEvent(eventLogPayload);
			eventLogPayload.m_url = url;
		}
	}
}
