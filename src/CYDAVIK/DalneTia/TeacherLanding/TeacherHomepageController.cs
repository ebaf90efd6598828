/*
 * Switches the app to the teacher account. On a TeacherHomepageSC, the controller calls the
 * "teacher_change" web service with the master account id. The response callback stores the
 * returned user data, regenerates the shell and loads the TeacherHomepage scene. The loading
 * indicator shown at the start and StudentHomepageControl's m_changingUser flag are reset whether
 * the call succeeds or fails. The info classes map JSON fields onto members, with "firstname"
 * stored in m_username.
 */
using CYDAVIK.DalneTia.Models.UserDataPayload;
using CYDAVIK.DalneTia.Shell;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Pages.V1;
using CYDAVIK.StudentHomepage.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;




namespace CYDAVIK.DalneTia.TeacherLanding
{
    public class ClassroomInfo
    {
        [JsonProperty("id")]
        public string id;
        [JsonProperty("name")]
        public string name;
    }
    public class StudentInfo
    {
        [JsonProperty("id")]
        public string m_id;
        [JsonProperty("firstname")]
        public string m_username;
        [JsonProperty("avatar")]
        public string m_avatar;
        [JsonProperty("gender")]
        public string m_gender;
    }

    public class TeacherInfo
    {
        [JsonProperty("id")]
        public string m_id;
        [JsonProperty("firstname")]
        public string m_username;
        [JsonProperty("avatar")]
        public string m_avatar;
        [JsonProperty("gender")]
        public string m_gender;
    }

    public class TeacherHomepageController : MonoBehaviour,
                                      ISynapseListener<TeacherHomepageSC>
    {
        public const string TEACHER_CHANGE_ENDPOINT = "teacher_change";

        public void HandleSC(TeacherHomepageSC command)
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
                        
            Debug.Log("Changing teacher: " + UserDataManager.instance.GetAccountMasterID());

            Dictionary<string, string> param = new Dictionary<string, string>();
            // Builds the text of a two-element JSON array: the master account id followed by an
            // empty string. For id 42 the value is ["42",""].
            param.Add("arguments", "[" + '"' + UserDataManager.instance.GetAccountMasterID() + '"' + "," + '"' + '"' + "]");

            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<UserDataModel>>(
                TEACHER_CHANGE_ENDPOINT, param, OnUserChanged);
        }

        private void OnUserChanged(CYDAVIKWebServicesResponse<UserDataModel> payload)
        {
            if (payload.m_success)
            {
                UserDataModel userData = payload.m_payload;
                AccountData activeUser = payload.m_payload.m_userInfo;
                // User data is updated before Regenerate and the scene load, so both run against
                // the new account.
                UserDataManager.instance.UpdateActiveUser(activeUser);
                UserDataManager.instance.UpdateUserDataModel(userData);

                Shell.Shell.instance.Regenerate();

                CYDAVIK.Core.Synapse.V1.Transmitter.instance.Send(new LoadSceneSC("TeacherHomepage"));
            }
            else
            {
                Debug.LogError("Change User fail");
            }

            // Runs on both branches, so a failed switch still clears the flag and hides the
            // indicator.
            CYDAVIK.StudentHomepage.V1.StudentHomepageControl.instance.m_changingUser = false;
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
        }

        protected virtual void Awake()
        {
            Debug.Log("Awake");
        }

        void Start()
        {
            Debug.Log("Start");
        }
    }
}
