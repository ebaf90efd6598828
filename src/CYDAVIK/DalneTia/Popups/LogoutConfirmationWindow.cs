/*
 * Confirmation popup for logging out. On Start it sends a hide-all-message-windows command that
 * carries this window. Confirm broadcasts a logout command, and the other known buttons do nothing
 * extra. When a scene load is announced, it broadcasts that all popups are destroyed and closes
 * immediately.
 */
using CYDAVIK.AppSession.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.WebServices.V1;
using UnityEngine;
using CYDAVIK.Analytics.V1;

namespace CYDAVIK.DalneTia.Popups
{
    public class LogoutConfirmationWindow : Window,
    ISynapseListener<LoadSceneSC>
    {
        #region MonoBehaviour callbacks

        private void Start()
        {
            Transmitter.instance.Send(new HideAllMessageWindowsSC(this));
        }

        #endregion

        #region private functions

        public void HandleSC(LoadSceneSC command)
        {
            Transmitter.instance.Send(new AllPopupsDestroyedSC());
            CloseWindowImediately();
        }

        /// <summary>
        /// Window buttons function
        /// </summary>
        /// <param name="buttonName"></param>
        public override void OnWindowButtonPressed(string buttonName)
        {
            switch (buttonName)
            {
                case (cancelButtonName):
                    {
                        break;
                    }
                case (CloseButtonName):
                    {
                        break;
                    }
                case (confirmButtonName):
                    {
                        // Only confirm triggers logout; the base handler then processes the press
                        // as it does for every other button.
                        Transmitter.instance.Send(new LogoutSC());

                        break;
                    }
                default:
                    {
                        Debug.LogError("LogoutConfirmationWindow No command for button name = " + buttonName);
                        break;
                    }
            }

            base.OnWindowButtonPressed(buttonName);

        }

        #endregion
    }
}
