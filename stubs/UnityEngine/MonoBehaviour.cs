// Stand-in for Unity's engine: UnityEngine.MonoBehaviour (no Unity source recalled; written from the app's callers and
// Unity's documented behaviour). The lifecycle messages (Awake, Start, Update, ...) are found by name and called by the
// stand-in's frame loop (StandIn/Engine.cs); coroutines advance once a frame (StandIn/Coroutines.cs).
using System;
using System.Collections;
using System.Reflection;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public partial class MonoBehaviour : Behaviour
	{
		public MonoBehaviour()
		{
		}

		/// <summary>Runs the routine up to its first yield now, then once a frame. Not on an inactive object.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
			{
				throw new NullReferenceException("routine is null");
			}
			return CoroutineRunner.Start(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo method = Lifecycle.FindMethod(GetType(), methodName);
			if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = method.GetParameters().Length == 0 ? null : new object[] { value };
			IEnumerator routine;
			try
			{
				routine = (IEnumerator)method.Invoke(this, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
			return CoroutineRunner.Start(this, routine, methodName);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			CoroutineRunner.Stop(this, routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			CoroutineRunner.Stop(this, routine);
		}

		public void StopCoroutine(string methodName)
		{
			CoroutineRunner.Stop(this, methodName);
		}

		public void StopAllCoroutines()
		{
			CoroutineRunner.StopAll(this);
		}

		/// <summary>Calls the named method after the delay (game clock).</summary>
		public void Invoke(string methodName, float time)
		{
			Engine.ScheduleInvoke(this, methodName, time);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
