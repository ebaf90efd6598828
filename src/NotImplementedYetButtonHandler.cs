/*
 * A click shows a message whose title is the button's name plus a not-implemented notice, and
 * passes that name as the ok key.
 */
using UnityEngine;
using CYDAVIK.Core.Synapse.V1;

[ButtonHandlerClass("NotImplementedYet")]
public class NotImplementedYetButtonHandler : ButtonHandler
{
    public override void Initialize()
    {
    }

    public override void OnButtonClicked(GameObject sender)
    {
        string title = "'" + gameObject.name + "' - " + "This Feature is Not Implemented Yet";
        string ok_key = gameObject.name;

        if (Transmitter.instance == null)
        {
            Debug.LogError("Transmitter.instance == null");
        }

        Transmitter.instance.Send(new ShowMessageSC(title, ok_key));
    }
}
