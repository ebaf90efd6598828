/*
 * Swings a UI element from -90 to 0 degrees about z and raises RotationFinished once when the
 * tween completes or is killed; StopAnimation kills it by its id.
 */
using UnityEngine;
using DG.Tweening;

public class IconAnimatorBucketRotator : MonoBehaviour
{
    public delegate void RotationFinishedAction();
    public event RotationFinishedAction RotationFinished;

    [SerializeField] private float m_animationInterval;

    private string m_animationTweenID = "rotate_Bucket";
    private RectTransform m_iconFillBacket;
    private Tweener m_animationTween;
    private bool m_animationStopped;

    void Awake()
    {
        m_iconFillBacket = gameObject.GetComponent<RectTransform>();
    }

    public void RotateBucket()
    {
        m_animationStopped = false;

        // Each call restarts from -90 degrees whatever the current angle is.
        m_iconFillBacket.transform.eulerAngles = new Vector3(0f, 0f, -90f);

        // m_animationStopped ensures that only the first of OnKill and OnComplete raises the
        // event, including after an early StopAnimation.
        m_animationTween = m_iconFillBacket.DORotate(Vector3.zero, m_animationInterval, RotateMode.Fast)
            .OnKill(() => { if (!m_animationStopped) { RotationIsFinished(); } })
            .OnComplete(() => { if (!m_animationStopped) { RotationIsFinished(); } });
        m_animationTween.SetId(m_animationTweenID);
    }

    public void StopAnimation()
    {
        DOTween.Kill(m_animationTweenID, false);
    }

    private void RotationIsFinished()
    {
        m_animationStopped = true;
        if (RotationFinished != null)
        {
            RotationFinished();
        }
    }
}
