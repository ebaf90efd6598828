/*
 * Drives a settings dropdown panel whose main content is a row of highlight color toggles. Create
 * instantiates the prefab under the container object, records the opening toggle and fills a
 * five-entry palette. The palette order is the index shared by ColorButton1 to ColorButton5, by
 * m_buttons and by the Check children of Checkers. Showing and hiding tween the panel's vertical
 * scale with DOTween and fade the color buttons, and hiding also switches the opening toggle off.
 * Color requests arrive as hex strings or "off", are snapped to the nearest palette entry, and are
 * reported with half alpha through the single stored callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CYDAVIK.BookPlayer.V1.Book;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace CYDAVIK.BookPlayerUI.V1.UI
{
    /// <summary>
    ///   The script to attach to the UI settings dropdown.
    /// </summary>
    public class UISettingsPanelManager : MonoBehaviour
    {
        /// <summary>
        ///   The prefab name.
        /// </summary>
        public const string PREFAB_NAME = "settingspanelui_prefab_bookplayerUI";

        /// <summary>
        ///   The name of the container to which this mono should be appended.
        /// </summary>
        public const string CONTAINER_NAME = "SettingsContainerPanel";

        /// <summary>
        ///   If the footer is hidden
        /// </summary>
        public bool m_footerHidden;

        /// <summary>
        ///   The settings popup open/close button.
        /// </summary>
        public Toggle m_buttonSettings;

        public ToggleGroup m_toggleGroup;

        /// <summary>
        /// Toggles in palette order. SetSelectedColor indexes this list with the palette index, so
        /// its count and order must match m_default_colors.
        /// </summary>
        public List<Toggle> m_buttons = new List<Toggle>();

        //color_buttons
        public List<Color> m_default_colors = new List<Color>();


        /// <summary>
        /// Only one listener is kept, and SetChangeColorCallback replaces it. While it is null,
        /// color choices are dropped without notice.
        /// </summary>
        private ChangeColorDelegate m_colorChangedCallback;

        /// <summary>
        ///   Create UI text instance.
        /// </summary>
        public static UISettingsPanelManager Create(Toggle p_settingsButton)
        {
            // The prefab comes from UIMainManager's prefab table. The parent is looked up by name,
            // so an object named CONTAINER_NAME must exist in the scene when this runs. Passing
            // false keeps the prefab's local layout rather than its world position.
            GameObject settings =
                (Instantiate(UIMainManager.m_uiPrefabs.m_uiSettingsPanelManager) as GameObject);
            settings.transform.SetParent(
                GameObject.Find(CONTAINER_NAME).
                transform,
                false);
            UISettingsPanelManager uiSettingsPanelManager = settings.GetComponent<UISettingsPanelManager>();
            uiSettingsPanelManager.m_buttonSettings = p_settingsButton;
            // The five palette entries are appended in a fixed order, and that order is what
            // indices 0 to 4 mean everywhere else in this class.
            uiSettingsPanelManager.m_default_colors.Add(BookUtils.HexToColor("FDF558"));
            uiSettingsPanelManager.m_default_colors.Add(BookUtils.HexToColor("A0CB69"));
            uiSettingsPanelManager.m_default_colors.Add(BookUtils.HexToColor("F0666E"));
            uiSettingsPanelManager.m_default_colors.Add(BookUtils.HexToColor("8ECEEC"));
            uiSettingsPanelManager.m_default_colors.Add(BookUtils.HexToColor("FFFFFF"));
            return uiSettingsPanelManager;
        }

        public void Initialize()
        {
            // The panel starts hidden, and PlayShowAnimation does not activate the object itself.
            gameObject.SetActive(false);
        }


        #region schmoovement

        public void PlayShowAnimation()
        {
            // While the footer is hidden, a request to show runs the hide path instead, so the
            // panel cannot open.
            if (m_footerHidden)
            {
                PlayHideAnimation();
                return;
            }
            // DOKill stops any running scale tween so that a show started during a hide does not
            // fight it. The scale is then reset to zero height and grown to full height over 0.4
            // seconds.
            transform.DOKill();
            transform.localScale = new Vector3(1, 0, 1);
            transform.DOScaleY(1f, .4f);
            // Coroutines can only start on an active, enabled component, so the button fade is
            // skipped when the panel is inactive.
            if (isActiveAndEnabled)
            {
                StartCoroutine(FadeInButtons());
            }
        }

        public void PlayHideAnimation()
        {
            // The shrink lasts 0.1 seconds, and Hide is invoked after the same 0.1 seconds, so the
            // object is deactivated as the scale reaches zero.
            transform.DOKill();
            transform.localScale = new Vector3(1, 1f, 1);
            transform.DOScaleY(0f, 0.1f);
            Invoke("Hide", 0.1f);
            if (isActiveAndEnabled)
            {
                StartCoroutine(FadeOutButtons());
            }
            m_buttonSettings.isOn = false;
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            m_buttonSettings.isOn = false;
        }

        private IEnumerator FadeInButtons()
        {
            // Every child of HighlightColorButtons except the Checkers container is treated as a
            // color button. Each one must have an Image and a child named Border with an Image.
            Transform transformParent = transform.FindChild("Components").transform
            .FindChild("HighlightColors").transform
            .FindChild("HighlightColorButtons");
            yield return new WaitForSeconds(.05f);
            foreach (Transform button in transformParent)
            {
                if (button.name == "Checkers")
                {
                    continue;

                }
                // Each button waits 0.05 seconds before its 0.3 second fade starts, so the buttons
                // appear one after another. With five buttons, the last one starts at 0.3 seconds
                // and is opaque at 0.6 seconds.
                yield return new WaitForSeconds(.05f);
                button.GetComponent<Image>().DOFade(1, .3f);
                button.FindChild("Border").GetComponent<Image>().DOFade(1, .3f);

            }
        }

        private IEnumerator FadeOutButtons()
        {
            Transform transformParent = transform.FindChild("Components").transform
            .FindChild("HighlightColors").transform
            .FindChild("HighlightColorButtons");
            yield return new WaitForSeconds(.01f);
            foreach (Transform button in transformParent)
            {
                if (button.name == "Checkers")
                {
                    continue;

                }
                // A zero-duration fade sets alpha to zero at once, so the next fade-in starts from
                // fully transparent buttons.
                button.GetComponent<Image>().DOFade(0, 0);
                button.FindChild("Border").GetComponent<Image>().DOFade(0, 0);

            }
        }
        #endregion


        #region Toggle Events

        /// <summary>
        /// "off" reports (false, Color.clear). Any other string is parsed as hex, replaced by the
        /// nearest palette entry and given alpha 0.5 before it is reported, so listeners only ever
        /// receive palette colors.
        /// </summary>
        public void ColorSelect(string p_color)
        {
            if (p_color != "off")
            {
                Color selectedColor = BookUtils.HexToColor(p_color);
                int index = GetColorIndex(selectedColor);
                selectedColor = m_default_colors[index];
                selectedColor.a = .5f;
                if (m_colorChangedCallback != null)
                {
                    m_colorChangedCallback(true, selectedColor);
                }
            }
            else
            {
                if (m_colorChangedCallback != null)
                {
                    m_colorChangedCallback(false, Color.clear);
                }

            }

        }

        public void SimulateColorButtonClicked(string p_color)
        {
            // Null or empty input leaves all toggles untouched.
            if (String.IsNullOrEmpty(p_color))
            {
                return;
            }
            Transform button;
            // All five color toggles and the off toggle are cleared first so that only one ends up
            // on. Setting Toggle.isOn raises its onValueChanged event, so listeners react as if
            // the user had clicked.
            for (int i = 0, total = 5; i < total; i++)
            {
                button = transform.FindChild("Components/HighlightColors/HighlightColorButtons/ColorButton" + (i + 1));
                if (button != null)
                {
                    button.GetComponent<Toggle>().isOn = false;
                }

            }
            button = transform.FindChild("Components/HighlightColors/HighlightColorButtons/ColorButtonOff");
            if (button != null)
            {
                button.GetComponent<Toggle>().isOn = false;
            }
            if (p_color != "off")
            {
                Color selectedColor = BookUtils.HexToColor(p_color);
                int index = GetColorIndex(selectedColor);
                // The zero-based palette index maps to one-based button names; for example, index
                // 2 selects ColorButton3.
                button = transform.FindChild("Components/HighlightColors/HighlightColorButtons/ColorButton" + (index + 1));
                if (button != null)
                {
                    button.GetComponent<Toggle>().isOn = true;
                }

            }
            else
            {
                button = transform.FindChild("Components/HighlightColors/HighlightColorButtons/ColorButtonOff");
                if (button != null)
                {
                    button.GetComponent<Toggle>().isOn = true;
                }
            }
        }

        public void SetSelectedColor(string p_color)
        {
            // This uses the m_buttons list rather than child names, and it has no "off" case: any
            // string is treated as hex.
            int index = GetColorIndex(BookUtils.HexToColor(p_color));
            foreach (Toggle button in m_buttons)
            {
                button.isOn = false;
            }
            Toggle select = m_buttons[index];
            if (select != null)
            {
                select.isOn = true;

            }
            else
            {
                Debug.Log("Default color for hightlight not found");

            }

        }

        /// <summary>
        /// Returns the index of the palette color closest to obj1 by straight-line distance in red,
        /// green and blue, ignoring alpha. An exact match gives distance 0 and wins. On a tie the
        /// earlier index is kept because the test is strictly less than. An empty palette returns
        /// 0.
        /// </summary>
        public int GetColorIndex(Color obj1)
        {
            float minDist = Mathf.Infinity;
            int index = 0;
            for (int i = 0; i < m_default_colors.Count; i++)
            {
                Color obj2 = m_default_colors[i];
                float dist = Mathf.Sqrt(Mathf.Pow(obj1.r - obj2.r, 2) + Mathf.Pow(obj1.g - obj2.g, 2) + Mathf.Pow(obj1.b - obj2.b, 2));
                if (dist < minDist)
                {
                    minDist = dist;
                    index = i;
                }
            }
            return index;
        }

        public void CallCheckerTransition(int p_index)
        {
            // Coroutines cannot start on an inactive object, so the pulse is skipped while the
            // panel is hidden.
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(CheckerAnimation(p_index));
            }
        }
        private IEnumerator CheckerAnimation(int p_index)
        {
            Transform transformParent = transform.FindChild("Components").transform
           .FindChild("HighlightColors").transform
           .FindChild("HighlightColorButtons").FindChild("Checkers");
            // Looks for a child of Checkers named Check followed by the index, for example Check2.
            // If no child matches, nothing happens.
            String checkerName = "Check" + p_index;
            foreach (Transform g in transformParent)
            {

                if (g.gameObject.name == checkerName)
                {
                    // The checker grows to scale 1.2 and fades to 0.4 alpha over 0.5 seconds.
                    // After 0.2 seconds, tweens back to scale 1 and full alpha start, and the loop
                    // stops at the first match.
                    g.DOScaleX(1.2f, .5f);
                    g.DOScaleY(1.2f, .5f);
                    g.GetComponent<Image>().DOFade(.4f, .5f);
                    yield return new WaitForSeconds(.2f);
                    g.DOScaleX(1f, .5f);
                    g.DOScaleY(1f, .5f);
                    g.GetComponent<Image>().DOFade(1, .5f);
                    break;
                }

            }
        }

        public void SetChangeColorCallback(ChangeColorDelegate p_callback)
        {
            m_colorChangedCallback = p_callback;
        }

        /// <summary>
        /// p_enabled is false only for the "off" choice, which always comes with Color.clear.
        /// </summary>
        public delegate void ChangeColorDelegate(bool p_enabled, Color p_color);
        #endregion
    }
}
