/*
 * Shows a block of text on a TextMesh and moves a rich-text color highlight through it word by
 * word. The text is split into words on newlines and spaces. The current word is wrapped in a
 * color tag by rewriting m_text itself, and m_charIndexer marks where in the tagged string the
 * search for the next word starts. Next, Previous and SkipTo move the index, adjust that offset
 * and redraw through ShowText, which applies the text at the end of the frame.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Puzzles.V1.Audio
{
    [RequireComponent(typeof(TextMesh))]
    public class CaptionText : MonoBehaviour
    {
        [SerializeField] InputField m_gotoIndex;

        [SerializeField] Font m_font;

        /// <summary>
        /// When true, the previous word's tags are removed before moving on, and the offset
        /// advances by plain word lengths. When false, the highlights build up and their tag
        /// lengths count too.
        /// </summary>
        [SerializeField] bool m_clearHighlighting;

        [SerializeField]
        [TextArea]
        string m_text;

        [SerializeField]
        Color m_color;
        TextMesh m_textMesh;
        List<string> m_words;
        int m_indexer;
        /// <summary>
        /// Start position of the regex search in m_text; it has to stay in step with the tags
        /// inserted so far.
        /// </summary>
        int m_charIndexer;
        /// <summary>
        /// Opening color tag; for example, an opaque pure red Color gives &lt;color=#ff0000ff&gt;.
        /// </summary>
        string m_colorHex = string.Empty;

        void Awake()
        {
            m_words = new List<string>();
            m_textMesh = GetComponent<TextMesh>();
            m_colorHex = ConvertRgbToHex(m_color);
        }

        /// <summary>
        /// Words are split before the first highlight is applied. ShowText starts first, but it
        /// sets the text only after the frame ends, and by then HighlightWord has already put the
        /// tags into m_text.
        /// </summary>
        void Start()
        {
            StartCoroutine(ShowText());
            m_words = SeparateWordsInTextString();
            HighlightWord(m_indexer);
        }

        IEnumerator ShowText()
        {
            m_textMesh.font = m_font;
            m_textMesh.fontSize = 20;
            m_textMesh.characterSize = .3f;
            m_textMesh.richText = true;

            var meshR = GetComponent<MeshRenderer>();
            meshR.material = m_textMesh.font.material;

            // The field is read after the wait, so every ShowText call made in one frame shows the
            // latest m_text.
            yield return new WaitForEndOfFrame();

            m_textMesh.text = m_text;
        }

        List<string> SeparateWordsInTextString()
        {
            var words = new List<string>();
            var seperated = new List<string>();

            string[] temp = m_text.Split('\n');

            foreach(var text in temp)
            {
                seperated.Clear();
                string[] split = text.Split(' ');

                for(int j = 0; j < split.Length; j++)
                {
                    // A lone hyphen is joined to the word after it; for example, "a - b" gives the
                    // words "a" and "- b". A hyphen that comes last on a line stays a word of its
                    // own.
                    if(split[j].Length == 1 && split[j].Contains("-") && j + 1 < split.Length)
                    {
                        split[j + 1] = split[j] + " " + split[j + 1];
                        split[j] = split[j + 1];
                    }
                    else
                    {
                        seperated.Add(split[j]);
                    }
                }
                words.AddRange(seperated);
            }

            return words;
        }

        /// <summary>
        /// Wraps only the first match at or after m_charIndexer, so earlier copies of the same word
        /// are left alone. Escaping makes punctuation in the word match literally.
        /// </summary>
        void HighlightWord(int index)
        {
            // Falls back to an opaque red tag while m_colorHex is still empty.
            if(m_colorHex == string.Empty)
            {
                m_colorHex = "<color=#ff0000ff>";
            }

            string plainText = "</color>";
            string highlighted = m_colorHex + m_words[index] + plainText;

            var regex = new Regex(Regex.Escape(m_words[index]));
            var regexString = regex.Replace(m_text, highlighted, 1, m_charIndexer);
            m_text = regexString;
            StartCoroutine(ShowText());
        }

        /// <summary>
        /// Reverses HighlightWord by replacing the first tagged copy of the word at or after
        /// m_charIndexer with the bare word, so m_charIndexer must still point at or before that
        /// word's opening tag.
        /// </summary>
        void ClearHighlighting(int index)
        {
            if(m_colorHex == string.Empty)
            {
                m_colorHex = "<color=#ff0000ff>";
            }

            string plainText = "</color>";
            string highlighted = m_colorHex + m_words[index] + plainText;

            var regex = new Regex(Regex.Escape(highlighted));
            var regexString = regex.Replace(m_text, m_words[index], 1, m_charIndexer);
            m_text = regexString;
            StartCoroutine(ShowText());
        }

        string ConvertRgbToHex(Color color)
        {
            string stringHex = string.Empty;

            string openTag = "<color=#";
            var color32 = (Color32)new Color(color.r, color.g, color.b, color.a);
            string color32ToHex = color32.r.ToString("x2") + color32.g.ToString("x2") + color32.b.ToString("x2") + color32.a.ToString("x2");

            stringHex = openTag + color32ToHex + ">";

            return stringHex;
        }

        public void Next()
        {
            if(m_indexer < m_words.Count - 1)
            {
                if(m_clearHighlighting)
                {
                    ClearHighlighting(m_indexer);
                }
                m_indexer++;

                if(m_gotoIndex != null)
                {
                    m_gotoIndex.text = m_indexer.ToString();
                }

                // With clearing on, moving past "cat" adds 3 + 1 = 4. With clearing off the tags
                // stay in the text, so with a 17-character red tag it adds 3 + 17 + 8 + 1 = 29.
                m_charIndexer = m_clearHighlighting ? m_charIndexer += m_words[m_indexer - 1].Length + 1 : m_charIndexer += (m_words[m_indexer - 1].Length + m_colorHex.Length + "</color>".Length + 1);
                HighlightWord(m_indexer);
            }
        }

        public void Previous()
        {
            if(m_indexer > 0)
            {
                ClearHighlighting(m_indexer);
                // Runs the same arithmetic in reverse before the index drops. The previous word is
                // highlighted again only when clearing is on, because with clearing off its tags
                // were never removed.
                m_charIndexer = m_clearHighlighting ? m_charIndexer -= m_words[m_indexer - 1].Length + 1 : m_charIndexer -= (m_words[m_indexer - 1].Length + m_colorHex.Length + "</color>".Length + 1);
                m_indexer--;

                if(m_gotoIndex)
                {
                    m_gotoIndex.text = m_indexer.ToString();
                }

                if(m_clearHighlighting)
                {
                    HighlightWord(m_indexer);
                }
            }
        }

        /// <summary>
        /// After the clamp, the range check fails only when the word list is empty. The offset is
        /// rebuilt from plain word lengths plus one separator each; for example, index 2 over
        /// "the", "red", "cat" gives 4 + 4 = 8, with no tag lengths counted.
        /// </summary>
        public void SkipTo(int index)
        {
            index = Mathf.Clamp(index, 0, m_words.Count - 1);

            if(index >= 0 && index < m_words.Count)
            {
                ClearHighlighting(m_indexer);
                m_indexer = index;
                m_charIndexer = 0;
                var list = new List<string>(index);
                list = m_words.GetRange(0, index);

                foreach(var word in list)
                {
                    m_charIndexer += word.Length + 1;
                }
                HighlightWord(m_indexer);
            }
        }

        /// <summary>
        /// Takes text input such as the goto field's contents, and ignores empty or non-numeric
        /// strings.
        /// </summary>
        public void SkipTo(string index)
        {
            int parsed;
            if(index != string.Empty && int.TryParse(index, out parsed))
            {
                SkipTo(parsed);
            }
        }

        /// <summary>
        /// Sets the content and style without redrawing. The words are split only in Start, so new
        /// text changes the word list only if this is called before Start.
        /// </summary>
        public void InitializeCaptionText(string text, bool clearHighlighthing, Color color, Font font)
        {
            m_text = text;
            m_clearHighlighting = clearHighlighthing;
            m_color = color;
            m_font = font;
            m_colorHex = ConvertRgbToHex(m_color);
        }
    }
}
