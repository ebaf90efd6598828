/*
 * Popup for a lost connection whose buttons name scenes: after the base handling, the name of the
 * pressed button is sent as the scene to load.
 */
using CYDAVIK.Core.Synapse.V1;
using UnityEngine;

public class NoInternetConnetionWindows : Window
{
    #region Const

    #endregion

    #region Struct

    #endregion

    #region Enums

    #endregion

    #region Public Variables

    #endregion

    #region Private Variables

    #endregion

    #region Properties

    #endregion

    #region MonoBehaviour

    #endregion

    #region Coroutines

    #endregion

    #region Public functions

    public override void OnWindowButtonPressed(string buttonName)
    {
        base.OnWindowButtonPressed(buttonName);

        // Every button, including close, leads to a scene load named after it.
        Transmitter.instance.Send(new LoadSceneSC(buttonName));
    }

    #endregion
}
