/*
 * Slides a PopInMenu panel in from the right and back out with DOTween, and holds items added
 * through AddItem inside its container.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using CYDAVIK.Core.V1.UI;

public class GradeSelectorMenu : PopInMenu 
{
	
	const float TWEEN_IN_DURATION = 0.5f;
	const float TWEEN_OUT_DURATION = 0.5f;
	
	//--
	// Inspector
	//--
	[SerializeField] private Canvas m_canvas;
	[SerializeField] private RectTransform m_container;
	[SerializeField] private Vector3 m_offset;
	private List<GameObject> m_contents = new List<GameObject>() ;
	
	//--
	// Unity Life Cycle
	//--
	protected override void Awake () 
	{
		base.Awake ();
		
		// Both directions are fixed to the right side, and the panel starts parked off-screen
		// there.
		m_inDirection = Direction.IN_FROM_RIGHT;
		m_outDirection = Direction.OUT_TO_RIGHT;
		
		RectTransform rectTransform = GetComponent<RectTransform>();
		rectTransform.anchoredPosition3D = GetOutRightPosition();
	}
	
	private void Start ()
	{
	}
	
	public void AddItem(GameObject go)
	{
		go.transform.SetParent(m_container, false);
		m_contents.Add (go);
	}
	
	//====================================================
	// Internal Methods
	
	//--------------------------
	protected override void InFromRight()
	{
		base.InFromRight();
		
		RectTransform rectTransform = GetComponent<RectTransform>();
		// Moves the panel to its anchor origin over half a second.
		rectTransform.DOAnchorPos(new Vector2(0, 0), TWEEN_IN_DURATION);
	}
	
	protected override void OutToRight()
	{
		base.OutToRight ();
		
		RectTransform rectTransform = GetComponent<RectTransform>();
		rectTransform.DOAnchorPos(GetOutRightPosition(), TWEEN_OUT_DURATION);
	}

	//-----------------	
	private Vector3 GetOutRightPosition()
	{
		RectTransform rectTransform = GetComponent<RectTransform>();

		// The parent's width is scaled by the canvas factor so it can be compared with
		// Screen.width in pixels.
		Rect canvasRect = rectTransform.parent.GetComponent<RectTransform>().rect;
		float canvasWidth = canvasRect.width *  m_canvas.scaleFactor;

		// Half the screen width the canvas does not cover, in canvas units, plus 1.2 panel widths.
		// Example: screen 1200, parent width 1000, scale 1, panel width 300 gives (1200-1000)/2/1
		// + 360 = 460.
		float menuPosX = (Screen.width - canvasWidth) / 2 / m_canvas.scaleFactor + (rectTransform.rect.width * 1.2f);

		return new Vector3(menuPosX, 0, 0);
	}
}
