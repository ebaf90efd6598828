// Part of the stand-in for Unity's engine (no Unity source recalled): finds a component type's lifecycle messages
// (Awake, Start, Update, ...) by name, as Unity does: instance methods of any visibility, declared on the type or
// inherited; cached per type. A message that throws is logged and the caller goes on.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
	internal sealed class Lifecycle
	{
		public MethodInfo Awake;
		public MethodInfo Start;
		public MethodInfo Update;
		public MethodInfo LateUpdate;
		public MethodInfo OnGUI;
		public MethodInfo FixedUpdate;
		public MethodInfo OnEnable;
		public MethodInfo OnDisable;
		public MethodInfo OnDestroy;
		public MethodInfo OnApplicationPause;
		public MethodInfo OnApplicationFocus;
		public MethodInfo OnApplicationQuit;
		public MethodInfo OnRectTransformDimensionsChange;

		private static readonly Dictionary<Type, Lifecycle> s_cache = new Dictionary<Type, Lifecycle>();

		private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static Lifecycle Of(Type type)
		{
			Lifecycle info;
			if (!s_cache.TryGetValue(type, out info))
			{
				info = new Lifecycle();
				info.Awake = Find(type, "Awake", Type.EmptyTypes);
				info.Start = Find(type, "Start", Type.EmptyTypes);
				info.Update = Find(type, "Update", Type.EmptyTypes);
				info.LateUpdate = Find(type, "LateUpdate", Type.EmptyTypes);
				info.OnGUI = Find(type, "OnGUI", Type.EmptyTypes);
				info.FixedUpdate = Find(type, "FixedUpdate", Type.EmptyTypes);
				info.OnEnable = Find(type, "OnEnable", Type.EmptyTypes);
				info.OnDisable = Find(type, "OnDisable", Type.EmptyTypes);
				info.OnDestroy = Find(type, "OnDestroy", Type.EmptyTypes);
				info.OnApplicationPause = Find(type, "OnApplicationPause", new[] { typeof(bool) });
				info.OnApplicationFocus = Find(type, "OnApplicationFocus", new[] { typeof(bool) });
				info.OnApplicationQuit = Find(type, "OnApplicationQuit", Type.EmptyTypes);
				info.OnRectTransformDimensionsChange = Find(type, "OnRectTransformDimensionsChange", Type.EmptyTypes);
				s_cache[type] = info;
			}
			return info;
		}

		/// <summary>The most derived instance method of that name and parameter list, any visibility.</summary>
		private static MethodInfo Find(Type type, string name, Type[] parameters)
		{
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(name, Declared, null, parameters, null);
				if (m != null)
				{
					return m;
				}
			}
			return null;
		}

		/// <summary>A method by name with no parameters, or failing that with one (for StartCoroutine/Invoke by name).</summary>
		public static MethodInfo FindMethod(Type type, string name)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				MethodInfo found = null;
				foreach (MethodInfo m in t.GetMethods(Declared))
				{
					if (m.Name != name)
					{
						continue;
					}
					int count = m.GetParameters().Length;
					if (count == 0)
					{
						return m;
					}
					if (count == 1 && found == null)
					{
						found = m;
					}
				}
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		/// <summary>Calls the message; an exception from it is logged (Debug.LogException) and null returned.</summary>
		public static object Call(object target, MethodInfo method, object[] args = null)
		{
			if (method == null)
			{
				return null;
			}
			try
			{
				return method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}
	}
}
