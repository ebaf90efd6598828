// Stand-in for the app's web server: an HttpListener on 127.0.0.1 that answers the resource-enumerate POST, the
// API endpoints (form POSTs to <api_root_url>/<endpoint key>) and the content GETs (text files, saved art and the
// asset bundles, which it builds in memory as zips of plain files), in the reply shapes the app's payload
// classes read. Data comes from stubs/Server/seed.json; what the app writes is kept in ServerState, and in a file in
// the app's data folder that the next start of the server reads back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandIn.Server
{
	/// <summary>
	/// The web server stand-in. Start(port) listens on http://127.0.0.1:port/; port 0 takes env CYDAVIK_SERVER_PORT,
	/// else 8085 (the port of the app's AppDataConfig). Point the app at Url (PlayerPrefs "APIServer" in a debug
	/// build, or AppDataConfig's "uri").
	/// </summary>
	public partial class Server
	{
		public const int DefaultPort = 8085;
		public const string PortVariable = "CYDAVIK_SERVER_PORT";
		public const string SeedVariable = "CYDAVIK_SERVER_SEED";

		private const string API_PREFIX = "/api/";
		private const string CONTENT_PREFIX = "/content/";
		private const string CDN_PREFIX = "/cdn/";
		private const string ART_PREFIX = "/art/";
		private const string PID_VALUE = "purebred";

		// "/{type}/{version}/{lang}/{path}" of AppData.ResourceEnumerate.
		private static readonly Regex s_enumeratePath = new Regex("^/[^/]+/[^/]+/[^/]+/enumerate$");

		private readonly string m_seedPath;
		private readonly string m_root;
		private HttpListener m_listener;
		private Thread m_thread;

		/// <summary>The file in the data folder in which the server keeps what the app wrote across its starts.</summary>
		public const string StateFileName = "server-state.json";

		/// <summary>A server on the seed; with a data folder, what an earlier start kept there is read back and kept
		/// there again as it changes.</summary>
		public Server(string seedPath = null, string dataFolder = null)
		{
			m_seedPath = seedPath ?? FindSeed();
			m_root = Path.GetDirectoryName(Path.GetFullPath(m_seedPath));
			State = new ServerState(JObject.Parse(File.ReadAllText(m_seedPath)));
			if (dataFolder != null)
			{
				State.KeepIn(Path.Combine(dataFolder, StateFileName));
			}
		}

		public int Port { get; private set; }

		/// <summary>The server address without a trailing slash, e.g. http://127.0.0.1:8085 (as AppDataConfig's uri).</summary>
		public string Url { get { return "http://127.0.0.1:" + Port; } }

		/// <summary>What the server keeps: accounts, sessions, settings, tickets, plays, saved art, analytics events.</summary>
		public ServerState State { get; private set; }

		/// <summary>The analytics events that log_event received, oldest first.</summary>
		public List<JObject> ReceivedEvents { get { return State.Snapshot(State.Events); } }

		/// <summary>The endpoint keys (and "enumerate") of the requests received, oldest first.</summary>
		public List<string> RequestLog { get { return State.Snapshot(State.Requests); } }

		public void Start(int port = 0)
		{
			if (m_listener != null)
			{
				return;
			}
			if (port <= 0)
			{
				string env = Environment.GetEnvironmentVariable(PortVariable);
				int parsed;
				port = !string.IsNullOrEmpty(env) && int.TryParse(env, out parsed) && parsed > 0 ? parsed : DefaultPort;
			}
			Port = port;
			m_listener = new HttpListener();
			m_listener.Prefixes.Add(Url + "/");
			m_listener.Start();
			HttpListener listener = m_listener;
			m_thread = new Thread(() => Listen(listener)) { IsBackground = true, Name = "StandIn.Server" };
			m_thread.Start();
		}

		public void Stop()
		{
			if (m_listener == null)
			{
				return;
			}
			try
			{
				m_listener.Stop();
				m_listener.Close();
			}
			catch (ObjectDisposedException)
			{
			}
			m_listener = null;
			m_thread = null;
		}

		private static string FindSeed()
		{
			string env = Environment.GetEnvironmentVariable(SeedVariable);
			if (!string.IsNullOrEmpty(env))
			{
				return env;
			}
			foreach (string start in new[] { AppContext.BaseDirectory, Environment.CurrentDirectory })
			{
				for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
				{
					string candidate = Path.Combine(dir.FullName, "stubs", "Server", "seed.json");
					if (File.Exists(candidate))
					{
						return candidate;
					}
				}
			}
			return Path.Combine(Environment.CurrentDirectory, "stubs", "Server", "seed.json");
		}

		private void Listen(HttpListener listener)
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				Task.Run(() => Serve(context));
			}
		}

		private void Serve(HttpListenerContext context)
		{
			try
			{
				// Only loopback callers.
				if (!IPAddress.IsLoopback(context.Request.RemoteEndPoint.Address))
				{
					Reply(context, 403, "text/plain", Encoding.UTF8.GetBytes("loopback only"));
					return;
				}
				Request request = Request.Read(context.Request);
				string path = Regex.Replace(context.Request.Url.AbsolutePath, "/{2,}", "/");

				if (request.Method == "POST" && s_enumeratePath.IsMatch(path))
				{
					State.Log("enumerate");
					ReplyJson(context, 200, ResourceEnumerate(request));
				}
				else if (request.Method == "POST" && path == PURCHASE_PATH)
				{
					ReplyJson(context, 200, ProcessPurchase(request));
				}
				else if (request.Method == "POST" && path.StartsWith(API_PREFIX, StringComparison.Ordinal))
				{
					ServeApi(context, request, path.Substring(API_PREFIX.Length));
				}
				else if (request.Method == "GET" && path.StartsWith(ART_PREFIX, StringComparison.Ordinal))
				{
					byte[] art = State.GetArt(Uri.UnescapeDataString(path.Substring(ART_PREFIX.Length)));
					ReplyFile(context, art, path);
				}
				else if (request.Method == "GET" && path.StartsWith(CONTENT_PREFIX, StringComparison.Ordinal))
				{
					ReplyFile(context, ContentFile(Uri.UnescapeDataString(path.Substring(CONTENT_PREFIX.Length))), path);
				}
				else if (request.Method == "GET" && path.StartsWith(CDN_PREFIX, StringComparison.Ordinal))
				{
					ReplyFile(context, ContentFile(Uri.UnescapeDataString(path.Substring(CDN_PREFIX.Length))), path);
				}
				else
				{
					Reply(context, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("StandIn.Server: " + e);
				try
				{
					Reply(context, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message));
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// An API call: the endpoint key is the path after /api/. A request that carries a token must be signed the way
		/// WebServicesWrapper.AddAuthToRequest signs it: pid=purebred, or pidv = lowercase hex SHA-512 of key + "purebred".
		/// </summary>
		private void ServeApi(HttpListenerContext context, Request request, string key)
		{
			Func<Request, Call, JObject> handler = Handler(key);
			if (handler == null)
			{
				Reply(context, 404, "text/plain", Encoding.UTF8.GetBytes("unknown endpoint " + key));
				return;
			}
			State.Log(key);

			if (string.IsNullOrEmpty(request.Field("platform")))
			{
				Reply(context, 400, "text/plain", Encoding.UTF8.GetBytes("platform missing"));
				return;
			}
			string token = request.Field("token");
			if (token != null)
			{
				string pid = request.Field("pid");
				string pidv = request.Field("pidv");
				bool signed = pid == PID_VALUE || (pidv != null && pidv == Sha512Hex(key + PID_VALUE));
				if (!signed)
				{
					Reply(context, 403, "text/plain", Encoding.UTF8.GetBytes("bad request signature"));
					return;
				}
			}

			Call call = new Call(key, ParseArguments(request.Field("arguments")), State.FindSession(token));
			JObject reply;
			lock (State.Lock)
			{
				reply = handler(request, call);
			}
			State.Save();
			ReplyJson(context, 200, reply);
		}

		private byte[] ContentFile(string relative)
		{
			relative = relative.Trim('/');
			if (relative.StartsWith("bundles/", StringComparison.Ordinal) && relative.EndsWith(".zip", StringComparison.Ordinal))
			{
				return BuildBundle(relative.Substring("bundles/".Length, relative.Length - "bundles/".Length - ".zip".Length));
			}
			string root = Path.GetFullPath(Path.Combine(m_root, "content"));
			string full = Path.GetFullPath(Path.Combine(root, relative));
			if (!full.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.Ordinal) || !File.Exists(full))
			{
				return null;
			}
			return File.ReadAllBytes(full);
		}

		/// <summary>A bundle: a zip of the plain files under stubs/Server/bundles/&lt;key&gt;/, or null when there is none.</summary>
		private byte[] BuildBundle(string key)
		{
			string root = Path.GetFullPath(Path.Combine(m_root, "bundles"));
			string dir = Path.GetFullPath(Path.Combine(root, key));
			if (!dir.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.Ordinal) || !Directory.Exists(dir))
			{
				return null;
			}
			using (MemoryStream stream = new MemoryStream())
			{
				using (Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile())
				{
					foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
					{
						string entry = Path.GetRelativePath(dir, file).Replace('\\', '/');
						zip.AddEntry(entry, File.ReadAllBytes(file));
					}
					zip.Save(stream);
				}
				return stream.ToArray();
			}
		}

		private bool HasBundle(string key)
		{
			string root = Path.GetFullPath(Path.Combine(m_root, "bundles"));
			string dir = Path.GetFullPath(Path.Combine(root, key));
			return dir.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.Ordinal) && Directory.Exists(dir);
		}

		private static void ReplyFile(HttpListenerContext context, byte[] bytes, string path)
		{
			if (bytes == null)
			{
				Reply(context, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
				return;
			}
			string type = "application/octet-stream";
			switch (Path.GetExtension(path).ToLowerInvariant())
			{
				case ".json": type = "application/json"; break;
				case ".txt": type = "text/plain"; break;
				case ".png": type = "image/png"; break;
				case ".jpg": case ".jpeg": type = "image/jpeg"; break;
				case ".zip": type = "application/zip"; break;
			}
			Reply(context, 200, type, bytes);
		}

		private static void ReplyJson(HttpListenerContext context, int status, JObject body)
		{
			Reply(context, status, "application/json", Encoding.UTF8.GetBytes(body.ToString(Formatting.None)));
		}

		private static void Reply(HttpListenerContext context, int status, string type, byte[] body)
		{
			context.Response.StatusCode = status;
			context.Response.ContentType = type;
			context.Response.ContentLength64 = body.Length;
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.OutputStream.Close();
		}

		/// <summary>Lowercase hex SHA-512 of the UTF-8 text, as AppSessionManager.GenerateHash makes it.</summary>
		public static string Sha512Hex(string text)
		{
			using (SHA512 sha = SHA512.Create())
			{
				byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty));
				return BitConverter.ToString(hash).Replace("-", string.Empty).ToLowerInvariant();
			}
		}

		/// <summary>The "arguments" field: a JSON array (a single value is wrapped in one).</summary>
		public static JArray ParseArguments(string text)
		{
			if (string.IsNullOrWhiteSpace(text))
			{
				return new JArray();
			}
			JToken token = JToken.Parse(text);
			return token as JArray ?? new JArray(token);
		}

		/// <summary>One API call as a handler sees it.</summary>
		public class Call
		{
			public Call(string key, JArray arguments, Session session)
			{
				Key = key;
				Arguments = arguments;
				Session = session;
			}

			public string Key { get; private set; }
			public JArray Arguments { get; private set; }
			public Session Session { get; private set; }

			/// <summary>The scalar arguments in order, nested lists flattened: [["a","b"],2] gives a, b, 2.</summary>
			public List<string> Scalars()
			{
				List<string> values = new List<string>();
				Flatten(Arguments, values);
				return values;
			}

			public string Scalar(int index)
			{
				List<string> values = Scalars();
				return index < values.Count ? values[index] : null;
			}

			private static void Flatten(JToken token, List<string> values)
			{
				if (token is JArray)
				{
					foreach (JToken child in (JArray)token)
					{
						Flatten(child, values);
					}
				}
				else if (token is JValue)
				{
					JValue value = (JValue)token;
					values.Add(value.Value == null ? null : Convert.ToString(value.Value, System.Globalization.CultureInfo.InvariantCulture));
				}
			}
		}

		/// <summary>A received request: method, form fields, uploaded files and headers.</summary>
		public class Request
		{
			public string Method;
			public Dictionary<string, string> Fields = new Dictionary<string, string>();
			public Dictionary<string, KeyValuePair<string, byte[]>> Files = new Dictionary<string, KeyValuePair<string, byte[]>>();
			public string Cookie;

			public string Field(string name)
			{
				string value;
				return Fields.TryGetValue(name, out value) ? value : null;
			}

			public static Request Read(HttpListenerRequest http)
			{
				Request request = new Request { Method = http.HttpMethod.ToUpperInvariant(), Cookie = http.Headers["Cookie"] };
				byte[] body;
				using (MemoryStream buffer = new MemoryStream())
				{
					http.InputStream.CopyTo(buffer);
					body = buffer.ToArray();
				}
				string type = http.ContentType ?? string.Empty;
				if (type.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
				{
					Match boundary = Regex.Match(type, "boundary=\"?([^\";]+)\"?");
					if (boundary.Success)
					{
						request.ReadMultipart(body, boundary.Groups[1].Value);
					}
				}
				else if (body.Length > 0)
				{
					foreach (string pair in Encoding.UTF8.GetString(body).Split('&'))
					{
						if (pair.Length == 0)
						{
							continue;
						}
						int equals = pair.IndexOf('=');
						string name = WebUtility.UrlDecode(equals < 0 ? pair : pair.Substring(0, equals));
						string value = equals < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(equals + 1));
						request.Fields[name] = value;
					}
				}
				return request;
			}

			private void ReadMultipart(byte[] body, string boundary)
			{
				byte[] marker = Encoding.ASCII.GetBytes("--" + boundary);
				int position = IndexOf(body, marker, 0);
				while (position >= 0)
				{
					int start = position + marker.Length;
					if (start + 1 < body.Length && body[start] == '-' && body[start + 1] == '-')
					{
						break;
					}
					int next = IndexOf(body, marker, start);
					if (next < 0)
					{
						break;
					}
					int headerEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
					if (headerEnd > 0 && headerEnd < next)
					{
						string headers = Encoding.UTF8.GetString(body, start, headerEnd - start);
						int dataStart = headerEnd + 4;
						int dataLength = Math.Max(0, next - 2 - dataStart);
						byte[] data = new byte[dataLength];
						Array.Copy(body, dataStart, data, 0, dataLength);
						Match name = Regex.Match(headers, "(?<![a-z*])name=\"?([^\";\r\n]+)\"?");
						Match fileName = Regex.Match(headers, "filename=\"?([^\";\r\n]+)\"?");
						if (name.Success)
						{
							if (fileName.Success)
							{
								Files[name.Groups[1].Value] = new KeyValuePair<string, byte[]>(fileName.Groups[1].Value, data);
							}
							else
							{
								Fields[name.Groups[1].Value] = Encoding.UTF8.GetString(data);
							}
						}
					}
					position = next;
				}
			}

			private static int IndexOf(byte[] data, byte[] pattern, int from)
			{
				for (int i = from; i <= data.Length - pattern.Length; i++)
				{
					int j = 0;
					while (j < pattern.Length && data[i + j] == pattern[j])
					{
						j++;
					}
					if (j == pattern.Length)
					{
						return i;
					}
				}
				return -1;
			}
		}
	}
}
