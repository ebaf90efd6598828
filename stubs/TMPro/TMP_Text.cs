/*
 * Stand-in for TextMesh Pro's text components (TMP_Text, TextMeshProUGUI), written from
 * the app's callers: text / SetText (raising nothing but kept and mirrored into textInfo), color
 * (from Graphic), fontSize, fontStyle, overflowMode (also under its old name OverflowMode),
 * textInfo.linkInfo (parsed from <link="id">...</link> tags), preferred sizes
 * estimated like UnityEngine.UI.Text (no glyph metrics headless).
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	[System.Flags]
	public enum FontStyles
	{
		Normal = 0x0,
		Bold = 0x1,
		Italic = 0x2,
		Underline = 0x4,
		LowerCase = 0x8,
		UpperCase = 0x10,
		SmallCaps = 0x20,
		Strikethrough = 0x40,
		Superscript = 0x80,
		Subscript = 0x100,
		Highlight = 0x200
	}

	public enum TextOverflowModes { Overflow = 0, Ellipsis = 1, Masking = 2, Truncate = 3, ScrollRect = 4, Page = 5, Linked = 6 }

	public struct TMP_LinkInfo
	{
		public TMP_Text textComponent;
		public int hashCode;
		public int linkIdFirstCharacterIndex;
		public int linkIdLength;
		public int linkTextfirstCharacterIndex;
		public int linkTextLength;

		internal string linkId;
		internal string linkText;

		public string GetLinkID()
		{
			return linkId;
		}

		public string GetLinkText()
		{
			return linkText;
		}
	}

	public class TMP_TextInfo
	{
		public TMP_Text textComponent;
		public int characterCount;
		public int linkCount;
		public TMP_LinkInfo[] linkInfo = new TMP_LinkInfo[0];

		public TMP_TextInfo() { }

		public TMP_TextInfo(TMP_Text textComponent)
		{
			this.textComponent = textComponent;
		}
	}

	public abstract class TMP_Text : MaskableGraphic
	{
		private static readonly Regex s_LinkTag = new Regex("<link=\"?([^\">]*)\"?>(.*?)</link>", RegexOptions.Singleline);
		private static readonly Regex s_AnyTag = new Regex("<[^>]*>");

		[SerializeField]
		protected string m_text = string.Empty;
		[SerializeField]
		protected float m_fontSize = 36;
		[SerializeField]
		protected FontStyles m_fontStyle = FontStyles.Normal;
		[SerializeField]
		protected TextOverflowModes m_overflowMode = TextOverflowModes.Overflow;
		[SerializeField]
		protected bool m_enableWordWrapping = true;
		[SerializeField]
		protected bool m_isRichText = true;

		private TMP_TextInfo m_textInfo;

		public virtual string text
		{
			get { return m_text; }
			set
			{
				string newText = value ?? string.Empty;
				if (m_text == newText)
				{
					return;
				}
				m_text = newText;
				m_textInfo = null;
				SetVerticesDirty();
				SetLayoutDirty();
			}
		}

		public void SetText(string sourceText)
		{
			text = sourceText;
		}

		public float fontSize
		{
			get { return m_fontSize; }
			set { m_fontSize = value; }
		}

		public FontStyles fontStyle
		{
			get { return m_fontStyle; }
			set { m_fontStyle = value; }
		}

		public TextOverflowModes overflowMode
		{
			get { return m_overflowMode; }
			set { m_overflowMode = value; }
		}

		[System.Obsolete("The OverflowMode property is deprecated. Please use the overflowMode property instead.")]
		public TextOverflowModes OverflowMode
		{
			get { return m_overflowMode; }
			set { m_overflowMode = value; }
		}

		public bool enableWordWrapping
		{
			get { return m_enableWordWrapping; }
			set { m_enableWordWrapping = value; }
		}

		public bool richText
		{
			get { return m_isRichText; }
			set { m_isRichText = value; m_textInfo = null; }
		}

		/// The text as shown: with rich text, tags are not shown.
		public string GetParsedText()
		{
			return m_isRichText ? s_AnyTag.Replace(m_text ?? string.Empty, string.Empty) : (m_text ?? string.Empty);
		}

		public TMP_TextInfo textInfo
		{
			get
			{
				if (m_textInfo == null)
				{
					m_textInfo = BuildTextInfo();
				}
				return m_textInfo;
			}
		}

		private TMP_TextInfo BuildTextInfo()
		{
			TMP_TextInfo info = new TMP_TextInfo(this);
			string source = m_text ?? string.Empty;
			info.characterCount = GetParsedText().Length;
			if (!m_isRichText)
			{
				return info;
			}
			List<TMP_LinkInfo> links = new List<TMP_LinkInfo>();
			foreach (Match match in s_LinkTag.Matches(source))
			{
				TMP_LinkInfo link = new TMP_LinkInfo();
				link.textComponent = this;
				link.linkId = match.Groups[1].Value;
				link.linkText = s_AnyTag.Replace(match.Groups[2].Value, string.Empty);
				link.hashCode = link.linkId.GetHashCode();
				link.linkIdLength = link.linkId.Length;
				link.linkTextfirstCharacterIndex = s_AnyTag.Replace(source.Substring(0, match.Index), string.Empty).Length;
				link.linkTextLength = link.linkText.Length;
				links.Add(link);
			}
			info.linkInfo = links.ToArray();
			info.linkCount = links.Count;
			return info;
		}

		public virtual float preferredWidth
		{
			get
			{
				int longest = 0;
				foreach (string line in GetParsedText().Split('\n'))
				{
					longest = Mathf.Max(longest, line.Length);
				}
				return longest * m_fontSize * 0.5f;
			}
		}

		public virtual float preferredHeight
		{
			get
			{
				string parsed = GetParsedText();
				if (parsed.Length == 0)
				{
					return 0f;
				}
				float width = rectTransform != null ? rectTransform.rect.width : 0f;
				float charWidth = m_fontSize * 0.5f;
				int perLine = (m_enableWordWrapping && width > charWidth) ? Mathf.FloorToInt(width / charWidth) : 0;
				int lines = 0;
				foreach (string line in parsed.Split('\n'))
				{
					lines += perLine > 0 ? Mathf.Max(1, (line.Length + perLine - 1) / perLine) : 1;
				}
				return lines * m_fontSize;
			}
		}
	}

	public class TextMeshProUGUI : TMP_Text
	{
	}

	public static class TMP_TextUtilities
	{
		/// Index in textInfo.linkInfo of the link under the screen position, or -1. With no glyph layout headless,
		/// a point inside the text's rect hits the link when the text holds exactly one.
		public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
		{
			if (text == null || text.textInfo.linkCount != 1 || text.rectTransform == null)
			{
				return -1;
			}
			return RectTransformUtility.RectangleContainsScreenPoint(text.rectTransform, new Vector2(position.x, position.y), camera) ? 0 : -1;
		}
	}
}
