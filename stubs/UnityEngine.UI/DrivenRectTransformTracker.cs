/*
 * Stand-in for Unity's DrivenRectTransformTracker (namespace UnityEngine), written from the app's
 * NavigationSwipableScrollList, which keeps one and calls Clear(). It records which rect transforms a
 * layout component drives (an editor aid); headless there is nothing to record.
 */
namespace UnityEngine
{
	public struct DrivenRectTransformTracker
	{
		public void Clear()
		{
		}
	}
}
