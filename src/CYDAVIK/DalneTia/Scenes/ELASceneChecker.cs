/*
 * Decides whether a requested scene load may go ahead. Check first runs MayEnterScene, which
 * cleans the scene name or page path and asks for the parent password when the load enters the
 * protected set from outside it. Check then runs any per-scene check from the static table, such
 * as the assessment check, which refuses phones, shows a notice and redirects. HandleSC answers
 * each CheckSceneSC with a SceneVerifiedSC carrying the result. The static checks reach the
 * component through instance, which is set in Awake.
 */
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.UI.V1;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using CYDAVIK.DalneTia.UserData;
using System;
using System.Collections.ObjectModel;

namespace CYDAVIK.DalneTia.Scenes
{
    public class ELASceneChecker : SceneChecker
    {
        /// <summary>
        /// Used for parent-section membership and by the loader's orientation choice; it is
        /// separate from the password list, and being in one says nothing about the other.
        /// </summary>
        public static readonly ReadOnlyCollection<string> ParentSectionSceneNames = new List<string>
        {
            "ParentDashHome",
            "ParentMyAccount",
            "ParentSettings",
            "ParentCustomerSupport",
            "ParentCurriculumLanding",
            "ParentCurriculumLevels",
            "ParentLearningPathLanding",
            "ParentLearningPathLevels",
            "ParentTimeLimitPage",
            "ParentSelectChildPage",
            "ParentFAQs"
        }.AsReadOnly();

        /// <summary>
        /// Matched against the name after CleanURL, so query strings and extensions do not matter.
        /// </summary>
        private readonly string[] SCENES_REQUIRES_PASSWORD = {
            "ParentHomepage",
            "ProgressTracker",
            "/html5/parents/progress_tracking",
            "Childsettings",
            "/html5/parents/child_settings",
            "MyAccount",
            "/html5/parents/myaccount",
            "CustomerSupport",
            "/html5/customer_support",
            "Community",
            "/html5/abc/share",
            "/html5/popups/assessment_purchase",
            "CurriculumOverview",
            "/html5/parents/curriculum_overview",
            "HowToVideos",
            "/html5/parents/howtovideos",
            "Settings",
            "/html5/popups/settings_popup"
        };

        /// <summary>
        /// Its presence in a load's parameters marks the password as already entered; MayEnterScene
        /// removes it once used.
        /// </summary>
        public const string PASSWORD_VALIDATED_KEY = "AUTH_PASSWORD_MODAL";
        
        public static ELASceneChecker instance { get; private set; }

        /// <summary>
        /// Static, so checks added through AddChecker persist across instances. Keys are matched
        /// against the raw scene name, not the cleaned one.
        /// </summary>
        protected static Dictionary<string, System.Func<bool>> m_check = new Dictionary<string, System.Func<bool>>
        {
            {"AssessmentsMain", AssessmentCheck }
        };

        /// <summary>
        /// Cleaned name of the last scene let through. The starting value is outside the password
        /// list, so the first protected scene always asks.
        /// </summary>
        private string m_previousScene = "temp";

        public static bool IsInParentSection()
        {
            foreach (string sectionSceneName in ParentSectionSceneNames)
            {

                if (SceneManager.GetActiveScene().name == sectionSceneName)
                {
                    return true;
                }
            }

            return false;
        }

        public static bool IsSceneAParentSectionScene(string sceneName)
        {
            foreach (string sectionSceneName in ParentSectionSceneNames)
            {
                if (sceneName == sectionSceneName)
                {
                    return true;
                }
            }
            return false;
        }

        protected override void Awake()
        {
            base.Awake();
            instance = this;
        }

        /// <summary>
        /// Empty keys and null checkers only log a warning. Dictionary.Add throws an
        /// ArgumentException if the key is already registered.
        /// </summary>
        public static void AddChecker(string key, System.Func<bool> checker)
        {
            if (string.IsNullOrEmpty(key) || checker == null)
            {
                Debug.LogWarning("Adding invalid Checker to ELASceneChecker: " + key);
                return;
            }

            m_check.Add(key, checker);
        }

