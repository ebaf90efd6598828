/*
 * Base loader for webview popups. Load stores the URL, redirect cookie and optional back-button
 * color, then instantiates a template prefab as a child. The loader recolors and wires the
 * template's back button, then sends LoadWebviewPopupSC with the stored values. Pressing that
 * button sends NativeBackButtonPressedSC, the same command HandleSC receives for the native back
 * key. Handling it runs Cleanup, which destroys the loaded children and restores the initial
 * orientation; subclasses call Load and may override Cleanup.
 */
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Assets.V2;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.ParentDashboard.V1
{
    public class WebviewPopupLoader : MonoBehaviour, ISynapseListener<NativeBackButtonPressedSC>
    {
        #region Variables

        private string m_currentUrl = string.Empty;

        private string m_currentAccountRedirectCookie;

        private Color? m_backBtnColor;

        private readonly string DEFAULT_PREFAB_NAME = "WebviewTemplate_horizontal";

        private readonly string DEFAULT_BACK_BUTTON_NAME = "BackButton";

        #endregion

        #region PublicMethods

        /// <summary>
        /// An empty URL only logs an error and loads nothing, while the shell-panel close at the
        /// end is sent in every case.
        /// </summary>
        protected void Load(string p_prefabName, string p_url, string p_accountRedirectCookie, Color? p_backBtnColor = null)
        {
            // load asset bundle
            if (!string.IsNullOrEmpty(p_url))
            {
                m_currentUrl = p_url;
                m_currentAccountRedirectCookie = p_accountRedirectCookie;

                // A null color keeps whatever color an earlier Load call stored.
                if (p_backBtnColor != null)
                {
                    m_backBtnColor = p_backBtnColor;
                }

                // An empty prefab name falls back to the horizontal template.
                if (!string.IsNullOrEmpty(p_prefabName))
                {
                    BundleStorage.instance.GetInstantiatedGameObject(p_prefabName, OnGetInstantiatedGameObject, sender: this);
                }
                else
                {
                    BundleStorage.instance.GetInstantiatedGameObject(DEFAULT_PREFAB_NAME, OnGetInstantiatedGameObject, sender: this);
                }
            }
            else
            {
                Debug.LogError("Url for popup webview is null or empty.");
            }

            // Close other open panels:
            Transmitter.instance.Send(new ChangeShellPanelSC(false));
        }

        #endregion

        #region EventHandlers

        public void HandleSC(NativeBackButtonPressedSC command)
        {
            Cleanup();
		}

        #endregion

        protected virtual void Cleanup()
        {
            // Destroy takes effect at the end of the frame, so childCount and the child indexes
            // stay stable while this loop runs.
            for (int index = 0; index < transform.childCount; index++)
            {
                Destroy(transform.GetChild(index).gameObject);
            }

            OrientationManager.Instance.SetInitialOrientation();
        }

        private void OnBackButtonClicked()
        {
            // Send command of back button clicked, so WebviewLoader knows when to clean ui up.
            Transmitter.instance.Send(new NativeBackButtonPressedSC());
        } 

        #region PrivateMethods

        private void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, AssetBundleRequest info)
        {
            // failed to load UI
            if (!isSuccess || obj == null)
            {
                Debug.LogError("Can not load object " + ((info == null) ? "null" : info.bundleName) + " in WebviewPopupLoader ");
            }
            else
            {
                // Parenting under this loader is what lets Cleanup find and destroy the popup
                // later.
                obj.transform.SetParent(transform);

                if (m_backBtnColor != null)
                {
                    // The fixed path is tried first; if it misses, each descendant named
                    // BackButton is searched in turn and the result from the last one is kept.
                    Transform imgTrans = obj.transform.FindChild("Content/UIPanel/SideBar/BackButton/Container/Button/ImageBG");
                    if (imgTrans == null)
                    {
                        Transform[] children = obj.transform.GetComponentsInChildren<Transform>();
                        foreach (Transform child in children)
                        {
                            if (child.name == DEFAULT_BACK_BUTTON_NAME)
                            {
                                imgTrans = child.FindChild("Container/Button/ImageBG");
                            }
                        }
                    }
                    if (imgTrans != null)
                    {
                        Image backButtonImage = imgTrans.GetComponent<Image>();
                        backButtonImage.color = (Color)m_backBtnColor;
                    }
                }

                // Sent after the popup is parented and recolored, carrying the URL and cookie from
                // the latest Load call.
                Transmitter.instance.Send(new LoadWebviewPopupSC(m_currentUrl, m_currentAccountRedirectCookie));

                SetBackButtonOnClickListener(obj);
            }
        }

        private void SetBackButtonOnClickListener(GameObject obj)
        {
            Transform[] children = obj.transform.GetComponentsInChildren<Transform>();

            foreach (Transform child in children)
            {
                // Every descendant named BackButton, not just the first, gets OnBackButtonClicked
                // added to its Button.
                if (child.name == DEFAULT_BACK_BUTTON_NAME)
                {
                    child.GetComponent<Button>().onClick.AddListener(OnBackButtonClicked);
                }
            }
        }

        #endregion
    }
}
