// Stand-in for UnityEngine.Events (Unity engine events): UnityAction delegates and UnityEvent listener lists, with the
// persistent calls a view sets in the inspector (m_PersistentCalls: [{ "target": { "ref": ... }, "method": "Name",
// "argument": "text" }]): a public method of a component on the target, called with the argument when one is given
// (converted to the method's one parameter), else with the event's own arguments; persistent calls run first.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	/// <summary>Listener list shared by the UnityEvent kinds; Invoke runs over a copy, so a listener may add or remove listeners.</summary>
	[Serializable]
	public class PersistentCall
	{
		public Object target;
		public string method;
		public string argument;
	}

	[Serializable]
	public abstract class UnityEventBase
	{
		private readonly List<Delegate> m_listeners = new List<Delegate>();

		[SerializeField]
		private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

		protected void InvokePersistent(params object[] eventArgs)
		{
			foreach (PersistentCall call in m_PersistentCalls.ToArray())
			{
				GameObject go = call.target as GameObject ?? (call.target is Component ? ((Component)call.target).gameObject : null);
				if (go == null || string.IsNullOrEmpty(call.method))
				{
					continue;
				}
				foreach (Component component in go.GetComponents<Component>())
				{
					MethodInfo method = FindMethod(component.GetType(), call.method, call.argument != null ? 1 : eventArgs.Length);
					if (method == null)
					{
						continue;
					}
					ParameterInfo[] parameters = method.GetParameters();
					object[] args = parameters.Length == 0 ? new object[0]
						: call.argument != null ? new object[] { System.Convert.ChangeType(call.argument, parameters[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture) }
						: eventArgs;
					method.Invoke(component, args);
					break;
				}
			}
		}

		private static MethodInfo FindMethod(Type type, string name, int argumentCount)
		{
			MethodInfo none = null;
			foreach (MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public))
			{
				if (m.Name != name)
				{
					continue;
				}
				int count = m.GetParameters().Length;
				if (count == argumentCount)
				{
					return m;
				}
				if (count == 0)
				{
					none = m;
				}
			}
			return none;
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
			InvokePersistent(arg0);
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
			InvokePersistent(arg0, arg1);
			foreach (Delegate d in Snapshot())
			{
				((UnityAction<T0, T1>)d)(arg0, arg1);
			}
		}
	}
}
