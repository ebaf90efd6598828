/*
 * Drives a slide-in color picker panel whose tone swatches, spectrum image and hue slider follow
 * one current color, with separate remembered colors for a color palette and a black-and-white
 * palette chosen by the click state. Framework commands, the open methods and UpdateSingleColor
 * all route through UpdateColor, which stores the color for the current state, swaps the spectrum
 * sprite, restores the saved selection frame, recolors the swatches and moves the slider. Swatch
 * clicks and slider moves update swatches and raise events for listeners. Opening and closing
 * tween the RectTransform pivot under fixed ids, so each new transition kills the pending one
 * first.
 */
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.DataParsers;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Settings;
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CYDAVIK.ArtActivities.UI
{
    /// <summary>
    /// Receives SelectColorOC and StartActivityOC through the IMonoListener interfaces; both
    /// handlers return 0f.
    /// </summary>
    public class ColorPicker : MonoBehaviour, IMonoListener<SelectColorOC>, IMonoListener<StartActivityOC>
    {
        /// <summary>
        /// NONE holds until an open or update method sets a state; the state picks which remembered
        /// palette color UpdateColor and OnButtonToneClick write, which saved frame is shown, and
        /// whether UpdateColor raises PickColor.
        /// </summary>
        public enum CLICK_STATE
        {
            NONE = 0,
            SINGLE_COLOR,
            PALETTE_COLOR,
            PALETTE_BLACK_WHITE
        }

        public delegate void ColorDelegate(Color color);
        public delegate void ColorPickerActionDelegate();

        /// <summary>
        /// Create renames each instance to one of these names and Find looks it up by the same
        /// name, so both methods must keep the same phone/tablet choice.
        /// </summary>
        private const string CONTAINER_NAME_TABLET = "ColorPickerTablet";
        private const string CONTAINER_NAME_PHONE = "ColorPickerPhone";

        /// <summary>
        /// Green given as 0–255 channel values divided by 255; Awake uses it to seed both the
        /// current color and the color palette.
        /// </summary>
        public static readonly Color DEFAULT_COLOR = new Color(29 / 255f, 138 / 255f, 29 / 255f);
        public static readonly string PREFAB_NAME_TABLET = "ColorPickerTablet";
        public static readonly string PREFAB_NAME_PHONE = "ColorPickerPhone";

        /// <summary>
        /// Raised by UpdateColor only in SINGLE_COLOR state, but by OnButtonToneClick in every
        /// state.
        /// </summary>
        public event ColorDelegate PickColor;
        /// <summary>
        /// Raised on slider moves with the selected swatch's color after the swatches are
        /// recolored, not with the sampled pixel itself.
        /// </summary>
        public event ColorDelegate ChangeHue;
        public event ColorPickerActionDelegate Open;
        public event ColorPickerActionDelegate Close;
        public event ColorPickerActionDelegate SlectToneFromPalette;

        [SerializeField] private Image m_colorPickArea;
        [SerializeField] private GameObject m_colorPickPanel;
        [SerializeField] private Slider m_huePickSlider;
        [SerializeField] private Button m_closeButton;
        /// <summary>
        /// Parallel arrays: frame i marks tone i, and loops bounded by m_colorTones.Length index
        /// m_colorToneFrames, so the frame array needs at least as many entries.
        /// </summary>
        [SerializeField] private GameObject [] m_colorTones;
        [SerializeField] private GameObject [] m_colorToneFrames;

        /// <summary>
        /// Index into m_colorTones; Start sets it to the middle, and a swatch click sets it through
        /// Array.IndexOf, which gives -1 for a sender not in the array.
        /// </summary>
        private int m_currentSelectedTone;
        private bool m_isOpen;
        private CLICK_STATE m_currentState;
        /// <summary>
        /// Set by the first SelectColorOC so that later ones are ignored.
        /// </summary>
        private bool m_initializeColorAtFirst;
        private Color m_currentColor;
        /// <summary>
        /// Last color used in each palette, restored when that palette is reopened;
        /// UpdateSingleColor resets the black-and-white one to black.
        /// </summary>
        private Color m_colorPalette;
        private Color m_bwPalette;
        private Sprite m_colorSpectrumSprite;
        private Sprite m_bwSpectrumSprite;
        private Tween m_openPanelTween;
        private Tween m_closePanelTween;
        #region public param
        public Button closeButton { get { return m_closeButton; } }
        public bool isOpen { get { return m_isOpen; } }
        public CLICK_STATE currentState { get { return m_currentState; } }
        #endregion
        #region private param
        /// <summary>
        /// While false, OnColorPickSliderValueChange does nothing; UpdateSliderPosition clears it
        /// in PALETTE_COLOR state before moving the slider and sets it back afterwards.
        /// </summary>
        private bool m_canChangeSliderColor = true;
        /// <summary>
        /// Saved selection frame per palette, -1 for none; UpdateColor shows the saved one while
        /// that palette's state is active, and UpdateSingleColor clears both.
        /// </summary>
        private int m_selectedFrameBW = -1;
        private int m_selectedFrameColor = -1;
        /// <summary>
        /// Ids given to the open and close tweens so DOTween.Kill can stop either by name.
        /// </summary>
        private string m_openPanelTweenId = "openPanel";
        private string m_closePanelTweenId = "closePanel";
        #endregion

        #region MonoBehaviour
        void Awake()
        {
            m_closeButton.onClick.AddListener(OnCloseColorPickPanel);
            m_currentColor = DEFAULT_COLOR;
            m_colorPalette = DEFAULT_COLOR;
            m_bwPalette = Color.black;

            // Event trigger for checking if user has clicked on hue picker slider
            EventTrigger changeColorController = m_huePickSlider.GetComponentInParent<EventTrigger>();
            // Pressing the slider hides every swatch frame; GetComponentInParent searches the
            // slider and its ancestors, so an EventTrigger must exist there.
            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerDown;
            entry.callback.AddListener((eventData) =>
            {
                ClearFramesOnColorTones();
            });
            changeColorController.triggers.Add(entry);
        }

        void Start()
        {
            // The middle swatch is the default selection, e.g. 7 tones give index 3, the same slot
            // UpdateTones fills with the exact color.
            m_currentSelectedTone = m_colorTones.Length / 2;
            // The panel stays hidden until OpenPanel activates it, and all frames start hidden
            // too.
            gameObject.SetActive(false);
            foreach (GameObject toneFrame in m_colorToneFrames)
            {
                toneFrame.SetActive(false);
            }

            // The pick area's rect size, passed through ColorUtil.ConvertNPOTtoPOT, sizes both
            // generated spectra; the true flag builds the one SetSpectrum shows for gray colors.
            int imageWidth = ColorUtil.ConvertNPOTtoPOT((int)m_colorPickArea.rectTransform.rect.width);
            int imageHeight = ColorUtil.ConvertNPOTtoPOT((int)m_colorPickArea.rectTransform.rect.height);
            Texture2D colorSpectrumTexture = ColorUtil.GenerateHSVTexture(imageWidth, imageHeight, false);
            Texture2D bwSpectrumTexture = ColorUtil.GenerateHSVTexture(imageWidth, imageHeight, true);

            // Each sprite spans its whole texture with a centered pivot.
            m_colorSpectrumSprite = Sprite.Create(colorSpectrumTexture, new Rect(0f, 0f, colorSpectrumTexture.width, colorSpectrumTexture.height), new Vector2(0.5f, 0.5f));
            m_bwSpectrumSprite = Sprite.Create(bwSpectrumTexture, new Rect(0f, 0f, bwSpectrumTexture.width, bwSpectrumTexture.height), new Vector2(0.5f, 0.5f));
        }

        void OnDestroy()
        {
            // Both textures and sprites are created at runtime in Start, so they are destroyed
            // here; the texture is read from the sprite before the sprite itself is destroyed.
            if (m_colorSpectrumSprite)
            {
                Destroy(m_colorSpectrumSprite.texture);
                Destroy(m_colorSpectrumSprite);
            }

            if (m_bwSpectrumSprite)
            {
                Destroy(m_bwSpectrumSprite.texture);
                Destroy(m_bwSpectrumSprite);
            }
        }
        #endregion

        #region Framework handlers
        /// <summary>
        /// Update the current color only once at first
        /// </summary>
        public virtual float HandleOC(SelectColorOC command)
        {
            if (!m_initializeColorAtFirst)
            {
                UpdateColor(command.newColor);
                m_initializeColorAtFirst = true;
            }
            return 0f;
        }

        public float HandleOC(StartActivityOC command)
        {
            // Expects the document to be a DrawingDocument, since the as cast gives null for any
            // other type.
            DrawingDocument drawingDocument = command.document as DrawingDocument;
            // Unlike SelectColorOC, every activity start applies the document's primary color.
            UpdateColor(drawingDocument.primaryColor);
            return 0f;
        }
        #endregion

        #region Button HandlerMethods
        public void OnSliderPointerUp()
        {
        }
        #endregion

        #region Overridable methods
        /// <summary>
        /// A color whose channels are all equal, such as (0.5, 0.5, 0.5), has no hue and gets the
        /// grayscale spectrum; (0.2, 0.5, 0.2) gets the color spectrum.
        /// </summary>
        private void SetSpectrum(Color color)
        {
            float min = Math.Min(color.r, Math.Min(color.g, color.b));
            float max = Math.Max(color.r, Math.Max(color.g, color.b));

            if(min == max)
            {
                m_colorPickArea.sprite = m_bwSpectrumSprite;
            }
            else
            {
                m_colorPickArea.sprite = m_colorSpectrumSprite;
            }

            // Both sprites are null until Start has built them, so the name is set only when one
            // exists.
            if (m_colorPickArea.sprite != null)
            {
                m_colorPickArea.sprite.name = "colorpickarea";
            }
        }
        #endregion

        #region Publics
        public void OpenPanel()
        {
            // Repeat calls while already open do nothing.
            if (!m_isOpen)
            {
                // Killing without completing keeps a pending close tween's OnComplete from
                // deactivating the object during the open.
                DOTween.Kill(m_openPanelTweenId, false);
                DOTween.Kill(m_closePanelTweenId, false);

                // Slides the panel by moving its pivot to (1, 0.5) over 0.5 seconds; the object is
                // activated right away so the slide is visible.
                m_openPanelTween = DOTween.To(() => GetComponent<RectTransform>().pivot,
                x => GetComponent<RectTransform>().pivot = x,
                new Vector2(1f, 0.5f),
                0.5f);
                m_openPanelTween.SetId(m_openPanelTweenId);

                m_isOpen = true;
                gameObject.SetActive(true);
            }
        }

        public void ClosePanel()
        {
            if (m_isOpen)
            {
                DOTween.Kill(m_openPanelTweenId, false);
                DOTween.Kill(m_closePanelTweenId, false);

                // Moves the pivot back to (0, 0.5) and deactivates the object only when the tween
                // completes.
                m_closePanelTween = DOTween.To(() => GetComponent<RectTransform>().pivot,
                x => GetComponent<RectTransform>().pivot = x,
                new Vector2(0f, 0.5f),
                0.5f).OnComplete(() =>
                {
                    gameObject.SetActive(false);
                });
                m_closePanelTween.SetId(m_closePanelTweenId);

                // Marked closed at once, so OpenPanel during the slide kills this tween and
                // reopens.
                m_isOpen = false;
            }
        }

        private void ClearFramesOnColorTones()
        {
            for (int i = 0; i < m_colorTones.Length; i++)
            {
                m_colorToneFrames[i].SetActive(false);
            }
        }

        /// <summary>
        /// The middle swatch gets the exact color; swatches before it keep hue and saturation and
        /// darken in equal steps down to a floor of 0.18, and swatches after it keep hue, lose
        /// saturation and gain brightness, clamped to 0 and 1.
        /// </summary>
        private void UpdateTones(Color color)
        {
            float hue = 0f;
            float saturation = 0f;
            float bright = 0f;
            HsvColor hsv = ColorUtil.ConvertRgbToHsv(color);
            hue = (float)hsv.H;
            saturation = (float)hsv.S;
            bright = (float)hsv.V;
            // Step sizes after the middle: a saturation or brightness of at least 0.5 spreads over
            // a full range of 1, a lower one only over its distance to 1.
            float saturationOffset = (1 - saturation <= 0.5) ? 1 : 1 - saturation;
            float brightnessOffset = (1 - bright <= 0.5) ? 1 : 1 - bright;

            m_colorTones[m_colorTones.Length / 2].GetComponent<Image>().color = color;
            for (int i = 0; i < m_colorTones.Length; i++)
            {
                int currentIndex = i + 1;
                float newHue = 0;
                float newSaturation = 0;
                float newBrightness = 0;
                // A 1-based middle position matching currentIndex, so the middle slot enters
                // neither branch and is skipped below. With 7 tones, S 0.6 and V 0.4: middleIndex
                // is 4, left brightness is 0.1 raised to 0.18, then 0.2 and 0.3; right saturation
                // steps by 0.25 to 0.35, 0.1 and 0; right brightness steps by 0.15 to 0.55, 0.7
                // and 0.85.
                int middleIndex = m_colorTones.Length / 2 + 1;

                if (currentIndex < middleIndex)
                {
                    newHue = hue;
                    newSaturation = saturation;
                    newBrightness = bright - (bright / (middleIndex)) * (middleIndex - currentIndex);
                    newBrightness = (newBrightness < 0.18f) ? 0.18f : newBrightness;
                }
                else if (currentIndex > middleIndex)
                {
                    newHue = hue;
                    newSaturation = saturation - (saturationOffset / (middleIndex)) * (currentIndex - middleIndex);
                    newSaturation = (newSaturation < 0) ? 0 : newSaturation;
                    newBrightness = bright + (brightnessOffset / (middleIndex)) * (currentIndex - middleIndex);
                    newBrightness = (newBrightness > 1) ? 1 : newBrightness;
                }

                Color newColor = ColorUtil.ConvertHsvToRgb(newHue, newSaturation, newBrightness);
                if (i != m_colorTones.Length / 2)
                {
                    m_colorTones[i].GetComponent<Image>().color = newColor;
                }
            }
        }

        /// <summary>
        /// Returns the selected swatch's color, or Color.clear when the selection index is
        /// negative.
        /// </summary>
        private Color GetCurrentPalleteColor()
        {
            Color currentColor = Color.clear;
            if (m_currentSelectedTone >= 0)
            {
                currentColor = m_colorTones[m_currentSelectedTone].GetComponent<Image>().color;
            }

            return currentColor;
        }

        /// <summary>
        /// The central update path; the state must be set before calling, since it decides which
        /// palette stores the color, which saved frame is shown and whether PickColor fires.
        /// </summary>
        private void UpdateColor(Color color, bool useEvent = true)
        {
            m_currentColor = color;
            // In NONE state neither palette color is stored.
            if (m_currentState == CLICK_STATE.SINGLE_COLOR || m_currentState == CLICK_STATE.PALETTE_COLOR)
            {
                m_colorPalette = color;
            }
            else if (m_currentState == CLICK_STATE.PALETTE_BLACK_WHITE)
            {
                m_bwPalette = color;
            }
            SetSpectrum(color);

            // Only the saved frame of the active palette is shown; in SINGLE_COLOR or NONE every
            // frame is hidden.
            for (int i = 0; i < m_colorTones.Length; i++)
            {
                if (m_currentState == CLICK_STATE.PALETTE_COLOR && m_selectedFrameColor != -1 && m_selectedFrameColor == i)
                {
                    m_colorToneFrames[m_selectedFrameColor].SetActive(true);
                }
                else if (m_currentState == CLICK_STATE.PALETTE_BLACK_WHITE && m_selectedFrameBW != -1 && m_selectedFrameBW == i)
                {
                    m_colorToneFrames[m_selectedFrameBW].SetActive(true);
                }
                else
                {
                    m_colorToneFrames[i].SetActive(false);
                }
            }

            UpdateTones(color);

            if (PickColor != null && m_currentState == CLICK_STATE.SINGLE_COLOR)
            {
                PickColor(color);
            }

            UpdateSliderPosition(color);
        }

        /// <summary>
        /// Finds the first pixel of the displayed spectrum that matches the color and maps its
        /// index to a slider value; if none matches, the slider keeps its value.
        /// </summary>
        private void UpdateSliderPosition(Color color)
        {
            if (m_currentState == CLICK_STATE.PALETTE_COLOR)
            {
                m_canChangeSliderColor = false;
            }
            if (m_huePickSlider != null)
            {
                Color32[] argbColors = (m_colorPickArea.GetComponent<Image>().mainTexture as Texture2D).GetPixels32();
                HsvColor hsv = ColorUtil.ConvertRgbToHsv(color);
                float hueOffset = 2f;
                float brightnessOffset = 0.01f;
                float height = m_colorPickArea.rectTransform.sizeDelta.y / m_colorPickArea.GetComponent<Image>().mainTexture.height;

                for (int i = 0; i < argbColors.Length; i++)
                {
                    HsvColor tempHsv = ColorUtil.ConvertRgbToHsv(argbColors[i]);
                    // Fully saturated pixels match on hue within ±2, the others on brightness
                    // within ±0.01.
                    if (tempHsv.S == 1)
                    {
                        if (hsv.H > tempHsv.H - hueOffset && hsv.H < tempHsv.H + hueOffset)
                        {
                            // The factors reduce to i divided by the texture's pixel count; since
                            // GetPixels32 returns rows from the bottom up, a 256x256 texture
                            // matching at i 32768 (row 128) gives 0.5.
                            m_huePickSlider.value = i * height / m_colorPickArea.GetComponent<Image>().mainTexture.width / m_colorPickArea.rectTransform.sizeDelta.y;
                            break;
                        }
                    }
                    else if (hsv.V > tempHsv.V - brightnessOffset && hsv.V < tempHsv.V + brightnessOffset)
                    {
                        m_huePickSlider.value = i * height / m_colorPickArea.GetComponent<Image>().mainTexture.width / m_colorPickArea.rectTransform.sizeDelta.y;
                        break;
                    }
                }
                // Reset only when a slider exists.
                m_canChangeSliderColor = true;
            }
        }
        #endregion

        #region Statics
        /// <summary>
        /// Loads the phone or tablet prefab from Resources, renames the instance so Find can locate
        /// it, parents it without keeping world position, and adds a ColorPicker if the prefab has
        /// none.
        /// </summary>
        public static ColorPicker Create(Transform parent)
        {
            string prefabName = PREFAB_NAME_TABLET;
            string containerName = CONTAINER_NAME_TABLET;
            if (QualityManager.GetDeviceType() == HandheldType.PHONE)
            {
                prefabName = PREFAB_NAME_PHONE;
                containerName = CONTAINER_NAME_PHONE;
            }

            GameObject go = Instantiate(Resources.Load(prefabName)) as GameObject;
            go.name = containerName;
            go.transform.SetParent(parent, false);
            ColorPicker comp = go.GetComponent<ColorPicker>();
            if (comp == null)
            {
                comp = go.AddComponent<ColorPicker>();
            }
            return comp;
        }

        public static ColorPicker Find()
        {
            string containerName = CONTAINER_NAME_TABLET;
            if (QualityManager.GetDeviceType() == HandheldType.PHONE)
            {
                containerName = CONTAINER_NAME_PHONE;
            }
            // GameObject.Find returns only active objects, so a picker deactivated by Start or by
            // a finished close yields null.
            GameObject go = GameObject.Find(containerName);
            ColorPicker comp = null;
            if (go != null)
            {
                comp = go.GetComponent<ColorPicker>();
            }
            return comp;
        }
        #endregion

        #region Auto Methods
        public void OnColorPickSliderValueChange()
        {
            if (m_canChangeSliderColor)
            {
                // Samples column 1 at the row matching the slider (e.g. value 0.5 on a
                // 256-pixel-high texture reads row 128), then recolors the swatches around that
                // pixel; m_currentColor is left unchanged.
                Color color = m_colorPickArea.overrideSprite.texture.GetPixel(1, (int)(m_huePickSlider.value * m_colorPickArea.overrideSprite.texture.height));
                UpdateTones(color);
                if (ChangeHue != null)
                {
                    ChangeHue(GetCurrentPalleteColor());
                }
            }
        }

        public void OnCloseColorPickPanel()
        {
            // Listeners hear Close before the slide-out starts.
            if (Close != null)
            {
                Close();
            }
            ClosePanel();
        }

        public void OpenColorPickPanel()
        {
            // The state changes first so that UpdateColor stores the color and shows frames for
            // PALETTE_COLOR; coming back from the black-and-white palette restores the remembered
            // color-palette color, otherwise the current color is reused.
            CLICK_STATE prevState = m_currentState;
            m_currentState = CLICK_STATE.PALETTE_COLOR;

            if (prevState == CLICK_STATE.PALETTE_BLACK_WHITE)
            {
                UpdateColor(m_colorPalette, true);
            }
            else
            {
                UpdateColor(m_currentColor, true);
            }
            if (Open != null)
            {
                Open();
            }
            OpenPanel();
        }

        public void OpenBlackWhitePickPanel()
        {
            // Restores the remembered black-and-white color, which is black after Awake or
            // UpdateSingleColor.
            m_currentState = CLICK_STATE.PALETTE_BLACK_WHITE;

            UpdateColor(m_bwPalette, true);
            if (Open != null)
            {
                Open();
            }

            OpenPanel();
        }

        /// <summary>
        /// Forgets both saved frames and the black-and-white color, then UpdateColor stores the
        /// color as the color palette's and raises PickColor; Close is raised, but the panel is not
        /// animated here.
        /// </summary>
        public void UpdateSingleColor(Color color)
        {
            m_currentState = CLICK_STATE.SINGLE_COLOR;
            m_selectedFrameBW = -1;
            m_selectedFrameColor = -1;
            
            m_bwPalette = Color.black;
            UpdateColor(color);
            if (Close != null)
            {
                Close();
            }
        }

        public void InitCurrentColor(Color initColor)
        {
            // Only stores the color; nothing is redrawn until an open or update method runs
            // UpdateColor.
            m_currentColor = initColor;
        }
        #endregion

        /// <summary>
        /// Unlike UpdateColor, raises PickColor in any state, and leaves swatch colors, the
        /// spectrum and the slider as they are.
        /// </summary>
        public void OnButtonToneClick(GameObject sender)
        {
            m_currentSelectedTone = Array.IndexOf(m_colorTones, sender);
            Color selectedColor = sender.GetComponent<Image>().color;
            m_currentColor = selectedColor;
            if(currentState == CLICK_STATE.PALETTE_COLOR)
            {
                m_colorPalette = selectedColor;
            }
            else if(currentState == CLICK_STATE.PALETTE_BLACK_WHITE)
            {
                m_bwPalette = selectedColor;
            }

            if (PickColor != null)
            {
                PickColor(selectedColor);
            }

            for (int i = 0; i < m_colorTones.Length; i++)
            {
                // The frame index is saved only in the two palette states; in SINGLE_COLOR or NONE
                // the frame shows but is not remembered.
                if (sender == m_colorTones[i])
                {
                    if (m_currentState == CLICK_STATE.PALETTE_COLOR)
                    {
                        m_selectedFrameBW = -1;
                        m_selectedFrameColor = i;
                    }
                    else if (m_currentState == CLICK_STATE.PALETTE_BLACK_WHITE)
                    {
                        m_selectedFrameBW = i;
                        m_selectedFrameColor = -1;
                    }
                    m_colorToneFrames[i].SetActive(true);
                }
                else
                {
                    m_colorToneFrames[i].SetActive(false);
                }
            }

            if (SlectToneFromPalette != null)
            {
                SlectToneFromPalette();
            }
        }
    }
}
