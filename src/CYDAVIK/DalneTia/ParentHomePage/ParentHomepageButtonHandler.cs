using System.Collections.Generic;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UI.V1;
using UnityEngine;

namespace CYDAVIK.DalneTia.ParentHomePage
{
    /// <summary>
    /// Buttons of the parent homepage. The assessments button of a parent without assessment
    /// access (m_buyAssessments) opens the assessment purchase page instead of its scene.
    /// </summary>
    [ButtonHandlerClass("ParentHomepageButtonHandler")]
    public class ParentHomepageButtonHandler : ButtonWithParametersHandler
    {
        private const string ASSESSMENT_PURCHASE_URL = "/html5/popups/assessment_purchase";

        public bool m_buyAssessments;

        public override void OnButtonClicked(GameObject sender)
        {
            if (!m_buyAssessments)
            {
                base.OnButtonClicked(sender);
                return;
            }

            SendClickAnalytics();

            if (m_audioTapKey != string.Empty)
            {
                PlayAudio(m_audioTapKey);
            }

            LoadingIndicatorHandler.instance.ShowProgressIndicator(true, null);
            Transmitter.instance.Send(new LoadSceneSC(ASSESSMENT_PURCHASE_URL, new Dictionary<string, string>()));
        }
    }
}
