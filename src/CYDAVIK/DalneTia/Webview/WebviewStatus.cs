namespace CYDAVIK.DalneTia.Webview
{
    /// <summary>
    /// State of the persistent webview, kept by UnityWebviewController.
    /// </summary>
    public enum WebviewStatus
    {
        Hidden,
        WebviewSceneVisible,
        WebviewPopupVisible,
        WebviewVideo,

        // The webview shows nothing (it is hidden); native scenes are on screen.
        WEBVIEW_NOT_ACTIVE = Hidden
    }
}
