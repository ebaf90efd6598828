/*
 * Carries the wanted on or off state for note labels. Execute does nothing.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

public class ShowLabelsOC : OutputCommand
{
	private bool m_on;

	public bool On
	{
		get { return m_on; }
	}

	public ShowLabelsOC(bool on) 
	{
		m_on = on;
	}

	protected override float Execute(View view)
	{		
		return 0f;
	}
}
