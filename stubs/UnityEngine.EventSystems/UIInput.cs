/*
 * Part of the UI stand-in: how the host delivers a person's pointer and keyboard input to the UI, as
 * Unity's input module does for a touch. Click(go): pointer enter, down (selecting the pressed Selectable),
 * up, click on the object's click handler, exit; a tap on an object whose only pointer handler is a Button
 * with no listener lands on the uppermost object at its point, as on a screen. BeginDrag(go)/Move/End:
 * down, potential drag, begin drag, one drag event per Move (position and delta in screen pixels), then up,
 * drop on what lies under the pointer, end drag, exit; no click after a drag. Type(go, text): focuses the
 * InputField / TMP_InputField on go, types the text over its content one character at a time, then ends the
 * edit (onEndEdit). HoldDown(go): enter and down now; up, click and exit when the returned action runs.
 * Hover(go): enter now, exit when the returned action runs. A press, move and lift are also the touch that
 * Input reports (Input.SimulateTouch). A drag may start at a point of go's rect other than its centre.
 * Describe(go): the UI state of an object for the host's `tree`.
 */
using System.Collections.Generic;
using System.Text;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.StandIn
{
	public static class UIInput
	{
		/// The screen position of the point (x, y) of go's rect, as fractions of its width and height from its lower left
		/// corner: by default its centre (zero when it has no rect).
		public static Vector2 ScreenPointOf(GameObject go, float x = 0.5f, float y = 0.5f)
		{
			RectTransform rect = go != null ? go.transform as RectTransform : null;
			if (rect == null)
			{
				return Vector2.zero;
			}
			Vector2 at = rect.rect.position + Vector2.Scale(rect.rect.size, new Vector2(x, y));
			Vector3 world = rect.TransformPoint(new Vector3(at.x, at.y, 0f));
			return RectTransformUtility.WorldToScreenPoint(EventCameraOf(go), world);
		}

		private static Camera EventCameraOf(GameObject go)
		{
			Canvas canvas = go.GetComponentInParent<Canvas>();
			if (canvas == null)
			{
				return null;
			}
			Canvas root = canvas.rootCanvas;
			GraphicRaycaster raycaster = root.GetComponent<GraphicRaycaster>();
			if (raycaster != null)
			{
				return raycaster.eventCamera;
			}
			return root.renderMode == RenderMode.ScreenSpaceOverlay ? null : root.worldCamera;
		}

		private static PointerEventData Press(GameObject target, EventSystem es, Vector2 position)
		{
			Input.SimulateTouch(position, TouchPhase.Began);
			PointerEventData data = new PointerEventData(es);
			data.pointerId = 0;
			data.button = PointerEventData.InputButton.Left;
			data.position = position;
			data.pressPosition = position;
			data.delta = Vector2.zero;
			RaycastResult hit = new RaycastResult();
			hit.gameObject = target;
			Canvas canvas = target.GetComponentInParent<Canvas>();
			hit.module = canvas != null ? canvas.rootCanvas.GetComponent<GraphicRaycaster>() : null;
			hit.screenPosition = position;
			data.pointerCurrentRaycast = hit;
			data.pointerPressRaycast = hit;
			es.pointerOverObject = target;

			for (Transform t = target.transform; t != null; t = t.parent)
			{
				ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerEnterHandler);
				data.hovered.Add(t.gameObject);
			}
			data.pointerEnter = target;

			data.eligibleForClick = true;
			data.clickCount = 1;
			data.clickTime = Time.unscaledTime;
			GameObject selectHandler = ExecuteEvents.GetEventHandler<ISelectHandler>(target);
			if (selectHandler != es.currentSelectedGameObject)
			{
				es.SetSelectedGameObject(null, data);
			}
			GameObject pressed = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
			if (pressed == null)
			{
				pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
			}
			data.pointerPress = pressed;
			data.rawPointerPress = target;

			data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(target);
			if (data.pointerDrag != null)
			{
				ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.initializePotentialDrag);
			}
			return data;
		}

		private static void Release(GameObject target, PointerEventData data, EventSystem es)
		{
			Input.SimulateTouch(data.position, TouchPhase.Ended);
			ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
			GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
			if (data.pointerPress != null && data.pointerPress == clickHandler && data.eligibleForClick)
			{
				ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
			}
			else if (data.pointerDrag != null && data.dragging)
			{
				List<RaycastResult> hits = new List<RaycastResult>();
				es.RaycastAll(data, hits);
				if (hits.Count > 0)
				{
					ExecuteEvents.ExecuteHierarchy(hits[0].gameObject, data, ExecuteEvents.dropHandler);
				}
			}
			data.eligibleForClick = false;
			data.pointerPress = null;
			data.rawPointerPress = null;
			if (data.pointerDrag != null && data.dragging)
			{
				ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
			}
			data.dragging = false;
			data.pointerDrag = null;

			foreach (GameObject hovered in data.hovered)
			{
				ExecuteEvents.Execute(hovered, data, ExecuteEvents.pointerExitHandler);
			}
			data.hovered.Clear();
			data.pointerEnter = null;
			es.pointerOverObject = null;
		}

		/// Where go takes pointer events only through Buttons that nothing listens to (one a script adds under a view's
		/// input catcher, which finds what lies under the tap), the tap at go's point goes to the uppermost object there,
		/// as on a screen.
		private static GameObject UppermostIfBare(GameObject go, EventSystem es)
		{
			Button button = go.GetComponent<Button>();
			if (button == null || !button.onClick.IsEmpty || go.GetComponents<IEventSystemHandler>().Length > 1)
			{
				return go;
			}
			List<RaycastResult> hits = new List<RaycastResult>();
			es.RaycastAll(new PointerEventData(es) { position = ScreenPointOf(go) }, hits);
			return hits.Count > 0 ? hits[0].gameObject : go;
		}

		/// A tap on go: enter, down, up, click, exit. False when go is missing or inactive.
		public static bool Click(GameObject go)
		{
			if (go == null || !go.activeInHierarchy)
			{
				return false;
			}
			EventSystem es = EventSystem.current;
			go = UppermostIfBare(go, es);
			PointerEventData data = Press(go, es, ScreenPointOf(go));
			bool handled = data.pointerPress != null;
			Release(go, data, es);
			return handled;
		}

		/// Presses go and keeps it pressed: enter and down now, up, click and exit when the returned action runs.
		public static System.Action HoldDown(GameObject go)
		{
			EventSystem es = EventSystem.current;
			PointerEventData data = Press(go, es, ScreenPointOf(go));
			return () => Release(go, data, es);
		}

		/// The pointer enters go and stays: enter now, exit when the returned action runs.
		public static System.Action Hover(GameObject go)
		{
			PointerEventData data = new PointerEventData(EventSystem.current);
			data.position = ScreenPointOf(go);
			for (Transform t = go.transform; t != null; t = t.parent)
			{
				ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerEnterHandler);
				data.hovered.Add(t.gameObject);
			}
			return () =>
			{
				foreach (GameObject hovered in data.hovered)
				{
					ExecuteEvents.Execute(hovered, data, ExecuteEvents.pointerExitHandler);
				}
			};
		}

		/// A drag in progress, started on an object: Move it (one drag event each, a frame may run between), then End it.
		public sealed class PointerDrag
		{
			private readonly GameObject m_target;
			private readonly PointerEventData m_data;
			private readonly EventSystem m_eventSystem;
			private bool m_ended;

			internal PointerDrag(GameObject target, Vector2 start)
			{
				m_target = target;
				m_eventSystem = EventSystem.current;
				Input.SetMousePosition(start);
				m_data = Press(target, m_eventSystem, start);
			}

			/// Moves the pointer (and the mouse position, as a touch does) by delta screen pixels: begins the drag on the first
			/// move, then sends a drag event.
			public void Move(Vector2 delta)
			{
				if (m_ended)
				{
					return;
				}
				if (m_data.pointerDrag != null && !m_data.dragging)
				{
					// The drag begins where the pointer went down (no drag threshold), so the whole move counts.
					m_data.delta = Vector2.zero;
					ExecuteEvents.Execute(m_data.pointerDrag, m_data, ExecuteEvents.beginDragHandler);
					m_data.dragging = true;
					if (m_data.pointerPress != m_data.pointerDrag)
					{
						ExecuteEvents.Execute(m_data.pointerPress, m_data, ExecuteEvents.pointerUpHandler);
						m_data.eligibleForClick = false;
						m_data.pointerPress = null;
						m_data.rawPointerPress = null;
					}
				}
				m_data.delta = delta;
				m_data.position = m_data.position + delta;
				Input.SetMousePosition(m_data.position);
				Input.SimulateTouch(m_data.position, TouchPhase.Moved);
				if (m_data.pointerDrag == null)
				{
					return;
				}
				m_data.eligibleForClick = false;
				ExecuteEvents.Execute(m_data.pointerDrag, m_data, ExecuteEvents.dragHandler);
			}

			/// Lifts the pointer: up, drop, end drag, exit.
			public void End()
			{
				if (m_ended)
				{
					return;
				}
				m_ended = true;
				m_data.delta = Vector2.zero;
				Release(m_target, m_data, m_eventSystem);
			}
		}

		/// Presses go at the point (x, y) of its rect (fractions from its lower left corner; by default its centre).
		public static PointerDrag BeginDrag(GameObject go, float x = 0.5f, float y = 0.5f)
		{
			if (go == null || !go.activeInHierarchy)
			{
				return null;
			}
			return new PointerDrag(go, ScreenPointOf(go, x, y));
		}

		/// A whole drag of `delta` screen pixels in `steps` moves, with no frame between them.
		public static bool Drag(GameObject go, Vector2 delta, int steps = 5)
		{
			PointerDrag drag = BeginDrag(go);
			if (drag == null)
			{
				return false;
			}
			steps = Mathf.Max(1, steps);
			for (int i = 0; i < steps; i++)
			{
				drag.Move(delta / steps);
			}
			drag.End();
			return true;
		}

		/// Types text into the input field on go (or below it): focus, replace the content key by key, end the edit.
		public static bool Type(GameObject go, string text)
		{
			if (go == null || !go.activeInHierarchy)
			{
				return false;
			}
			InputField field = go.GetComponentInChildren<InputField>();
			TMP_InputField tmpField = field == null ? go.GetComponentInChildren<TMP_InputField>() : null;
			if (field == null && tmpField == null)
			{
				return false;
			}
			GameObject target = field != null ? field.gameObject : tmpField.gameObject;
			Click(target);
			if (field != null)
			{
				if (!field.isFocused)
				{
					return false;
				}
				string typed = string.Empty;
				field.text = string.Empty;
				foreach (char c in text ?? string.Empty)
				{
					typed += c;
					field.text = typed;
					typed = field.text;
				}
				field.DeactivateInputField();
			}
			else
			{
				if (!tmpField.isFocused)
				{
					return false;
				}
				string typed = string.Empty;
				tmpField.text = string.Empty;
				foreach (char c in text ?? string.Empty)
				{
					typed += c;
					tmpField.text = typed;
					typed = tmpField.text;
				}
				tmpField.DeactivateInputField();
			}
			return true;
		}

		/// The UI state of go's components in one line (texts, toggles, values, interactable), empty when it has none.
		public static string Describe(GameObject go)
		{
			StringBuilder sb = new StringBuilder();
			if (go == null)
			{
				return string.Empty;
			}
			foreach (Component c in go.GetComponents<Component>())
			{
				if (c is InputField)
				{
					InputField f = (InputField)c;
					sb.Append(" InputField=\"").Append(f.text).Append('"').Append(f.isFocused ? " (focused)" : "");
				}
				else if (c is TMP_InputField)
				{
					TMP_InputField f = (TMP_InputField)c;
					sb.Append(" TMP_InputField=\"").Append(f.text).Append('"').Append(f.isFocused ? " (focused)" : "");
				}
				else if (c is Toggle)
				{
					sb.Append(" Toggle=").Append(((Toggle)c).isOn ? "on" : "off");
				}
				else if (c is Slider)
				{
					sb.Append(" Slider=").Append(((Slider)c).value);
				}
				else if (c is Scrollbar)
				{
					sb.Append(" Scrollbar=").Append(((Scrollbar)c).value);
				}
				else if (c is Button)
				{
					sb.Append(" Button");
				}
				else if (c is ScrollRect)
				{
					sb.Append(" ScrollRect=").Append(((ScrollRect)c).normalizedPosition);
				}
				else if (c is Text)
				{
					sb.Append(" Text=\"").Append(((Text)c).text).Append('"');
				}
				else if (c is TMP_Text)
				{
					sb.Append(" TMP=\"").Append(((TMP_Text)c).text).Append('"');
				}
				else if (c is Image && ((Image)c).sprite != null)
				{
					sb.Append(" Image=").Append(((Image)c).sprite.name);
				}
				if (c is Selectable && !((Selectable)c).IsInteractable())
				{
					sb.Append(" (not interactable)");
				}
				if (c is Behaviour && c is UIBehaviour && !((Behaviour)c).enabled)
				{
					sb.Append(" (disabled)");
				}
			}
			return sb.ToString().Trim();
		}
	}
}
