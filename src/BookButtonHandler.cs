/*
 * Forwards AnimalBookButton clicks to the book action of the shared AnimalPageManager.
 */
using CYDAVIK.UI.V1;

[ButtonHandlerClass("AnimalBookButton")]
public class BookButtonHandler : ButtonHandler
{
    public override void OnButtonClicked(UnityEngine.GameObject sender)
    {
		AnimalPageManager.instance.OnBookButtonClick();
	}
}
