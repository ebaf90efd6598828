/*
 * Forwards AnimalArtActivitiesButton clicks to the art activities action of the shared
 * AnimalPageManager.
 */
using CYDAVIK.UI.V1;

[ButtonHandlerClass("AnimalArtActivitiesButton")]
public class ArtActivitiesButtonHandler : ButtonHandler
{
    public override void OnButtonClicked(UnityEngine.GameObject sender)
    {
		AnimalPageManager.instance.OnArtActivitiesButtonClick();
	}
}
