using System;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.DalneTia.TeacherLanding
{
	/// <summary>
	/// Button for a single avatar in a container for avatars.
	/// </summary>
	[ButtonHandlerClass("TeacherLandingAvatarButton")]
	public class TeacherLandingAvatarButton : ButtonHandler
	{
		[SerializeField] GameObject m_avatarObject;

		[SerializeField] Image m_avatarImage;

		[SerializeField] GameObject m_defaultBoy;

		[SerializeField] GameObject m_defaultGirl;

		[SerializeField] GameObject m_selectedObj;

		[SerializeField] TMPro.TextMeshProUGUI m_name;

		bool m_isTeacher;

		TeacherInfo m_teacherInfo;

		StudentInfo m_studentInfo;

		readonly int m_spriteMinSize = 8;

		/// <summary>
		/// Holds the reference to the last clicked user object.
		/// Created because there are two sources for avatar buttons (teacher and student),
		/// and since they are nested inside an inactive container,
		/// there is no easy way to mark user with red border when user is chosen 
		/// since you need list of all avatars to set them to unmarked and 
		/// having that list inactive does not play nice with co-routines, etc.
		/// </summary>
		static GameObject m_currentUserObject;

		/// <summary>
		/// Initializes avatar button using TeacherInfo data, in case of teacher objects.
		/// </summary>
		/// <param name="p_userData">TeacherInfo data to be used.</param>
		public void InitAvatarButton(TeacherInfo p_userData)
		{
			m_teacherInfo = p_userData;
			m_name.text = p_userData.m_username;
			m_isTeacher = true;

			if (m_teacherInfo.m_id == CYDAVIK.DalneTia.UserData.UserDataManager.instance.GetCurrentUser().m_id)
				m_selectedObj.SetActive(true);

			if (!string.IsNullOrEmpty(p_userData.m_avatar))
			{
				m_defaultGirl.SetActive(false);
				m_defaultBoy.SetActive(false);
				m_avatarObject.SetActive(true);
				WebServices.V1.WebServicesWrapper.instance.GetAsset(new WebServices.V1.LoadWebAssetRequest<Sprite>
				{
					m_url = WebServices.V1.WebServicesWrapper.instance.GetDomainWithKey(WebServices.V1.WebServicesWrapper.DomainKey.CdnRootUrl) + "/" + p_userData.m_avatar,
					m_callback = OnAvatarDownloaded
				});
			}
			else
			{
				var gender = p_userData.m_gender.Equals("F") || p_userData.m_gender.Equals("female");
				m_defaultGirl.SetActive(gender);
				m_defaultBoy.SetActive(!gender);
			}
		}

		/// <summary>
		/// Initializes avatar button using StudentInfo data, in case of student objects.
		/// </summary>
		/// <param name="p_userData">StudentInfo data to be used.</param>
		public void InitAvatarButton(StudentInfo p_userData)
		{
			m_studentInfo = p_userData;
			m_name.text = p_userData.m_username;
			m_isTeacher = false;
			if (!string.IsNullOrEmpty(p_userData.m_avatar))
			{
				m_defaultGirl.SetActive(false);
				m_defaultBoy.SetActive(false);
				m_avatarObject.SetActive(true);
				WebServices.V1.WebServicesWrapper.instance.GetAsset(new WebServices.V1.LoadWebAssetRequest<Sprite>
				{
					m_url = WebServices.V1.WebServicesWrapper.instance.GetDomainWithKey(WebServices.V1.WebServicesWrapper.DomainKey.CdnRootUrl) + "/" + p_userData.m_avatar,
					m_callback = OnAvatarDownloaded
				});
			}
			else
			{
				var gender = p_userData.m_gender.Equals("F") || p_userData.m_gender.Equals("female");
				m_defaultGirl.SetActive(gender);
				m_defaultBoy.SetActive(!gender);
			}
		}

		/// <summary>
		/// Selects the current object as the last selected avatar by modifying static field and 
		/// turning the 'selected' Image on/off for parent object.
		/// </summary>
		/// <param name="state">Should avatar be selected or not.</param>
		/// <param name="sender">The sender object calling this method.</param>
		public void Select(bool state, GameObject sender = null)
		{
			if (m_isTeacher)
			{
				var teacherContent = transform.parent.gameObject;
				var currentTeacher = teacherContent.GetComponentsInChildren<TeacherLandingAvatarButton>();
				foreach (var teacher in currentTeacher)
				{
					teacher.m_selectedObj.SetActive(false);
				}

				m_selectedObj.SetActive(state);

                if(sender != null)
                    m_currentUserObject = sender;
                else
                    Debug.Log("Null object selected");
			}
		}

		void OnAvatarDownloaded(bool success, Sprite avatar, WebServices.V1.LoadWebAssetRequest<Sprite> request)
		{
			if (success)
			{
				if (avatar.texture.width > m_spriteMinSize || avatar.texture.height > m_spriteMinSize)
					m_avatarImage.sprite = avatar;
			}
			else
			{
				if (m_isTeacher)
					Debug.Log("Avatar image not found for " + m_teacherInfo.m_username + " | of id " + m_teacherInfo.m_id +" | and url " +m_teacherInfo.m_avatar);
				else
					Debug.Log("Avatar image not found for " + m_studentInfo.m_username + " | of id " + m_studentInfo.m_id + " | and url " + m_studentInfo.m_avatar);
			}
		}

		/// <summary>
		/// Reaction after this button is clicked.
		/// </summary>
		/// <param name="sender">The sender object calling this method.</param>
		public override void OnButtonClicked(GameObject sender)
		{
			var pageManager = FindObjectOfType<TeacherLandingPage>();

			//first, unselect border on the last used avatar if it was not null
			if (m_currentUserObject != null)
			{
				m_currentUserObject.GetComponent<TeacherLandingAvatarButton>().Select(false, sender);
				m_currentUserObject = sender;
			}
			else
				m_currentUserObject = sender;

			//if this is teacher avatar button, select it
			if (m_isTeacher)
			{
				Select(true, sender);
				//act according to type
				pageManager.ChangeUser(m_teacherInfo);
			}
			else
				pageManager.ChangeUser(m_studentInfo);


			TeacherLandingAnalytics analytics = new TeacherLandingAnalytics();
			analytics.SendAnalyticsAvatarClicked(pageManager.IsLinkedAccount(), m_isTeacher);
		}
	}
}
