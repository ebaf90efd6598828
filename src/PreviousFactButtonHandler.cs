/*
 * Steps FactPlayer back one fact, wrapping to the last, on PreviousFactButton clicks.
 */
using UnityEngine;

[ButtonHandlerClass("PreviousFactButton")]
public class PreviousFactButtonHandler : ButtonHandler
{

    public override void OnButtonClicked(GameObject sender)
    {
        FactPlayer.instance.GoToFact(false);
    }
}
