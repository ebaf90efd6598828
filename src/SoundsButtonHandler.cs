/*
 * Forwards AnimalSoundsButton clicks to AnimalPageManager's sounds handler.
 */
using UnityEngine;

[ButtonHandlerClass("AnimalSoundsButton")]
public class SoundsButtonHandler : ButtonHandler
{

    public override void OnButtonClicked(GameObject sender)
    {
        AnimalPageManager.instance.OnSoundsButtonClick();
    }

}
