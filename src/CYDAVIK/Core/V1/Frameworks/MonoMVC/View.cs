/*
 * Plays output-command packs over time. Each pack is a list of commands tagged with tick numbers.
 * Packs queue up through AddCommandListToPlayQueue, and Update plays the first pack tick by tick,
 * starting the next pack only when the current one is exhausted and its last tick's time has
 * passed. When the final pack empties, the current controller is told once through
 * OnLastVisualEffectPlayed.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
	public class View : MonoBehaviour
	{

		private static View instanceV;
		public static View instance
		{
			get { return instanceV; }
			private set { instanceV = value; }
		}
		
		void Awake() {
			instance = this;
			Facade.instance.SetNewView (this);
		}

		private float m_T = 0.1f;

		public float GetT() {
			return m_T;
		}

		private bool m_isStartPlayLastCommand = false;
		/// <summary>
		/// Starts true so no end notification fires before any pack is queued.
		/// </summary>
		private bool m_requestWasSent = true;
		private List<List<OutputCommand>> m_queueForOutputCommandPack = new List<List<OutputCommand>> ();
		private List<OutputCommand> m_currentPack;

		private float m_timeForNextTick = 0.1f;
		private int m_currentTick = 0;
		protected bool m_waitForInputMode = false;

		private bool IsListContainerReset(List<OutputCommand> outputCommandList) {
			if (outputCommandList == null) {
				return false;
			}
			foreach (OutputCommand oc in outputCommandList) {
				if (oc is ResetCommandQueueOC) {
					return true;
				}
			}
			return false;
		}

		private void ResetCommandList() {
			m_queueForOutputCommandPack = new List<List<OutputCommand>> ();
			m_currentPack = null;			
			m_timeForNextTick = Time.time;
			m_currentTick = 0;
			m_waitForInputMode = false;			
			m_requestWasSent = false;
		}

		public void AddCommandListToPlayQueue(List<OutputCommand> outputCommandList) {
			// A list containing a ResetCommandQueueOC first discards every pending pack and timer,
			// then is itself queued.
			if (IsListContainerReset (outputCommandList)) {
				ResetCommandList ();
			}
			// A null or empty list queues nothing and only sets wait-for-input mode.
			if (outputCommandList == null || outputCommandList.Count == 0) {
				m_waitForInputMode = true;
				return;
			}
			m_waitForInputMode = false;
			m_requestWasSent = false;
			m_queueForOutputCommandPack.Add (outputCommandList);
		}

		void Update() {			
			if (IsNeedPlayNextTick ()) {
				m_currentTick++;
				PlayTickInCurrentCommandPack();
			} else if ((m_currentPack == null) && IsNeedPlayNextCommand()) {
				PlayNextCommandPack();
			}
			
			// Fires once per drained queue: the flags are reset here, and only newly queued
			// commands or a reset clear m_requestWasSent again.
			if (m_isStartPlayLastCommand && !m_requestWasSent && m_currentPack == null && Time.time > m_timeForNextTick) {
				m_isStartPlayLastCommand = false;
				m_requestWasSent = true;
				Facade.instance.currentController.OnLastVisualEffectPlayed();
			}
		}

		private bool IsNeedPlayNextTick() {
			if (m_currentPack == null) {
				return false;
			}
			// An emptied pack is dropped here, which lets Update start the next pack on a later
			// frame.
			if (m_currentPack.Count == 0) {
				m_currentPack = null;
				return false;
			}
			if (Time.time > m_timeForNextTick) {
				return true;
			}
			return false;
		}

		private void PlayTickInCurrentCommandPack() {
			PlayAllCommandsByTickNumber(m_currentTick);
			RemoveAllCommandByTickNumber(m_currentTick);
			if ((m_currentPack.Count == 0) && (m_queueForOutputCommandPack.Count == 0)) {
				m_isStartPlayLastCommand = true;
			}
		}

		private void RemoveAllCommandByTickNumber(int tick) {
			for (int i = m_currentPack.Count-1; i>=0;i--) {
			    if (m_currentPack[i].tick == tick) {
					m_currentPack.RemoveAt(i);
			    }
			}
		}

		private void PlayAllCommandsByTickNumber(int tick) {
			// A tick lasts at least GetT() seconds, stretched to the longest duration its commands
			// return: with T at 0.1 and commands returning 0.5 and 0.2, the next tick waits 0.5 s.
			// A tick with no commands still waits T, so ticks 0 and 2 with nothing at tick 1 take
			// at least 0.2 s.
			m_timeForNextTick = Time.time + GetT();
			for (int i = 0; i < m_currentPack.Count; i++) {
					if (m_currentPack[i].tick == tick) {
						float commandTime = Time.time + m_currentPack[i].Invoke(instance);
						if (commandTime > m_timeForNextTick) {
							m_timeForNextTick = commandTime;
						}
					}
			}
		}

		private bool IsNeedPlayNextCommand() {
			if (m_queueForOutputCommandPack == null || m_queueForOutputCommandPack.Count == 0) {
				return false;
			}
			if (m_currentPack == null && Time.time > m_timeForNextTick) {
				return true;
			}
			return false;
		}


		private void PlayNextCommandPack() {
			if (m_queueForOutputCommandPack == null || m_queueForOutputCommandPack.Count == 0) {
				Debug.LogError ("Unexpected pooint detected. try Play next command but is it is null. may be you add empty OC list?");
				return;
			}
			m_timeForNextTick = Time.time + GetT();
			m_currentPack = m_queueForOutputCommandPack [0];
			m_queueForOutputCommandPack.RemoveAt(0);
			m_currentTick = 0;
			PlayTickInCurrentCommandPack();
		}



		public bool IsCommandQueueEmptyAndLastCommandFinishPlay() {
			return m_queueForOutputCommandPack.Count == 0 && Time.time > m_timeForNextTick;
		}
	}
}
