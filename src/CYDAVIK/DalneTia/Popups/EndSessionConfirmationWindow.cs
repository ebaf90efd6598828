/*
 * Confirmation popup for ending the session: confirm quits the application, while cancel and close
 * only dismiss it. The window is always shown with blocker close turned off, whatever the caller
 * passes. Its appear event is sent only for library accounts. When a scene load is announced, it
 * broadcasts that all popups are destroyed and then closes at once.
 */
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.DalneTia.Models.UserDataPayload;
using CYDAVIK.Core.Synapse.V1;
using UnityEngine;
using CYDAVIK.AppSession.V1;

namespace CYDAVIK.DalneTia.Popups
{
    public class EndSessionConfirmationWindow : ELAWindow,
    ISynapseListener<LoadSceneSC>
    {

        #region Consts
        public const string ADDITIONAL_CONTENT_NAME = "Popups/EndSessionPopUpAdditionalContent";
        #endregion

        #region implement overriden functions

        public override void InitAndShowWidow (string title, string message, string windowsStyle, System.Action<string> externalCallBack, System.Collections.Generic.List<string> lables, System.Collections.Generic.List<Texture2D> images, bool blockerClose = true)
        {
            m_additionalContentJson = ADDITIONAL_CONTENT_NAME;
            // Passes false regardless of the blockerClose argument.
            base.InitAndShowWidow(title, message, windowsStyle, externalCallBack, lables, images, false);
        }
        #endregion

        #region overriden functions

        public override void SendCustomEvent(bool p_hasCustomEvent)
        {
            // Other account types send no appear event.
            if (UserDataManager.instance.GetUserAccountType() == AccountType.LIBRARY)
			{
                base.SendCustomEvent(true);
			}
        }
        #endregion

        #region private functions

        public void HandleSC(LoadSceneSC command)
        {
            // Popup teardown is announced before this window closes itself.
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
                case cancelButtonName:
                    {
                        break;
                    }
                case CloseButtonName:
                    {
                        break;
                    }
                case confirmButtonName:
                    {
                        // Quit is requested before the base handler, which still runs afterwards
                        // and reports the click.
                        Application.Quit();

                        break;
                    }
                default:
                    {
                        Debug.LogError("LogoutConfirmationWindow No command for button name = " + buttonName);
                        break;
                    }
            }

            // Runs after the switch for every button name, including unknown ones.
            base.OnWindowButtonPressed(buttonName);

        }

        #endregion
    }
}
