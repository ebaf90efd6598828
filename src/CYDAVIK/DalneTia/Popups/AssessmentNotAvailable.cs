/*
 * Shows an assessment-not-available popup whose body prefab depends on the active scene: the
 * webview prefab inside the empty webview scene and the Unity prefab everywhere else. The chosen
 * prefab is loaded from Resources and parented under the window before base initialisation. A tap
 * on the blocker passes an empty string to the caller's callback and then closes the window.
 */
using CYDAVIK.Core.Synapse.V1;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace CYDAVIK.DalneTia.Popups
{
    public class AssessmentNotAvailable : Window
    {
        #region Consts
        private const string PREFAB_PATH_UNITY = "Popup_AssessmentNotAvailable_Unity";
        private const string PREFAB_PATH_WEBVIEW = "!PrefabsForBuildOnly/Popups/Popup_AssessmentNotAvailable_Webview";
        private const string WEBVIEW_SCENE_NAME = "GenericEmptyWebview";
        #endregion

        private bool IsWebViewScene
        {
            // The match is on the exact scene name.
            get { return SceneManager.GetActiveScene().name == WEBVIEW_SCENE_NAME; }
        }

        public override void InitAndShowWidow(string title, string message, string windowsStyle,
            System.Action<string> externalCallBack, List<string> lables, List<Texture2D> images, bool blockClose = true)
        {
            if (IsWebViewScene)
            {
                InitPrefabBySceneType();
            }
            else
            {
                InitPrefabByDeviceType();
            }

            base.InitAndShowWidow(title, message, windowsStyle, externalCallBack, lables, images, blockClose);
        }

        private void InitPrefabBySceneType()
        {
            InstantiatePrefab(PREFAB_PATH_WEBVIEW);
        }

        private void InitPrefabByDeviceType()
        {
            InstantiatePrefab(PREFAB_PATH_UNITY);
        }

        private void InstantiatePrefab(string prefabName)
        {
            Transform prefab = Resources.Load<Transform>(prefabName);
            Transform instance = Instantiate(prefab);
            // SetParent without a second argument keeps the instance's world position.
            instance.SetParent(transform);
        }

        public override void OnBlockerPressed()
        {
            CloseAndGoToParentHomepage();
        }

        private void CloseAndGoToParentHomepage()
        {
            // The callback is optional, and it receives an empty string rather than a button name.
            if (externalCallBack != null) {
                externalCallBack(string.Empty);
            }

            CloseWindow();
        }
    }
}
