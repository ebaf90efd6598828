/*
 * Handles AnimalAnimationButton clicks by logging a debug line and then calling the animation
 * action of the shared AnimalPageManager.
 */
using UnityEngine;
using CYDAVIK.UI.V1;

[ButtonHandlerClass("AnimalAnimationButton")]
public class AnimationButtonHandler : ButtonHandler
{
    public override void OnButtonClicked(UnityEngine.GameObject sender)
    {
        Debug.Log("onAnimationButtonClicked");
        AnimalPageManager.instance.OnAnimationButtonClick();
	}
}
