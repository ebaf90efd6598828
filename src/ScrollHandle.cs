/*
 * Tracks drag gestures on a scroll view. It exposes the sign of vertical drag movement as
 * scrollDir (1, -1 or 0). Registered scrollbar images fade in when a drag begins and fade out
 * after it ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

public class ScrollHandle : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    private List<Image> m_imagesList = null;
    /// <summary>
    /// Fade direction: 1 fades in, -1 fades out, 0 means idle.
    /// </summary>
    private float m_dir;
    private float m_scrollDir;
    private float m_coefficient;
    private float m_speed = 1.0f;
    public List<Image> scrollbarImages
    {
        get
        {
            if (m_imagesList == null)
            {
                m_imagesList = new List<Image>();
            }
            return m_imagesList;
        }
    }

    public float scrollDir
    {
        get { return m_scrollDir; }
    }

    void Update()
    {
        if (m_dir == 0 || scrollbarImages.Count == 0)
        {
            return;
        }
        // With m_speed 1 a full fade takes one second; reaching either end of the clamped range
        // stops the fade.
        m_coefficient += Time.deltaTime * m_speed * m_dir;
        m_coefficient = Mathf.Clamp01(m_coefficient);
        for (int i = 0; i < scrollbarImages.Count; ++i)
        {
            Color c = scrollbarImages[i].color;
            c.a = m_coefficient;
            scrollbarImages[i].color = c;
        }
        if (m_coefficient == 1 || m_coefficient == 0)
        {
            m_dir = 0;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Dividing delta.y by its absolute value gives its sign: -7.5 becomes -1. A zero delta
        // yields 0 × infinity = NaN, which is mapped to 0 below.
        float direction = eventData.delta.y * (1.0f / Mathf.Abs(eventData.delta.y));
        if (float.IsNaN(direction))
        {
            direction = 0;
        }
        m_scrollDir = direction;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        m_dir = 1;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        m_dir = -1;
        // Cleared so listeners stop seeing a drag direction once the finger lifts.
        m_scrollDir = 0;
    }


}
