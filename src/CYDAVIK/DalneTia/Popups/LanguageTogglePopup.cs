/*
 * A popup window that sets its additional content path before base initialization. On
 * "ParentSettingsButton" it also opens the parent settings panel. When a scene-load command
 * arrives, it closes itself.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.DalneTia.Popups
{
    public class LanguageTogglePopup : ELAWindow, CYDAVIK.Core.Synapse.V1.ISynapseListener<LoadSceneSC>
    {

        #region Private memeber variables
        public const string ADDITIONAL_CONTENT_NAME = "Popups/LanguageTogglePopUpAdditionalContent";
        #endregion

        #region Public methods
        public override void InitAndShowWidow(string title, string message, string windowsStyle, System.Action<string> externalCallBack, List<string> lables, List<Texture2D> images, bool blockCollect = true)
        {
            // Assigned before the base call so that the path is already set while the base
            // initializes the window.
            m_additionalContentJson = ADDITIONAL_CONTENT_NAME;
            base.InitAndShowWidow(title, message, windowsStyle, externalCallBack, lables, images, blockCollect);
        }

        public override void StartAnalyticsView()
        {
            AnalyticsReportView();
        }


        public override void OnWindowButtonPressed(string buttonName)
        {
            switch (buttonName)
            {
                case "ParentSettingsButton":
                    OpenParentSettings();
                    break;
            }
            // Runs for every button, including ParentSettingsButton after it has opened the
            // settings.
            base.OnWindowButtonPressed(buttonName);
        }

        #endregion

        #region Private methods

        private void OpenParentSettings()
        {
            CYDAVIK.DalneTia.Shell.ShellOptionPanel.instance.OnOptionParent();
        }

        #endregion


        public void HandleSC(LoadSceneSC command)
        {
            // When any scene load is sent, this popup announces that all popups are destroyed,
            // then closes.
            Transmitter.instance.Send(new AllPopupsDestroyedSC());
            CloseWindow();
        }
    }
}
