/*
 * Shows a generic two-button message window through Synapse and records which button the user
 * pressed. The constructor sends ShowMessageSC with PopupButtonHandler as its callback.
 * PopupStatus stays WaitingUserFeedback until that handler maps a recognised button name.
 */
using System;
using System.Collections.Generic;

using CYDAVIK.Core.Synapse.V1;

using CYDAVIK.DalneTia.Popups;
 
namespace CYDAVIK.Core.ConnectivityManager
{
    public class PopupWrapper
    {
        private const string POPUP_PREFAB_NAME = "Popup_Generic2button";

        private const string POPUP_CLOSE_BUTTON_KEY = "CloseButton";
        private const string POPUP_LEFT_BUTTON_KEY = "CTAButtonLeft";
        private const string POPUP_RIGHT_BUTTON_KEY = "CTAButtonRight";

		private static readonly Type  POPUP_CONTROLLER_TYPE = typeof(Window);

        public PopupStatus PopupStatus { get; private set; }

        public PopupWrapper(string p_title, string p_message, List<string> buttonLabels)
        {
            // The status is set before the message is sent, so a callback that fires during Send
            // is not overwritten.
            PopupStatus = PopupStatus.WaitingUserFeedback;

            CYDAVIK.Core.Synapse.V1.Transmitter.instance.Send(new ShowMessageSC
			{
				title = p_title,
				message = p_message,
				lables = buttonLabels,
				windowStyle = POPUP_PREFAB_NAME,
                controllerType = PopupWrapper.POPUP_CONTROLLER_TYPE,
                callbackAction = PopupButtonHandler
			});
        }

        /// <summary>
        /// Labels are passed in left, right order.
        /// </summary>
        public PopupWrapper(string p_title, string p_message, string leftButtonName, string rightButtonName)
            : this(p_title, p_message, new List<string> { leftButtonName, rightButtonName })
        { }


        private void PopupButtonHandler(string buttonName)
        {
            // Unknown button names leave the status unchanged, so it may stay WaitingUserFeedback.
            switch (buttonName)
            {
                case POPUP_CLOSE_BUTTON_KEY:
                    PopupStatus = PopupStatus.CloseButtonClick;
                    break;
                case POPUP_LEFT_BUTTON_KEY:
                    PopupStatus = PopupStatus.LeftButtonClick;
                    break;
                case POPUP_RIGHT_BUTTON_KEY:
                    PopupStatus = PopupStatus.RightButtonClick;
                    break;
            }
        }
    }
}
