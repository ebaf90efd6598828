/*
 * Stand-in for Unity's UI Text, written from the app's callers: text, font, fontSize, fontStyle,
 * alignment, best-fit sizes, cachedTextGenerator.fontSizeUsedForBestFit, and preferredWidth /
 * preferredHeight, estimated from the character count, font size and rect width (no glyph metrics
 * headless: a character is taken as half the font size wide, a line as the font size high).
 */
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		[SerializeField]
		private Font m_Font;
		[SerializeField]
		private int m_FontSize = 14;
		[SerializeField]
		private FontStyle m_FontStyle = FontStyle.Normal;
		[SerializeField]
		private TextAnchor m_Alignment = TextAnchor.UpperLeft;
		[SerializeField]
		private bool m_BestFit;
		[SerializeField]
		private int m_MinSize = 10;
		[SerializeField]
		private int m_MaxSize = 40;
		[SerializeField]
		private float m_LineSpacing = 1f;
		[SerializeField]
		private bool m_RichText = true;
		[SerializeField]
		protected string m_Text = string.Empty;

		private TextGenerator m_TextCache;

		public virtual string text
		{
			get { return m_Text; }
			set
			{
				string newText = value ?? string.Empty;
				if (m_Text == newText)
				{
					return;
				}
				m_Text = newText;
				SetVerticesDirty();
				SetLayoutDirty();
			}
		}

		public Font font
		{
			get { return m_Font; }
			set { m_Font = value; }
		}

		public int fontSize
		{
			get { return m_FontSize; }
			set { m_FontSize = value; }
		}

		public FontStyle fontStyle
		{
			get { return m_FontStyle; }
			set { m_FontStyle = value; }
		}

		public TextAnchor alignment
		{
			get { return m_Alignment; }
			set { m_Alignment = value; }
		}

		public bool resizeTextForBestFit
		{
			get { return m_BestFit; }
			set { m_BestFit = value; }
		}

		public int resizeTextMinSize
		{
			get { return m_MinSize; }
			set { m_MinSize = value; }
		}

		public int resizeTextMaxSize
		{
			get { return m_MaxSize; }
			set { m_MaxSize = value; }
		}

		public float lineSpacing
		{
			get { return m_LineSpacing; }
			set { m_LineSpacing = value; }
		}

		public bool supportRichText
		{
			get { return m_RichText; }
			set { m_RichText = value; }
		}

		public override Texture mainTexture
		{
			get
			{
				if (m_Font != null && m_Font.material != null && m_Font.material.mainTexture != null)
				{
					return m_Font.material.mainTexture;
				}
				return base.mainTexture;
			}
		}

		public TextGenerator cachedTextGenerator
		{
			get
			{
				if (m_TextCache == null)
				{
					m_TextCache = new TextGenerator();
				}
				m_TextCache.fontSizeUsedForBestFit = Mathf.RoundToInt(SizeUsed() * (canvas != null ? canvas.scaleFactor : 1f));
				return m_TextCache;
			}
		}

		/// The font size the text is set at: with best fit, the largest size in min..max whose estimated height fits the rect.
		private int SizeUsed()
		{
			if (!m_BestFit)
			{
				return m_FontSize;
			}
			float height = rectTransform != null ? rectTransform.rect.height : 0f;
			for (int size = m_MaxSize; size > m_MinSize; size--)
			{
				if (height <= 0f || EstimateHeight(size) <= height)
				{
					return size;
				}
			}
			return m_MinSize;
		}

		private string PlainText()
		{
			string plain = m_Text ?? string.Empty;
			if (m_RichText)
			{
				plain = System.Text.RegularExpressions.Regex.Replace(plain, "<[^>]*>", string.Empty);
			}
			return plain;
		}

		private float EstimateHeight(int size)
		{
			float width = rectTransform != null ? rectTransform.rect.width : 0f;
			float charWidth = size * 0.5f;
			int perLine = width > charWidth ? Mathf.FloorToInt(width / charWidth) : 0;
			int lines = 0;
			foreach (string line in PlainText().Split('\n'))
			{
				lines += perLine > 0 ? Mathf.Max(1, (line.Length + perLine - 1) / perLine) : 1;
			}
			return lines * size * m_LineSpacing;
		}

		public virtual float minWidth { get { return 0; } }

		public virtual float preferredWidth
		{
			get
			{
				int longest = 0;
				foreach (string line in PlainText().Split('\n'))
				{
					longest = Mathf.Max(longest, line.Length);
				}
				return longest * SizeUsed() * 0.5f;
			}
		}

		public virtual float flexibleWidth { get { return -1; } }

		public virtual float minHeight { get { return 0; } }

		public virtual float preferredHeight
		{
			get { return string.IsNullOrEmpty(m_Text) ? 0f : EstimateHeight(SizeUsed()); }
		}

		public virtual float flexibleHeight { get { return -1; } }

		public virtual int layoutPriority { get { return 0; } }
	}
}
