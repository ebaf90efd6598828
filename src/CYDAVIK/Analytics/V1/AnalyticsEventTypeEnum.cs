/*
 * The built-in analytics event kinds; BuiltInAnalyticsEvent maps each to its event url.
 */
namespace CYDAVIK.Analytics.V1
{
	public enum AnalyticsEventTypeEnum
	{
		CLICK,
		VIEW,
		GENERIC,
		VIDEO_START,
		VIDEO_COMPLETE,
		VIDEO_CLOSE,
		ACTIVITY_START,
		ACTIVITY_COMPLETE,
		TICKET_MACHINE,
		MINIMIZE,
		CLOSE
	}
}
