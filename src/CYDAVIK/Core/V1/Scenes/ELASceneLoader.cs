/*
 * Extends scene loading with two steps. Before navigation it shows the loading indicator when a
 * "cid" parameter is present and fills missing parameters from webview cookies. After a load it
 * sets screen orientation, but only for users whose account type is not NONE. Parent-section
 * membership comes from ELASceneChecker.
 */
using CYDAVIK.DalneTia.Models;
using UserDataPayload = CYDAVIK.DalneTia.Models.UserDataPayload;
using CYDAVIK.DalneTia.Scenes;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.DalneTia.Webview;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.V1.Scenes
{
    public class ELASceneLoader : SceneLoader
    {
        protected override void HandleNavigateParameters(Dictionary<string, string> navigateParameters)
        {
            if (navigateParameters.ContainsKey("cid"))
            {
                LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
            }


            // we're looking for a bunch of cookies that might not exist in the url.  
            // but they may exist in the webview. (ex: /html5/member/pathsselect didn't pass along the pathid)
            LoadCookie(navigateParameters, "pathid");
            LoadCookie(navigateParameters, "member_lesson_id");
            LoadCookie(navigateParameters, "teachers_lessons_id");
            LoadCookie(navigateParameters, "lessonid");
        }

        /// <summary>
        /// Acts only when the key is missing and a webview exists. The cookie is read for the site
        /// root domain, and empty or "0" counts as not set. A found value is copied into the
        /// parameters and the cookie is then set empty, so each value feeds one navigation only.
        /// </summary>
        private void LoadCookie(Dictionary<string, string> navigateParameters, string cookieKey)
        {
            if (!navigateParameters.ContainsKey(cookieKey) && UnityWebviewController.instance && UnityWebviewController.instance.m_Webview)
            {
                var cookie = UnityWebviewController.instance.m_Webview.GetCookie(WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.SiteRootUrl), cookieKey);
                Debug.Log("looking for " + cookieKey + " and found : " + cookie);
                if (!string.IsNullOrEmpty(cookie) && !cookie.Equals("0"))
                {
                    navigateParameters.Add(cookieKey, cookie);
                    UnityWebviewController.instance.m_Webview.SetCookie(
                        WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.SiteRootUrl),
                        cookieKey,
                        string.Empty, // empty out the cookie.
                        ".learning-site.example");

                    Debug.Log("adding " + cookieKey + ":" + cookie + " to nav params");
                }
            }
        }

        protected override void InternalOnComplete(string sceneName)
        {
            SetOrientation(sceneName);
        }

        private void SetOrientation(string sceneName)
        {
            // Orientation is left unchanged when there is no user data manager or no account type.
            if (!IsInsidePayWall())
                return;

            // Parent-section scenes go portrait on phones and landscape on tablets, with any other
            // device type left unchanged; every other scene goes landscape.
            if (ELASceneChecker.IsSceneAParentSectionScene(sceneName))
            {
                if (QualityManager.GetDeviceType() == HandheldType.PHONE)
                {
                    StartCoroutine(OrientationManager.Instance.SetOrientationToPortraitOnly(true));
                }
                else if (QualityManager.GetDeviceType() == HandheldType.TABLET)
                {
                    StartCoroutine(OrientationManager.Instance.SetOrientationToLandscapeOnly(true));
                }
            }
            else
            {
                StartCoroutine(OrientationManager.Instance.SetOrientationToLandscapeOnly(true));
            }
        }

        protected bool IsInsidePayWall()
        {
            if (UserDataManager.instance == null)
            {
                return false;
            }

            return UserDataManager.instance.GetUserAccountType() != UserDataPayload.AccountType.NONE;
        }
    }
}
