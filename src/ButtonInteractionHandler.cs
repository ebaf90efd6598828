/*
 * Gives a button a press effect. On pointer down it grows to 1.12 times its original scale with a
 * small random tilt over 0.2 s. On pointer up it returns to its original scale and angle over 0.1
 * s. If a tap was registered since the press, OnButtonClickedAfterShrink runs once the shrink
 * finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[ButtonHandlerClass("ButtonInteractionHandler")]
public class ButtonInteractionHandler : ButtonWithParametersHandler
{
  /// <summary>
  /// Cleared on each pointer down, set by a tap, and read on pointer up.
  /// </summary>
  protected bool m_buttonWasClicked = false;

  private const float EXPANSION_TIME = 0.2f;
  private const float CONTRACTION_TIME = 0.1f;
  private const float MAX_GROWTH  = 1.12f;

  private Vector3 m_originalScale;
  private Vector3 m_originalForward;
  private Quaternion m_originalRotation;
  private Coroutine m_sizeCoroutine;


  protected override void Awake()
  {
    base.Awake();
    // Captured once, so growth is always measured from the starting scale and never compounds over
    // repeated presses.
    m_originalScale = transform.localScale;
    m_originalForward = transform.forward;
    m_originalRotation = transform.localRotation;

    PointerEventHandler eventHandler = GetComponent<PointerEventHandler>();

    if(eventHandler == null)
    {
      Debug.LogError("No event handler on ButtonInteractionHandler " + gameObject.name);
      return;
    }

    eventHandler.OnPointerDownAction += OnPointerDown;
    eventHandler.OnPointerUpAction += OnPointerUp;
  }
  

  public override void OnButtonClicked(GameObject sender)
  {
    base.OnButtonClicked(sender);
    m_buttonWasClicked = true;
  }

  protected virtual void OnButtonClickedAfterShrink()
  {
    
  }

  private void StopCoroutines()
  {
    if(m_sizeCoroutine != null)
    {
      StopCoroutine(m_sizeCoroutine);
    }
  }

  private void OnPointerDown()
  {
    m_buttonWasClicked = false;
    // Stops any running resize, so two coroutines never move the transform at once.
    StopCoroutines();
    Quaternion rotation;
    // A coin flip picks the tilt direction; the angle is a whole number of degrees around the
    // original forward axis.
    if (Random.Range(0, 2) == 0)
    {
      rotation = Quaternion.AngleAxis(Random.Range(1, 5), m_originalForward);
    }else{
      rotation = Quaternion.AngleAxis(Random.Range(-1, -5), m_originalForward);
    }
    m_sizeCoroutine = StartCoroutine(UpdateButton(m_originalScale * MAX_GROWTH, EXPANSION_TIME, rotation, false));
  }

  private void OnPointerUp()
  {
    StopCoroutines();
    // The click flag is passed as it stands at release.
    m_sizeCoroutine = StartCoroutine(UpdateButton(m_originalScale, CONTRACTION_TIME, m_originalRotation, m_buttonWasClicked));
  }


  private IEnumerator UpdateButton(Vector3 destination, float inSeconds, Quaternion rotation, bool invokeClick)
  {
    Vector3 startScale = transform.localScale;
    Quaternion startRotation = transform.localRotation;
    float finalTime = Time.time + inSeconds;
    float lerpTime = 0;

    while(lerpTime < 1f)
    {
      transform.localScale = Vector3.Lerp(startScale, destination, lerpTime);
      transform.localRotation = Quaternion.Lerp(startRotation, rotation, lerpTime);
      yield return null;
      // Progress comes from the time left: with 0.2 s in total and 0.05 s left, 1 - 0.05 / 0.2 =
      // 0.75; because it starts from the current pose, an interrupted animation carries on
      // smoothly.
      lerpTime = 1 - (finalTime - Time.time) / inSeconds;
    }

    // The last frame may stop short of 1, so the transform is snapped to its exact target.
    transform.localScale = destination;
    transform.localRotation = rotation;

    if (invokeClick)
    {
      OnButtonClickedAfterShrink();
    }
  }
}
