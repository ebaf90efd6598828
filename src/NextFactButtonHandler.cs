/*
 * Sends NextFactButton clicks to FactPlayer, which steps forward with wraparound.
 */
using UnityEngine;

[ButtonHandlerClass("NextFactButton")]
public class NextFactButtonHandler : ButtonHandler {

    public override void OnButtonClicked(GameObject sender)
    {
        FactPlayer.instance.GoToFact(true);
    }

}
