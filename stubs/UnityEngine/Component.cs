// Stand-in for Unity's engine: UnityEngine.Component and UnityEngine.Behaviour (no Unity source recalled; written from
// the app's callers and Unity's documented behaviour). A component belongs to one GameObject and forwards the lookups
// to it; Behaviour.enabled runs OnEnable/OnDisable on an active object.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public partial class Component : Object
	{
		internal GameObject siGameObject;
		/// <summary>Lifecycle state kept by the stand-in's frame loop.</summary>
		internal bool siAwoken;
		internal bool siStarted;
		internal bool siEnableCalled;

		public Component()
		{
		}

		public GameObject gameObject
		{
			get { return siGameObject; }
		}

		public Transform transform
		{
			get { return (object)siGameObject == null ? null : siGameObject.siTransform; }
		}

		public string tag
		{
			get { return siGameObject.tag; }
			set { siGameObject.tag = value; }
		}

		internal override string GetNameCore()
		{
			return (object)siGameObject == null ? base.GetNameCore() : siGameObject.name;
		}

		internal override void SetNameCore(string value)
		{
			if ((object)siGameObject == null)
			{
				base.SetNameCore(value);
			}
			else
			{
				siGameObject.name = value;
			}
		}

		/// <summary>Whether the frame loop treats the component as enabled (a Behaviour's enabled flag).</summary>
		internal virtual bool IsEnabledForLifecycle
		{
			get { return true; }
		}

		public bool CompareTag(string tag)
		{
			return siGameObject.CompareTag(tag);
		}

		public T GetComponent<T>()
		{
			return siGameObject.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return siGameObject.GetComponent(type);
		}

		public Component GetComponent(string type)
		{
			return siGameObject.GetComponent(type);
		}

		public T[] GetComponents<T>()
		{
			return siGameObject.GetComponents<T>();
		}

		public void GetComponents<T>(List<T> results)
		{
			siGameObject.GetComponents(results);
		}

		public Component[] GetComponents(Type type)
		{
			return siGameObject.GetComponents(type);
		}

		public T GetComponentInChildren<T>()
		{
			return siGameObject.GetComponentInChildren<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return siGameObject.GetComponentInChildren<T>(includeInactive);
		}

		public Component GetComponentInChildren(Type t)
		{
			return siGameObject.GetComponentInChildren(t);
		}

		public Component GetComponentInChildren(Type t, bool includeInactive)
		{
			return siGameObject.GetComponentInChildren(t, includeInactive);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return siGameObject.GetComponentsInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return siGameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public void GetComponentsInChildren<T>(List<T> results)
		{
			siGameObject.GetComponentsInChildren(results);
		}

		public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
		{
			siGameObject.GetComponentsInChildren(includeInactive, result);
		}

		public Component[] GetComponentsInChildren(Type t)
		{
			return siGameObject.GetComponentsInChildren(t);
		}

		public Component[] GetComponentsInChildren(Type t, bool includeInactive)
		{
			return siGameObject.GetComponentsInChildren(t, includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			return siGameObject.GetComponentInParent<T>();
		}

		public T GetComponentInParent<T>(bool includeInactive)
		{
			return siGameObject.GetComponentInParent<T>(includeInactive);
		}

		public Component GetComponentInParent(Type t)
		{
			return siGameObject.GetComponentInParent(t);
		}

		public T[] GetComponentsInParent<T>()
		{
			return siGameObject.GetComponentsInParent<T>();
		}

		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			return siGameObject.GetComponentsInParent<T>(includeInactive);
		}
	}

	public partial class Behaviour : Component
	{
		[SerializeField]
		private bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
				{
					return;
				}
				m_Enabled = value;
				Engine.EnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled
		{
			get { return m_Enabled && (object)siGameObject != null && siGameObject.activeInHierarchy && siEnableCalled; }
		}

		internal override bool IsEnabledForLifecycle
		{
			get { return m_Enabled; }
		}
	}
}
