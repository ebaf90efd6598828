using System;
using System.Collections.Generic;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.Models.Parent;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.WebServices.V1;
using UnityEngine;

namespace CYDAVIK.ParentDashboard.V1
{
    /// <summary>
    /// Root page of the learning-path levels scene: the curriculum levels carousel (opened at the level picked on
    /// the learning-path landing page), where the parent also chooses the shown level as the child's level.
    /// </summary>
    public class ParentLearningPathLevelsRootPage : ParentCurriculumLevelsRootPage
    {
        private const string CHOOSE_LEVEL_BUTTON = "ChooseLevelButton";

        protected override int InitialPage
        {
            get { return ParentLearningPathLandingPage.initialPage; }
        }

        protected override string PageViewName(int page)
        {
            return String.Format("{0}::{1}::{2}::{3} - {4}::{5}", "native member", "native parents", "native settings",
                "native general - change learning path level", UserDataManager.instance.SelectedIsParentAsString, page);
        }

        protected override void Awake()
        {
            base.Awake();
            m_childActions.Add(CHOOSE_LEVEL_BUTTON, OnChooseLevel);
        }

        /// <summary>
        /// Writes the shown level as the child's learning-path level, then goes back to the landing page.
        /// </summary>
        private void OnChooseLevel()
        {
            UserSettings settings = UserDataManager.instance.CurrentMasterUserSettings;
            if (settings == null)
            {
                Debug.LogError("ParentLearningPathLevelsRootPage: no child settings to change the level of");
                return;
            }

            SetUserSettingsInput.Optional optional = new SetUserSettingsInput.Optional();
            optional.learningPathLevel = CurrentPage.ToString();
            List<SetUserSettingsInput.UserSettings> list = new List<SetUserSettingsInput.UserSettings>();
            list.Add(new SetUserSettingsInput.UserSettings(new SetUserSettingsInput.Required(settings.memberID), optional));
            UserDataManager.instance.MasterUserData.SetUserSettings(new SetUserSettingsInput(list), payload =>
            {
                settings.learningPathLevel = optional.learningPathLevel;
                Transmitter.instance.Send(new NativeBackButtonPressedSC());
            }, OnSetLevelError);
        }

        private void OnSetLevelError(IEndpointError error)
        {
            Debug.LogError("ParentLearningPathLevelsRootPage: the level was not changed: " + error);
        }
    }
}
