/*
 * Error window where any button reports a click and closes the window. The back button first sends
 * a command to load the student home scene.
 */
using CYDAVIK.Core.Synapse.V1;

public class ErrorOccuredPopup : ELAWindow
{
    public override void OnWindowButtonPressed(string buttonName)
    {
        switch (buttonName)
        {
            case "BackButton":
                this.OnBackButton();
                break;
        }
        base.AnalyticsReportClick(buttonName);
        base.CloseWindow();
    }

    private void OnBackButton()
    {
        UnityEngine.Debug.Log("OnBackButton pressed");
        // The scene-load command is sent before the click report and the window close.
        LoadSceneSC command = new LoadSceneSC("StudentHomepageMain", null, false);
        Transmitter.instance.Send(command);
    }
}
