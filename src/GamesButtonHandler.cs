/*
 * Forwards AnimalGamesButton clicks to the games action of the shared AnimalPageManager.
 */
using CYDAVIK.UI.V1;

[ButtonHandlerClass("AnimalGamesButton")]
public class GamesButtonHandler : ButtonHandler
{
	public override void OnButtonClicked(UnityEngine.GameObject sender)
	{
		AnimalPageManager.instance.OnGamesButtonClick();
	}
}
