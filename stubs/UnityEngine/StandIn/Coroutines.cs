// Part of the stand-in for Unity's engine (no Unity source recalled; written from Unity's documented behaviour): the
// coroutine runner. A coroutine runs up to its first yield when started, then advances once a frame in start order:
// null (or any other value) waits one frame; WaitForSeconds waits on the game clock; WaitForEndOfFrame resumes at the
// end of the frame; a yielded IEnumerator (and CustomYieldInstruction) runs nested; a yielded Coroutine resumes its
// caller when it finishes; an AsyncOperation when it is done. A coroutine stops with its MonoBehaviour (destroyed)
// or its GameObject (deactivated), or by StopCoroutine; an exception in it is logged and ends it.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
	internal enum CoroutineWait
	{
		NextFrame,
		Seconds,
		EndOfFrame,
		Coroutine,
		AsyncOperation
	}

	internal static class CoroutineRunner
	{
		private static readonly List<Coroutine> s_running = new List<Coroutine>();

		internal static void Clear()
		{
			foreach (Coroutine c in s_running)
			{
				c.siDone = true;
				c.siStopped = true;
			}
			s_running.Clear();
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			GameObject go = owner.siGameObject;
			if (owner.siDestroyed || (object)go == null || go.siState != ObjectState.Live || !go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.siOwner = owner;
			c.siRoutine = routine;
			c.siMethodName = methodName;
			c.siStack.Push(routine);
			s_running.Add(c);
			Step(c);
			return c;
		}

		internal static void Stop(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine c in s_running.ToArray())
			{
				if (ReferenceEquals(c.siOwner, owner) && ReferenceEquals(c.siRoutine, routine))
				{
					End(c, true);
				}
			}
		}

		internal static void Stop(MonoBehaviour owner, Coroutine routine)
		{
			if (routine != null && ReferenceEquals(routine.siOwner, owner))
			{
				End(routine, true);
			}
		}

		internal static void Stop(MonoBehaviour owner, string methodName)
		{
			foreach (Coroutine c in s_running.ToArray())
			{
				if (ReferenceEquals(c.siOwner, owner) && c.siMethodName == methodName)
				{
					End(c, true);
				}
			}
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine c in s_running.ToArray())
			{
				if (ReferenceEquals(c.siOwner, owner))
				{
					End(c, true);
				}
			}
		}

		private static void End(Coroutine c, bool stopped)
		{
			if (c.siDone)
			{
				return;
			}
			c.siDone = true;
			c.siStopped = stopped;
			s_running.Remove(c);
			if (stopped)
			{
				return;
			}
			// A caller waiting on this one (yield return StartCoroutine(...)) goes on at once.
			foreach (Coroutine waiter in s_running.ToArray())
			{
				if (!waiter.siDone && waiter.siWait == CoroutineWait.Coroutine && ReferenceEquals(waiter.siWaitFor, c))
				{
					Step(waiter);
				}
			}
		}

		/// <summary>Runs the coroutine on until its next wait.</summary>
		private static void Step(Coroutine c)
		{
			while (!c.siDone)
			{
				if (c.siStack.Count == 0)
				{
					End(c, false);
					return;
				}
				IEnumerator top = c.siStack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					End(c, true);
					return;
				}
				if (c.siDone)
				{
					return;
				}
				if (!moved)
				{
					c.siStack.Pop();
					continue;
				}
				object yielded = top.Current;
				c.siWaitFrame = Engine.FrameCount;
				c.siWaitFor = null;
				if (yielded is WaitForSeconds)
				{
					c.siWait = CoroutineWait.Seconds;
					c.siWaitUntil = Engine.GameTime + ((WaitForSeconds)yielded).siSeconds;
					return;
				}
				if (yielded is WaitForEndOfFrame)
				{
					c.siWait = CoroutineWait.EndOfFrame;
					return;
				}
				if (yielded is Coroutine)
				{
					Coroutine inner = (Coroutine)yielded;
					c.siWait = inner.siDone ? CoroutineWait.NextFrame : CoroutineWait.Coroutine;
					c.siWaitFor = inner;
					return;
				}
				if (yielded is AsyncOperation)
				{
					c.siWait = CoroutineWait.AsyncOperation;
					c.siWaitFor = yielded;
					return;
				}
				if (yielded is IEnumerator)
				{
					c.siStack.Push((IEnumerator)yielded);
					continue;
				}
				c.siWait = CoroutineWait.NextFrame;
				return;
			}
		}

		/// <summary>The frame's coroutine pass (after Update): the ones whose wait is over go on, in start order.</summary>
		internal static void RunFramePass()
		{
			foreach (Coroutine c in s_running.ToArray())
			{
				if (c.siDone)
				{
					continue;
				}
				if (!Object.IsAlive(c.siOwner))
				{
					End(c, true);
					continue;
				}
				bool ready;
				switch (c.siWait)
				{
					case CoroutineWait.NextFrame:
						ready = Engine.FrameCount > c.siWaitFrame;
						break;
					case CoroutineWait.Seconds:
						ready = Engine.FrameCount > c.siWaitFrame && Engine.GameTime + 1e-6 >= c.siWaitUntil;
						break;
					case CoroutineWait.AsyncOperation:
						ready = Engine.FrameCount > c.siWaitFrame && ((AsyncOperation)c.siWaitFor).isDone;
						break;
					case CoroutineWait.Coroutine:
						Coroutine inner = (Coroutine)c.siWaitFor;
						ready = inner.siDone && !inner.siStopped;
						break;
					default:
						ready = false;
						break;
				}
				if (ready)
				{
					Step(c);
				}
			}
		}

		/// <summary>The end of the frame: the ones waiting on WaitForEndOfFrame go on.</summary>
		internal static void RunEndOfFramePass()
		{
			foreach (Coroutine c in s_running.ToArray())
			{
				if (c.siDone || c.siWait != CoroutineWait.EndOfFrame)
				{
					continue;
				}
				if (!Object.IsAlive(c.siOwner))
				{
					End(c, true);
					continue;
				}
				Step(c);
			}
		}
	}
}
