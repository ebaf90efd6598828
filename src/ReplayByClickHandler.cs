/*
 * A click only logs this button's GameObject name.
 */
using UnityEngine;

[ButtonHandlerClass("ReplayByClick")]
public class ReplayByClickHandler : ButtonHandler
{

    public override void OnButtonClicked(GameObject sender)
    {
		Debug.Log("ReplayByClickHandler  Button name = " + gameObject.name );
    }
}
