/*
 * Keeps one persistent time-left button across scenes and drives it from time-limit commands. A
 * time-left command turns the remaining time into the button's z rotation. The button shows only
 * while the warning flag is set and the current scene is outside the parent section. Loading a
 * parent section scene, a not-active or disabled limit, or a logout hides it. A tap opens the
 * time-left popup through the name-to-action map built in Awake.
 */
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.DalneTia.Scenes;
using CYDAVIK.AppSession.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Pages.V1;
using UnityEngine;
using System.Collections.Generic;

namespace CYDAVIK.DalneTia.TimeLimitWarning
{
    public class TimeLimitWarning : BasePageWithParameters, ISynapseListener<LogoutSC>, ISynapseListener<LoadSceneSC>, ISynapseListener<UserTimeLimitTimeLeftSC>, ISynapseListener<UserTimeLimitNotActiveSC>, ISynapseListener<UserTimeLimitDisabledSC>
    {
        public static TimeLimitWarning instance { get; private set; }

        private const string TIME_LEFT_BUTTON_PATH = "Buttons/ShellButtonHandler/TimeLeftButton";

        private Dictionary<string, System.Action> m_childActions;

        private GameObject timeLeftButtonGameObject;

        protected override void Awake()
        {
            // The first instance wins: a later copy destroys its own object and returns before
            // base.Awake, so instance keeps pointing at the original.
            if (instance != null)
            {
                Destroy(gameObject);
                return;
            }

            base.Awake();
            DontDestroyOnLoad(gameObject);
            instance = this;

            // The button is searched relative to this object and starts hidden, so nothing shows
            // until a time-left command with an active warning arrives.
            Transform timeLeftSearchTransform = transform.Find(TIME_LEFT_BUTTON_PATH);

            if (timeLeftSearchTransform != null)
            {
                timeLeftButtonGameObject = timeLeftSearchTransform.gameObject;

                if (timeLeftButtonGameObject == null)
                {
                    Debug.LogError("TimeLimitWarning | Could not locate timeLeftButtonGameObject at path: " + TIME_LEFT_BUTTON_PATH);
                }
            }

            timeLeftButtonGameObject.SetActive(false);

            m_childActions = new Dictionary<string, System.Action>
            {
                {"TimeLeftButton", OnTimeLeftPressed},
            };
        }

        /// <summary>
        /// Called with a child and its pointer handler; only a child named TimeLeftButton matches a
        /// key, and its action is added with +=, so a second call for the same child would open the
        /// popup twice per tap.
        /// </summary>
        protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
        {
            System.Action childAction;
            if (m_childActions.TryGetValue(child.name, out childAction))
            {
                pointerEventHandler.OnTapAction += childAction;
            }
        }

        #region button handlers

        public void OnTimeLeftPressed()
        {
            WindowsManager.instance.OpenUserTimeLimitTimeLeftPopup();
        }

        #endregion

        public void HandleSC(UserTimeLimitTimeLeftSC command)
        {
            // a full rotation of the timer is 60 units of time left. we convert the time left to a rotation in degrees.
            float normalizedRotation = (command.userTimeLimitTimeLeft / 60f) * 360f;

            // One full turn stands for 60 units: 15 left gives 90 degrees, 45 gives 270, and 90
            // gives 540, which the clamp cuts to 360; the x and y angles are kept.
            timeLeftButtonGameObject.transform.localEulerAngles = new Vector3(timeLeftButtonGameObject.transform.localEulerAngles.x, timeLeftButtonGameObject.transform.localEulerAngles.y, Mathf.Clamp(normalizedRotation, 0f, 360f));

            // The rotation changes even while the button is hidden; a warning outside the parent
            // section shows it, a warning inside leaves its visibility as it was, and no warning
            // hides it.
            if (command.userTimeLimitWarningActive)
            {
                if (ELASceneChecker.IsInParentSection() == false)
                {
                    timeLeftButtonGameObject.SetActive(true);
                }
            }
            else
            {
                timeLeftButtonGameObject.SetActive(false);
            }
        }

        public void HandleSC(LoadSceneSC command)
        {
            // Only parent section scenes hide the button here; other scenes leave it as it was
            // until the next time-left command.
            if (ELASceneChecker.IsSceneAParentSectionScene(command.m_scene))
            {
                timeLeftButtonGameObject.SetActive(false);
            }
        }

        public void HandleSC(UserTimeLimitNotActiveSC command)
        {
            timeLeftButtonGameObject.SetActive(false);
        }

        public void HandleSC(UserTimeLimitDisabledSC command)
        {
            timeLeftButtonGameObject.SetActive(false);
        }

        public void HandleSC(LogoutSC command)
        {
            timeLeftButtonGameObject.SetActive(false);
        }
    }

}
