/*
 * Forwards FarmBarnButton clicks to the barn action of the shared AnimalPageManager.
 */
using CYDAVIK.UI.V1;

[ButtonHandlerClass("FarmBarnButton")]
public class FarmBarnButtonHandler : ButtonHandler
{
    public override void OnButtonClicked(UnityEngine.GameObject sender)
    {
		AnimalPageManager.instance.OnFarmBarnButtonClick();
	}
}
