/*
 * Shows a "feature unavailable" popup whose body comes from one of two Resources prefabs: the
 * webview variant when the active scene is the webview scene, otherwise the Unity variant. A
 * message passed through HandleArguments is stored and written into the prefab's header text at
 * creation. HandleArguments must therefore run before InitAndShowWidow, or the prefab keeps its
 * own text. The popup also listens for scene-load commands; on one it announces that all popups
 * are destroyed and then closes at once.
 */
namespace CYDAVIK.DalneTia.Popups
{
    using CYDAVIK.Core.Synapse.V1;
    using System;
    using System.Collections.Generic;
    using TMPro;
    using UnityEngine;
    using UnityEngine.SceneManagement;

    public class FeatureUnavailablePopup : Window, ISynapseListener<LoadSceneSC>, IListener
    {
        private string m_message;
        private const string PREFAB_PATH_UNITY = "Popup_FeatureUnavailable_Unity";
        private const string PREFAB_PATH_WEBVIEW = "!PrefabsForBuildOnly/Popups/Popup_FeatureUnavailable_Webview";
        private const string WEBVIEW_SCENE_NAME = "GenericEmptyWebview";
        public const string ADDITIONAL_CONTENT_NAME = "Popups/FeatureUnavailablePopUpAdditionalContent";

        public override void HandleArguments(List<object> arguments)
        {
            // Only the first argument is used, through ToString; an empty list throws
            // ArgumentOutOfRangeException and a null first element throws NullReferenceException.
            this.ChangeMessage(arguments[0].ToString());
        }

        public override void InitAndShowWidow(string title, string message, string windowsStyle, Action<string> externalCallBack, List<string> lables, List<Texture2D> images, bool blockClose = true)
        {
            if (this.IsWebViewScene)
            {
                this.InitPrefabBySceneType();
            }
            else
            {
                this.InitPrefabByDeviceType();
            }
            // Assigned before the base call, which runs after the prefab is already created.
            base.m_additionalContentJson = "Popups/FeatureUnavailablePopUpAdditionalContent";
            base.InitAndShowWidow(title, message, windowsStyle, externalCallBack, lables, images, blockClose);
        }

        private void InitPrefabByDeviceType()
        {
            this.InstantiatePrefab("Popup_FeatureUnavailable_Unity");
        }

        private void InitPrefabBySceneType()
        {
            this.InstantiatePrefab("!PrefabsForBuildOnly/Popups/Popup_FeatureUnavailable_Webview");
        }

        private void InstantiatePrefab(string prefabName)
        {
            Transform original = Resources.Load<Transform>(prefabName);
            Transform transform = UnityEngine.Object.Instantiate<Transform>(original);
            transform.SetParent(base.transform);
            // Renamed because Unity's Instantiate gives the copy a "(Clone)" suffix.
            transform.name = "Popup_FeatureUnavailable";
            // If this child path is missing, the lookup yields null and GetComponent throws.
            TextMeshProUGUI component = transform.FindChild("Content/UIPanel/Header/Text").GetComponent<TextMeshProUGUI>();
            // With no stored message, the text already in the prefab is left as it is.
            if (this.m_message != null)
            {
                component.text = this.m_message;
            }
        }

        public void HandleSC(LoadSceneSC command)
        {
            // The notification is sent before this window closes itself.
            Transmitter.instance.Send(new AllPopupsDestroyedSC());
            base.CloseWindowImediately();
        }

        private void ChangeMessage(string message)
        {
            this.m_message = message;
        }

        /// <summary>
        /// Exact, case-sensitive comparison of the active scene name.
        /// </summary>
        private bool IsWebViewScene =>
            (SceneManager.GetActiveScene().name == "GenericEmptyWebview");
    }
}
