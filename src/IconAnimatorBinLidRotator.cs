/*
 * Shakes a UI element's z rotation with a DOTween shake and raises RotationFinished once when the
 * shake ends. The shake drives a local vector whose x component becomes the z angle on each
 * update. RotateBinLid needs Start to have cached the RectTransform first.
 */
using UnityEngine;
using DG.Tweening;

public class IconAnimatorBinLidRotator : MonoBehaviour
{
    public delegate void RotationFinishedAction();

    public event RotationFinishedAction RotationFinished;

    private string m_animationTweenID = "rotate_Lid";

    [SerializeField] private float m_animationInterval;
    [SerializeField] private float m_rotationStrength = 100f;
    [SerializeField] private int m_vibrato = 100;
    private Tweener m_animationTween;
    private bool m_animationStopped;
    private RectTransform m_binLid;

    void Start()
    {
        m_binLid = gameObject.GetComponent<RectTransform>();
        m_binLid.transform.eulerAngles = Vector3.zero;
    }

    public void RotateBinLid()
    {
        m_animationStopped = false;

        Vector3 originalAngle = m_binLid.transform.eulerAngles;
        Vector3 rotation = originalAngle;

        // OnKill and OnComplete both call RotationIsFinished, and m_animationStopped lets only the
        // first of them raise the event.
        m_animationTween = DOTween.Shake(() => rotation, x => rotation = x, m_animationInterval, m_rotationStrength, m_vibrato, 0f, false, true)
            .OnUpdate(() => { m_binLid.transform.eulerAngles = new Vector3(0f, 0f, rotation.x); })
            .OnKill(() => { if (!m_animationStopped) { RotationIsFinished(); } })
            .OnComplete(() => { if (!m_animationStopped) { RotationIsFinished(); } });
        m_animationTween.SetId(m_animationTweenID);
    }

    public void StopAnimation()
    {
        // Killing without completing still runs OnKill, so stopping early also raises
        // RotationFinished once.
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
