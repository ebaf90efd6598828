/*
 * A click turns the json string into an object through the serialization Loader and sends it
 * through the Transmitter when it is a SynapseCommand; otherwise it only logs.
 */
using CYDAVIK.Core.V1.Frameworks.Serialization;
using CYDAVIK.Core.Synapse.V1;
using UnityEngine;

[ButtonHandlerClass("Synapse")]
public class SynapseButtonHandler : ButtonHandler {
    /// <summary>
    /// Assigned from outside this class; while it is null, clicks only log.
    /// </summary>
    public string json {
        get;
        set;
    }

    public override void OnButtonClicked(GameObject sender) {
        if (json != null) {
            var obj = Loader.instance.LoadObjectFromString(json, null);
            if (!(obj is SynapseCommand)) {
                Debug.Log("json = " + json + " is not synapse command!!!");
            }
            var command = obj as SynapseCommand;

            if (command != null) {
                Transmitter.instance.Send(command);
            } else {
                Debug.Log("Transmitter command is not loaded");
            }
        } else {
            Debug.Log("json is null command is not loaded");
        }
    }

}
