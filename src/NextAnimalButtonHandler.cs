/*
 * Handles ForwardArrowButton clicks by logging a marker and calling AnimalPageManager's
 * next-animal handler.
 */
using UnityEngine;

[ButtonHandlerClass("ForwardArrowButton")]
public class NextAnimalButtonHandler : ButtonHandler {

    public override void OnButtonClicked(GameObject sender) {
        Debug.Log(">>>>>>>>>>>>");
        AnimalPageManager.instance.OnNextAnimalButtonClick();
    }

}
