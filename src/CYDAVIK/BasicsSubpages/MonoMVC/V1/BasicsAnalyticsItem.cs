/*
 * Holds an analytics event type and id for one item and exposes the type through ITrackableItem.
 * The constructor stores both values before calling TrackAnalyticsEvent.
 */
using CYDAVIK.Analytics.V1;
using UnityEngine;
using Core.Localization.LinguaFranca.Runtime;

namespace CYDAVIK.BasicsSubpages.MonoMVC.V1
{
	public class BasicsAnalyticsItem : ITrackableItem
	{
		private AnalyticsEventTypeEnum m_eventType;
		private string m_analyticsId;

		/// <summary>
		/// Explicit interface implementation, so eventType is reachable only through an
		/// ITrackableItem reference.
		/// </summary>
		AnalyticsEventTypeEnum ITrackableItem.eventType
		{
			get { return m_eventType; }
		}

		public BasicsAnalyticsItem (AnalyticsEventTypeEnum p_eventType, string p_analyticsId)
		{
			m_eventType = p_eventType;
			m_analyticsId = p_analyticsId;
			TrackAnalyticsEvent ();
		}

		public void TrackAnalyticsEvent()
		{

		}

		private string analyticsId
		{
			get
			{
				return m_analyticsId;
			}
		}

		public void Track ()
		{

		}

	}

}
