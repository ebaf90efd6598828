using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.DalneTia.TeacherLanding
{
	/// <summary>
	/// Button handler for the dropdown in the TeacherLanding UI.
	/// </summary>
	[ButtonHandlerClass("TeacherLandingDropdownButton")]
	public class TeacherLandingDropdownButton : ButtonHandler
	{
		const string DROPDOWN_DOWN_STATE_NAME = "Dropdown_Down";
		const string DROPDOWN_UP_STATE_NAME = "Dropdown_Up";

		[SerializeField] TMPro.TextMeshProUGUI m_text;

		[SerializeField] GameObject m_toggleContainer;

		[SerializeField] ToggleGroup m_toggleGroup;

		[SerializeField] Toggle m_allUsersToggle;

		[SerializeField] Color m_defaultFontColor;

		[SerializeField] Color m_selectedFontColor;

		ClassroomInfo m_classroomInfo;

		bool m_isCollapsed;

		bool isAllUsersSet;

		/// <summary>
		/// Apply all needed changes on p_toggle.
		/// </summary>
		/// <param name="p_toggle">Toggle to be modified.</param>
		public void InitDropdownItem(Toggle p_toggle)
		{
			p_toggle.group = m_toggleGroup;
			p_toggle.onValueChanged.AddListener(GroupOnValueChanged);

			if (!isAllUsersSet)
			{
				m_allUsersToggle.group = m_toggleGroup;
				m_allUsersToggle.onValueChanged.AddListener(GroupOnValueChanged);
				m_allUsersToggle.gameObject.AddComponent<TeacherLandingDropdownItem>();
				var teacherDropdown = m_allUsersToggle.gameObject.GetComponent<TeacherLandingDropdownItem>();
				teacherDropdown.m_itemInfo = new ClassroomInfo
				{
					name = "All Users",
					id = "0"
				};
				m_text.text = teacherDropdown.m_itemInfo.name;
				m_classroomInfo = teacherDropdown.m_itemInfo;
				m_allUsersToggle.Select();
				isAllUsersSet = true;
			}
		}

		/// <summary>
		/// Plays collapsing/expanding animation depending on previous state.
		/// </summary>
		void PlayAnimation()
		{
			Animator animator = GetComponent<Animator>();

			if (m_isCollapsed)
				animator.Play(DROPDOWN_UP_STATE_NAME);
			else
				animator.Play(DROPDOWN_DOWN_STATE_NAME);

			m_isCollapsed = !m_isCollapsed;
		}

		/// <summary>
		/// Called when one of the toggles in the dropdown group is changed.
		/// </summary>
		void SelectItem()
		{
			if (m_toggleGroup != null)
			{
				Toggle toggle = m_toggleGroup.ActiveToggles().FirstOrDefault();
				if (toggle != null)
				{
					m_text.text = toggle.GetComponent<TeacherLandingDropdownItem>().m_itemInfo.name;
					m_classroomInfo = toggle.GetComponent<TeacherLandingDropdownItem>().m_itemInfo;
				}

				PlayAnimation();
				var pageManager = FindObjectOfType<TeacherLandingPage>();
				TeacherLandingAnalytics analytics = new TeacherLandingAnalytics();
				analytics.SendAnalyticsDropdownClicked(pageManager.IsLinkedAccount(), true);

				pageManager.ChangeGroup(m_classroomInfo.id);
			}
		}

		/// <summary>
		/// Sets observed toggle's text color.
		/// </summary>
		void SetActiveToggleFontColor()
		{
			var toggles = m_toggleGroup.GetComponentsInChildren<Toggle>();
			foreach (var toggle in toggles)
			{
				toggle.gameObject.GetComponentInChildren<TMPro.TextMeshProUGUI>().color = m_defaultFontColor;
			}
			var activeToggle = m_toggleGroup.ActiveToggles().FirstOrDefault();
			activeToggle.gameObject.GetComponentInChildren<TMPro.TextMeshProUGUI>().color = m_selectedFontColor;
		}

		/// <summary>
		/// Called when one of the dropdown toggles state changes.
		/// </summary>
		/// <param name="isOn">Weather the toggle is on or off.</param>
		void GroupOnValueChanged(bool isOn)
		{
			if (isOn)
			{
				SetActiveToggleFontColor();
				SelectItem();
			}
		}

		public override void OnButtonClicked(GameObject sender)
		{
			PlayAnimation();
			var pageManager = FindObjectOfType<TeacherLandingPage>();
			TeacherLandingAnalytics analytics = new TeacherLandingAnalytics();
			analytics.SendAnalyticsDropdownClicked(pageManager.IsLinkedAccount(), false);
		}
	}

	/// <summary>
	/// Object to be used in the dropdown of the TeacherLanding UI.
	/// </summary>
	public class TeacherLandingDropdownItem : MonoBehaviour
	{
		/// <summary>
		/// The classroom item info.
		/// </summary>
		public ClassroomInfo m_itemInfo;
	}
}
