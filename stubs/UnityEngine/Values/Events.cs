// Stand-in for UnityEngine.Events (Unity engine events): UnityAction delegates and UnityEvent listener lists. A view
// file may wire a UnityEvent as Unity's inspector does (persistent calls, run before the listeners added in code):
// "m_PersistentCalls": [ { "m_Target": { "ref": "path" }, "m_MethodName": "Name", "m_IntArgument": 2 } ] calls the
// public method of that name on a component of the target object, with the int argument if it takes one.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	/// <summary>A call wired in a view file, as Unity's inspector stores one.</summary>
	[Serializable]
	public class PersistentCall
	{
		public Object m_Target;
		public string m_MethodName;
		public int m_IntArgument;

		internal void Invoke()
		{
			GameObject go = m_Target as GameObject ?? (m_Target is Component ? ((Component)m_Target).gameObject : null);
			foreach (Component c in go != null ? go.GetComponents<Component>() : new Component[0])
			{
				foreach (System.Reflection.MethodInfo m in c.GetType().GetMethods())
				{
					System.Reflection.ParameterInfo[] p = m.GetParameters();
					if (m.Name == m_MethodName && (p.Length == 0 || (p.Length == 1 && p[0].ParameterType == typeof(int))))
					{
						m.Invoke(c, p.Length == 0 ? null : new object[] { m_IntArgument });
						return;
					}
				}
			}
		}
	}

	/// <summary>Listener list shared by the UnityEvent kinds; Invoke runs over a copy, so a listener may add or remove listeners.</summary>
	[Serializable]
	public abstract class UnityEventBase
	{
		private readonly List<Delegate> m_listeners = new List<Delegate>();

		[SerializeField]
		private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

		protected void InvokePersistent()
		{
			foreach (PersistentCall call in m_PersistentCalls.ToArray())
			{
				call.Invoke();
			}
		}

		protected void AddDelegate(Delegate call)
		{
			if (call != null)
			{
				m_listeners.Add(call);
			}
		}

		protected void RemoveDelegate(Delegate call)
		{
			int index = m_listeners.FindLastIndex(d => Equals(d, call));
			if (index >= 0)
			{
				m_listeners.RemoveAt(index);
			}
		}

		protected Delegate[] Snapshot()
		{
			return m_listeners.ToArray();
		}

		public void RemoveAllListeners()
		{
			m_listeners.Clear();
		}

	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { AddDelegate(call); }
		public void RemoveListener(UnityAction call) { RemoveDelegate(call); }

		public void Invoke()
		{
			InvokePersistent();
			foreach (Delegate d in Snapshot())
			{
				((UnityAction)d)();
			}
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { AddDelegate(call); }
		public void RemoveListener(UnityAction<T0> call) { RemoveDelegate(call); }

		public void Invoke(T0 arg0)
		{
			foreach (Delegate d in Snapshot())
			{
				((UnityAction<T0>)d)(arg0);
			}
		}
	}

	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) { AddDelegate(call); }
		public void RemoveListener(UnityAction<T0, T1> call) { RemoveDelegate(call); }

		public void Invoke(T0 arg0, T1 arg1)
		{
			foreach (Delegate d in Snapshot())
			{
				((UnityAction<T0, T1>)d)(arg0, arg1);
			}
		}
	}
}
