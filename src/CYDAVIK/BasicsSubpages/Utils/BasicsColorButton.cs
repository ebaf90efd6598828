/*
 * Button variant that pops into view at start and uses DOTween scale sequences instead of the base
 * class's fixed press scale.
 */
using UnityEngine;
using DG.Tweening;

namespace CYDAVIK.BasicsSubpages.Utils
{
    public class BasicsColorButton : BasicsButtonBase
    {
		[SerializeField] private float 		MAX_SCALE = 1.5f;
		[SerializeField] private float 		PRESSED_SCALE = 1.1f;
		[SerializeField] private float 		SPAWN_DELAY_MIN = 0.5f;
		[SerializeField] private float 		SPAWN_DELAY_MAX = 1.5f;
		[SerializeField] private float 		SPAWN_DURATION = 0.3f;

		private Sequence m_sequence;

        #region Unity methods

        void Start()
        {
			// Starts at zero scale, overshoots to MAX_SCALE and then settles at 1, each step
			// taking half of SPAWN_DURATION (0.15 s by default), after a random delay between the
			// min and max.
			transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);

			m_sequence = DOTween.Sequence();
			m_sequence.Append(transform.DOScale(MAX_SCALE, (SPAWN_DURATION * 0.5f)).SetEase(Ease.OutBack));
			m_sequence.Append(transform.DOScale(1.0f, (SPAWN_DURATION * 0.5f)).SetEase(Ease.OutBack));
			m_sequence.SetDelay(Random.Range(SPAWN_DELAY_MIN, SPAWN_DELAY_MAX));
        }

        #endregion

        protected override void AnimateButtonOnDown()
        {
			// On press it grows to MAX_SCALE over 0.25 s and then settles at PRESSED_SCALE; the
			// sequence is stored so release can kill it.
			m_sequence = DOTween.Sequence();
			m_sequence.Append(transform.DOScale(MAX_SCALE, 0.25f).SetEase(Ease.OutBack));
			m_sequence.Append(transform.DOScale(PRESSED_SCALE, 0.25f).SetEase(Ease.OutBack));
        }

        protected override void AnimateButtonOnUp()
        {
			// Killing the press sequence first keeps it from overriding the 0.25 s return to scale
			// 1.
			m_sequence.Kill();
            transform.DOScale(1.0f, 0.25f).SetEase(Ease.OutBack);
        }
    }
}
