/*
 * Stand-in for Unity's UI layout components, written from the app's callers: LayoutElement sizes,
 * ContentSizeFitter fit modes, the layout groups' padding/spacing/alignment/cell settings, the layout
 * interfaces the app's NavigationSwipableScrollList implements, and LayoutRebuilder. The settings are
 * held; LayoutRebuilder runs the layout controllers (SetLayoutHorizontal/Vertical) found under the
 * rebuilt rect, children first, and a ContentSizeFitter set to PreferredSize sizes its rect to the
 * preferred size of the Text/TMP text/Image/LayoutElement on it.
 */
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public interface ILayoutController
	{
		void SetLayoutHorizontal();

		void SetLayoutVertical();
	}

	public interface ILayoutGroup : ILayoutController
	{
	}

	public interface ILayoutSelfController : ILayoutController
	{
	}

	public interface ILayoutIgnorer
	{
		bool ignoreLayout { get; }
	}

	public class LayoutElement : UIBehaviour, ILayoutIgnorer
	{
		[SerializeField]
		private bool m_IgnoreLayout;
		[SerializeField]
		private float m_MinWidth = -1;
		[SerializeField]
		private float m_MinHeight = -1;
		[SerializeField]
		private float m_PreferredWidth = -1;
		[SerializeField]
		private float m_PreferredHeight = -1;
		[SerializeField]
		private float m_FlexibleWidth = -1;
		[SerializeField]
		private float m_FlexibleHeight = -1;
		[SerializeField]
		private int m_LayoutPriority = 1;

		public virtual bool ignoreLayout { get { return m_IgnoreLayout; } set { m_IgnoreLayout = value; } }
		public virtual float minWidth { get { return m_MinWidth; } set { m_MinWidth = value; } }
		public virtual float minHeight { get { return m_MinHeight; } set { m_MinHeight = value; } }
		public virtual float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; } }
		public virtual float preferredHeight { get { return m_PreferredHeight; } set { m_PreferredHeight = value; } }
		public virtual float flexibleWidth { get { return m_FlexibleWidth; } set { m_FlexibleWidth = value; } }
		public virtual float flexibleHeight { get { return m_FlexibleHeight; } set { m_FlexibleHeight = value; } }
		public virtual int layoutPriority { get { return m_LayoutPriority; } set { m_LayoutPriority = value; } }
	}

	[RequireComponent(typeof(RectTransform))]
	public class ContentSizeFitter : UIBehaviour, ILayoutSelfController
	{
		public enum FitMode { Unconstrained = 0, MinSize = 1, PreferredSize = 2 }

		[SerializeField]
		protected FitMode m_HorizontalFit = FitMode.Unconstrained;
		[SerializeField]
		protected FitMode m_VerticalFit = FitMode.Unconstrained;

		public FitMode horizontalFit { get { return m_HorizontalFit; } set { m_HorizontalFit = value; } }
		public FitMode verticalFit { get { return m_VerticalFit; } set { m_VerticalFit = value; } }

		public virtual void SetLayoutHorizontal()
		{
			Fit(0, m_HorizontalFit);
		}

		public virtual void SetLayoutVertical()
		{
			Fit(1, m_VerticalFit);
		}

		private void Fit(int axis, FitMode mode)
		{
			RectTransform rect = transform as RectTransform;
			if (rect == null || mode == FitMode.Unconstrained)
			{
				return;
			}
			float size = LayoutRebuilder.GetSize(gameObject, axis, mode == FitMode.PreferredSize);
			Vector2 sizeDelta = rect.sizeDelta;
			sizeDelta[axis] = size - (rect.rect.size[axis] - sizeDelta[axis]);
			rect.sizeDelta = sizeDelta;
		}
	}

	[RequireComponent(typeof(RectTransform))]
	public abstract class LayoutGroup : UIBehaviour, ILayoutGroup
	{
		[SerializeField]
		protected RectOffset m_Padding = new RectOffset();
		[SerializeField]
		protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

		public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
		public TextAnchor childAlignment { get { return m_ChildAlignment; } set { m_ChildAlignment = value; } }

		public abstract void SetLayoutHorizontal();

		public abstract void SetLayoutVertical();
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		[SerializeField]
		protected float m_Spacing;
		[SerializeField]
		protected bool m_ChildForceExpandWidth = true;
		[SerializeField]
		protected bool m_ChildForceExpandHeight = true;
		[SerializeField]
		protected bool m_ChildControlWidth = true;
		[SerializeField]
		protected bool m_ChildControlHeight = true;

		public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }
		public bool childForceExpandWidth { get { return m_ChildForceExpandWidth; } set { m_ChildForceExpandWidth = value; } }
		public bool childForceExpandHeight { get { return m_ChildForceExpandHeight; } set { m_ChildForceExpandHeight = value; } }
		public bool childControlWidth { get { return m_ChildControlWidth; } set { m_ChildControlWidth = value; } }
		public bool childControlHeight { get { return m_ChildControlHeight; } set { m_ChildControlHeight = value; } }

		public override void SetLayoutHorizontal()
		{
		}

		public override void SetLayoutVertical()
		{
		}
	}

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
	}

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
	}

	public class GridLayoutGroup : LayoutGroup
	{
		public enum Corner { UpperLeft = 0, UpperRight = 1, LowerLeft = 2, LowerRight = 3 }

		public enum Axis { Horizontal = 0, Vertical = 1 }

		public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }

		[SerializeField]
		protected Corner m_StartCorner = Corner.UpperLeft;
		[SerializeField]
		protected Axis m_StartAxis = Axis.Horizontal;
		[SerializeField]
		protected Vector2 m_CellSize = new Vector2(100, 100);
		[SerializeField]
		protected Vector2 m_Spacing = Vector2.zero;
		[SerializeField]
		protected Constraint m_Constraint = Constraint.Flexible;
		[SerializeField]
		protected int m_ConstraintCount = 2;

		public Corner startCorner { get { return m_StartCorner; } set { m_StartCorner = value; } }
		public Axis startAxis { get { return m_StartAxis; } set { m_StartAxis = value; } }
		public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
		public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }
		public Constraint constraint { get { return m_Constraint; } set { m_Constraint = value; } }
		public int constraintCount { get { return m_ConstraintCount; } set { m_ConstraintCount = Mathf.Max(1, value); } }

		public override void SetLayoutHorizontal()
		{
		}

		public override void SetLayoutVertical()
		{
		}
	}

	public static class LayoutRebuilder
	{
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
		{
			if (layoutRoot == null)
			{
				return;
			}
			Rebuild(layoutRoot, true);
			Rebuild(layoutRoot, false);
		}

		public static void MarkLayoutForRebuild(RectTransform rect)
		{
			ForceRebuildLayoutImmediate(rect);
		}

		private static void Rebuild(Transform t, bool horizontal)
		{
			if (!t.gameObject.activeInHierarchy)
			{
				return;
			}
			for (int i = 0; i < t.childCount; i++)
			{
				Rebuild(t.GetChild(i), horizontal);
			}
			foreach (Component component in t.GetComponents<Component>())
			{
				ILayoutController controller = component as ILayoutController;
				Behaviour behaviour = component as Behaviour;
				if (controller == null || (behaviour != null && !behaviour.isActiveAndEnabled))
				{
					continue;
				}
				if (horizontal)
				{
					controller.SetLayoutHorizontal();
				}
				else
				{
					controller.SetLayoutVertical();
				}
			}
		}

		/// The min or preferred size on an axis of what is on the object: a LayoutElement's value where set, else the largest Text/Image size.
		internal static float GetSize(GameObject go, int axis, bool preferred)
		{
			float size = 0f;
			int priority = int.MinValue;
			foreach (Component component in go.GetComponents<Component>())
			{
				Behaviour behaviour = component as Behaviour;
				if (behaviour == null || !behaviour.isActiveAndEnabled)
				{
					continue;
				}
				float value = -1f;
				int itemPriority = 0;
				if (component is LayoutElement)
				{
					LayoutElement element = (LayoutElement)component;
					if (element.ignoreLayout)
					{
						continue;
					}
					value = axis == 0 ? (preferred ? element.preferredWidth : element.minWidth) : (preferred ? element.preferredHeight : element.minHeight);
					itemPriority = element.layoutPriority;
				}
				else if (component is Text)
				{
					Text text = (Text)component;
					value = preferred ? (axis == 0 ? text.preferredWidth : text.preferredHeight) : 0f;
				}
				else if (component is TMPro.TMP_Text)
				{
					TMPro.TMP_Text text = (TMPro.TMP_Text)component;
					value = preferred ? (axis == 0 ? text.preferredWidth : text.preferredHeight) : 0f;
				}
				else if (component is Image)
				{
					Image image = (Image)component;
					value = preferred ? (axis == 0 ? image.preferredWidth : image.preferredHeight) : 0f;
				}
				if (value < 0f)
				{
					continue;
				}
				if (itemPriority > priority)
				{
					priority = itemPriority;
					size = value;
				}
				else if (itemPriority == priority)
				{
					size = Mathf.Max(size, value);
				}
			}
			return size;
		}
	}
}
