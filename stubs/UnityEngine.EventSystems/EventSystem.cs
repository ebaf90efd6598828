/*
 * Stand-in for Unity's EventSystem: keeps the selected GameObject (the app's button handlers read
 * EventSystem.current.currentSelectedGameObject to learn which key was pressed), answers
 * IsPointerOverGameObject and RaycastAll through the enabled raycasters. `current` is the last
 * enabled EventSystem; when a scene holds none, one is made on first use, as every Unity UI scene
 * carries one.
 */
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		private static readonly List<EventSystem> s_EventSystems = new List<EventSystem>();

		[SerializeField]
		private GameObject m_FirstSelected;

		[SerializeField]
		private int m_DragThreshold = 10;

		private GameObject m_CurrentSelected;
		private bool m_SelectionGuard;

		/// The current EventSystem without making one (null when none is enabled).
		internal static EventSystem existing
		{
			get
			{
				for (int i = s_EventSystems.Count - 1; i >= 0; i--)
				{
					if (s_EventSystems[i] == null)
					{
						s_EventSystems.RemoveAt(i);
					}
				}
				return s_EventSystems.Count > 0 ? s_EventSystems[s_EventSystems.Count - 1] : null;
			}
		}

		public static EventSystem current
		{
			get
			{
				if (existing == null)
				{
					GameObject go = new GameObject("EventSystem");
					Object.DontDestroyOnLoad(go);
					go.AddComponent<EventSystem>();
				}
				return s_EventSystems.Count > 0 ? s_EventSystems[s_EventSystems.Count - 1] : null;
			}
			set
			{
				int index = s_EventSystems.IndexOf(value);
				if (index >= 0)
				{
					s_EventSystems.RemoveAt(index);
					s_EventSystems.Add(value);
				}
			}
		}

		public bool sendNavigationEvents = true;

		public int pixelDragThreshold
		{
			get { return m_DragThreshold; }
			set { m_DragThreshold = value; }
		}

		public GameObject firstSelectedGameObject
		{
			get { return m_FirstSelected; }
			set { m_FirstSelected = value; }
		}

		public GameObject currentSelectedGameObject
		{
			get { return m_CurrentSelected; }
		}

		public bool alreadySelecting
		{
			get { return m_SelectionGuard; }
		}

		/// The object the host's pointer is over (set by UnityEngine.StandIn.UIInput while it delivers a pointer event).
		internal GameObject pointerOverObject;

		protected override void OnEnable()
		{
			base.OnEnable();
			s_EventSystems.Add(this);
		}

		protected override void OnDisable()
		{
			s_EventSystems.Remove(this);
			base.OnDisable();
		}

		protected override void Start()
		{
			base.Start();
			if (m_FirstSelected != null && m_CurrentSelected == null)
			{
				SetSelectedGameObject(m_FirstSelected);
			}
		}

		public void SetSelectedGameObject(GameObject selected)
		{
			SetSelectedGameObject(selected, new BaseEventData(this));
		}

		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			if (m_SelectionGuard)
			{
				Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
				return;
			}
			m_SelectionGuard = true;
			if (selected == m_CurrentSelected)
			{
				m_SelectionGuard = false;
				return;
			}
			ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
			m_CurrentSelected = selected;
			ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
			m_SelectionGuard = false;
		}

		public bool IsPointerOverGameObject()
		{
			return IsPointerOverGameObject(-1);
		}

		public bool IsPointerOverGameObject(int pointerId)
		{
			if (pointerOverObject != null)
			{
				return true;
			}
			PointerEventData data = new PointerEventData(this);
			data.pointerId = pointerId;
			data.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			List<RaycastResult> results = new List<RaycastResult>();
			RaycastAll(data, results);
			return results.Count > 0;
		}

		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
			foreach (BaseRaycaster raycaster in BaseRaycaster.all)
			{
				if (raycaster != null && raycaster.IsActive())
				{
					raycaster.Raycast(eventData, raycastResults);
				}
			}
			raycastResults.Sort((a, b) =>
			{
				if (a.module != b.module && a.module != null && b.module != null)
				{
					if (a.module.sortOrderPriority != b.module.sortOrderPriority)
					{
						return b.module.sortOrderPriority.CompareTo(a.module.sortOrderPriority);
					}
				}
				if (a.sortingOrder != b.sortingOrder)
				{
					return b.sortingOrder.CompareTo(a.sortingOrder);
				}
				if (a.depth != b.depth)
				{
					return b.depth.CompareTo(a.depth);
				}
				if (a.distance != b.distance)
				{
					return a.distance.CompareTo(b.distance);
				}
				return a.index.CompareTo(b.index);
			});
		}

		public override string ToString()
		{
			return "Selected: " + m_CurrentSelected;
		}
	}

	public abstract class BaseRaycaster : UIBehaviour
	{
		internal static readonly List<BaseRaycaster> all = new List<BaseRaycaster>();

		public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);

		public abstract Camera eventCamera { get; }

		public virtual int sortOrderPriority
		{
			get { return int.MinValue; }
		}

		public virtual int renderOrderPriority
		{
			get { return int.MinValue; }
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			all.Add(this);
		}

		protected override void OnDisable()
		{
			all.Remove(this);
			base.OnDisable();
		}
	}
}
