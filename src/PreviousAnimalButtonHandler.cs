/*
 * Forwards BackArrowButton clicks to AnimalPageManager's previous-animal handler.
 */
using UnityEngine;

[ButtonHandlerClass("BackArrowButton")]
public class PreviousAnimalButtonHandler : ButtonHandler
{

    public override void OnButtonClicked(GameObject sender)
    {
        AnimalPageManager.instance.OnPreviousAnimalButtonClick();
    }

}
