// Stand-in for UnityEngine.WWW and WWWForm (Unity engine HTTP). A request goes out for real through HttpClient
// (http/https) or reads the file (file://, jar:file://, plain paths) on a worker thread, as outside work the frame
// loop keeps pace with (StandIn.Player.BeginAsync/EndAsync). It is done when its response is in: a coroutine yielding
// it (a CustomYieldInstruction) goes on at its next frame, and code that polls isDone in a loop sees it at once, as in
// Unity. Results: text/bytes, texture (decoded anew on each access, as Unity does), audio clips, asset bundles.
// LoadFromCacheOrDownload keeps bundles in memory by url and version.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public partial class WWW : CustomYieldInstruction, IDisposable
	{
		private static readonly HttpClient s_client = new HttpClient();
		private static readonly Dictionary<string, AssetBundle> s_bundleCache = new Dictionary<string, AssetBundle>();

		private readonly object m_lock = new object();
		private volatile bool m_done;
		private byte[] m_bytes = new byte[0];
		private string m_error;
		private AssetBundle m_assetBundle;
		private AudioClip m_streamingClip;
		private string m_cacheKey;

		public WWW(string url)
			: this(url, null, null)
		{
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			StandIn.Player.BeginAsync();
			Task.Run(() => Fetch(url, postData, headers));
		}

		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc)
		{
			string key = url + "#" + version;
			lock (s_bundleCache)
			{
				AssetBundle cached;
				if (s_bundleCache.TryGetValue(key, out cached) && cached != null && !cached.m_unloaded)
				{
					return new WWW(url, cached);
				}
			}
			WWW www = new WWW(url);
			www.m_cacheKey = key;
			return www;
		}

		internal static void ClearBundleCache()
		{
			lock (s_bundleCache)
			{
				s_bundleCache.Clear();
			}
		}

		private WWW(string url, AssetBundle cached)
		{
			this.url = url;
			m_assetBundle = cached;
			m_done = true;
		}

		public string url { get; private set; }

		public bool isDone
		{
			get { return m_done; }
		}

		public override bool keepWaiting
		{
			get { return !m_done; }
		}

		public float progress
		{
			get { return m_done ? 1f : 0f; }
		}

		public int bytesDownloaded
		{
			get { return m_done ? m_bytes.Length : 0; }
		}

		/// <summary>Null while not done or on success; otherwise the failure (an HTTP status like "404 Not Found").</summary>
		public string error
		{
			get { return m_done ? m_error : null; }
		}

		public byte[] bytes
		{
			get { return m_done ? m_bytes : new byte[0]; }
		}

		public string text
		{
			get
			{
				byte[] b = bytes;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}

		/// <summary>A new texture from the downloaded image on each access; data that is no image gives an 8x8 blank one.</summary>
		public Texture2D texture
		{
			get
			{
				Texture2D tex = new Texture2D(2, 2);
				if (!m_done || !tex.LoadImage(m_bytes))
				{
					tex = new Texture2D(8, 8);
				}
				tex.name = Path.GetFileNameWithoutExtension(SafePath());
				return tex;
			}
		}

		public Texture2D textureNonReadable
		{
			get { return texture; }
		}

		public AudioClip audioClip
		{
			get { return GetAudioClip(false, false, AudioType.UNKNOWN); }
		}

		public AudioClip GetAudioClip(bool threeD, bool stream)
		{
			return GetAudioClip(threeD, stream, AudioType.UNKNOWN);
		}

		/// <summary>The clip of the download; asked before the download is done, it is Loading and fills in when the data is in.</summary>
		public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType)
		{
			lock (m_lock)
			{
				if (m_done)
				{
					return AudioClip.FromBytes(Path.GetFileNameWithoutExtension(SafePath()), m_error == null ? m_bytes : null, audioType);
				}
				if (m_streamingClip == null)
				{
					m_streamingClip = AudioClip.Loading(Path.GetFileNameWithoutExtension(SafePath()));
				}
				return m_streamingClip;
			}
		}

		public AudioClip GetAudioClipCompressed(bool threeD)
		{
			return GetAudioClip(threeD, false, AudioType.UNKNOWN);
		}

		/// <summary>The downloaded bundle (a zip of plain asset files), made once; null if the data is no bundle.</summary>
		public AssetBundle assetBundle
		{
			get
			{
				if (!m_done)
				{
					return null;
				}
				lock (m_lock)
				{
					if (m_assetBundle == null && m_error == null)
					{
						m_assetBundle = AssetBundle.LoadFromMemory(m_bytes);
						if (m_assetBundle != null && m_cacheKey != null)
						{
							lock (s_bundleCache)
							{
								s_bundleCache[m_cacheKey] = m_assetBundle;
							}
						}
					}
					return m_assetBundle;
				}
			}
		}

		public void Dispose()
		{
		}

		public static string UnEscapeURL(string s)
		{
			return Networking.UnityWebRequest.UnEscapeURL(s);
		}

		private string SafePath()
		{
			try
			{
				return new Uri(url).AbsolutePath;
			}
			catch (Exception)
			{
				return url ?? "";
			}
		}

		private async Task Fetch(string url, byte[] postData, Dictionary<string, string> headers)
		{
			byte[] body = new byte[0];
			string error = null;
			try
			{
				string lower = (url ?? "").ToLowerInvariant();
				if (lower.StartsWith("http://") || lower.StartsWith("https://"))
				{
					using (HttpRequestMessage request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url))
					{
						if (postData != null)
						{
							request.Content = new ByteArrayContent(postData);
							request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
						}
						if (headers != null)
						{
							foreach (KeyValuePair<string, string> h in headers)
							{
								if (request.Content != null && h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
								{
									request.Content.Headers.Remove(h.Key);
									request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
								}
								else
								{
									request.Headers.TryAddWithoutValidation(h.Key, h.Value);
								}
							}
						}
						using (HttpResponseMessage response = await s_client.SendAsync(request).ConfigureAwait(false))
						{
							body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
							if ((int)response.StatusCode >= 400)
							{
								error = (int)response.StatusCode + " " + response.ReasonPhrase;
							}
						}
					}
				}
				else
				{
					string path = url ?? "";
					if (lower.StartsWith("jar:file://"))
					{
						path = path.Substring("jar:file://".Length);
					}
					else if (lower.StartsWith("file://"))
					{
						path = Uri.UnescapeDataString(path.Substring("file://".Length));
					}
					if (File.Exists(path))
					{
						body = File.ReadAllBytes(path);
					}
					else
					{
						error = "Couldn't open file " + path;
					}
				}
			}
			catch (Exception e)
			{
				error = e is HttpRequestException && e.InnerException != null ? e.InnerException.Message : e.Message;
			}
			lock (m_lock)
			{
				m_bytes = body;
				m_error = error;
				if (m_streamingClip != null)
				{
					m_streamingClip.Fill(error == null ? body : null, AudioType.UNKNOWN);
				}
				m_done = true;
			}
			StandIn.Player.EndAsync(null);
		}
	}

	public partial class WWWForm
	{
		private readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			m_fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
		}

		/// <summary>A fresh dictionary holding the Content-Type of the form's encoding.</summary>
		public Dictionary<string, string> headers
		{
			get
			{
				Dictionary<string, string> h = new Dictionary<string, string>();
				h["Content-Type"] = "application/x-www-form-urlencoded";
				return h;
			}
		}

		/// <summary>The fields, URL-encoded.</summary>
		public byte[] data
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				foreach (KeyValuePair<string, string> f in m_fields)
				{
					if (sb.Length > 0)
					{
						sb.Append('&');
					}
					sb.Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value));
				}
				return Encoding.UTF8.GetBytes(sb.ToString());
			}
		}
	}
}

namespace UnityEngine.Networking
{
	/// <summary>The app imports this namespace; it uses only the URL unescaping (through WWW.UnEscapeURL).</summary>
	public partial class UnityWebRequest
	{
		public static string UnEscapeURL(string s)
		{
			return s == null ? null : Uri.UnescapeDataString(s.Replace('+', ' '));
		}
	}
}
