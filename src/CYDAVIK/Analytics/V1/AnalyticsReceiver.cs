/*
 * The app's entry point for analytics: page views and custom or built-in events go to the
 * translator, which fills the common fields and hands the payload to the reporter. A click is a
 * built-in CLICK event whose link name travels in the "linkName" pair.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Analytics.V1
{
	[RequireComponent(typeof(AnalyticsReporter))]
	public class AnalyticsReceiver : MonoBehaviour
	{
		public static AnalyticsReceiver instance
		{
			get;
			private set;
		}

		void Awake()
		{
			instance = this;
		}

		public void LogEvent(IAnalyticsEvent analyticsEvent)
		{
			if (analyticsEvent == null)
			{
				Debug.LogWarning("AnalyticsReceiver: null event ignored.");
				return;
			}

			if (AnalyticsTranslator.instance == null)
			{
				Debug.LogWarning("AnalyticsReceiver: no analytics translator, event dropped.");
				return;
			}

			if (analyticsEvent is ViewAnalyticsEvent)
			{
				AnalyticsTranslator.instance.AddEvent((ViewAnalyticsEvent)analyticsEvent);
			}
			else if (analyticsEvent is AnalyticEvents)
			{
				AnalyticsTranslator.instance.AddEvent((AnalyticEvents)analyticsEvent);
			}
			else
			{
				Debug.LogWarning("AnalyticsReceiver: unsupported event type " + analyticsEvent.GetType().Name);
			}
		}

		/// <summary>
		/// isMajor is taken as given; nothing in the callers tells a minor click apart, so every
		/// click is logged the same way.
		/// </summary>
		public void LogClickEvent(string linkName, Dictionary<string, string> kvp = null, string subject = null, bool forceSend = false, string contentGradeLevel = null, bool isMajor = true)
		{
			if (string.IsNullOrEmpty(linkName))
			{
				Debug.LogWarning("AnalyticsReceiver: click without link name ignored.");
				return;
			}

			Dictionary<string, string> clickKvp = kvp != null ? new Dictionary<string, string>(kvp) : new Dictionary<string, string>();
			clickKvp[AnalyticsTranslator.LINK_NAME_KEY_NAME] = linkName;

			LogEvent(new BuiltInAnalyticsEvent(AnalyticsEventTypeEnum.CLICK, clickKvp, subject, contentGradeLevel, forceSend));
		}
	}
}
