/*
 * Debug overlay that draws a column of square buttons along the right edge of the screen. Each
 * button sends a message-window command, so the window styles and the hide-all command can be
 * tried by hand.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.Popups;

public class Test_ShowMessageSCDIfferentStyles : MonoBehaviour
{
    void OnGUI ()
    {
        int counter = 0;

        // Screen.width and 14 are both integers, so the size is truncated: a 1080-pixel-wide
        // screen gives 77-pixel buttons placed at x = 1080 - 77 - 5 = 998.
        float width = Screen.width/(14), height = Screen.width/(14);

        float x = Screen.width - Screen.width/(14) - 5;

        // counter++ inside the Rect runs before the label is built, so each row sits at its own
        // index while its label shows the next number; the second row reads 2.
        if (GUI.Button(new Rect(x, height * counter++, width, height), "x"))
        {
            Transmitter.instance.Send(new HideAllMessageWindowsSC());
        }
        if (GUI.Button(new Rect(x, height * counter++, width, height), string.Empty + counter))
        {
            Transmitter.instance.Send(new ShowMessageSC("This is message in default windows with default title"));
        }

        if (GUI.Button(new Rect(x, height * counter++, width, height), string.Empty + counter))
        {
            Transmitter.instance.Send(new ShowMessageSC("This is message in default windows, but title is not default", "This is new title"));
        }

        if (GUI.Button(new Rect(x, height * counter++, width, height), string.Empty + counter))
        {
            Transmitter.instance.Send(new ShowMessageSC("This is message with style withMouseOk ", "This is title", WindowStyle.DARK_BLUE_YES_NO, blockClose: true));
        }

        if (GUI.Button(new Rect(x, height * counter++, width, height), string.Empty + counter))
        {
            List<string> list;

            list = new List<string> {  "Continue", "Retry" };

            // Passes custom button labels and a callback that logs the string it receives.
            Transmitter.instance.Send(new ShowMessageSC("This is message 4 = other style", "This is title", WindowStyle.LIGHT_BLUE_OK, ExampleOfCallBack, list, null, null, blockClose:true));
        }

        if (GUI.Button(new Rect(x, height * counter++, width, height), "ela" + counter))
        {
            Transmitter.instance.Send(new ShowMessageSC("WindowStyle", "GettingStatted", "WindowStyle_GettingStatted"));
        }

        if (GUI.Button(new Rect(x, height * counter++, width, height), "ela" + counter))
        {
            Transmitter.instance.Send(new ShowMessageSC("WindowStyle", "NoInternetConection", "WindowStyle_NoInternetConection"));
        }

        if ( GUI.Button ( new Rect ( x, height * counter++, width, height ), "ela" + counter ) )
        {
            // Requests the window by component type rather than by style parameters.
            Transmitter.instance.Send ( new ShowMessageSC ( "WindowStyle_NoInternetConection", typeof ( NoInternetConnetionWindows ) ));
        }

        GUI.color = Color.white;
    }

    private void ExampleOfCallBack ( string clickedObject )
    {
        Debug.LogError("User select button + " + clickedObject);
    }

}
