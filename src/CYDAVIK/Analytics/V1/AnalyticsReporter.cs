/*
 * Sends the queued event log payloads to the log_event endpoint in batches; the base class keeps
 * the queue on disk and decides when to send.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.Analytics.V1
{
	public class AnalyticsReporter : BaseAnalyticsReporter<AnalyticsReporter, EventLogPayload, CYDAVIKWebServicesResponse<object>>
	{
		private const string ARGUMENTS = "arguments";

		protected override void SendEvents()
		{
			m_events.Clear();
			m_analyticsQueue.GetNextBatchOfEvent(m_events);
			if (m_events.Count == 0)
			{
				return;
			}

			m_isReporting = true;

			Dictionary<string, string> fields = new Dictionary<string, string>();
			fields.Add(ARGUMENTS, JsonConvert.SerializeObject(new object[] { m_events }, jsonSSetting));

			WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<object>>(m_eventLog, fields, OnEventsSent, OnEventsFailure, OnEventsFailure);
		}
	}
}
