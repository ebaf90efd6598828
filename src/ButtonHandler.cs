/*
 * Connects a PointerEventHandler's gestures to overridable methods. Awake finds or adds the
 * handler and subscribes private relays, each of which passes this GameObject to the matching
 * virtual method. OnDestroy removes those subscriptions. The class also offers a coroutine that
 * fades an Image's alpha for touch highlights.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

[ButtonHandlerClass("ButtonHandler")]
public class ButtonHandler : MonoBehaviour
{
  protected PointerEventHandler m_pointerEventHandler;

  public WebSound webSound { get; set; }

  protected virtual void Awake()
  {
    // A subclass may assign the handler before calling base.Awake; otherwise one is found or
    // added.
    if (m_pointerEventHandler == null)
    {
      m_pointerEventHandler = GetComponent<PointerEventHandler>();
      if (m_pointerEventHandler == null)
      {
        m_pointerEventHandler = gameObject.AddComponent<PointerEventHandler>();
      }
    }

    m_pointerEventHandler.OnHoldAction += Hold;

    m_pointerEventHandler.OnHoverAction += Hover;

    // The tap delegate is rebuilt so that ButtonClicked runs before any handlers already attached;
    // an existing handler A ends up called after ButtonClicked.
    System.Action existingTapAction = m_pointerEventHandler.OnTapAction;
    m_pointerEventHandler.OnTapAction = ButtonClicked;
    m_pointerEventHandler.OnTapAction += existingTapAction;

    m_pointerEventHandler.OnPointerEnterAction += ButtonDown;

    m_pointerEventHandler.OnPointerExitAction += ButtonUp;

    m_pointerEventHandler.OnReleaseAction += Release;

    m_pointerEventHandler.OnPointerDownAction += PointerDown;

    m_pointerEventHandler.OnStartDragAction += StartDrag;
  }

  protected virtual void OnDestroy()
  {
    if (m_pointerEventHandler != null)
    {
      //Ensure we remove our handlers
      m_pointerEventHandler.OnHoldAction -= Hold;
      m_pointerEventHandler.OnHoverAction -= Hover;
      m_pointerEventHandler.OnTapAction -= ButtonClicked;
      m_pointerEventHandler.OnPointerEnterAction -= ButtonDown;
      m_pointerEventHandler.OnPointerExitAction -= ButtonUp;
      m_pointerEventHandler.OnReleaseAction -= Release;
      m_pointerEventHandler.OnPointerDownAction -= PointerDown;
      m_pointerEventHandler.OnStartDragAction -= StartDrag;
    }
  }

  public virtual void Initialize()
  {
    // This may be left un-overridden in inherited classes, it is a hook to do 
    // post-configuration initialization events.
  }

  private void ButtonClicked()
  {

    OnButtonClicked(gameObject);
  }

  public virtual void OnButtonClicked(GameObject sender)
  {

  }

  private void ButtonDown()
  {
    OnButtonDown(gameObject);
  }
  public virtual void OnButtonDown(GameObject sender)
  {

  }

  private void ButtonUp()
  {
    OnButtonUp(gameObject);
  }
  public virtual void OnButtonUp(GameObject sender)
  {

  }

  private void Hold()
  {
    OnHold(gameObject);
  }

  private void PointerDown()
  {
    OnPointerDown(gameObject);
  }

  private void Hover()
  {
    OnHover(gameObject);
  }

  private void StartDrag()
  {
    OnStartDrag(gameObject);
  }

  public virtual void OnHold(GameObject sender)
  {

  }

  public virtual void OnPointerDown(GameObject sender)
  {

  }

  public virtual void OnHover(GameObject sender)
  {

  }

  public virtual void OnStartDrag(GameObject sender)
  {

  }

  private void Release()
  {
    OnRelease(gameObject);
  }

  public virtual void OnRelease(GameObject sender)
  {

  }

  /// <summary>
  /// Each phase takes half the interval, so an interval of 0.4 gives a 0.2 s rise and a 0.2 s fall;
  /// with both flags set the highlight flashes in and out; without an Image the coroutine ends at
  /// once.
  /// </summary>
  public IEnumerator ChangeEffectAlpha(GameObject button, float touchEffectInterval, bool increase, bool decrease)
  {

    Image img = button.GetComponent<Image>();
    if (img == null)
    {

      yield break;
    }

    if (increase)
    {
      float alphaPercent = 1f;
      // An object named "black" works the other way: it goes to 0 when the others rise and to 0.8
      // when they fall.
      if (img.gameObject.name == "black")
      {
        alphaPercent = 0;
      }

      DOTween.ToAlpha(() => img.color, x => img.color = x, alphaPercent, touchEffectInterval / 2);
      // The wait equals the tween time, so the fall begins only after the rise has finished.
      yield return new WaitForSeconds(touchEffectInterval / 2);
    }

    if (decrease)
    {
      float alphaPercent = 0f;
      if (img.gameObject.name == "black")
      {
        alphaPercent = 0.8f;
      }

      DOTween.ToAlpha(() => img.color, x => img.color = x, alphaPercent, touchEffectInterval / 2);
      yield return new WaitForSeconds(touchEffectInterval / 2);
    }
  }
}
