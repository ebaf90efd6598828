/*
 * Maps button presses in the change-user window to popup messages sent through the Transmitter,
 * then always passes the press on to the base Window.
 */
using CYDAVIK.Core.Synapse.V1;
using UnityEngine;

public class ChangeUserWindow : Window
{
    public override void OnWindowButtonPressed(string buttonName)
    {
        switch (buttonName)
        {
            case "AvatarButton_Changeuser":
                Transmitter.instance.Send(new ShowMessageSC("Popup", "Password", "Popup_Password"));
                break;
            case "LogoutButton":
                Transmitter.instance.Send(new ShowMessageSC("Popup", "LogoutConfirmation", "Popup_LogoutConfirmation"));
                break;
            // The close button sends no message; an unknown name is logged as an error, yet every
            // case still reaches the base handler.
            case "CloseButton":
                break;
            default:
                Debug.LogError("ChangeUserWindow No command for button name = " + buttonName);
                break;
        }

        base.OnWindowButtonPressed(buttonName);
    }
}