        /// <summary>
        /// A scene with no registered check passes once the password gate allows it. A refusal from
        /// the gate also hides the loading indicator.
        /// </summary>
        public override bool Check(LoadSceneSC parameters)
        {
            string previousScene = m_previousScene;
            if (!MayEnterScene(parameters))
            {
                print("CANT ENTER SCENE!");
                LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
                return false;
            }

            if (!m_check.ContainsKey(parameters.m_scene))
            {
                return true;
            }

            if (m_check[parameters.m_scene]())
            {
                return true;
            }

            m_previousScene = previousScene;
            return false;
        }

        private static bool AssessmentCheck()
        {
            print("Assessment check");
            if (QualityManager.GetDeviceType() == HandheldType.PHONE)
            {
                instance.StartCoroutine(instance.FailedAssessmentCheck());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Its first yield means the notice opens only after Check has already returned false; the
        /// loading indicator is hidden after the notice opens.
        /// </summary>
        protected IEnumerator FailedAssessmentCheck()
        {
            print("Assessment check fail");
            yield return null;
            yield return null;
            WindowsManager.instance.OpenAssessmentNotAvailable(LoadParentHomepage);
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
        }

        /// <summary>
        /// Callback of the not-available notice; the button name is not used.
        /// </summary>
        void LoadParentHomepage(string buttonName)
        {
            LoadSceneSC scene = new LoadSceneSC();
            print("go to location: " + UserDataManager.instance.GetUserGoToLocation());
            if (UserDataManager.instance.GetUserGoToLocation() != "/html5/parents/assessment_center")
            {
                scene.m_scene = "ParentHomepage";
                Transmitter.instance.Send(new ChangeShellPanelSC(true));
            }
            else
            {
                scene.m_scene = "ParentHomepage";
            }

            Transmitter.instance.Send(scene);
        }

        protected override bool MayEnterScene(LoadSceneSC command)
        {
            var cleanedURL = CleanURL(command.m_scene);

            if (!string.IsNullOrEmpty(cleanedURL))
            {
                // The password is asked for only when a load enters the protected set from outside
                // it. Example: MyAccount to Settings passes, while a game scene to Settings asks.
                if (SCENES_REQUIRES_PASSWORD.Contains(cleanedURL) && !SCENES_REQUIRES_PASSWORD.Contains(m_previousScene))
                {
                    if (command.m_parameters == null || !command.m_parameters.ContainsKey(ELASceneChecker.PASSWORD_VALIDATED_KEY))
                    {
                        Transmitter.instance.Send(new LoadSceneRequiresPasswordSC(command));
                        return false;
                    }
                    else
                    {
                        // The key is consumed, so the same parameters dictionary cannot pass the
                        // gate a second time.
                        command.m_parameters.Remove(ELASceneChecker.PASSWORD_VALIDATED_KEY);
                    }
                }

                // Recorded only for loads that are allowed; a name that cleans to empty leaves the
                // previous scene unchanged.
                m_previousScene = cleanedURL;
            }

            return true;
        }

        public override void HandleSC(CheckSceneSC sc)
        {
            if(instance.Check(sc.command))
            {
                Transmitter.instance.Send(new SceneVerifiedSC(sc.command, true));
            }
            else
            {
                Transmitter.instance.Send(new SceneVerifiedSC(sc.command, false));
            }
        }

        /// <summary>
        /// Cuts at the first '.', then at the first '?'. Example: "MyAccount?tab=2" becomes
        /// "MyAccount", and "/html5/parents/myaccount.php" becomes "/html5/parents/myaccount".
        /// </summary>
        private string CleanURL(string str)
        {
            string cleaned = StripUntil(str, '.');
            cleaned = StripUntil(cleaned, '?');

            return cleaned;
        }

        private string StripUntil(string str, char c)
        {
            int index = str.IndexOf(c);

            // A missing character (-1) and one at position 0 both leave the string whole, so an
            // empty result can only come from empty input.
            if (index < 1)
            {
                return str;
            }

            return str.Substring(0, index);
        }

        private void OnDestroy()
        {
            instance = null;
        }
    }
}
