using System;
using UnityEngine;

namespace CYDAVIK.Core.V1.UI
{
	/// <summary>
	/// Difficulty level picker shared by the art activities and the puzzles. The view (from the
	/// level selector bundle, or found in the scene) slides in on RequestShow; picking a level
	/// selects it, accepting it raises ConfirmLevel / OnLevelAccept.
	/// </summary>
	public class LevelSelector : MonoBehaviour
	{
		public const string LEVEL_SELECTOR_BUNDLE_ID = "levelselector";
		public const string CONTAINER_NAME = "LevelSelector";

		public class Parameters
		{
			public int m_level;
			public int m_maxLevel;
			public Texture2D m_image;
		}

		protected Modal m_modal;
		protected LevelSelectorView m_view;
		protected Parameters m_parameters = new Parameters();
		private bool m_showOnStart = true;

		public event Action<int> ConfirmLevel;
		public event Action<int> OnLevelAccept;

		public int level
		{
			get { return m_parameters.m_level; }
		}

		public static LevelSelector Create()
		{
			GameObject container = new GameObject(CONTAINER_NAME);
			return container.AddComponent<LevelSelector>();
		}

		public static LevelSelector Find()
		{
			GameObject container = GameObject.Find(CONTAINER_NAME);
			return container != null ? container.GetComponent<LevelSelector>() : null;
		}

		public void Initialize(int maxLevel, bool showOnStart = true)
		{
			m_parameters.m_maxLevel = maxLevel;
			m_showOnStart = showOnStart;
			if (m_parameters.m_level < 1) {
				m_parameters.m_level = 1;
			}
		}

		protected virtual void Start()
		{
			if (m_view == null) {
				m_view = FindObjectOfType<LevelSelectorView>();
			}
			if (m_view != null) {
				m_view.LevelClicked += SelectLevel;
				m_view.LevelAccepted += () => RaiseEvent_OnLevelAccept(m_parameters.m_level);
			}
			if (m_showOnStart && m_parameters.m_maxLevel > 0) {
				RequestShow();
			}
		}

		public void SetLevel(int level)
		{
			m_parameters.m_level = level;
			if (m_view != null) {
				m_view.SetSelectedLevel(level);
			}
		}

		protected virtual void SelectLevel(int level)
		{
			SetLevel(level);
		}

		protected virtual void RaiseEvent_OnLevelAccept(int level)
		{
			RequestHide();
			if (OnLevelAccept != null) {
				OnLevelAccept(level);
			}
			if (ConfirmLevel != null) {
				ConfirmLevel(level);
			}
		}

		public virtual void RequestShow()
		{
			if (m_view != null) {
				m_view.MoveIn();
			}
		}

		public virtual void RequestHide()
		{
			if (m_view != null) {
				m_view.MoveOut();
			}
		}
	}

	/// <summary>The sliding panel of the level selector.</summary>
	public class LevelSelectorView : MonoBehaviour
	{
		public enum PuzzleType
		{
			NONE,
			JIGSAW,
			CUTOUT
		}

		public enum MoveState
		{
			MOVED_OUT,
			MOVING_IN,
			MOVED_IN,
			MOVING_OUT
		}

		private bool m_clickedOutside;

		public event Action<int> LevelClicked;
		public event Action LevelAccepted;

		public MoveState moveState { get; private set; }
		public PuzzleType puzzleType { get; private set; }
		public int firstLevel { get; private set; }
		public int selectedLevel { get; private set; }

		public void SetPuzzleType(PuzzleType type, int firstLevel)
		{
			puzzleType = type;
			this.firstLevel = firstLevel;
		}

		public void SetSelectedLevel(int level)
		{
			selectedLevel = level;
		}

		public void MoveIn()
		{
			gameObject.SetActive(true);
			moveState = MoveState.MOVED_IN;
		}

		public void MoveOut()
		{
			moveState = MoveState.MOVED_OUT;
		}

		/// <summary>Called by a level button.</summary>
		public void OnLevelClick(int level)
		{
			if (LevelClicked != null) {
				LevelClicked(level);
			}
		}

		/// <summary>Called by the accept button.</summary>
		public void OnAcceptClick()
		{
			if (LevelAccepted != null) {
				LevelAccepted();
			}
		}

		/// <summary>Called by the blocker around the panel.</summary>
		public void OnOutsideClick()
		{
			m_clickedOutside = true;
		}

		/// <summary>True once after a tap outside the panel.</summary>
		public bool IsClickedOutside()
		{
			bool result = m_clickedOutside;
			m_clickedOutside = false;
			return result;
		}
	}

	public static class LevelSelectorModalExtensions
	{
		/// <summary>Whether the modal is on screen.</summary>
		public static bool IsVisible(this Modal modal)
		{
			return modal != null && modal.gameObject.activeInHierarchy;
		}
	}
}
