// Stand-in for Unity's engine: UnityEngine.ScriptableObject (no Unity source recalled; written from the callers and
// Unity's documented behaviour): CreateInstance makes one and sends Awake and OnEnable; destroying it sends OnDisable
// and OnDestroy.
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public partial class ScriptableObject : Object
	{
		private bool m_siEnabled;

		public ScriptableObject()
		{
		}

		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			Lifecycle life = Lifecycle.Of(type);
			Lifecycle.Call(so, life.Awake);
			so.m_siEnabled = true;
			Lifecycle.Call(so, life.OnEnable);
			return so;
		}

		internal void siDestroy()
		{
			Lifecycle life = Lifecycle.Of(GetType());
			if (m_siEnabled)
			{
				m_siEnabled = false;
				Lifecycle.Call(this, life.OnDisable);
			}
			Lifecycle.Call(this, life.OnDestroy);
		}
	}
}
