/*
 * Stand-in for Unity's UI Selectable (with ColorBlock and SpriteState), written from the app's
 * callers: interactable, transition, targetGraphic, image, colors, spriteState, Select and
 * IsInteractable (false under a CanvasGroup that is not interactable). A pointer down selects it in
 * the EventSystem (the app reads currentSelectedGameObject in its click handlers); the colour tint /
 * sprite swap of its state is applied to the target graphic at once (no fading headless). With no
 * target graphic set, it takes the Graphic on its object, as the editor does when the component is added.
 */
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[Serializable]
	public struct ColorBlock
	{
		[SerializeField]
		private Color m_NormalColor;
		[SerializeField]
		private Color m_HighlightedColor;
		[SerializeField]
		private Color m_PressedColor;
		[SerializeField]
		private Color m_DisabledColor;
		[SerializeField]
		private float m_ColorMultiplier;
		[SerializeField]
		private float m_FadeDuration;

		public Color normalColor { get { return m_NormalColor; } set { m_NormalColor = value; } }
		public Color highlightedColor { get { return m_HighlightedColor; } set { m_HighlightedColor = value; } }
		public Color pressedColor { get { return m_PressedColor; } set { m_PressedColor = value; } }
		public Color disabledColor { get { return m_DisabledColor; } set { m_DisabledColor = value; } }
		public float colorMultiplier { get { return m_ColorMultiplier; } set { m_ColorMultiplier = value; } }
		public float fadeDuration { get { return m_FadeDuration; } set { m_FadeDuration = value; } }

		public static ColorBlock defaultColorBlock
		{
			get
			{
				ColorBlock c = new ColorBlock();
				c.m_NormalColor = new Color32(255, 255, 255, 255);
				c.m_HighlightedColor = new Color32(245, 245, 245, 255);
				c.m_PressedColor = new Color32(200, 200, 200, 255);
				c.m_DisabledColor = new Color32(200, 200, 200, 128);
				c.m_ColorMultiplier = 1.0f;
				c.m_FadeDuration = 0.1f;
				return c;
			}
		}
	}

	[Serializable]
	public struct SpriteState
	{
		[SerializeField]
		private Sprite m_HighlightedSprite;
		[SerializeField]
		private Sprite m_PressedSprite;
		[SerializeField]
		private Sprite m_DisabledSprite;

		public Sprite highlightedSprite { get { return m_HighlightedSprite; } set { m_HighlightedSprite = value; } }
		public Sprite pressedSprite { get { return m_PressedSprite; } set { m_PressedSprite = value; } }
		public Sprite disabledSprite { get { return m_DisabledSprite; } set { m_DisabledSprite = value; } }
	}

	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
	{
		public enum Transition { None = 0, ColorTint = 1, SpriteSwap = 2, Animation = 3 }

		protected enum SelectionState { Normal = 0, Highlighted = 1, Pressed = 2, Disabled = 3 }

		private static readonly List<Selectable> s_List = new List<Selectable>();

		[SerializeField]
		private Transition m_Transition = Transition.ColorTint;
		[SerializeField]
		private ColorBlock m_Colors = ColorBlock.defaultColorBlock;
		[SerializeField]
		private SpriteState m_SpriteState;
		[SerializeField]
		private bool m_Interactable = true;
		[SerializeField]
		private Graphic m_TargetGraphic;

		private bool m_PointerInside;
		private bool m_PointerDown;
		private bool m_HasSelection;

		public static List<Selectable> allSelectables
		{
			get { return s_List; }
		}

		public Transition transition
		{
			get { return m_Transition; }
			set
			{
				m_Transition = value;
				OnSetProperty();
			}
		}

		public ColorBlock colors
		{
			get { return m_Colors; }
			set
			{
				m_Colors = value;
				OnSetProperty();
			}
		}

		public SpriteState spriteState
		{
			get { return m_SpriteState; }
			set
			{
				m_SpriteState = value;
				OnSetProperty();
			}
		}

		public Graphic targetGraphic
		{
			get { return m_TargetGraphic; }
			set
			{
				m_TargetGraphic = value;
				OnSetProperty();
			}
		}

		public bool interactable
		{
			get { return m_Interactable; }
			set
			{
				if (m_Interactable == value)
				{
					return;
				}
				m_Interactable = value;
				EventSystem es = EventSystem.existing;
				if (!m_Interactable && es != null && es.currentSelectedGameObject == gameObject)
				{
					es.SetSelectedGameObject(null);
				}
				OnSetProperty();
			}
		}

		public Image image
		{
			get { return m_TargetGraphic as Image; }
			set { m_TargetGraphic = value; }
		}

		protected Selectable() { }

		protected override void Awake()
		{
			base.Awake();
			if (m_TargetGraphic == null)
			{
				m_TargetGraphic = GetComponent<Graphic>();
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			s_List.Add(this);
			DoStateTransition(currentSelectionState, true);
		}

		protected override void OnDisable()
		{
			s_List.Remove(this);
			m_PointerInside = false;
			m_PointerDown = false;
			m_HasSelection = false;
			base.OnDisable();
		}

		public virtual bool IsInteractable()
		{
			return m_Interactable && CanvasGroup.Allows(transform, true);
		}

		protected SelectionState currentSelectionState
		{
			get
			{
				if (!IsInteractable())
				{
					return SelectionState.Disabled;
				}
				if (m_PointerDown && m_PointerInside)
				{
					return SelectionState.Pressed;
				}
				if (m_HasSelection || m_PointerInside)
				{
					return SelectionState.Highlighted;
				}
				return SelectionState.Normal;
			}
		}

		private void OnSetProperty()
		{
			DoStateTransition(currentSelectionState, true);
		}

		protected virtual void DoStateTransition(SelectionState state, bool instant)
		{
			if (!gameObject.activeInHierarchy || m_TargetGraphic == null)
			{
				return;
			}
			switch (m_Transition)
			{
				case Transition.ColorTint:
					Color tint;
					switch (state)
					{
						case SelectionState.Highlighted: tint = m_Colors.highlightedColor; break;
						case SelectionState.Pressed: tint = m_Colors.pressedColor; break;
						case SelectionState.Disabled: tint = m_Colors.disabledColor; break;
						default: tint = m_Colors.normalColor; break;
					}
					m_TargetGraphic.CrossFadeColor(tint * m_Colors.colorMultiplier, instant ? 0f : m_Colors.fadeDuration, true, true);
					break;
				case Transition.SpriteSwap:
					Image targetImage = image;
					if (targetImage != null)
					{
						Sprite swap = null;
						switch (state)
						{
							case SelectionState.Highlighted: swap = m_SpriteState.highlightedSprite; break;
							case SelectionState.Pressed: swap = m_SpriteState.pressedSprite; break;
							case SelectionState.Disabled: swap = m_SpriteState.disabledSprite; break;
						}
						targetImage.overrideSprite = swap;
					}
					break;
			}
		}

		private void EvaluateAndTransition()
		{
			if (IsActive())
			{
				DoStateTransition(currentSelectionState, false);
			}
		}

		public virtual void Select()
		{
			if (EventSystem.current == null || EventSystem.current.alreadySelecting)
			{
				return;
			}
			EventSystem.current.SetSelectedGameObject(gameObject);
		}

		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
			{
				return;
			}
			if (IsInteractable() && EventSystem.current != null)
			{
				EventSystem.current.SetSelectedGameObject(gameObject, eventData);
			}
			m_PointerDown = true;
			EvaluateAndTransition();
		}

		public virtual void OnPointerUp(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
			{
				return;
			}
			m_PointerDown = false;
			EvaluateAndTransition();
		}

		public virtual void OnPointerEnter(PointerEventData eventData)
		{
			m_PointerInside = true;
			EvaluateAndTransition();
		}

		public virtual void OnPointerExit(PointerEventData eventData)
		{
			m_PointerInside = false;
			EvaluateAndTransition();
		}

		public virtual void OnSelect(BaseEventData eventData)
		{
			m_HasSelection = true;
			EvaluateAndTransition();
		}

		public virtual void OnDeselect(BaseEventData eventData)
		{
			m_HasSelection = false;
			EvaluateAndTransition();
		}
	}
}
