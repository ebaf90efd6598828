/*
 * Forwards clicks on the AnimalMusicButton to AnimalPageManager's music handler.
 */
using UnityEngine;

[ButtonHandlerClass("AnimalMusicButton")]
public class MusicButtonHandler : ButtonHandler
{
    public override void OnButtonClicked(GameObject sender)
    {
        AnimalPageManager.instance.OnMusicButtonClick();
    }

}
