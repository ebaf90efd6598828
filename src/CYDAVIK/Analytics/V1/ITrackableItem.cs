/*
 * An item that reports its own analytics event: the kind of event it stands for, and Track to log it.
 */
namespace CYDAVIK.Analytics.V1
{
	public interface ITrackableItem
	{
		AnalyticsEventTypeEnum eventType { get; }

		void Track();
	}
}
