// Stand-in for BestHTTP's HTTPResponse (paid Unity HTTP asset), written from the app's calls: StatusCode, IsSuccess,
// Data, DataAsText, DataAsTexture2D and UnloadTexture. The body is what the server sent (read through HttpClient).
using System.Text;
using UnityEngine;

namespace BestHTTP
{
	public class HTTPResponse
	{
		private Texture2D m_texture;

		internal HTTPResponse(HTTPRequest request, int statusCode, string message, byte[] data)
		{
			Request = request;
			StatusCode = statusCode;
			Message = message;
			Data = data ?? new byte[0];
		}

		internal HTTPRequest Request { get; private set; }

		public int StatusCode { get; private set; }

		public string Message { get; private set; }

		/// <summary>A 2xx status, or 304 (not modified).</summary>
		public bool IsSuccess
		{
			get { return (StatusCode >= 200 && StatusCode < 300) || StatusCode == 304; }
		}

		public byte[] Data { get; private set; }

		/// <summary>The body read as UTF-8 text.</summary>
		public string DataAsText
		{
			get { return Data == null ? null : Encoding.UTF8.GetString(Data); }
		}

		/// <summary>The body decoded as an image (made once and kept until UnloadTexture).</summary>
		public Texture2D DataAsTexture2D
		{
			get
			{
				if (Data == null)
				{
					return null;
				}
				if (m_texture == null)
				{
					m_texture = new Texture2D(0, 0);
					m_texture.LoadImage(Data);
				}
				return m_texture;
			}
		}

		/// <summary>Destroys the texture made by DataAsTexture2D.</summary>
		public void UnloadTexture()
		{
			if (m_texture != null)
			{
				Object.Destroy(m_texture);
			}
			m_texture = null;
		}
	}
}
