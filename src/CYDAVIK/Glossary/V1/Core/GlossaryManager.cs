/*
 * Builds and animates the glossary panel from server data. ParsePayloadToData turns the server
 * payload into a JsonGlossary. Create then instantiates the panel prefab under the scene's
 * GlossaryContainer, stores the asset bundle and calls Initialize, which creates one
 * UIGlossaryCell per element and stacks the cells top to bottom by their measured heights. The
 * static m_uiPrefabs must hold both prefabs before Create runs, and the static m_instance is the
 * panel that cells load their pictures through. PlayShowAnimation and the close paths use DOTween
 * resizes and coroutines to show or hide the content, scroll bar and footer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using CYDAVIK.UnityAudio.V1;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Glossary.V1.Core
{
    public class GlossaryManager : MonoBehaviour
    {
        /// <summary>
        /// Holds the loaded panel and cell prefabs. Because it is used as a static field, calls
        /// such as ClearPrefabs change the shared value in place, not a copy.
        /// </summary>
        public struct GlossaryUIPrefabs
        {
            public UnityEngine.Object m_uiGlossaryPanel;
            public UnityEngine.Object m_uiGlossaryCell;

            public bool IsEverythingLoaded()
            {
                // Uses UnityEngine.Object's bool conversion, which is false for null and for
                // destroyed objects, so both prefabs must still be alive.
                if (m_uiGlossaryPanel && m_uiGlossaryCell)
                {
                    return true;
                }
                return false;
            }

            public void ClearPrefabs()
            {
                m_uiGlossaryPanel = null;
                m_uiGlossaryCell = null;
            }

        }

        public const string UI_BUNDLE_NAME = "GlossaryUI";
        public const string PREFAB_NAME = "glossarypanel_prefab_bookplayer";
        /// <summary>
        /// Shared by the panel and all cells: Create and UIGlossaryCell.Create instantiate from it,
        /// so it must be filled before either runs.
        /// </summary>
        public static GlossaryUIPrefabs m_uiPrefabs;
        /// <summary>
        /// A scene object with exactly this name must exist when Create runs, because the panel is
        /// parented under it.
        /// </summary>
        const string CONTAINER_NAME = "GlossaryContainer";
        const string INSTANCE_NAME = "GlossaryPanel";


        //Panel Components
        public GameObject m_glossaryTitle;
        public GameObject m_bookTitle;
        public GameObject m_scrollBar;
        public GameObject m_content;
        public GameObject m_header;
        public GameObject m_panel;
        public GameObject m_footer;


        public AssetBundle m_bundlePackage;

        /// <summary>
        /// Set by Create before Initialize, because each new cell loads its picture through
        /// m_instance.m_bundlePackage.
        /// </summary>
        public static GlossaryManager m_instance = null;

        //Scroll helpers     
        private string m_glossaryName;
        private string m_bookName;
        private float m_contentHeight;
        /// <summary>
        /// y of the last cell's bottom edge, negative and measured from the top of the content.
        /// </summary>
        private float m_contentLastChild;

        /// <summary>
        /// Cells in layout order. Initialize fills it once, so its indices match the content's
        /// child order.
        /// </summary>
        private List<Transform> m_cellList = new List<Transform>();

        private int m_currentAudioId;
        public int CurrentAudioId
        {
            get { return m_currentAudioId; }
            set { m_currentAudioId = value; }
        }

        /// <summary>
        /// Throws a NullReferenceException when GlossaryContainer is missing, and Instantiate fails
        /// when the panel prefab has been cleared.
        /// </summary>
        public static GlossaryManager Create(AssetBundle p_package, global::CYDAVIK.Glossary.V1.JSON.JsonGlossary p_glossaryJson)
        {
            //Instantiate Glossary Panel
            GameObject glossaryObject = Instantiate(m_uiPrefabs.m_uiGlossaryPanel) as GameObject;

            //Get Controller for Cells and Manage all the situation
            m_instance = glossaryObject.GetComponent<GlossaryManager>();

            //change parent
            m_instance.transform.SetParent(GameObject.Find(CONTAINER_NAME).transform, false);

            //change name
            m_instance.name = INSTANCE_NAME;

            //Asset Bundle
            m_instance.m_bundlePackage = p_package;

            // Must come after the bundle is assigned, since the cells created inside Initialize
            // load their images from it.
            m_instance.Initialize(p_glossaryJson);

            return m_instance.GetComponent<GlossaryManager>();
        }

        private void Initialize(global::CYDAVIK.Glossary.V1.JSON.JsonGlossary jsonGlossary)
        {

            m_bookTitle.GetComponent<Text>().text = m_bookName = jsonGlossary.GlossaryTitle;
            m_currentAudioId = 0;
            //runtime instantiate cells            
            foreach (var elements in jsonGlossary.Elements)
            {
                // Every cell is created and filled before the layout loop, so its text is set
                // before its height is measured below.
                UIGlossaryCell.Create(elements, m_content.transform);
            }

            //Manipulating anchor of each cell
            for (int i = 0; i < m_content.transform.childCount; i++)
            {
                // Each cell sits directly under the previous one: y = previous y minus previous
                // height. With heights 121 and 229, cell 0 is at 0 and cell 1 at -121.
                m_cellList.Add(m_content.transform.GetChild(i).transform);
                RectTransform rectTransform = m_cellList[i].GetComponent<RectTransform>();
                if (i > 0)
                {
                    UIGlossaryCell cell = m_cellList[i - 1].GetComponent<UIGlossaryCell>();
                    rectTransform.anchoredPosition = new Vector2(0, cell.gameObject.GetComponent<RectTransform>().anchoredPosition.y - cell.GetVisualHeight());
                }
                else
                {
                    rectTransform.anchoredPosition = new Vector2(0, 0);
                }
            }

            //Change the height of scroll content area
            if (m_content.transform.childCount > 0)
            {
                // With those heights, the last cell's bottom is at -121 - 229 = -350, which gives
                // a content height of 350. With no elements the height stays 0.
                RectTransform rectTransform = m_cellList[m_cellList.Count - 1].transform.GetComponent<RectTransform>();
                UIGlossaryCell lastCell = rectTransform.gameObject.GetComponent<UIGlossaryCell>();
                m_contentLastChild = rectTransform.anchoredPosition.y - lastCell.GetVisualHeight();
                m_contentHeight = -m_contentLastChild;

            }
            // Adds 5 units below the last cell, so an empty glossary gets a content area 5 units
            // high.
            m_content.GetComponent<RectTransform>().sizeDelta = new Vector2(m_content.GetComponent<RectTransform>().sizeDelta.x, m_contentHeight + 5);
        }

        /// <summary>
        /// Every word needs a non-null definition, context and context.example, because Replace is
        /// called on them and throws on null. [b] and [/b] become rich-text bold tags, and the
        /// literal "Example:" label is bolded. Image and sound paths are copied unchanged.
        /// </summary>
        public static global::CYDAVIK.Glossary.V1.JSON.JsonGlossary ParsePayloadToData(global::CYDAVIK.Glossary.V1.Payload.GetGlossaryInfoPayload p_glossaryPayload)
        {
            //Glossary Payload
            global::CYDAVIK.Glossary.V1.JSON.JsonGlossary JSonGlossary = new global::CYDAVIK.Glossary.V1.JSON.JsonGlossary();

            //Glossary Title
            JSonGlossary.GlossaryTitle = p_glossaryPayload.content_info.title;

            //Glossary Word List
            var jsonWordList = new List<global::CYDAVIK.Glossary.V1.JSON.JsonGlossaryElement>();
            int i = 0;
            foreach (var word in p_glossaryPayload.content_info.words)
            {
                global::CYDAVIK.Glossary.V1.JSON.JsonGlossaryElement jsonWord = new global::CYDAVIK.Glossary.V1.JSON.JsonGlossaryElement();

                jsonWord.Definition = word.definition.Replace("[b]", "<b>").Replace("[/b]", "</b>");
                jsonWord.Defsound = word.definition_sound_path;
                jsonWord.Id = word.id.ToString();
                jsonWord.image = word.image_path;
                // The pronunciation and the word sound both take word_sound_path. Cells play
                // wordsnd.
                jsonWord.pronounce = word.word_sound_path;
                jsonWord.Word = word.word;
                jsonWord.wordsnd = word.word_sound_path;
                jsonWord.Example = word.context.example.Replace("[b]", "<b>").Replace("[/b]", "</b>").Replace("Example:", "<b>Example:</b>");

                jsonWordList.Add(jsonWord);

                i++;
            }


            JSonGlossary.Elements = jsonWordList.ToArray();
            return JSonGlossary;
        }

        /// <summary>
        /// After this, IsEverythingLoaded returns false and Create cannot instantiate until the
        /// prefabs are set again.
        /// </summary>
        public static void ClearUiPrefabs()
        {
            m_uiPrefabs.ClearPrefabs();
        }

        /// <summary>
        /// Does nothing when the panel is already inactive.
        /// </summary>
        public void OnCloseClicked()
        {
            if (gameObject.activeSelf)
            {
                StartCoroutine(TypeAnimationHide());
                StartCoroutine(GlossaryAnimationClosing());
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Keeps the titles the prefab holds when it wakes. The opening animation and the typing
        /// effect restore from these copies.
        /// </summary>
        void Awake()
        {
            m_glossaryName = m_glossaryTitle.GetComponent<Text>().text;
            m_bookName = m_bookTitle.GetComponent<Text>().text;
        }

        /// <summary>
        /// Resets to the collapsed size (panel 89 x 46, header 83.3 x 41) and hides the scroll bar,
        /// so the opening tween always starts from the same state.
        /// </summary>
        public void PlayShowAnimation()
        {
            gameObject.SetActive(true);
            transform.GetComponent<RectTransform>().localPosition = new Vector3(0, 7f, 0);
            m_panel.GetComponent<RectTransform>().sizeDelta = new Vector2(89, 46);
            m_header.GetComponent<RectTransform>().sizeDelta = new Vector2(83.3f, 41);
            m_scrollBar.SetActive(false);
            StartCoroutine(GlossaryAnimationOpening());
            StartCoroutine(TypeAnimationShow());
        }

        public void PlayHideAnimation()
        {
            StartCoroutine(GlossaryAnimationClosing());
        }


        /// <summary>
        /// Timeline: the width grows to 272 from 0.1 s to 0.6 s, the height grows to 370 from 0.8 s
        /// to 1.3 s, and the scroll bar appears at about 1.3 s, after the content is already
        /// visible.
        /// </summary>
        IEnumerator GlossaryAnimationOpening()
        {      
            m_glossaryTitle.GetComponent<Text>().text = m_glossaryName;
            m_footer.SetActive(true);
            yield return new WaitForSeconds(0.1f);
            m_panel.GetComponent<RectTransform>().DOSizeDelta(new Vector2(272, 46), 0.5f);
            m_header.GetComponent<RectTransform>().DOSizeDelta(new Vector2(266.7f, 41), 0.5f);
            yield return new WaitForSeconds(0.7f);
            m_panel.GetComponent<RectTransform>().DOSizeDelta(new Vector2(272, 370), 0.5f);
            m_header.GetComponent<RectTransform>().DOSizeDelta(new Vector2(266.7f, 43), 0.5f);
            m_content.SetActive(true);
            // GetComponentInParent also checks the content itself, so this turns on the first
            // Image found on the content or its ancestors.
            m_content.GetComponentInParent<Image>().enabled = true;
            yield return new WaitForSeconds(0.5f);
            m_scrollBar.SetActive(true);
        }

        IEnumerator GlossaryAnimationClosing()
        {
            // Stops every sound in the audio player, not only glossary sounds, before hiding the
            // content.
            UnityAudioPlayerController.instance.StopAllSounds(false);
            m_content.SetActive(false);
            m_content.GetComponentInParent<Image>().enabled = false;
            m_scrollBar.SetActive(false);
            m_footer.SetActive(false);
            yield return new WaitForSeconds(0.0001f);
            // Deactivates the panel after a short wait, once the inner parts are already hidden.
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Types m_bookName one character about every 0.01 s after a 0.02 s pause. A 20-character
        /// title takes roughly 0.22 s, and longer at low frame rates, because each wait lasts at
        /// least one frame.
        /// </summary>
        IEnumerator TypeAnimationShow()
        {

            m_bookTitle.GetComponent<Text>().text = string.Empty;
            yield return new WaitForSeconds(0.02f);
            for (int i = 0; i < m_bookName.Length; i++)
            {
                m_bookTitle.GetComponent<Text>().text += m_bookName[i];
                yield return new WaitForSeconds(0.01f);
            }
        }

        IEnumerator TypeAnimationHide()
        {
            yield return new WaitForSeconds(0.001f);
            string bookTitle = m_bookTitle.GetComponent<Text>().text;
            // The loop never yields, so all characters are removed within a single frame.
            while (bookTitle.Length > 0)
            {
                bookTitle = bookTitle.Substring(0, bookTitle.Length - 1);
                m_bookTitle.GetComponent<Text>().text = bookTitle;
            }
        }

        void OnDestroy()
        {
            // Clears the static reference so it does not point at a destroyed panel. The next
            // Create sets it again.
            m_instance = null;
        }

    }

}
