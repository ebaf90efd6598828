using UnityEngine;
using DG.Tweening;

/// <summary>
/// Moves the logo pencil after the logo animation is finished
/// </summary>
public class IconAnimatorPencilMover : MonoBehaviour
{
    [SerializeField]
    private RectTransform m_pencil;
    [SerializeField]
    private RectTransform m_pencilParent;

    /// <summary>
    /// Amplitude of the Zig Zag oscillation
    /// </summary>
    private Vector2 m_amplitude;

    /// <summary>
    /// Interval in seconds for one single oscillation
    /// </summary>
    private float m_singleOscillationInterval;

    /// <summary>
    /// Counter keeps track of the number of oscillations
    /// </summary>
    private int m_iterationsCounter;

    /// <summary>
    /// Store pencil's original position
    /// </summary>
    private Vector2 m_originalPencilPosition;

    /// <summary>
    /// Time in seconds for which the animation will be performed
    /// </summary>
    [SerializeField]
    private float m_animationInterval = 3.0f;

    /// <summary>
    /// Number of oscillations performed during the animation
    /// </summary>
    [SerializeField]
    private int m_numberOfOscillations = 5;
    private int m_oscillations;

    /// <summary>
    /// Initial position for the Zig Zag oscillation
    /// </summary>
    [SerializeField]
    private Vector2 m_pencilParentStartPos = new Vector2(-20.0f, -18.0f);

    /// <summary>
    /// Amplitude range
    /// </summary>
    private Vector2 m_amplitudeStart = new Vector2(-10.0f, 11.0f);
    private Vector2 m_amplitudeEnd = new Vector2(-15.0f, 20.0f);

    /// <summary>
    /// Sign is used to change the direction of the animation's x position
    /// </summary>
    private int m_sign = 1;

    /// <summary>
    /// Tweens parameters
    /// </summary>
    private string m_animationTweenZigZagID = "pencil_ZigZag";
    private Tweener m_animationTweenZigZag;
    private string m_animationTweenPencilParentID = "pencil_Parent";
    private Tweener m_animationTweenPencilParent;
    private string m_animationTweenAmplitudeID = "amplitude";
    private Tweener m_animationTweenAmplitude;

    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
        m_originalPencilPosition = m_pencil.anchoredPosition;
        Initialize();
    }

    /// <summary>
    /// Initializes the counter and the pencil parent position
    /// </summary>
    private void Initialize()
    {
        m_pencilParent.DOAnchorPos(m_pencilParentStartPos, 0);
        m_pencil.DOAnchorPos(m_amplitudeStart, 0);

        m_iterationsCounter = 0;
 
        // Refresh amplitude
        m_amplitude = m_amplitudeStart;
        m_sign = 1;
    }

    /// <summary>
    /// Animate pencil in ZigZag and stop when iteration has reached the specified number of oscillations
    /// </summary>
    private void PencilZigZag()
    {
        m_animationTweenZigZag = m_pencil.DOAnchorPos(m_amplitude * m_sign, m_singleOscillationInterval).OnComplete(() =>
        {
            m_iterationsCounter++;
            m_sign = -m_sign;
            
            if (m_iterationsCounter < m_oscillations)
            {
                PencilZigZag();
            }

            //Set direction for the pencil's final landing zone
            if (m_iterationsCounter == m_oscillations)
            {
                m_amplitude = m_originalPencilPosition;
                m_sign = 1;
                PencilZigZag();
            }
        });

        m_animationTweenZigZag.SetId(m_animationTweenZigZagID);
    }

    /// <summary>
    /// Start the pencil animation
    /// </summary>
    public void MovePencil()
    {
        Initialize();

        m_oscillations = m_numberOfOscillations * 3;       
        m_singleOscillationInterval = m_animationInterval / m_oscillations;

        PencilZigZag();

        // Pencil's amplitude tween animation
        m_animationTweenAmplitude = DOTween.To(() => m_amplitude, x => m_amplitude = x, m_amplitudeEnd, m_animationInterval);
        m_animationTweenAmplitude.SetId(m_animationTweenAmplitudeID);

        // Animate pencil parent position from its initial position to its final position
        m_animationTweenPencilParent = m_pencilParent.DOAnchorPos(Vector3.zero, m_animationInterval);
        m_animationTweenPencilParent.SetId(m_animationTweenPencilParentID);
    }

    /// <summary>
    /// Stop animation
    /// </summary>
    public void StopAnimation()
    {
        DOTween.Kill(m_animationTweenZigZagID);
        DOTween.Kill(m_animationTweenPencilParentID);
        DOTween.Kill(m_animationTweenAmplitudeID);
    }

}
