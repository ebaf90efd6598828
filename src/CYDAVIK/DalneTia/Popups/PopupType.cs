namespace CYDAVIK.DalneTia.Popups
{
    /// <summary>
    /// Popup the server asks to show after login (the user's popup value, upper-cased).
    /// </summary>
    public enum PopupType
    {
        FALSE,
        MESSAGE_POPUP_FEEDBACK,
        MESSAGE_POPUP_RATE,
        MESSAGE_POPUP_WELCOME_BACK,
        POPUP_CN_PATH_UPGRADE,
        CN_PATH_UPGRADE_LEVEL1,
        CN_PATH_UPGRADE_LEVEL2
    }
}
