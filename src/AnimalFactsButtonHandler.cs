/*
 * Forwards AnimalFactsButton clicks to the facts action of the shared AnimalPageManager.
 */
using CYDAVIK.UI.V1;

[ButtonHandlerClass("AnimalFactsButton")]
public class AnimalFactsButtonHandler : ButtonHandler
{
    public override void OnButtonClicked(UnityEngine.GameObject sender)
    {
		AnimalPageManager.instance.OnFactsButtonClick();
	}
}
