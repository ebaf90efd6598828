/*
 * Output command whose constructor logs the subpage type, shows the progress indicator and asks
 * the subpage manager to show that subpage; Execute then returns 0 without doing anything.
 */
using CYDAVIK.BasicsSubpages.MonoMVC.V1;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.UI.V1;

public class LandingPageOC : OutputCommand
{
	private string m_subpage = null;

	public LandingPageOC(BasicSubpageManagerMVC.BasicsSubpageTypes p_pageType)
	{
		UnityEngine.Debug.Log("LandingPageOC, p_pageType = "+ p_pageType);
        LoadingIndicatorHandler.instance.ShowProgressIndicator();
        BasicSubpageManagerMVC.Instance.ShowSubpage(p_pageType);	

	}

	protected override float Execute(View view)
	{
		return 0.0f;
	}
}
