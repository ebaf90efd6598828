/*
 * Plays a one-shot cursor tutorial animation. Awake registers the component as the static instance
 * and hides it. Play shows the object, waits one second, then shows the cursor and starts its
 * animation. A polling coroutine then waits for the animation to stop, invokes OnAnimationEnd and
 * hides the object again.
 */
using System.Collections;
using UnityEngine;

namespace CYDAVIK.StudentHomepage.V1
{
    /// <summary>
    /// Сontroller to manage the output of the tutorial animation
    /// </summary> 
    public class StudentHomepageTutorial : MonoBehaviour
    {
        public delegate void OnAnimationEndDelegate();

        /// <summary>
        /// Holder for the cursor that plays the animation
        /// </summary>
        [SerializeField] private GameObject m_cursor;

        /// <summary>
        /// Animation component
        /// </summary>
        [SerializeField] private Animation m_cursorAnimation;

        public OnAnimationEndDelegate OnAnimationEnd;

        public static StudentHomepageTutorial instance { get; set; }

        private void Awake()
        {
            // The last component to run Awake becomes the shared instance.
            instance = this;

            m_cursor.SetActive(false);
            gameObject.SetActive(false);
        }

        public void HideCursor()
        {
            m_cursor.SetActive(false);
        }

        public void Play()
        {
            // Activated first, because coroutines cannot start on an inactive object.
            this.gameObject.SetActive(true);

            m_cursor.SetActive(false);

            StartCoroutine("CoHandAnimationDelay");
        }

        private IEnumerator CoHandAnimationDelay()
        {
            yield return new WaitForSeconds(1f);

            m_cursor.SetActive(true);

            m_cursorAnimation.Play();

            StartCoroutine("CoShutdownTimer");
        }

        private IEnumerator CoShutdownTimer()
        {
            // Checks once per frame whether the animation has stopped. The callback runs before
            // the object is deactivated, and deactivating the object also ends this coroutine.
            while (true)
            {
                if (!m_cursorAnimation.isPlaying)
                {
                    if (OnAnimationEnd != null)
                    {
                        OnAnimationEnd();
                    }
                    gameObject.SetActive(false);
                    break;
                }

                yield return null;
            }
        }
    }
}
