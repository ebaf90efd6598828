/*
 * Routes synapse messages to popups and shifts shown message windows to allow for the shell's
 * navigation bar. Most handlers open one specific popup through WindowsManager.instance, while
 * OpenPopupSC looks up its string key in a fixed table built in the constructor. The hide-all and
 * all-windows-closed hooks are overridden to do nothing.
 */
using System.Collections.Generic;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.DalneTia.Scenes;
using CYDAVIK.DalneTia.Shell;
using CYDAVIK.DalneTia.Webview;
using UnityEngine;
using UnityEngine.SceneManagement;


namespace CYDAVIK.DalneTia.Popups
{
    public class ELAWindowsManager : WindowsManager
        , ISynapseListener<BackToLoginSC>
        , ISynapseListener<LoadSceneRequiresPasswordSC>
        , ISynapseListener<OpenPopupSC>
        , ISynapseListener<OpenLibraryLoginSC>
        , ISynapseListener<OpenAgeGateSC>
        , ISynapseListener<UserTimeLimitExpiredSC>
    {
        /// <summary>
        /// Signature of the parameterless popup openers stored in m_popupMap.
        /// </summary>
        delegate void m_delegatePopup();
        private readonly string m_webviewSceneName;

        private bool IsWebViewScene
        {
            get
            {
                return SceneManager.GetActiveScene().name == m_webviewSceneName;
            }
        }

        private readonly Dictionary<string, m_delegatePopup> m_popupMap;

        public ELAWindowsManager()
        {
            m_webviewSceneName = "GenericEmptyWebview";
            // Only these six keys can be opened through OpenPopupSC.
            m_popupMap = new Dictionary<string, m_delegatePopup> {
                { "POPUP_OFFLINE_WARNING", this.OpenOfflineWarning }, { "POPUP_ONLINE_WARNING", this.OpenOnlineWarning },
                { "POPUP_FEATURE_UNAVAILABLE", this.OpenFeatureUnavailable }, { "POPUP_ACCOUNT_UNAVAILABLE", this.OpenAccountUnavailable },
                { "POPUP_END_SESSION_CONFIRM", this.OpenEndSessionConfirmation }, { "POPUP_ERROR_OCCURED", this.OpenErrorOccured } };
        }

        protected override void OnHideAllMessageWindowsReceived(HideAllMessageWindowsSC command)
        {
        }

        /// <summary>
        /// Does nothing in the webview scene. The panel is looked for under the window's own
        /// RectTransform first, and under the first child RectTransform only when the root has
        /// none. Its x is shifted by half the nav bar width, e.g. width 200 moves x 0 to 100.
        /// </summary>
        protected override void OnShowMessageReceived(ShowMessageSC command, GameObject wndObj)
        {
            if (IsWebViewScene)
            {
                return;
            }
            var rectTransform = wndObj.GetComponent<RectTransform>();
            var rectTransform2 = wndObj.GetComponentInChildren<RectTransform>();

            Transform childTransform = null;

            if (rectTransform != null)
            {
                childTransform = rectTransform.Find("Content/UIPanel");
            }
            else if (rectTransform2 != null)
            {
                childTransform = rectTransform2.Find("Content/UIPanel");
            }


            if (childTransform != null)
            {
                var uiElement = childTransform.GetComponent<RectTransform>();

                if (uiElement != null && Shell.Shell.instance != null && !command.ignoreShellOffsetX && Shell.Shell.instance.isActive)
                {
                    uiElement.localPosition = new Vector2(uiElement.localPosition.x + Shell.Shell.instance.navBarWidth / 2, uiElement.localPosition.y);
                }
            }
        }

        protected override void OnAllWindowsClose()
        {
        }

        /// <summary>
        /// The expired popup opens only when no webview is active or loading, neither time-limit
        /// follow-up popup is open, and the user is outside the parent section; otherwise the
        /// message is dropped.
        /// </summary>
        public void HandleSC(UserTimeLimitExpiredSC command)
        {
            if (UnityWebviewController.instance.GetWebviewStatus() == WebviewStatus.WEBVIEW_NOT_ACTIVE &&
                !UnityWebviewController.instance.isLoading &&
                !WindowsManager.instance.ContainsOpenWindow(typeof(UserTimeLimitExtendTimePopup)) &&
                !WindowsManager.instance.ContainsOpenWindow(typeof(UserTimeLimitDisableTimeLimitConfirmationPopup)) &&
                !ELASceneChecker.IsInParentSection())
            {
                WindowsManager.instance.OpenUserTimeLimitExpiredPopup();
            }
        }

        public void HandleSC(BackToLoginSC command)
        {
            WindowsManager.instance.OpenEndSessionConfirmation();
        }

        public void HandleSC(LoadSceneRequiresPasswordSC command)
        {
            WindowsManager.instance.OpenPasswordPopup(command.m_loadSceneSC, RequiredPasswordType.PARENTS);
        }

        public void HandleSC(OpenPopupSC command)
        {
            // Unknown keys are ignored without any message.
            if (m_popupMap.ContainsKey(command.m_popup))
            {
                m_popupMap[command.m_popup]();
            }
        }

        public void HandleSC(OpenLibraryLoginSC command)
        {
            // Uses the manager carried by the command rather than WindowsManager.instance.
            command.m_windowsManager.OpenLibraryLogin();
        }

        public void HandleSC(OpenAgeGateSC command)
        {
            WindowsManager.instance.OpenAgeGate(command.m_callBack);
        }

    }
}
