/*
 * Shows a popup whose visible content is a prefab picked and attached at show time. When the
 * active scene is the empty webview scene or the user has any account type other than NONE, it
 * uses the web-view prefab path: paths starting with "!" load from Resources, and other paths load
 * from an asset bundle, falling back to the Unity prefab if that fails. Otherwise it loads the
 * Unity prefab from Resources. InitAndShowWidow picks and loads the prefab, then a coroutine waits
 * for the instantiated flag before calling the subclass InitComponents and the base show.
 * Analytics texts get their placeholders filled in, and any LoadSceneSC closes the window.
 */
namespace CYDAVIK.DalneTia.Popups
{
    using CYDAVIK.Analytics.V1;
    using CYDAVIK.AppSession.V1;
    using CYDAVIK.Assets.V2;
    using CYDAVIK.Core.Synapse.V1;
    using System;
    using System.Collections;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using TMPro;
    using UnityEngine;
    using UnityEngine.SceneManagement;

    public abstract class BaseForgotPasswordPopup : ELAWindow, ISynapseListener<LoadSceneSC>, IListener
    {
        /// <summary>
        /// Set only after a prefab has been parented under this window. The show coroutine waits on
        /// it, so a load path that never sets it leaves the window unshown.
        /// </summary>
        private bool m_prefabWasInstantiated;
        private readonly string m_webviewSceneName = "GenericEmptyWebview";
        private readonly string m_bundleName = "Popups/Password";
        private readonly string m_outsidePaywallName = "native login";
        private readonly string m_insidePaywallName = "native parents";

        protected BaseForgotPasswordPopup()
        {
        }

        /// <summary>
        /// The replaced label is written back into m_buttons. Only the first click sees "{prefix}",
        /// so the choice is fixed by the session token at that moment. Example: with an empty
        /// token, "{prefix} close" becomes "native login close" and stays that way.
        /// </summary>
        public override void AnalyticsReportClick(string p_button)
        {
            string str = base.m_popUpContent.m_buttons[p_button];
            if (!str.Contains("{prefix}"))
            {
                base.AnalyticsReportClick(p_button);
            }
            else
            {
                string newValue = ((AppSessionManager.instance.GetToken() == string.Empty) ? this.m_outsidePaywallName : this.m_insidePaywallName);
                base.m_popUpContent.m_buttons[p_button] = str.Replace("{prefix}", newValue);
                base.AnalyticsReportClick(p_button);
            }
        }

        /// <summary>
        /// Hook for subclasses to rewrite the message. InitAndShowWidow applies it before the
        /// coroutine starts, and the default returns the label unchanged.
        /// </summary>
        public virtual string ChangeMessage(string p_label) => 
            p_label;

        /// <summary>
        /// Returns false when no UserDataManager exists. Otherwise it returns true for every
        /// account type except NONE.
        /// </summary>
        protected bool IsInsidePayWall()
        {
            if (CYDAVIK.DalneTia.UserData.UserDataManager.instance == null)
            {
                return false;
            }
            return !(CYDAVIK.DalneTia.UserData.UserDataManager.instance.GetUserAccountType() == CYDAVIK.DalneTia.Models.UserDataPayload.AccountType.NONE);
        }

        /// <summary>
        /// The prefab choice runs now, but a bundle load may finish on a later frame, so the actual
        /// show is deferred to the coroutine.
        /// </summary>
        public override void InitAndShowWidow(string title, string message, string windowsStyle, Action<string> externalCallBack, System.Collections.Generic.List<string> lables, System.Collections.Generic.List<Texture2D> images, bool blockClose = true)
        {
            if (this.IsWebViewScene || this.IsInsidePayWall())
            {
                this.InitPrefabBySceneType();
            }
            else
            {
                this.InitPrefabByDeviceType();
            }
            base.StartCoroutine(this.WaitForInstantiatedPrefab(title, this.ChangeMessage(message), windowsStyle, externalCallBack, lables, images, blockClose));
        }

