/*
 * Binds this object's Activity button and, on click, runs a LandingPageIC with the cached
 * UIItemCell's title and the cell itself. Start must have run first so that the cell is cached.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Forms;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.BasicsSubpages.MonoMVC.V1;

public class SubpageActivityButton : BindedObject, IListener, IMonoListener<LandingPageOC> {

	private UIItemCell m_itemCell;

	// Use this for initialization
	void Start () 
	{
		SubcribeButons (transform);
		m_itemCell = gameObject.GetComponent<UIItemCell> ();
	}

	public float HandleOC (LandingPageOC command)
	{
		return 0f;
	}

	[BindedHandlerForButton("Activity")]
	public void OnButtonClicked ()
	{
		Facade.instance.Run( new LandingPageIC ( m_itemCell.subTitle, m_itemCell ) );
	}
}
