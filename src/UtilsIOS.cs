/*
 * Calls into the app's iOS plugin. IgnoreMuteSwitch lets the app's sound play while the phone's
 * mute switch is on; on other platforms there is nothing to do.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public static class UtilsIOS
{
    [DllImport("__Internal")]
    private static extern void _IgnoreMuteSwitch();

    public static void IgnoreMuteSwitch()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _IgnoreMuteSwitch();
        }
    }
}
