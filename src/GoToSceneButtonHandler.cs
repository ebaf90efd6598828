/*
 * A click asks for the scene whose name equals this button's GameObject name.
 */
using UnityEngine;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UI.V1;


[ButtonHandlerClass("GoToScene")]
public class GoToSceneButtonHandler : ButtonHandler
{
    public override void OnButtonClicked(GameObject sender)
    {
        Transmitter.instance.Send(new LoadSceneSC(gameObject.name));
    }
}
