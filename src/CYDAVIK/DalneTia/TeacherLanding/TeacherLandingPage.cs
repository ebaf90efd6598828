/*
 * Runs the teacher landing screen, which lists teacher and student avatars and a classroom
 * dropdown. InitTeacherLandingPage stores the payload, picks the first teacher and the first
 * student as default selections, registers button handlers under three hierarchy paths and trims
 * the layout for non-linked accounts. ChangeGroup rebuilds the student list by requesting one
 * avatar prefab per student, and OnGetInstantiatedAvatarObject sets up each prefab and parents it
 * into the right container. Either ChangeUser overload posts a change request to a web endpoint.
 * OnUserChanged then updates the stored user data, regenerates the shell and loads the scene that
 * matches the new account type.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.DalneTia.Models.UserDataPayload;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Pages.V1;
using CYDAVIK.StudentHomepage.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.DalneTia.TeacherLanding
{
	/// <summary>
	/// A singleton class that represents the TeacherLanding page within the page stack.
	/// </summary>
	public class TeacherLandingPage : BasePage
	{
		/// <summary>
		/// Hierarchy paths handed to AddHandlerToAndRegisterButtons in InitTeacherLandingPage, one
		/// for each group of buttons: students, teachers and the dropdown.
		/// </summary>
		public const string STUDENT_CONTENT_PARENT_PATH = "Content/UIPanel/Body/StudentContainer/BottomPanel/ScrollView_Student/Viewport/Content";

		public const string TEACHER_CONTENT_PARENT_PATH = "Content/UIPanel/Body/TeacherContainer/BottomPanel/ScrollView_Teacher/Viewport/Content";

		public const string DROPDOWN_CONTENT_PARENT_PATH = "Content/UIPanel/Body";

		public const string SCENE_NAME = "TeacherLanding";

		public const string STUDENT_HOMEPAGE_SCENE_NAME = "StudentHomepageMain";

		/// <summary>
		/// Endpoint names for ApiRequestWithEndpoint. teacher_change is used both by
		/// InitTeacherLandingPage for student accounts and by the TeacherInfo overload of
		/// ChangeUser.
		/// </summary>
		public const string TEACHER_CHANGE_ENDPOINT = "teacher_change";

		public const string USER_CHANGE_ENDPOINT = "user_change";

		[SerializeField] GameObject m_teacherContainer;

		[SerializeField] GameObject m_studentContainer;

		[SerializeField] GameObject m_teacherPanel;

		[SerializeField] GameObject m_divider;

		[SerializeField] GameObject m_dropdownContainer;

		[SerializeField] TextMeshProUGUI m_studentTopPanelText;

		bool m_isLinkedAccount;

		TeacherLandingPayload m_payload;

		StudentInfo m_selectedUser;

		TeacherInfo m_selectedTeacher;

		AccountData m_currentMasterAccount;

		/// <summary>
		/// Set in Awake, so the static accessor returns null until a page has awoken and returns
		/// the most recently awoken page after that.
		/// </summary>
		static TeacherLandingPage m_instance;

		public static TeacherLandingPage instance
		{
			get
			{
				return m_instance;
			}
		}

		/// <summary>
		/// base.Awake runs first. The page then stores itself as the instance, registers its scene
		/// as a stack reset scene and sends a shell panel signal.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			m_instance = this;
			CYDAVIK.Core.V1.Scenes.SceneLoader.instance.AddStackResetScene(SCENE_NAME);
			CYDAVIK.Core.Synapse.V1.Transmitter.instance.Send(new ChangeShellPanelSC(true));
		}

		public void InitTeacherLandingPage(TeacherLandingPayload p_payload, bool p_isLinkedAccount)
		{
			m_currentMasterAccount = UserDataManager.instance.GetCurrentUser();
			// A signed-in student account triggers an immediate teacher change to the account
			// master id. The rest of the setup does not wait for the reply, and OnUserChanged
			// later loads another scene.
			if(UserDataManager.instance.GetCurrentUser().m_accountType == "student")
            {
				LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
				Debug.Log("Changing teacher: " + UserDataManager.instance.GetAccountMasterID());

				var payload = new Dictionary<string, string>();

				// Builds a two-element JSON-style array holding the id and an empty string, for
				// example id 42 gives ["42",""].
				payload.Add("arguments", "[" + "\"" + UserDataManager.instance.GetAccountMasterID() + "\"" + "," + "\"" + "\"" + "]");

				WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<UserDataModel>>(TEACHER_CHANGE_ENDPOINT, payload, (success) => { OnUserChanged(success); }, null, null, 2);
			}

			m_payload = p_payload;

			// The default selection is the first id in each id array, converted to a string and
			// used as a key into the matching info dictionary.
			if (m_payload.m_teacherIds != null && m_payload.m_teacherIds.Length > 0)
				m_selectedTeacher = m_payload.m_teacherInfo[m_payload.m_teacherIds[0].ToString()];
			else
				Debug.Log("No teachers found in the payload");

			if (m_payload.m_studentIds != null && m_payload.m_studentIds.Length > 0)
				m_selectedUser = m_payload.m_studentInfo[m_payload.m_studentIds[0].ToString()];
			else
				Debug.Log("No students found in the payload");

			m_isLinkedAccount = p_isLinkedAccount;

			// Each path gets its handlers registered, so avatar and dropdown clicks reach the
			// ButtonHandler subclasses.
			AddHandlerToAndRegisterButtons(STUDENT_CONTENT_PARENT_PATH);
			AddHandlerToAndRegisterButtons(TEACHER_CONTENT_PARENT_PATH);
			AddHandlerToAndRegisterButtons(DROPDOWN_CONTENT_PARENT_PATH);

			// A non-linked account hides the teacher panel and the divider and removes "Step 2:"
			// from the student heading, so "Step 2: Pick" becomes " Pick".
			if(!m_isLinkedAccount)
			{
				m_teacherPanel.SetActive(false);
				m_studentTopPanelText.text = m_studentTopPanelText.text.Replace("Step 2:", string.Empty);
				m_divider.SetActive(false);
			}

			Track();
		}

		/// <summary>
		/// Passing false keeps the prefab's local layout values instead of its world position, so
		/// the layout group of the container places it.
		/// </summary>
		public void AddUserToContainer(GameObject p_obj, bool p_isTeacher = false)
		{
			if (p_isTeacher)
				p_obj.transform.SetParent(m_teacherContainer.transform, false);
			else
				p_obj.transform.SetParent(m_studentContainer.transform, false);
		}

		public AccountData GetCurrentMasterAccount()
        {
			return m_currentMasterAccount;
        }

		/// <summary>
		/// Makes sure the item carries a TeacherLandingDropdownItem holding p_info, sets its label
		/// and parents it under the dropdown. The toggle is then passed to the dropdown button,
		/// which joins it to the toggle group. The first such call also sets up the "All Users"
		/// entry with id "0".
		/// </summary>
		public void AddDropdownItemToContainer(GameObject p_dropdownItem, ClassroomInfo p_info)
		{
			if (p_dropdownItem.GetComponent<TeacherLandingDropdownItem>() == null)
				p_dropdownItem.AddComponent<TeacherLandingDropdownItem>();
			var teacherDropdown = p_dropdownItem.GetComponent<TeacherLandingDropdownItem>();
			teacherDropdown.m_itemInfo = p_info;
			teacherDropdown.gameObject.GetComponentInChildren<TextMeshProUGUI>().text = p_info.name;
			p_dropdownItem.transform.SetParent(m_dropdownContainer.transform, false);

			var dropdownButton = FindObjectOfType<TeacherLandingDropdownButton>();
			if (dropdownButton != null)
				dropdownButton.InitDropdownItem(p_dropdownItem.GetComponent<Toggle>());
		}

		/// <summary>
		/// Replaces existing avatar objects in the container with new ones using the provided classroom Id.
		/// </summary>
		/// <param name="p_id">The classroom Id to filter the users.</param>
		public void ChangeGroup(string p_id = "0")
		{
			// Unity's Destroy is deferred to the end of the frame, so child indices stay valid
			// while the loop runs over the captured count.
			int ChildCount = m_studentContainer.transform.childCount;
			for (int i = 0; i < ChildCount; ++i)
			{
				Transform t = m_studentContainer.transform.GetChild(i);
				Destroy(t.gameObject);
			}

			// The id "0" belongs to the "All Users" dropdown entry. Every student in the
			// dictionary is requested, in the dictionary's own order and unsorted.
			if (p_id == "0")
			{
				foreach (KeyValuePair<string, StudentInfo> student in m_payload.m_studentInfo)
				{
					CYDAVIK.Assets.V2.BundleStorage.instance.GetInstantiatedGameObject("Pages/TeacherLandingUI/TeacherLandingAvatarButton", OnGetInstantiatedAvatarObject, null, student.Value);
				}
			}
			else
			{
				// A classroom id that is not in m_classroomStudents leaves the container empty.
				if (m_payload.m_classroomStudents.ContainsKey(p_id))
				{
					string[] studentIds = m_payload.m_classroomStudents[p_id.ToString()];

					List<StudentInfo> temp = new List<StudentInfo>();

					foreach (var studentId in studentIds)
					{
						// Listed ids that have no entry in m_studentInfo are skipped.
						if (m_payload.m_studentInfo.ContainsKey(studentId.ToString()))
						{
							temp.Add(m_payload.m_studentInfo[studentId.ToString()]);
						}
					}
					// Sorts by username with string.Compare. Children are still parented in the
					// order their callbacks arrive.
					temp.Sort(delegate (StudentInfo x, StudentInfo y)
					{
						return string.Compare(x.m_username, y.m_username);
					});
					foreach (var student in temp)
					{
						// The student is passed as the request sender, and
						// OnGetInstantiatedAvatarObject reads it back to set up the button.
						CYDAVIK.Assets.V2.BundleStorage.instance.GetInstantiatedGameObject("Pages/TeacherLandingUI/TeacherLandingAvatarButton", OnGetInstantiatedAvatarObject, null, student);
					}
				}
			}
		}

		/// <summary>
		/// Change current user.
		/// </summary>
		/// <param name="p_studentInfo">Selected student's StudentInfo.</param>
		public void ChangeUser(StudentInfo p_studentInfo)
		{
			LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
			m_selectedUser = p_studentInfo;

			// Reads back the value that was just stored, so a null argument ends the method before
			// any request is sent.
			StudentInfo selectedStudent = GetSelectedUser();
			if (selectedStudent == null)
				return;

			Debug.Log("Changing user: " + selectedStudent.m_username + " - " + selectedStudent.m_id);

			var payload = new Dictionary<string, string>();

			payload.Add("arguments", "[" + "\"" + selectedStudent.m_id + "\"" + "," + "\"" + "\"" + "]");

			// The reply is passed to OnUserChanged.
			WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<UserDataModel>>(USER_CHANGE_ENDPOINT, payload, (success) => { OnUserChanged(success); }, null, null, 2);
		}


		/// <summary>
		/// Change current user.
		/// </summary>
		/// <param name="p_teacherInfo">Selected teacher's TeacherInfo.</param>
		public void ChangeUser(TeacherInfo p_teacherInfo)
		{
			LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
			m_selectedTeacher = p_teacherInfo;

			TeacherInfo selectedTeacher = GetSelectedTeacher();
			if (selectedTeacher == null)
				return;

			Debug.Log("Changing teacher: " + selectedTeacher.m_username + " - " + selectedTeacher.m_id);

			var payload = new Dictionary<string, string>();

			payload.Add("arguments", "[" + "\"" + selectedTeacher.m_id + "\"" + "," + "\"" + "\"" + "]");

			// This uses the same argument format and reply handling as the student overload, but
			// on the teacher change endpoint.
			WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<UserDataModel>>(TEACHER_CHANGE_ENDPOINT, payload, (success) => { OnUserChanged(success); }, null, null, 2);
		}

		void Track()
		{
			TeacherLandingAnalytics analytics = new TeacherLandingAnalytics();
			analytics.SendAnalyticsPageView(m_isLinkedAccount);
		}

		/// <summary>
		/// Returns currently selected teacher object.
		/// </summary>
		/// <returns>TeacherInfo data.</returns>
		public TeacherInfo GetSelectedTeacher()
		{
			return m_selectedTeacher;
		}

		/// <summary>
		/// Returns currently selected user object.
		/// </summary>
		/// <returns>StudentInfo data.</returns>
		public StudentInfo GetSelectedUser()
		{
			return m_selectedUser;
		}

		public bool IsLinkedAccount()
		{
			return m_isLinkedAccount;
		}

		/// <summary>
		/// Called when user is changed and returns result.
		/// </summary>
		void OnUserChanged(CYDAVIKWebServicesResponse<UserDataModel> p_type)
		{
			// On success the active user and data model are replaced. A "teacher" account goes to
			// class login and any other type goes to student home, then the scene named by the
			// stored go-to location is loaded.
			if (p_type.m_success)
			{
				UserDataModel userModel = p_type.m_payload;
				var userAccount = p_type.m_payload.m_userInfo;
				UserDataManager.instance.UpdateActiveUser(userAccount);
				if (userAccount.m_accountType.Equals("teacher"))
				{

					userModel.m_goTo = "LOCATION_CLASS_LOGIN";
				}
				else
				{
					userModel.m_goTo = "LOCATION_STUDENT_HOME";
				}

				UserDataManager.instance.UpdateUserDataModel(userModel);

				Shell.Shell.instance.Regenerate();

				CYDAVIK.Core.Synapse.V1.Transmitter.instance.Send(new LoadSceneSC(CYDAVIK.DalneTia.UserData.UserDataManager.instance.GetUserGoToLocation(), null, false));
			}
			else
			{
				Debug.LogError("Change User fail");
			}

			// This runs on both success and failure: it clears the changing-user flag and hides
			// the loading indicator.
			StudentHomepageControl.instance.m_changingUser = false;
			LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
		}

		void OnGetInstantiatedAvatarObject(bool isSuccess, GameObject obj, CYDAVIK.Assets.V2.AssetBundleRequest info)
		{
			if (!isSuccess || obj == null)
			{
				Debug.LogError("Can not load object " + (info == null ? "null" : info.bundleName) + "in class " + this.name);
				return;
			}

			var isTeacher = false;

			// Compares the exact type, so the sender counts as a teacher only when it is exactly
			// TeacherInfo. Any other sender is set up as a StudentInfo.
			if (info.sender != null && info.sender.GetType() == typeof(TeacherInfo))
				isTeacher = true;

			if (info.sender != null)
			{
				var avatarObject = obj.GetComponent<TeacherLandingAvatarButton>();

				if (isTeacher)
					avatarObject.InitAvatarButton(info.sender as TeacherInfo);
				else
					avatarObject.InitAvatarButton(info.sender as StudentInfo);


				// The container owner is looked up in the scene instead of using this instance.
				var currentPage = FindObjectOfType<TeacherLandingPage>();
				if (currentPage != null)
					currentPage.AddUserToContainer(avatarObject.gameObject, isTeacher);
				else
					Debug.Log("Teacher Landing Page component not found.");
			}
			else
			{
				Debug.Log("No information about this user avatar.");
			}
		}
	}
}
