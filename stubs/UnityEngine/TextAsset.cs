// Stand-in for Unity's engine: UnityEngine.TextAsset (no Unity source recalled; written from the callers): the text and
// raw bytes of a file under Resources (see Resources.cs).
using System.IO;
using System.Text;

namespace UnityEngine
{
	public partial class TextAsset : Object
	{
		private string m_siText;
		private byte[] m_siBytes;

		public TextAsset() : this("")
		{
		}

		public TextAsset(string text)
		{
			m_siText = text;
		}

		internal TextAsset(byte[] bytes, string name)
		{
			m_siBytes = bytes;
			this.name = name;
		}

		/// <summary>The file's text (a byte order mark tells the encoding, else UTF-8).</summary>
		public string text
		{
			get
			{
				if (m_siText == null)
				{
					using (StreamReader reader = new StreamReader(new MemoryStream(m_siBytes), Encoding.UTF8, true))
					{
						m_siText = reader.ReadToEnd();
					}
				}
				return m_siText;
			}
		}

		public byte[] bytes
		{
			get
			{
				if (m_siBytes == null)
				{
					m_siBytes = Encoding.UTF8.GetBytes(m_siText);
				}
				return m_siBytes;
			}
		}

		public override string ToString()
		{
			return text;
		}
	}
}
