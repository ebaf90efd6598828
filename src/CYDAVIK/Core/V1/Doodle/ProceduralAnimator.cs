/*
 * Base animator that samples currentAnimationData each frame while isPlaying, using the time since
 * timeWhenAnimationStart, and passes the point to the overridable SetPosition; subclasses hook
 * OnAnimationEnd and OnInterrupt.
 */
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
	public class ProceduralAnimator : MonoBehaviour
	{
		public bool isPlaying { get; set; }
		protected Transform m_myTransform;
		public AnimationData currentAnimationData { get; set; }
		public float timeWhenAnimationStart { get; set; }

		void Awake() {
			m_myTransform = transform;
		}

		void Update() {
			UpdateAnimation();
		}

		protected virtual void OnAnimationEnd(Vector3 pos) { }

		public void Interrupt() {
			if (!isPlaying)
				return;
			isPlaying = false;
			OnInterrupt();
		}
		
		protected virtual void OnInterrupt() { 
			Debug.LogError ("OnInterrapt");
		}

		protected void UpdateAnimation() {
			if (!isPlaying)
				return;

			// Once time is over, the final point is applied exactly, and isPlaying is cleared
			// before the end hook so later frames stop sampling.
			if (currentAnimationData.TimeIsOver(Time.time - timeWhenAnimationStart)) {
				SetPosition (currentAnimationData.GetFinalPosition());
				isPlaying = false;
				OnAnimationEnd (currentAnimationData.GetFinalPosition ());
			} else {
				SetPosition(currentAnimationData.GetPosition(Time.time - timeWhenAnimationStart));
			}
		}

		public virtual void SetPosition(Vector3 pos) {
			m_myTransform.position = pos;
		}
	}
}
