/*
 * Routes CloseButton clicks to the close action of the shared FactPlayer instance.
 */
using CYDAVIK.UI.V1;

[ButtonHandlerClass ("CloseButton")]
public class FactPlayerCloseButtonHandler : ButtonHandler
{
    public override void OnButtonClicked (UnityEngine.GameObject sender)
    {
        FactPlayer.instance.OnFactPlayerCloseButtonClicked ();
    }
}
