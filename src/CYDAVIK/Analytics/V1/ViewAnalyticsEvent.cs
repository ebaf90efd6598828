/*
 * Describes a page-view analytics event whose fields serialize under snake_case JSON names; it can
 * copy its page details into an event log payload and produce a formatted copy of itself.
 */
using Newtonsoft.Json;
using System;

namespace CYDAVIK.Analytics.V1
{
    [Serializable]
    public class ViewAnalyticsEvent : IAnalyticsEvent
    {
        [JsonProperty("area")]
        public string area;

        [JsonProperty("url")]
        public string url;

        [JsonProperty("page_detail")]
        public string pageDetail;

        [JsonProperty("content_grade_level")]
        public string contentGradeLevel;

        [JsonProperty("subject")]
        public string subject;

        [JsonProperty("force_send")]
        public bool forceSend;

		/// <summary>
		/// Takes url before area, and the content argument fills the grade level.
		/// </summary>
		public ViewAnalyticsEvent(string url, string area, string pageDetail, bool forceSend = false, string content = null, string subject = null)
		{
            this.url = url;
			this.area = area;
			this.pageDetail = pageDetail;
            contentGradeLevel = content;
            this.subject = subject;
            this.forceSend = forceSend;
        }

        /// <summary>
        /// Used by Format to start from an empty event.
        /// </summary>
        protected ViewAnalyticsEvent()
        {
        }

        public virtual void UpdateEvent(EventLogPayload eventLogPayload)
		{
            // Empty values become null, except an empty url, which falls back to pageDetail.
            eventLogPayload.m_pageDetail = !string.IsNullOrEmpty(pageDetail) ? pageDetail : null;
            eventLogPayload.m_url = !string.IsNullOrEmpty(url) ? url : pageDetail;
            eventLogPayload.m_subject = !string.IsNullOrEmpty(subject) ? subject : null;
        }

        /// <summary>
        /// The copy keeps only area, url and pageDetail, each run through the string Format
        /// extension; grade level, subject and forceSend stay null, null and false.
        /// </summary>
        public virtual ViewAnalyticsEvent Format()
        {
            ViewAnalyticsEvent formattedEvent = new ViewAnalyticsEvent();

            formattedEvent.area = area.Format();
            formattedEvent.url = url.Format();
            formattedEvent.pageDetail = pageDetail.Format();

            return formattedEvent;
        }
    }
}
