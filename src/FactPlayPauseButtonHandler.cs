/*
 * Routes PlayPauseButton clicks to the play/pause action of the shared FactPlayer instance.
 */
using CYDAVIK.UI.V1;

[ButtonHandlerClass("PlayPauseButton")]
public class FactPlayPauseButtonHandler : ButtonHandler
{
    public override void OnButtonClicked(UnityEngine.GameObject sender)
    {
        FactPlayer.instance.OnPlayPauseButtonClick();
    }
}
