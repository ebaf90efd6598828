/*
 * An analytics event writes its own fields into the event log payload before it is reported.
 */
namespace CYDAVIK.Analytics.V1
{
	public interface IAnalyticsEvent
	{
		void UpdateEvent(EventLogPayload eventLogPayload);
	}
}
