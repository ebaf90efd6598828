/*
 * Base of the custom and built-in analytics events: key/value pairs, subject, grade level and
 * whether the event is sent at once. The pairs are copied into the payload, so the event can be
 * logged again with its own pairs intact.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CYDAVIK.Analytics.V1
{
	[Serializable]
	public class AnalyticEvents : IAnalyticsEvent
	{
		[JsonProperty("kvp")]
		public Dictionary<string, string> kvp;

		[JsonProperty("subject")]
		public string subject;

		[JsonProperty("content_grade_level")]
		public string contentGradeLevel;

		[JsonProperty("force_send")]
		public bool forceSend;

		public AnalyticEvents(Dictionary<string, string> kvp, string subject, string contentGradeLevel, bool forceSend)
		{
			this.kvp = kvp ?? new Dictionary<string, string>();
			this.subject = subject;
			this.contentGradeLevel = contentGradeLevel;
			this.forceSend = forceSend;
		}

		public virtual void UpdateEvent(EventLogPayload eventLogPayload)
		{
			eventLogPayload.m_kvp = kvp != null ? new Dictionary<string, string>(kvp) : new Dictionary<string, string>();
			eventLogPayload.m_subject = !string.IsNullOrEmpty(subject) ? subject : null;
			if (!string.IsNullOrEmpty(contentGradeLevel))
			{
				eventLogPayload.m_contentGradeLevel = contentGradeLevel;
			}
		}
	}
}
