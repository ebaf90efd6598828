// Stand-in for Unity's engine: UnityEngine.Transform (no Unity source recalled; written from the app's callers and
// Unity's documented behaviour). The hierarchy (parent, ordered children, Find by name or "a/b" path, sibling index)
// and plain stored local position/rotation/scale with the world values composed from the parents.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public partial class Transform : Component, IEnumerable
	{
		internal Transform siParent;
		internal readonly List<Transform> siChildren = new List<Transform>();
		private Vector3 m_siLocalPosition = Vector3.zero;
		internal Quaternion siLocalRotation = Quaternion.identity;
		internal Vector3 siLocalScale = Vector3.one;

		protected Transform()
		{
		}

		/// <summary>The stored local position (a RectTransform keeps its anchored position instead and derives this).</summary>
		internal virtual Vector3 siLocalPosition
		{
			get { return m_siLocalPosition; }
			set { m_siLocalPosition = value; }
		}

		internal static Transform CreatePlain()
		{
			return new Transform();
		}

		// ---- hierarchy ----

		public Transform parent
		{
			get { return siParent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform p)
		{
			SetParent(p, true);
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			Engine.SetParent(this, parent, worldPositionStays);
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while ((object)t.siParent != null)
				{
					t = t.siParent;
				}
				return t;
			}
		}

		public int childCount
		{
			get { return siChildren.Count; }
		}

		public Transform GetChild(int index)
		{
			if (index < 0 || index >= siChildren.Count)
			{
				throw new ArgumentOutOfRangeException("index", "Transform child out of bounds");
			}
			return siChildren[index];
		}

		/// <summary>A child by name, or a descendant by path "a/b" (inactive ones too).</summary>
		public Transform Find(string n)
		{
			if (n == null)
			{
				return null;
			}
			Transform current = this;
			foreach (string part in n.Split('/'))
			{
				if (part.Length == 0)
				{
					continue;
				}
				Transform next = null;
				foreach (Transform child in current.siChildren)
				{
					if (child.siGameObject.name == part)
					{
						next = child;
						break;
					}
				}
				if ((object)next == null)
				{
					return null;
				}
				current = next;
			}
			return current;
		}

		[Obsolete("FindChild has been deprecated. Use Transform.Find instead")]
		public Transform FindChild(string n)
		{
			return Find(n);
		}

		public bool IsChildOf(Transform parent)
		{
			for (Transform t = this; (object)t != null; t = t.siParent)
			{
				if (ReferenceEquals(t, parent))
				{
					return true;
				}
			}
			return false;
		}

		public void DetachChildren()
		{
			foreach (Transform child in siChildren.ToArray())
			{
				child.SetParent(null, true);
			}
		}

		public int GetSiblingIndex()
		{
			if ((object)siParent != null)
			{
				return siParent.siChildren.IndexOf(this);
			}
			SceneData scene = Engine.SceneOf(siGameObject);
			return scene == null ? 0 : scene.Roots.IndexOf(siGameObject);
		}

		public void SetSiblingIndex(int index)
		{
			if ((object)siParent != null)
			{
				MoveInList(siParent.siChildren, this, index);
			}
			else
			{
				SceneData scene = Engine.SceneOf(siGameObject);
				if (scene != null)
				{
					MoveInList(scene.Roots, siGameObject, index);
				}
			}
		}

		private static void MoveInList<T>(List<T> list, T item, int index)
		{
			list.Remove(item);
			if (index < 0)
			{
				index = 0;
			}
			if (index > list.Count)
			{
				index = list.Count;
			}
			list.Insert(index, item);
		}

		public void SetAsFirstSibling()
		{
			SetSiblingIndex(0);
		}

		public void SetAsLastSibling()
		{
			SetSiblingIndex(int.MaxValue);
		}

		public IEnumerator GetEnumerator()
		{
			// Over a copy: the app re-parents or destroys children while it walks them.
			return siChildren.ToArray().GetEnumerator();
		}

		// ---- local values ----

		public Vector3 localPosition
		{
			get { return siLocalPosition; }
			set { siLocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return siLocalRotation; }
			set { siLocalRotation = value; }
		}

		public Vector3 localScale
		{
			get { return siLocalScale; }
			set { siLocalScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return siLocalRotation.eulerAngles; }
			set { siLocalRotation = Quaternion.Euler(value); }
		}

		// ---- world values ----

		public Vector3 position
		{
			get { return (object)siParent == null ? siLocalPosition : siParent.TransformPoint(siLocalPosition); }
			set { siLocalPosition = (object)siParent == null ? value : siParent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return (object)siParent == null ? siLocalRotation : siParent.rotation * siLocalRotation; }
			set { siLocalRotation = (object)siParent == null ? value : Quaternion.Inverse(siParent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get { return (object)siParent == null ? siLocalScale : Vector3.Scale(siParent.lossyScale, siLocalScale); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(siLocalPosition, siLocalRotation, siLocalScale);
				return (object)siParent == null ? local : siParent.localToWorldMatrix * local;
			}
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = siLocalRotation * Vector3.Scale(siLocalScale, p) + siLocalPosition;
			return (object)siParent == null ? v : siParent.TransformPoint(v);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = (object)siParent == null ? p : siParent.InverseTransformPoint(p);
			v = Quaternion.Inverse(siLocalRotation) * (v - siLocalPosition);
			return new Vector3(Divide(v.x, siLocalScale.x), Divide(v.y, siLocalScale.y), Divide(v.z, siLocalScale.z));
		}

		private static float Divide(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}

		public void Translate(Vector3 translation)
		{
			// Unity's default: relative to the object's own axes.
			position = position + rotation * translation;
		}
	}
}
