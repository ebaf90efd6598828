/*
 * Builds the teacher landing screen from the full roster through a chain of callbacks. Start
 * requests teacher_get_full_roster with no parameters. A successful reply is stored in m_payload
 * and starts loading the UI prefab; that prefab's callback sets up the TeacherLandingPage
 * controller and then runs InitTeacherLandingPage. That method requests one avatar button per
 * student and per teacher and one dropdown item per classroom, each carrying its info object as
 * the request sender. The matching callbacks hand each instantiated object to the
 * TeacherLandingPage found in the scene.
 */
using System.Collections.Generic;
using CYDAVIK.Assets.V2;
using CYDAVIK.WebServices.V1;
using UnityEngine;

namespace CYDAVIK.DalneTia.TeacherLanding
{
	public class TeacherLandingPageLoader : BasePageLoader
	{
		public const string UI_PREFAB_NAME = "Pages/TeacherLandingUI";
		public const string AVATAR_BTN_PREFAB_NAME = "Pages/TeacherLandingUI/TeacherLandingAvatarButton";
		public const string DROPDOWN_ITEM_PREFAB_NAME = "Pages/TeacherLandingUI/TeacherLandingDropdownItem";

		private const string TEACHER_ACCOUNT_TYPE = "teacher";
		private const string STUDENT_ACCOUNT_TYPE = "student";
		private const string TEACHER_ROSTER_ENDPOINT = "teacher_get_full_roster";

		private bool m_isLinkedAccount;
		private TeacherLandingPayload m_payload;

		private void Start()
		{
			WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<TeacherLandingPayload>>(TEACHER_ROSTER_ENDPOINT, new Dictionary<string, string>(), OnReceivedData);
		}

		private void InitTeacherLandingPage()
		{
			// Students
			if (m_payload.m_studentInfo != null)
			{
				List<StudentInfo> studentInfoList = new List<StudentInfo>(m_payload.m_studentInfo.Values);
				// Students are requested in username order, using string.Compare's
				// culture-sensitive comparison; teachers and classrooms keep dictionary
				// enumeration order.
				studentInfoList.Sort((x, y) => string.Compare(x.m_username, y.m_username));

				foreach (StudentInfo student in studentInfoList)
				{
					BundleStorage.instance.GetInstantiatedGameObject(AVATAR_BTN_PREFAB_NAME, OnGetInstantiatedAvatarObject, sender: student);
				}
			}
			else
			{
				Debug.Log("No students from get full roster.");
			}

			// Teachers
			if (m_payload.m_teacherInfo != null)
			{
				foreach (KeyValuePair<string, TeacherInfo> teacher in m_payload.m_teacherInfo)
				{
					BundleStorage.instance.GetInstantiatedGameObject(AVATAR_BTN_PREFAB_NAME, OnGetInstantiatedAvatarObject, sender: teacher.Value);
				}

				// True only with two or more teachers: a count of 2 gives true and 1 gives false.
				// It stays false when no teacher info arrived.
				m_isLinkedAccount = m_payload.m_teacherInfo.Count > 1;
			}
			else
			{
				Debug.Log("No teachers from get full roster.");
			}

			// Classrooms
			if (m_payload.m_classroomInfo != null)
			{
				foreach (KeyValuePair<string, ClassroomInfo> classroomKVP in m_payload.m_classroomInfo)
				{
					BundleStorage.instance.GetInstantiatedGameObject(DROPDOWN_ITEM_PREFAB_NAME, OnGetInstantiatedDropdownObject, sender: classroomKVP.Value);
				}
			}  
			else
			{
				Debug.Log("No classroom info from get full roster.");
			}

			// The page receives the full payload and the linked flag after all avatar and dropdown
			// requests have been issued.
			TeacherLandingPage page = FindObjectOfType<TeacherLandingPage>();
			if (page != null)
			{
				page.InitTeacherLandingPage(m_payload, m_isLinkedAccount);
			}
		}

		private void OnReceivedData(CYDAVIKWebServicesResponse<TeacherLandingPayload> response)
		{
			if (response.m_success)
			{
				m_payload = response.m_payload;

				BundleStorage.instance.GetInstantiatedGameObject(UI_PREFAB_NAME, OnGetInstantiatedGameObject, sender: this);
			}
			else
			{
				// On failure nothing is instantiated and the page is never built; the log only
				// prints the false flag.
				Debug.Log(response.m_success + " Payload.");
			}
		}
		
		private void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, AssetBundleRequest info)
		{
			// Each load callback in this class stops with an error log when the load failed or
			// returned no object.
			if (!isSuccess || obj == null)
			{
				Debug.LogError("Can not load object " + (info == null ? "null" : info.bundleName) + "in class " + name);
				return;
			}
			
			InitControllerOfType<TeacherLandingPage>(obj);
			InitTeacherLandingPage();
		}

		private void OnGetInstantiatedAvatarObject(bool isSuccess, GameObject obj, AssetBundleRequest info)
		{
			if (!isSuccess || obj == null)
			{
				Debug.LogError("Can not load object " + (info == null ? "null" : info.bundleName) + "in class " + name);
				return;
			}
			
			bool isTeacher = false;
			
			// Only a sender of exactly type TeacherInfo counts as a teacher; any other sender is
			// initialized as a StudentInfo.
			if (info.sender.GetType() == typeof(TeacherInfo))
			{
				isTeacher = true;
			}

			if (info.sender != null)
			{
				TeacherLandingAvatarButton avatarButton = obj.GetComponent<TeacherLandingAvatarButton>();
				
				if (isTeacher)
				{
					avatarButton.InitAvatarButton(info.sender as TeacherInfo);
				}
				else
				{
					avatarButton.InitAvatarButton(info.sender as StudentInfo);
				}
				
				TeacherLandingPage page = FindObjectOfType<TeacherLandingPage>();
				if (page != null)
				{
					page.AddUserToContainer(avatarButton.gameObject, isTeacher);
				}
				else
				{
					Debug.Log("Teacher Landing Page component not found.");
				}
			}
			else
			{
				Debug.Log("No information about this user avatar.");
			}
		}

		private void OnGetInstantiatedDropdownObject(bool isSuccess, GameObject obj, AssetBundleRequest info)
		{
			if (!isSuccess || obj == null)
			{
				Debug.LogError("Can not load object " + (info == null ? "null" : info.bundleName) + "in class " + name);
				return;
			}

			// Classroom rows need a ClassroomInfo sender; any other sender, or none, is only
			// logged.
			ClassroomInfo classroomInfo = info.sender as ClassroomInfo;
			
			if (classroomInfo != null)
			{
				TeacherLandingPage page = FindObjectOfType<TeacherLandingPage>();
				
				if (page != null)
				{
					page.AddDropdownItemToContainer(obj, classroomInfo);
				}
				else
				{
					Debug.Log("Teacher Landing Page component not found.");
				}
			}
			else
			{
				Debug.Log("No information about this user avatar.");
			}
		}
	}
}
