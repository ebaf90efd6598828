/*
 * Forwards ZooMapButton clicks to AnimalPageManager's zoo map handler.
 */
using UnityEngine;

[ButtonHandlerClass("ZooMapButton")]
public class ZooMapButtonHandler : ButtonHandler
{

    public override void OnButtonClicked(GameObject sender)
    {
        AnimalPageManager.instance.OnZooMapButtonClick();
    }

}
