/*
 * Fills an Image's fillAmount from 0 to 1 over m_animationInterval seconds with a DOTween tween
 * and raises AnimationFinished once when the tween completes or is killed. Awake caches the Image
 * and builds a per-instance tween id, which StopAnimation uses to kill this instance's tween.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class IconAnimatorMaterialAnimator : MonoBehaviour
{
    public delegate void IconAnimationFinishedAction();

    public event IconAnimationFinishedAction AnimationFinished;

    private const string TWEEN_ID_PREFIX = "fill_Image_";

    [SerializeField] private float m_animationInterval = 3f;

    private Image m_maskedImage;
    private float m_thresholdStartValue;
    private float m_thresholdFinalValue = 1f;
    private Tweener m_animationTween;
    private string m_animationTweenID;
    private bool m_animationStopped;

    void Awake()
    {
        m_maskedImage = gameObject.GetComponent<Image>();
        // Appending the Image's hash code gives each instance its own tween id.
        m_animationTweenID = TWEEN_ID_PREFIX + m_maskedImage.GetHashCode().ToString();
    }

    public void SetColor(Color color)
    {
        m_maskedImage.color = color;
    }

    public void AnimatetCanvasRenderer()
    {
        m_animationStopped = false;

        float threshold = m_thresholdStartValue;
        // m_thresholdStartValue is never assigned, so the fill starts at 0; the local threshold is
        // copied to fillAmount on every update.
        m_animationTween = DOTween.To(() => threshold, x => threshold = x, m_thresholdFinalValue, m_animationInterval)
            .OnUpdate(() => { m_maskedImage.fillAmount = threshold; })
            .OnKill(() => { if (!m_animationStopped) { AnimationIsFinished(); } })
            .OnComplete(() => { if (!m_animationStopped) { AnimationIsFinished(); } });
        // OnKill and OnComplete both call AnimationIsFinished, and m_animationStopped lets only
        // the first raise the event, also when StopAnimation kills the tween early.
        m_animationTween.SetId(m_animationTweenID);
    }

    public void StopAnimation()
    {
        DOTween.Kill(m_animationTweenID, false);
    }

    private void AnimationIsFinished()
    {
        m_animationStopped = true;
        if (AnimationFinished != null)
        {
            AnimationFinished();
        }
    }
}
