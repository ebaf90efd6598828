/*
 * Forwards every pointer click on this object to the m_OnClick event set in the inspector, so
 * listeners can react without a Button component.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Serialization;

public class ClickEvent : MonoBehaviour, IPointerClickHandler {

	[Serializable]
	public class ButtonClickedEvent : UnityEvent { }

	// Event delegates triggered on click.
	[FormerlySerializedAs("onClick")]
	[SerializeField]
	private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

	/// <summary>
	/// Unity calls this only when an EventSystem exists and this object is a raycast target.
	/// </summary>
	public void OnPointerClick(PointerEventData eventData) {
		m_OnClick.Invoke();
    }
}
