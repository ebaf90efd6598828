/*
 * Reports a fault by logging it to the Unity console and sending it as query parameters appended
 * to a configured endpoint URL. The exception overload flattens the exception into text and
 * forwards to the string overload, which gathers platform, machine, user, scene and branch
 * details, escapes each part and hands the URL to NetworkWrapper. Both overloads catch every
 * exception and only log it, so reporting never throws back into the caller.
 */
using System;
using CYDAVIK.Assets.V2;
using CYDAVIK.WebServices.V1.Network;
using UnityEngine;
using UnityEngine.SceneManagement;
using CYDAVIK.DalneTia;
using CYDAVIK.DalneTia.UserData;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

namespace CYDAVIK.Error.V1
{
    public class ErrorHandler : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so the last ErrorHandler to wake replaces any earlier one; it stays null
        /// until one wakes, which only disables the NetworkWrapper fallback below.
        /// </summary>
        static private ErrorHandler instance;

        private void Awake()
        {
            instance = this;
        }

        static public void TrackError(ErrorCategory errorCategory, string errorType, string resourceNameOrAnotherUniqueName, string errorMessage, Exception e)
        {
            try
            {
                // A null exception becomes the fixed text exception_is_null instead of failing on
                // e.Message.
                var exceptionCallstack = e != null ? e.Message + "\n" + e.StackTrace : "exception_is_null";
                if (e != null)
                {
                    Debug.LogException(e);
                }
                TrackError(errorCategory, errorType, resourceNameOrAnotherUniqueName, errorMessage, exceptionCallstack);
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
            }
        }

        static public void TrackError(ErrorCategory errorCategory, string errorType, string resourceNameOrAnotherUniqueName, string errorMessage, string callstacks = null)
        {
            try
            {
                // Replaced with the text null so the console line and Uri.EscapeDataString both
                // get a string.
                if (callstacks == null)
                {
                    callstacks = "null";
                }

                // Skipping two frames drops GetThisStackToString and this method, so the trace
                // starts at the caller, which is the exception overload when the call came through
                // it.
                var thisMethodCallstack = Uri.EscapeDataString(ErrorHandler.GetThisStackToString(2));

                string playerInfo = string.Concat(
                    "plat: ", Application.platform.ToString(), "\n",
                    "prod: ", Application.productName, "\n",
                    "ver: ", Application.version, "\n",
                    "un_ver: ", Application.unityVersion, "\n",
                    "bi: ", Application.bundleIdentifier, "\n",
                    "lang: ", Application.systemLanguage, "\n",
                    "src: ", Application.srcValue, "\n",
                    "back: ", Application.runInBackground
                );
                Debug.LogError("Error Category = " + errorCategory + ".\nMessage = " + errorMessage + ".\nResource = " + resourceNameOrAnotherUniqueName + ". \nCallstack = " + callstacks );
                callstacks = Uri.EscapeDataString(callstacks);
                // The other string arguments have no null check; a null one makes
                // Uri.EscapeDataString throw, the catch below only logs it, and nothing is sent.
                errorMessage = Uri.EscapeDataString(errorMessage);
                resourceNameOrAnotherUniqueName = Uri.EscapeDataString(resourceNameOrAnotherUniqueName);
                errorType = Uri.EscapeDataString(errorType);

                playerInfo = Uri.EscapeDataString(playerInfo);

                string machineInfo = "uName : " + System.Environment.UserName;
                machineInfo += "\nmName : " + System.Environment.MachineName;

                machineInfo += "\ndeID: " + SystemInfo.deviceUniqueIdentifier;
                machineInfo += "\ndName: " + SystemInfo.deviceName;
                machineInfo += "\ndModel : " + SystemInfo.deviceModel;

                machineInfo += "OS:  : " + SystemInfo.operatingSystem;
                machineInfo += "\ngMem : " + SystemInfo.graphicsMemorySize;
                machineInfo += " sMem : " + SystemInfo.systemMemorySize;
                machineInfo += "\nmaxTextureSize : " + SystemInfo.maxTextureSize;
                machineInfo = Uri.EscapeDataString(machineInfo);

                string userData = "UserData=null";
                if (UserDataManager.instance != null)
                {
                    userData = "\nuserName: " + UserDataManager.instance.GetUserName();
                    userData += "\nmasterId: " + UserDataManager.instance.GetAccountMasterID();

                    userData += "\nAccountType: " + UserDataManager.instance.GetUserAccountType();
                    userData += "\nHasAAccess: " + UserDataManager.instance.HasAsessementAccess();
                    userData += "\nGender: " + UserDataManager.instance.GetUserGender();
                }
                userData = Uri.EscapeDataString(userData);

                var branchInfoToString = Uri.EscapeDataString(AssetPathConfig.instance.BranchInfoToString());
                var repositoryName = Uri.EscapeDataString(AssetPathConfig.instance.repositoryName);
                var sceneName = Uri.EscapeDataString(SceneManager.GetActiveScene().name);

                // Each part goes into a numbered parameter p through p10; every value was escaped
                // above except errorCategory, which is concatenated as it stands.
                string extendsQuery = "?p=" + playerInfo + "&p0=" + machineInfo + "&p1=" + userData + "&p2=" + sceneName + "&p3=" + errorCategory + "&p4=" + errorType + "&p5=" + resourceNameOrAnotherUniqueName + "&p6=" + errorMessage + "&p7=" + thisMethodCallstack + "&p8=" + callstacks + "&p9=" + branchInfoToString + "&p10=" + repositoryName;

                string url = AssetPathConfig.instance.yourGoogleDocAppLinkForErrorWithRes + extendsQuery;

                // With no NetworkWrapper, the handler adds one to its own game object; this needs
                // an ErrorHandler to have woken, and the report goes out only if the new component
                // has set NetworkWrapper.instance by the next check, otherwise the URL is just
                // logged.
                if (NetworkWrapper.instance == null && instance != null)
                {
                    Debug.LogError("NetworkController.instance ==null probably it is because you start not from first scene");
                    instance.gameObject.AddComponent<NetworkWrapper>();
                }
                if (NetworkWrapper.instance != null)
                {
                    NetworkWrapper.instance.SendRequest(url, null, null, null);
                }
                else
                {
                    Debug.LogError("Error not sended url = "+url);
                }
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
            }
        }

        /// <summary>
        /// Builds one line per frame as path relative to Application.dataPath, method and line
        /// number, skipping the first removeLastNLines frames; the default of 1 drops this method's
        /// own frame. Frames with no file name are left out, so the result can be empty.
        /// </summary>
        static public string GetThisStackToString(int removeLastNLines = 1)
        {
            var st = new StackTrace(true);
            string callStacks = string.Empty;

            StackFrame[] stackFrames = st.GetFrames();
            for (int i = removeLastNLines; i < stackFrames.Length; i++)
            {
                StackFrame sf = stackFrames[i];
                var fileName = sf.GetFileName();
                if (!string.IsNullOrEmpty(fileName))
                {
                    fileName = fileName.Replace(Application.dataPath, string.Empty);
                    callStacks += string.Empty + fileName + " : " + sf.GetMethod() + " : " + sf.GetFileLineNumber()  + "\n";
                }
            }
            return callStacks;
        }
    }
}
