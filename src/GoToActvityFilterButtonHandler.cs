/*
 * Registers a button handler whose click does nothing.
 */
using UnityEngine;

[ButtonHandlerClass("GoToActvityFilter")]
public class GoToActvityFilterButtonHandler : ButtonHandler
{
    public override void OnButtonClicked(GameObject sender)
    {
    }
}
