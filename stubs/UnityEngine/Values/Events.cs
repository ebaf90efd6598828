// Stand-in for UnityEngine.Events (Unity engine events): UnityAction delegates and UnityEvent listener lists, with the
// persistent calls a view sets ("m_PersistentCalls": [ { "m_Target": { "ref": ... }, "m_MethodName": ..., "m_Argument":
// { "ref": ... }, "m_StringArgument": "text" or "m_IntArgument": n } ]), which run first, as the ones wired in the
// editor do; a call with no argument of its own gets the event's argument.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	/// <summary>Listener list shared by the UnityEvent kinds; Invoke runs over a copy, so a listener may add or remove listeners.</summary>
	[Serializable]
	public abstract class UnityEventBase
	{
		private readonly List<Delegate> m_listeners = new List<Delegate>();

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

		[SerializeField]
		private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

		protected Delegate[] Snapshot(params object[] eventArgs)
		{
			foreach (PersistentCall call in m_PersistentCalls.ToArray())
			{
				call.Invoke(eventArgs);
			}
			return m_listeners.ToArray();
		}

		public void RemoveAllListeners()
		{
			m_listeners.Clear();
		}

		/// <summary>No listener and no persistent call: invoking it does nothing.</summary>
		internal bool IsEmpty
		{
			get { return m_listeners.Count == 0 && m_PersistentCalls.Count == 0; }
		}

	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { AddDelegate(call); }
		public void RemoveListener(UnityAction call) { RemoveDelegate(call); }

		public void Invoke()
		{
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
			foreach (Delegate d in Snapshot(arg0))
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
			foreach (Delegate d in Snapshot(arg0, arg1))
			{
				((UnityAction<T0, T1>)d)(arg0, arg1);
			}
		}
	}

	/// <summary>A call wired in a view: a method by name on the target (a component, or the first component of a GameObject
	/// that has it), with the argument (a text converted to the parameter's type, an object, the event's own argument, or
	/// an int) when the method takes one.</summary>
	[Serializable]
	public class PersistentCall
	{
		public Object m_Target;
		public string m_MethodName;
		public Object m_Argument;
		public string m_StringArgument;
		public int m_IntArgument;

		public void Invoke(object[] eventArgs)
		{
			List<object> targets = new List<object>();
			GameObject go = m_Target as GameObject;
			if (go != null)
			{
				targets.AddRange(go.GetComponents<Component>());
			}
			else if (m_Target != null)
			{
				targets.Add(m_Target);
			}
			foreach (object target in targets)
			{
				foreach (System.Reflection.MethodInfo method in target.GetType().GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
				{
					if (method.Name == m_MethodName && method.GetParameters().Length <= 1)
					{
						System.Reflection.ParameterInfo[] parameters = method.GetParameters();
						object argument = parameters.Length == 0 ? null
							: m_StringArgument != null ? Convert.ChangeType(m_StringArgument, parameters[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture)
							: m_Argument != null ? m_Argument
							: eventArgs.Length == 1 && parameters[0].ParameterType.IsInstanceOfType(eventArgs[0]) ? eventArgs[0]
							: parameters[0].ParameterType == typeof(int) ? (object)m_IntArgument : null;
						method.Invoke(target, parameters.Length == 0 ? new object[0] : new object[] { argument });
						return;
					}
				}
			}
			Debug.LogError("PersistentCall: no method " + m_MethodName + " on " + m_Target);
		}
	}
}