        private IEnumerator WaitForInstantiatedPrefab(string title, string message, string windowsStyle, Action<string> externalCallBack, System.Collections.Generic.List<string> lables, System.Collections.Generic.List<Texture2D> images, bool blockClose)
        {
            // WaitUntil re-checks the flag every frame until a load path sets it.
            yield return new WaitUntil(() => this.m_prefabWasInstantiated);
            // Runs only after the prefab is parented, so subclass setup can reach the prefab's
            // children.
            this.InitComponents();
            base.InitAndShowWidow(title, message, windowsStyle, externalCallBack, lables, images, blockClose);
        }

        private void InitPrefabByDeviceType()
        {
            string prefabPathUnity = this.PrefabPathUnity;
            this.InstantiatePrefab(prefabPathUnity);
        }

        protected abstract void InitComponents();
        /// <summary>
        /// The argument is ignored and true is always passed on. "{area}" becomes the recent page
        /// area and is stored back, so later sends reuse the filled text.
        /// </summary>
        public override void SendCustomEvent(bool p_hasCustomEvent)
        {
            if (base.m_popUpContent.m_customEvent != null)
            {
                string str = base.m_popUpContent.m_customEvent.m_appearEvent;
                if (str.Contains("{area}"))
                {
                    str = str.Replace("{area}", AnalyticsTranslator.instance.GetRecentPageArea());
                    base.m_popUpContent.m_customEvent.m_appearEvent = str;
                }
            }
            base.SendCustomEvent(true);
        }

        /// <summary>
        /// A non-empty p_custom replaces the appear event before sending. A null or empty value
        /// keeps the current one.
        /// </summary>
        public virtual void SelectCustomEvent(string p_custom)
        {
            if (!string.IsNullOrEmpty(p_custom))
            {
                base.m_popUpContent.m_customEvent.m_appearEvent = p_custom;
            }
            this.SendCustomEvent(true);
        }

        public override void StartAnalyticsView()
        {
            this.AnalyticsReportView();
        }

        private void InitPrefabBySceneType()
        {
            string prefabPathWebView = this.PrefabPathWebView;
            // A leading "!" selects Resources loading, and the whole string, including the "!", is
            // passed as the resource name.
            if (prefabPathWebView.StartsWith("!"))
            {
                this.InstantiatePrefab(prefabPathWebView);
            }
            else
            {
                BundleStorage.GetGameObjectCallback callback = new BundleStorage.GetGameObjectCallback(this.OnInitPrefabByScene);
                // The result arrives asynchronously in OnInitPrefabByScene, which sets the flag or
                // falls back.
                BundleStorage.instance.GetInstantiatedGameObject(this.m_bundleName, callback, prefabPathWebView, null, false, false, AssetSourceType.REGULAR);
            }
        }

        private void InstantiatePrefab(string prefabName)
        {
            Transform original = Resources.Load<Transform>(prefabName);
            Transform transform = UnityEngine.Object.Instantiate<Transform>(original);
            // SetParent here keeps world position. Setting the flag after parenting releases the
            // waiting coroutine.
            transform.SetParent(base.transform);
            this.m_prefabWasInstantiated = true;
        }

        /// <summary>
        /// Any scene load announces that all popups are gone and then closes this window
        /// immediately.
        /// </summary>
        public void HandleSC(LoadSceneSC command)
        {
            Transmitter.instance.Send(new AllPopupsDestroyedSC());
            base.CloseWindowImediately();
        }

        private void OnInitPrefabByScene(bool isSuccess, GameObject assetLoaded, CYDAVIK.Assets.V2.AssetBundleRequest request)
        {
            if (!isSuccess)
            {
                object[] args = new object[] { this.m_bundleName, this.PrefabPathWebView };
                Debug.LogErrorFormat("The prefab: {0} wasn't found/loaded by the bundle: {1}", args);
                // On failure it falls back to the Resources prefab so the waiting coroutine can
                // still finish.
                this.InitPrefabByDeviceType();
            }
            else
            {
                assetLoaded.transform.SetParent(base.transform);
                this.m_prefabWasInstantiated = true;
            }
        }

        protected abstract string PrefabPathUnity { get; }

        protected abstract string PrefabPathWebView { get; }

        /// <summary>
        /// True only when the active scene's name matches m_webviewSceneName exactly.
        /// </summary>
        private bool IsWebViewScene =>
            (SceneManager.GetActiveScene().name == this.m_webviewSceneName);
    }
}
