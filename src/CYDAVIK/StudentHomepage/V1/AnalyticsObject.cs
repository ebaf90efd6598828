/*
 * Serializable pair of an analytics event type and an analytics id, which Unity fills from the
 * inspector through the two private fields. The public properties read and write those fields
 * directly. Objects of this type are handed to the scroll snap component as its arrow and swipe
 * analytics.
 */
using System;
using CYDAVIK.Analytics.V1;
using UnityEngine;

namespace CYDAVIK.StudentHomepage.V1
{
    [Serializable]
    public class AnalyticsObject : ITrackableItem
    {
        #region  Serialize fields

        [SerializeField] private AnalyticsEventTypeEnum m_eventType;
        [SerializeField] private string m_analyticsId;

        #endregion

        #region  Properties

        public AnalyticsEventTypeEnum eventType
        {
            get { return m_eventType; }
            set { m_eventType = value; }
        }
        public string analyticsId
        {
            get { return m_analyticsId; }
            set { m_analyticsId = value; }
        }

        #endregion

        public void Track()
        {
            
        }
    }
}
