/*
 * Forwards AnimalPuzzlesButton clicks to AnimalPageManager's puzzles handler.
 */
using UnityEngine;

[ButtonHandlerClass("AnimalPuzzlesButton")]
public class PuzzlesButtonHandler : ButtonHandler
{

    public override void OnButtonClicked(GameObject sender)
    {
        AnimalPageManager.instance.OnPuzzlesButtonClick();
    }

}
