/*
 * Defines an analytics event identified by a fixed event type. Its payload url is looked up in a
 * static table that maps each type to an "@"-prefixed name, and any type missing from the table
 * gives an empty url.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.DalneTia.UserData;
using Newtonsoft.Json;

namespace CYDAVIK.Analytics.V1
{
	[Serializable]
	public class BuiltInAnalyticsEvent : AnalyticEvents
	{
		[JsonProperty("eventType")]
		public AnalyticsEventTypeEnum eventType;

		public BuiltInAnalyticsEvent(AnalyticsEventTypeEnum eventType, Dictionary<string, string> kvp = null, string subject = null, string contentGradeLevel = null, bool forceSend = false) : base (kvp, subject, contentGradeLevel, forceSend)
		{
			this.eventType = eventType;
		}
		public static readonly Dictionary<AnalyticsEventTypeEnum, string> ANALYTICS_EVENT_STRINGS = new Dictionary<AnalyticsEventTypeEnum, string>()
		{
			{AnalyticsEventTypeEnum.CLICK, "@linkClick"},
			{AnalyticsEventTypeEnum.VIEW, "@pageView"},
			{AnalyticsEventTypeEnum.GENERIC, "@eventName"},
			{AnalyticsEventTypeEnum.VIDEO_START, "@videoStart"},
			{AnalyticsEventTypeEnum.VIDEO_COMPLETE, "@videoComplete"},
			{AnalyticsEventTypeEnum.VIDEO_CLOSE, "@videoClose"},
			{AnalyticsEventTypeEnum.ACTIVITY_START, "@activityStart"},
			{AnalyticsEventTypeEnum.ACTIVITY_COMPLETE, "@activityComplete"},
			{AnalyticsEventTypeEnum.TICKET_MACHINE, "@ticketMachine"},
			{AnalyticsEventTypeEnum.MINIMIZE, "@mobileApp:minimize"},
			{AnalyticsEventTypeEnum.CLOSE, "@mobileApp:close"}
		};

		/// <summary>
		/// The base fields are written first, then the url from the type table replaces any url set
		/// there.
		/// </summary>
		public override void UpdateEvent(EventLogPayload eventLogPayload)
		{
			base.UpdateEvent(eventLogPayload);
			eventLogPayload.m_url = GetUrl();
		}
		/// <summary>
		/// A type missing from the table gives an empty string, not null.
		/// </summary>
		private string GetUrl()
		{
			if(ANALYTICS_EVENT_STRINGS.ContainsKey(eventType))
			{
				return ANALYTICS_EVENT_STRINGS[eventType];
			}
			return string.Empty;
		}
	}
}
