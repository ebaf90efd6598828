// Stand-in for Unity's engine: UnityEngine.RectTransform (no Unity source recalled; written from the app's callers and
// Unity's documented behaviour). Anchors, pivot, size delta and the anchored position (the pivot's place relative to
// the anchor point inside the parent's rect) are stored as set; the local position, rect and offsets follow from them
// and the parent's rect; a change of size sends OnRectTransformDimensionsChange. No layout engine.
using System;

namespace UnityEngine
{
	public partial class RectTransform : Transform
	{
		public enum Axis
		{
			Horizontal = 0,
			Vertical = 1
		}

		private Vector2 m_siAnchorMin = new Vector2(0.5f, 0.5f);
		private Vector2 m_siAnchorMax = new Vector2(0.5f, 0.5f);
		private Vector2 m_siSizeDelta = new Vector2(100f, 100f);
		private Vector2 m_siPivot = new Vector2(0.5f, 0.5f);
		private Vector2 m_siAnchoredPosition;
		private float m_siZ;

		public RectTransform()
		{
		}

		internal void CopyRectFrom(RectTransform other)
		{
			m_siAnchorMin = other.m_siAnchorMin;
			m_siAnchorMax = other.m_siAnchorMax;
			m_siSizeDelta = other.m_siSizeDelta;
			m_siPivot = other.m_siPivot;
			m_siAnchoredPosition = other.m_siAnchoredPosition;
			m_siZ = other.m_siZ;
		}

		/// <summary>Unity keeps the anchored position; the local position follows from it and the parent's rect.</summary>
		internal override Vector3 siLocalPosition
		{
			get
			{
				Vector2 reference = AnchorReference;
				return new Vector3(reference.x + m_siAnchoredPosition.x, reference.y + m_siAnchoredPosition.y, m_siZ);
			}
			set
			{
				Vector2 reference = AnchorReference;
				m_siAnchoredPosition = new Vector2(value.x - reference.x, value.y - reference.y);
				m_siZ = value.z;
			}
		}

		private Vector2 ParentSize
		{
			get
			{
				RectTransform p = siParent as RectTransform;
				return (object)p == null ? Vector2.zero : p.rect.size;
			}
		}

		/// <summary>Where the anchored position is measured from, in the parent's local space.</summary>
		private Vector2 AnchorReference
		{
			get
			{
				RectTransform p = siParent as RectTransform;
				if ((object)p == null)
				{
					return Vector2.zero;
				}
				Rect pr = p.rect;
				float ax = m_siAnchorMin.x + (m_siAnchorMax.x - m_siAnchorMin.x) * m_siPivot.x;
				float ay = m_siAnchorMin.y + (m_siAnchorMax.y - m_siAnchorMin.y) * m_siPivot.y;
				return new Vector2(pr.xMin + pr.width * ax, pr.yMin + pr.height * ay);
			}
		}

		public Vector2 anchoredPosition
		{
			get { return m_siAnchoredPosition; }
			set { m_siAnchoredPosition = value; }
		}

		public Vector3 anchoredPosition3D
		{
			get
			{
				return new Vector3(m_siAnchoredPosition.x, m_siAnchoredPosition.y, m_siZ);
			}
			set
			{
				m_siAnchoredPosition = new Vector2(value.x, value.y);
				m_siZ = value.z;
			}
		}

		public Vector2 anchorMin
		{
			get { return m_siAnchorMin; }
			set
			{
				Vector2 old = m_siAnchorMin;
				m_siAnchorMin = value;
				if (old != value)
				{
					DimensionsChanged();
				}
			}
		}

		public Vector2 anchorMax
		{
			get { return m_siAnchorMax; }
			set
			{
				Vector2 old = m_siAnchorMax;
				m_siAnchorMax = value;
				if (old != value)
				{
					DimensionsChanged();
				}
			}
		}

		public Vector2 pivot
		{
			get { return m_siPivot; }
			set { m_siPivot = value; }
		}

		public Vector2 sizeDelta
		{
			get { return m_siSizeDelta; }
			set
			{
				Vector2 old = m_siSizeDelta;
				m_siSizeDelta = value;
				if (old != value)
				{
					DimensionsChanged();
				}
			}
		}

		/// <summary>Unity's OnRectTransformDimensionsChange message: to this object's components, and on to the
		/// children whose size follows this one (stretched anchors).</summary>
		private void DimensionsChanged()
		{
			GameObject go = siGameObject;
			if ((object)go == null || go.siState != StandIn.ObjectState.Live || !go.activeInHierarchy)
			{
				return;
			}
			foreach (Component c in go.siComponents.ToArray())
			{
				if (!c.siDestroyed)
				{
					StandIn.Lifecycle.Call(c, StandIn.Lifecycle.Of(c.GetType()).OnRectTransformDimensionsChange);
				}
			}
			foreach (Transform child in siChildren.ToArray())
			{
				RectTransform rt = child as RectTransform;
				if ((object)rt != null && (rt.m_siAnchorMin.x != rt.m_siAnchorMax.x || rt.m_siAnchorMin.y != rt.m_siAnchorMax.y))
				{
					rt.DimensionsChanged();
				}
			}
		}

		public Rect rect
		{
			get
			{
				Vector2 parentSize = ParentSize;
				float w = parentSize.x * (m_siAnchorMax.x - m_siAnchorMin.x) + m_siSizeDelta.x;
				float h = parentSize.y * (m_siAnchorMax.y - m_siAnchorMin.y) + m_siSizeDelta.y;
				return new Rect(-m_siPivot.x * w, -m_siPivot.y * h, w, h);
			}
		}

		public Vector2 offsetMin
		{
			get { return anchoredPosition - Vector2.Scale(m_siSizeDelta, m_siPivot); }
			set
			{
				Vector2 offset = value - offsetMin;
				Vector2 position = anchoredPosition;
				sizeDelta = m_siSizeDelta - offset;
				anchoredPosition = position + Vector2.Scale(offset, Vector2.one - m_siPivot);
			}
		}

		public Vector2 offsetMax
		{
			get { return anchoredPosition + Vector2.Scale(m_siSizeDelta, Vector2.one - m_siPivot); }
			set
			{
				Vector2 offset = value - offsetMax;
				Vector2 position = anchoredPosition;
				sizeDelta = m_siSizeDelta + offset;
				anchoredPosition = position + Vector2.Scale(offset, m_siPivot);
			}
		}

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			Vector2 parentSize = ParentSize;
			if (axis == Axis.Horizontal)
			{
				sizeDelta = new Vector2(size - parentSize.x * (m_siAnchorMax.x - m_siAnchorMin.x), m_siSizeDelta.y);
			}
			else
			{
				sizeDelta = new Vector2(m_siSizeDelta.x, size - parentSize.y * (m_siAnchorMax.y - m_siAnchorMin.y));
			}
		}

		public void GetLocalCorners(Vector3[] fourCornersArray)
		{
			if (fourCornersArray == null || fourCornersArray.Length < 4)
			{
				Debug.LogError("Calling GetLocalCorners with an array that is null or has less than 4 elements.");
				return;
			}
			Rect r = rect;
			fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
			fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
			fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
			fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
		}

		public void GetWorldCorners(Vector3[] fourCornersArray)
		{
			if (fourCornersArray == null || fourCornersArray.Length < 4)
			{
				Debug.LogError("Calling GetWorldCorners with an array that is null or has less than 4 elements.");
				return;
			}
			GetLocalCorners(fourCornersArray);
			for (int i = 0; i < 4; i++)
			{
				fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
			}
		}
	}
}
