/*
 * Shows a connectivity popup that lets the user either go offline or retry the connection. It has
 * no close button, no blocker and does nothing on the native back button, so one of those two
 * choices has to be made. It adds the OfflinePopUpAdditionalContent content, registers itself with
 * the windows manager, and maps each button name to an action before passing every press to the
 * base handler.
 */
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.Core.ConnectivityManager;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.WebServices.V1;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class OfflineWarningPopup : ELAWindow
{
    public const string ADDITIONAL_CONTENT_NAME = "Popups/OfflinePopUpAdditionalContent";

    public enum ButtonType
    {
        Unknown,
        StayOfflineButton,
        RetryButton,
        CloseButton
    }

    /// <summary>
    /// Initialize the Offline Warning Pop up window.
    /// </summary>
    /// <param name="title">The title of the window.</param>
    /// <param name="message">The message of the window.</param>
    /// <param name="windowsStyle">The style of this window.</param>
    /// <param name="externalCallBack">This is the callback when user close the window.</param>
    public override void InitAndShowWidow(
        string title,
        string message,
        string windowsStyle,
        Action<string> externalCallBack,
        List<string> lables,
        List<Texture2D> images,
        bool blockClose = true)
    {
        // Set before the base call, so the content name is already in place while the base
        // initializes.
        m_additionalContentJson = ADDITIONAL_CONTENT_NAME;

        base.InitAndShowWidow(title, message, windowsStyle, externalCallBack, lables, images, blockClose);

        Button closeButton = WindowsUtils.FindELAChild<Button>(this.gameObject, "CloseButton");
        // Hidden so only the offline and retry buttons remain; a CloseButton press that still
        // arrives is handled as a retry.
        closeButton.gameObject.SetActive(false);

        WindowsManager.instance.RegisterOpenWindow(this);   
    }

    public override void StartAnalyticsView()
    {
        AnalyticsReportView();
    }

    public override void OnWindowButtonPressed(string buttonName)
    {
        switch (buttonName)
        {
            case "OfflineButton":
                OnOfflineButton();
                break;

            case "RetryButton":
            case "CloseButton":
                RetryButton();
                break;
        }
        
        base.OnWindowButtonPressed(buttonName);
    }

    protected override void CreateBlockerForPopUp()
    {
        // The blocker is skipped, so tapping outside the popup cannot dismiss it.
        Debug.Log("Do not create the Blocker button for the Offline Warning Popup!");
    }

    private void OnOfflineButton()
    {
        // The offline flag is set before the offline webview is requested.
        ConnectivityManager.Instance.m_isOffline = true;

        Transmitter.instance.Send(new LoadOfflineContentWebview());
    }

    private void RetryButton()
    {
        // On the splash scene shown before login, web services are initialized again before the
        // connection is retried.
        if (SceneManager.GetActiveScene().name == "InitBeforeLoginSplashPage")
        {
            WebServicesWrapper.instance.Initialize();
        }

        ConnectivityManager.Instance.RetryConnection();
    }

    /// <summary>
    /// Empty body, so the native back button does nothing while this popup is shown.
    /// </summary>
    public override void HandleNativeBackButtonPressed()
    {

    }
}
