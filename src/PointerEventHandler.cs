/*
 * Turns Unity pointer callbacks into higher-level actions: tap, hold, hover, release and
 * stop-interacting. A static field shared by all handlers remembers the object last entered or
 * pressed, so entering a new handler ends interaction with the previous one. Hold and hover are
 * timed by coroutines that wait CLICK_THRESHOLD seconds and give up if the press or the hover ends
 * first.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using System;

public class PointerEventHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    public Action OnHoldAction;
    public Action OnHoverAction;
    public Action OnTapAction;
    public Action OnReleaseAction;

    public Action OnPointerEnterAction;
    public Action OnPointerExitAction;
    public Action OnPointerDownAction;
    public Action OnPointerUpAction;
    public Action OnStopInteractingAction;
    public Action OnStartDragAction;

    private const float CLICK_THRESHOLD = 0.5f;
    private const float TAP_RATE = 0.5f; //time between taps

    private bool m_useTapRate;
    private bool m_isHolding;

    /// <summary>
    /// This field is shared by every handler; OnDestroy clears it when it points to the handler
    /// being destroyed.
    /// </summary>
    private static PointerEventHandler m_lastTouchedObject;

    private float m_lastTapTime;
    private float m_startClickTime;

    private PointerEventData m_lastEventData;

    public bool useTapRate { set { m_useTapRate = value; } }
    public PointerEventData LastEventData { get { return m_lastEventData; } }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (m_lastTouchedObject != null && m_lastTouchedObject.OnStopInteractingAction != null)
        {
            m_lastTouchedObject.OnStopInteractingAction();
        }

        m_lastEventData = eventData;
        m_lastTouchedObject = this;

        if (OnPointerEnterAction != null) OnPointerEnterAction();

        StartCoroutine(WaitForHover(this));
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        m_lastEventData = eventData;
        m_lastTouchedObject = null;

        if (OnPointerExitAction != null) OnPointerExitAction();
        if (OnReleaseAction != null) OnReleaseAction();
        if (OnStopInteractingAction != null) OnStopInteractingAction();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        m_lastEventData = eventData;
        m_lastTouchedObject = this;
        m_isHolding = true;

        m_startClickTime = Time.time;

        if (OnPointerDownAction != null) OnPointerDownAction();

        StartCoroutine(WaitForHold(this));
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        m_lastEventData = eventData;
        m_isHolding = false;
		// A press counts as a tap only when released within 0.5 s. Down at 10.0 and up at 10.3 is
		// a tap; up at 10.6 is not, and the hold will already have fired near 10.5.
		if (Time.time - m_startClickTime < CLICK_THRESHOLD)
        {
			// With useTapRate set, a tap within 0.5 s of the last accepted one is dropped.
			// m_lastTapTime is updated even when a drag suppresses OnTapAction.
			if (!m_useTapRate || Time.time - m_lastTapTime > TAP_RATE)
            {
				if (m_lastTouchedObject != null && !eventData.dragging && OnTapAction != null) OnTapAction();
                m_lastTapTime = Time.time;
            }
            else
            {
                Debug.Log("Tapped too fast");
            }
        }

        // OnStartDragAction fires here, on release, if the pointer was dragging.
        if (eventData.dragging && OnStartDragAction != null) OnStartDragAction();
        if (OnPointerUpAction != null) OnPointerUpAction();
        if (OnReleaseAction != null) OnReleaseAction();
        if (OnStopInteractingAction != null) OnStopInteractingAction();
    }

    protected virtual void OnDestroy()
    {
        if (m_lastTouchedObject == this) m_lastTouchedObject = null;
    }

	IEnumerator WaitForHold(PointerEventHandler currentObject)
    {
		float startTime = Time.time;
        while (Time.time - startTime < CLICK_THRESHOLD)
        {
            yield return new WaitForEndOfFrame();
            // Releasing before the threshold cancels the hold.
            if (!m_isHolding)
            {
                yield break;
            }
        }
        if (OnHoldAction != null) OnHoldAction();
    }

	IEnumerator WaitForHover(PointerEventHandler currentObject)
    {
		float startTime = Time.time;
        while (Time.time - startTime < CLICK_THRESHOLD)
        {
            yield return new WaitForEndOfFrame();
            if (m_lastTouchedObject == null)
            {
                yield break;
            }
        }

        // Hover fires only if no other handler has become the last-touched object in the meantime.
        if (m_lastTouchedObject != currentObject)
        {
            yield break;
        }

        if (OnHoverAction != null) OnHoverAction();
    }
}
