/*
 * What the user did with a PopupWrapper popup so far.
 */
namespace CYDAVIK.Core.ConnectivityManager
{
    public enum PopupStatus
    {
        WaitingUserFeedback,
        CloseButtonClick,
        LeftButtonClick,
        RightButtonClick
    }
}
