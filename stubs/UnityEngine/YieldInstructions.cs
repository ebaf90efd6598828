// Stand-in for Unity's engine: the coroutine handle and the yield instructions (no Unity source recalled; written from
// the callers and Unity's documented behaviour). The frame loop's coroutine runner (StandIn/Coroutines.cs) reads them:
// WaitForSeconds against the game clock, WaitForEndOfFrame at the end of the frame, a CustomYieldInstruction (and any
// yielded IEnumerator) as a nested routine, an AsyncOperation until it is done.
using System;
using System.Collections;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	/// <summary>Handle of a running coroutine; its state is kept by the stand-in's runner.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour siOwner;
		internal IEnumerator siRoutine;
		internal string siMethodName;
		internal readonly System.Collections.Generic.Stack<IEnumerator> siStack = new System.Collections.Generic.Stack<IEnumerator>();
		internal bool siDone;
		internal bool siStopped;
		internal CoroutineWait siWait;
		internal int siWaitFrame;
		internal double siWaitUntil;
		internal object siWaitFor;

		internal Coroutine()
		{
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float siSeconds;

		public WaitForSeconds(float seconds)
		{
			siSeconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	/// <summary>A yield that keeps the coroutine waiting while keepWaiting is true (checked once a frame).</summary>
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public virtual void Reset()
		{
		}
	}

	public sealed class WaitForSecondsRealtime : CustomYieldInstruction
	{
		private double m_until = -1;

		public WaitForSecondsRealtime(float time)
		{
			waitTime = time;
		}

		public float waitTime { get; set; }

		public override bool keepWaiting
		{
			get
			{
				if (m_until < 0)
				{
					m_until = Engine.UnscaledTime + waitTime;
				}
				if (Engine.UnscaledTime + 1e-6 >= m_until)
				{
					m_until = -1;
					return false;
				}
				return true;
			}
		}
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		private readonly Func<bool> m_predicate;

		public WaitUntil(Func<bool> predicate)
		{
			m_predicate = predicate;
		}

		public override bool keepWaiting
		{
			get { return !m_predicate(); }
		}
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		private readonly Func<bool> m_predicate;

		public WaitWhile(Func<bool> predicate)
		{
			m_predicate = predicate;
		}

		public override bool keepWaiting
		{
			get { return m_predicate(); }
		}
	}

	/// <summary>An operation that finishes later (a scene load, an unload, a resource request...). Other stand-ins
	/// derive from it and call Complete() when their work is done; a coroutine yielding it waits until isDone.</summary>
	public class AsyncOperation : YieldInstruction
	{
		private bool m_done;
		private float m_progress;
		private Action<AsyncOperation> m_completed;

		public AsyncOperation()
		{
			allowSceneActivation = true;
		}

		public virtual bool isDone
		{
			get { return m_done; }
		}

		public virtual float progress
		{
			get { return m_done ? 1f : m_progress; }
		}

		public bool allowSceneActivation { get; set; }

		public int priority { get; set; }

		/// <summary>Raised when the operation is done (at once for a handler added after that).</summary>
		public event Action<AsyncOperation> completed
		{
			add
			{
				if (m_done)
				{
					value(this);
				}
				else
				{
					m_completed += value;
				}
			}
			remove
			{
				m_completed -= value;
			}
		}

		internal void SetProgress(float value)
		{
			m_progress = value;
		}

		/// <summary>Marks the operation done and raises completed.</summary>
		internal void Complete()
		{
			if (m_done)
			{
				return;
			}
			m_done = true;
			Action<AsyncOperation> handlers = m_completed;
			m_completed = null;
			if (handlers != null)
			{
				try
				{
					handlers(this);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}
	}

	public class ResourceRequest : AsyncOperation
	{
		internal Object siAsset;

		public Object asset
		{
			get { return siAsset; }
		}
	}
}
