using System;
using System.Collections;
using System.Collections.Generic;
using CYDAVIK.Core.Synapse.V1;
using UnityEngine;

namespace CYDAVIK.ParentDashboard.V1
{
    public class ParentDashboardPasswordTimer : MonoBehaviour,
        ISynapseListener<ParentDashboardPasswordPopupHiddenSC>
    {
        private readonly int IDLE_SECONDS_TO_PROMPT = 600;
        private DateTime m_lastFocusTime;
        private Coroutine m_timerCoroutine;
        
        /// <summary>
        /// A SynapseCommand instance to send when the timer expired.
        /// </summary>
        private ParentDashboardPasswordTimerExpiredSC expiredCommand = new ParentDashboardPasswordTimerExpiredSC();
        
        public void HandleSC(ParentDashboardPasswordPopupHiddenSC command)
        {
            m_lastFocusTime = DateTime.Now;
        }

        void Awake()
        {
            if (m_timerCoroutine != null)
            {
                return;
            }

            SetLastFocusTime();
            m_timerCoroutine = StartCoroutine(TimerCoroutine());
        }

        /// <summary>
        /// The inner logic of the timer. This method holds the logic as to when the timer should expire, and when to
        /// send Synapse events to indicate timer expiration. It is called at regular intervals while the timer is
        /// ticking and when the application regains focus.
        /// </summary>
        private void InternalTimerLogic()
        {
            // Check if the inactivity time passed the threshold and if the timer should expire
            if ((DateTime.Now - m_lastFocusTime).TotalSeconds >= IDLE_SECONDS_TO_PROMPT)
            {
                OnTimerExpired(expiredCommand);
            }
        }

        /// <summary>
        /// A coroutine that periodically updates the timer's state.
        /// </summary>
        /// <returns>An enumerable list of tasks.</returns>
        private IEnumerator TimerCoroutine()
        {
            while (true)
            {
                InternalTimerLogic();
                yield return new WaitForSecondsRealtime(1.0f);
            }
        }

        protected virtual void OnTimerExpired(ParentDashboardPasswordTimerExpiredSC command)
        {
            Transmitter.instance.Send(command);
        }

        void OnApplicationFocus(bool hasFocus)
        {
            if (hasFocus)
            {
                InternalTimerLogic();
                return;
            }

            SetLastFocusTime();
        }

        void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                SetLastFocusTime();
                return;
            }

            InternalTimerLogic();
        }

        private Vector3 m_lastMousePos = Vector3.zero;

        void Update()
        {
            if (Input.touchCount > 0 || Input.mousePosition != m_lastMousePos)
            {
                SetLastFocusTime();
            }

            m_lastMousePos = Input.mousePosition;
        }

        void OnDestroy()
        {
            if (m_timerCoroutine != null)
            {
                StopCoroutine(m_timerCoroutine);
            }
        }

        /// <summary>
        /// Sets the last focus time to the current time.
        /// </summary>
        private void SetLastFocusTime()
        {
            m_lastFocusTime = DateTime.Now;
        }
    }
}
