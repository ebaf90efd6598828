/*
 * Adds the content grade level to the base click event when BasicSubpageManagerMVC reports a
 * non-empty one. Otherwise the event is returned as the base class built it.
 */
using UnityEngine;
using CYDAVIK.Analytics.V1;
using CYDAVIK.BasicsSubpages.MonoMVC.V1;

public class SubpageViewSightWords : SubpageView
{

	protected override BuiltInAnalyticsEvent GetAnalytics(UIItemCell itemCell)
	{
		BuiltInAnalyticsEvent l_analyticsEvent = base.GetAnalytics( itemCell );
		string l_contentGradeLevel = BasicSubpageManagerMVC.Instance.GetContentGradeLevelIfValid();
		if( !string.IsNullOrEmpty( l_contentGradeLevel ))
		{
			l_analyticsEvent.contentGradeLevel = l_contentGradeLevel;
		}
		return l_analyticsEvent;
	}

}
