/*
 * Runs the colour part of the toolbox: preset swatches, a palette button and a black-and-white
 * button, each with its own highlight frame, and a ColorPicker whose events are hooked up in
 * Start. A preset click feeds the swatch colour into the picker, while the palette and BW clicks
 * open the picker in the matching mode. When the picker raises PickColor, the colour is stored in
 * currentColor and sent as SelectColorIC. The frame helpers ensure that only one kind of highlight
 * shows at a time. The other serialized buttons, blockers, arrows and icon animators are only
 * handed out through properties.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using DG.Tweening;
using System.Collections;

namespace CYDAVIK.ArtActivities.UI
{
	public class ToolSet : MonoBehaviour 
	{
		private const string PREFAB_NAME_TABLET =  "ToolSetTablet";
		private const string PREFAB_NAME_PHONE = "ToolSetPhone";
		private const string CONTAINER_NAME_TABLET = "ToolSetTablet";
		private const string CONTAINER_NAME_PHONE = "ToolSetPhone";
		
		/// <summary>
		/// Delay in seconds that QueuePlayVo waits between a preset being touched and its voiceover
		/// playing.
		/// </summary>
		private const float TAP_AND_HOLD_DURATION = 0.5f;

		[SerializeField]
		private NavigationSwipableScrollList m_toolNavigationList;
		[SerializeField]
		private NavigationSwipableScrollList m_colorModeNavigationList;
		[SerializeField]
		private RectTransform m_toolContainerIcon;
		[SerializeField]
		private Button m_undoButton;
		[SerializeField]
		private Button m_clearButton;
		[SerializeField]
		private Button m_doneButton;
		[SerializeField]
		private GameObject[] m_colorPresets;
		/// <summary>
		/// Index-aligned with m_colorPresets. HighlightColor reads frame i for preset i, so this
		/// array must be at least as long as m_colorPresets.
		/// </summary>
		[SerializeField]
		private GameObject[] m_colorPresetFrames;
		[SerializeField]
		private ColorPicker m_colorPicker;
		[SerializeField]
		private Button m_buttonPallete;
		[SerializeField]
		private Button m_buttonBW;
		[SerializeField]
		private GameObject m_frameSelectedToolContainer;
		[SerializeField]
		private GameObject m_buttonPalleteFrame;
		[SerializeField]
		private GameObject m_buttonBWFrame;
		[SerializeField]
		private GameObject m_toolNavigationBlocker;
		[SerializeField]
		private GameObject m_coloringModeBlocker;
		[SerializeField]
		private GameObject m_noColoringMode;
        [SerializeField]
	    private IconAnimatorMaterialAnimator m_animColorFilling;
        [SerializeField]
        private IconAnimatorBucketRotator m_animBucketRotating;
        [SerializeField]
        private IconAnimatorMaterialAnimator m_animFreeColoring;
        [SerializeField]
        private IconAnimatorPencilMover m_animPencilFreeColoring;
        [SerializeField]
        private IconAnimatorMaterialAnimator m_animMaskedColoring;
        [SerializeField]
        private IconAnimatorPencilMover m_animPencilMaskedColoring;
        [SerializeField]
        private IconAnimatorMaterialAnimator m_animUndoButton;
        [SerializeField]
        private IconAnimatorBinLidRotator m_animClearButton;

		[SerializeField]
		private Image m_textModeImage;
		[SerializeField]
		private GameObject m_leftArrowDrawingMode;
		[SerializeField]
		private GameObject m_rightArrowDrawingMode;
		[SerializeField]
		private GameObject m_leftArrowToolNavigation;
		[SerializeField]
		private GameObject m_rightArrowToolNavigation;
        
		/// <summary>
		/// Assigned only in OnPickColor, so it reflects the last colour the picker reported. Before
		/// the first PickColor it is the default Color with every component zero.
		/// </summary>
		private Color m_currentColor;


        public NavigationSwipableScrollList toolNavigationList {get{return m_toolNavigationList;} set{m_toolNavigationList = value;}}

        public NavigationSwipableScrollList colorModeNavigationList { get { return m_colorModeNavigationList; } set { m_colorModeNavigationList = value; } }
		public RectTransform toolContainerIcon { get { return m_toolContainerIcon; } set { m_toolContainerIcon = value; } }

		public Button undoButton { get { return m_undoButton; } set { m_undoButton = value; } }
		
		public Button clearButton { get { return m_clearButton; } set { m_clearButton = value; } }
		
		public Button doneButton {get{ return m_doneButton; } set {m_doneButton = value; } }

        public IconAnimatorMaterialAnimator animColorFilling { get { return m_animColorFilling; } set { m_animColorFilling = value; } }
        public IconAnimatorBucketRotator animBucketRotating { get { return m_animBucketRotating; } set { m_animBucketRotating = value; } }
        public IconAnimatorMaterialAnimator animFreeColoring { get { return m_animFreeColoring; } set { m_animFreeColoring = value; } }
        public IconAnimatorPencilMover animPencilFreeColoring { get { return m_animPencilFreeColoring; } set { m_animPencilFreeColoring = value; } }
        public IconAnimatorMaterialAnimator animMaskedColoring { get { return m_animMaskedColoring; } set { m_animMaskedColoring = value; } }
        public IconAnimatorPencilMover animPencilMaskedColoring { get { return m_animPencilMaskedColoring; } set { m_animPencilMaskedColoring = value; } }
        public IconAnimatorMaterialAnimator animUndoButton { get { return m_animUndoButton; } set { m_animUndoButton = value; } }
        public IconAnimatorBinLidRotator animClearButton { get { return m_animClearButton; } set { m_animClearButton = value; } }

		public Color currentColor { get { return m_currentColor; } }

		/// <summary>
		/// Each getter reads the scroll list's selected index at call time, so the lists must
		/// already be assigned.
		/// </summary>
		public int indexItemToolGroup {get{return m_toolNavigationList.itemSelectedIndex;} }
		public int indexItemColorMode {get{return m_colorModeNavigationList.itemSelectedIndex;} }
		
		public GameObject coloringModeBlocker {get{return m_coloringModeBlocker;} set{m_coloringModeBlocker = value;}}
		
		public GameObject toolNavigationBlocker {get{return m_toolNavigationBlocker;} set{m_toolNavigationBlocker = value;}}
		
		public GameObject noColoringMode {get{return m_noColoringMode;} set{m_noColoringMode = value;}}
        
		public GameObject frameSelectedToolContainer { get { return m_frameSelectedToolContainer; } set { m_frameSelectedToolContainer = value; } }
		
		public Image TextModeImage { get { return m_textModeImage; } set { m_textModeImage = value; } }
		
		public GameObject leftArrowDrawingMode {get{return m_leftArrowDrawingMode;} set{m_leftArrowDrawingMode = value;}}
		public GameObject rightArrowDrawingMode {get{return m_rightArrowDrawingMode;} set{m_rightArrowDrawingMode = value;}}
		public GameObject leftArrowToolNavigation {get{return m_leftArrowToolNavigation;} set{m_leftArrowToolNavigation = value;}}
		public GameObject rightArrowToolNavigation {get{return m_rightArrowToolNavigation;} set{m_rightArrowToolNavigation = value;}}
		
		/// <summary>
		/// Find later searches by the container name set here, and the tablet and phone names are
		/// switched as a pair.
		/// </summary>
		public static ToolSet Create(Transform parent)
		{
			string prefabName = PREFAB_NAME_TABLET;
			string containerName = CONTAINER_NAME_TABLET;
			
			if (QualityManager.GetDeviceType () == HandheldType.PHONE) 
			{
				prefabName =  PREFAB_NAME_PHONE;
				containerName = CONTAINER_NAME_PHONE;
			}
			
			GameObject container = Instantiate(Resources.Load(prefabName)) as GameObject;
			container.name = containerName;
			container.transform.SetParent(parent,false);
			
			ToolSet toolSet = container.GetComponent<ToolSet>();
			return toolSet;
		}
		
		public static ToolSet Find()
		{
			string containerName = CONTAINER_NAME_TABLET;
			if (QualityManager.GetDeviceType () == HandheldType.PHONE) 
			{
				containerName = CONTAINER_NAME_PHONE;
			}
			// GameObject.Find ignores inactive objects, so null comes back while the tool set's
			// object is deactivated.
			GameObject container = GameObject.Find(containerName);
			ToolSet toolSet = null;
			if(container != null)
			{
				toolSet = container.GetComponent<ToolSet>();
			}
			return toolSet;
		}

		private void Start()
		{
			// The handlers are attached in Start, so picker events raised before then do not reach
			// this component.
			m_colorPicker.PickColor += new ColorPicker.ColorDelegate(OnPickColor);
			m_colorPicker.ChangeHue += new ColorPicker.ColorDelegate(OnChangeHue);
			m_colorPicker.Open += new ColorPicker.ColorPickerActionDelegate(OnColorPickerOpen);
			m_colorPicker.Close += new ColorPicker.ColorPickerActionDelegate(OnColorPickerClose);
			
			// Every highlight frame and blocker starts hidden, so nothing appears selected until a
			// click or HighlightColor lights a frame.
			m_buttonPalleteFrame.SetActive(false);
			m_buttonBWFrame.SetActive(false);
			
			m_coloringModeBlocker.SetActive(false);
			m_toolNavigationBlocker.SetActive(false);
			m_noColoringMode.SetActive(false);
			m_frameSelectedToolContainer.SetActive(false);
		}
		
		private void OnColorPickerOpen()
		{
			m_colorPicker.gameObject.SetActive(true);
		}
		
		private void OnColorPickerClose()
		{
			m_colorPicker.ClosePanel();
		}
		
		private void OnPickColor(Color color)
		{
			m_currentColor = color;
			// SelectColorIC always receives 0 as its first argument here, whichever control
			// produced the colour.
			Facade.instance.Run(new SelectColorIC(0, color));
		}
		
		private void OnChangeHue(Color color)
		{
			// The palette button takes the highlight on a hue change only when the picker is in
			// palette mode. The activeSelf test stops the preset frames from being cleared again
			// once the palette frame is already showing.
			if(m_colorPicker.currentState == ColorPicker.CLICK_STATE.PALETTE_COLOR)
			{
				if(!m_buttonPalleteFrame.activeSelf)
				{
					SetFramePalette();	
				}
			}
		}
		
		#region colorPresetsFrame
		/// <summary>
		/// Shows frame index and hides every other preset frame together with the palette and BW
		/// frames. An index of -1 or one past the end leaves no highlight at all.
		/// </summary>
		private void SetCurrentColorFrame(int index)
		{
			for(int i = 0; i < m_colorPresetFrames.Length; i++)
			{
				if(index == i)
				{
					m_colorPresetFrames[i].SetActive(true);
				}
				else
				{
					m_colorPresetFrames[i].SetActive(false);
				}
			}
			
			m_buttonPalleteFrame.SetActive(false);
			m_buttonBWFrame.SetActive(false);
		}
		
		private void SetFramePalette()
		{
			m_buttonPalleteFrame.SetActive(true);
			m_buttonBWFrame.SetActive(false);
			
			foreach (GameObject frame in m_colorPresetFrames)
			{
				frame.SetActive(false);
			}
		}
		
		private void SetFrameBW()
		{
			m_buttonPalleteFrame.SetActive(false);
			m_buttonBWFrame.SetActive(true);
			
			foreach (GameObject frame in m_colorPresetFrames)
			{
				frame.SetActive(false);
			}
		}
		
		public void HighlightColor(Color color)
		{
			// Unity's Color equality is used, which accepts tiny differences between colours. If
			// two presets match, the later one ends up framed, because each match switches the
			// others off. If none matches, every preset frame goes dark while the palette or BW
			// frame keeps its state.
			for(int i = 0; i < m_colorPresets.Length; i++)
			{
				Color colorPreset = m_colorPresets[i].GetComponent<Image>().color;
				if (color == colorPreset) 
				{
					SetCurrentColorFrame (i);
				} 
				else 
				{
					m_colorPresetFrames [i].SetActive (false);
				}
			}
		}
		#endregion

		#region onClickActions
		public void OnPalleteColorClick(GameObject sender)
		{
			SetFramePalette();
			m_colorPicker.OpenColorPickPanel();
		}

		public void OnPalleteBlackWhiteClick(GameObject sender)
        {
			SetFrameBW();
			m_colorPicker.OpenBlackWhitePickPanel();
		}

		public void OnColorPresetTouchDown(GameObject sender)
		{
			// Only presets with a ColorSoundInfo get a voiceover. The coroutine belongs to that
			// component, so disabling or destroying its object within 0.5 s stops it before it
			// plays.
			ColorSoundInfo soundInfo = sender.GetComponent<ColorSoundInfo>();
			if(soundInfo != null)
			{
				IEnumerator queueVo = QueuePlayVo(soundInfo);
				soundInfo.StartCoroutine(queueVo);
			}
		}
		
		private IEnumerator QueuePlayVo(ColorSoundInfo soundInfo)
		{
			yield return new WaitForSeconds(TAP_AND_HOLD_DURATION);
			soundInfo.PlayVoiceover();
		}
        
		public void OnColorPresetClick(GameObject sender)
		{
			// sender has to be an element of m_colorPresets. Its Image colour is passed to the
			// picker, and then that preset's frame is lit.
			int index = System.Array.IndexOf (m_colorPresets, sender);
			
			Color colorPreset = m_colorPresets[index].GetComponent<Image>().color;
			m_colorPicker.UpdateSingleColor(colorPreset);
			
			SetCurrentColorFrame(index);
		}
		
		#endregion
	}
	
	public class BlockerDragController : MonoBehaviour, IDragHandler
	{
		/// <summary>
		/// The empty IDragHandler implementation makes this object the receiver for drags that
		/// start on it, so they are not handed to a drag handler further up its hierarchy.
		/// </summary>
		public void OnDrag(PointerEventData eventData)
		{}
	}
}
