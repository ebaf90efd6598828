// Stand-in for BestHTTP's HTTPRequest (a paid Unity HTTP asset whose source is only partly in the tree), written from
// the app's calls: new HTTPRequest(Uri[, HTTPMethods], OnRequestFinishedDelegate), AddField, AddBinaryData, SetHeader,
// IsCookiesEnabled, Send, Abort, State, Uri, Timeout/ConnectTimeout. The request goes out for real through HttpClient on
// a worker task (HTTPManager), and the callback comes on the frame loop (UnityEngine.StandIn.Player), as in Unity, no
// sooner than the second frame after the send.
// Fields make a url-encoded form, or a multipart form once binary data is added.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.StandIn;

namespace BestHTTP
{
	public sealed class HTTPRequest
	{
		private readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();
		private readonly List<BinaryField> m_binaryFields = new List<BinaryField>();
		private readonly Dictionary<string, string> m_headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private CancellationTokenSource m_abort;
		private int m_sentFrame;
		private volatile HTTPRequestStates m_state = HTTPRequestStates.Initial;

		private sealed class BinaryField
		{
			public string Name;
			public byte[] Content;
			public string FileName;
			public string MimeType;
		}

		public HTTPRequest(Uri uri)
			: this(uri, HTTPMethods.Get, null)
		{
		}

		public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback)
			: this(uri, HTTPMethods.Get, callback)
		{
		}

		public HTTPRequest(Uri uri, HTTPMethods methodType)
			: this(uri, methodType, null)
		{
		}

		public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
		{
			Uri = uri;
			MethodType = methodType;
			Callback = callback;
			IsCookiesEnabled = true;
			Timeout = TimeSpan.FromSeconds(60);
			ConnectTimeout = TimeSpan.FromSeconds(20);
		}

		public Uri Uri { get; private set; }

		public HTTPMethods MethodType { get; set; }

		public OnRequestFinishedDelegate Callback { get; set; }

		/// <summary>Sends and keeps the cookies of HTTPManager's cookie jar (on by default).</summary>
		public bool IsCookiesEnabled { get; set; }

		/// <summary>The whole request, from sending to the last byte (60 s by default); past it the state is TimedOut.</summary>
		public TimeSpan Timeout { get; set; }

		/// <summary>Connecting to the server (20 s by default); past it the state is ConnectionTimedOut.</summary>
		public TimeSpan ConnectTimeout { get; set; }

		public HTTPRequestStates State
		{
			get { return m_state; }
			private set { m_state = value; }
		}

		/// <summary>What went wrong when State is Error.</summary>
		public Exception Exception { get; private set; }

		public HTTPResponse Response { get; private set; }

		public void AddField(string fieldName, string value)
		{
			m_fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
		}

		public void AddBinaryData(string fieldName, byte[] content)
		{
			AddBinaryData(fieldName, content, null, null);
		}

		public void AddBinaryData(string fieldName, byte[] content, string fileName)
		{
			AddBinaryData(fieldName, content, fileName, null);
		}

		public void AddBinaryData(string fieldName, byte[] content, string fileName, string mimeType)
		{
			m_binaryFields.Add(new BinaryField
			{
				Name = fieldName,
				Content = content ?? new byte[0],
				FileName = string.IsNullOrEmpty(fileName) ? fieldName : fileName,
				MimeType = string.IsNullOrEmpty(mimeType) ? "application/octet-stream" : mimeType
			});
		}

		/// <summary>Sets a header, replacing a value set before under that name.</summary>
		public void SetHeader(string name, string value)
		{
			m_headers[name] = value;
		}

		/// <summary>Starts the request; the callback comes on a later frame.</summary>
		public HTTPRequest Send()
		{
			if (State == HTTPRequestStates.Queued || State == HTTPRequestStates.Processing)
			{
				return this;
			}

			Response = null;
			Exception = null;
			State = HTTPRequestStates.Queued;
			m_abort = new CancellationTokenSource();
			m_sentFrame = UnityEngine.Time.frameCount;
			HttpRequestMessage message = BuildMessage();
			CancellationTokenSource abort = m_abort;

			Player.BeginAsync();
			Task.Run(() => Run(message, abort));
			return this;
		}

		/// <summary>Stops a queued or running request; its callback then comes with State Aborted.</summary>
		public void Abort()
		{
			if (m_abort != null && (State == HTTPRequestStates.Queued || State == HTTPRequestStates.Processing))
			{
				m_abort.Cancel();
			}
		}

		private HttpRequestMessage BuildMessage()
		{
			HttpRequestMessage message = new HttpRequestMessage(ToHttpMethod(MethodType), Uri);

			if (m_binaryFields.Count > 0)
			{
				// Written as browsers write it: an unquoted boundary and quoted part names.
				string boundary = "BestHTTP" + Guid.NewGuid().ToString("N");
				MultipartFormDataContent multipart = new MultipartFormDataContent(boundary);
				multipart.Headers.ContentType = MediaTypeHeaderValue.Parse("multipart/form-data; boundary=" + boundary);
				foreach (KeyValuePair<string, string> field in m_fields)
				{
					StringContent part = new StringContent(field.Value);
					part.Headers.ContentType = null;
					part.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = Quote(field.Key) };
					multipart.Add(part);
				}
				foreach (BinaryField binary in m_binaryFields)
				{
					ByteArrayContent part = new ByteArrayContent(binary.Content);
					part.Headers.ContentType = MediaTypeHeaderValue.Parse(binary.MimeType);
					part.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = Quote(binary.Name), FileName = Quote(binary.FileName) };
					multipart.Add(part);
				}
				message.Content = multipart;
			}
			else if (m_fields.Count > 0)
			{
				message.Content = new FormUrlEncodedContent(m_fields);
			}

			foreach (KeyValuePair<string, string> header in m_headers)
			{
				if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value))
				{
					if (message.Content == null)
					{
						message.Content = new ByteArrayContent(new byte[0]);
					}
					message.Content.Headers.Remove(header.Key);
					message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
				}
			}

			if (IsCookiesEnabled)
			{
				string cookies = HTTPManager.CookieJar.GetCookieHeader(Uri);
				if (!string.IsNullOrEmpty(cookies))
				{
					message.Headers.TryAddWithoutValidation("Cookie", cookies);
				}
			}

			return message;
		}

		private async Task Run(HttpRequestMessage message, CancellationTokenSource abort)
		{
			HTTPRequestStates finalState;
			HTTPResponse response = null;
			Exception error = null;

			using (CancellationTokenSource timeout = new CancellationTokenSource(Timeout))
			using (CancellationTokenSource linked = CancellationTokenSource.CreateLinkedTokenSource(abort.Token, timeout.Token))
			{
				try
				{
					State = HTTPRequestStates.Processing;
					HttpClient client = HTTPManager.GetClient(ConnectTimeout);
					using (HttpResponseMessage reply = await client.SendAsync(message, HttpCompletionOption.ResponseContentRead, linked.Token).ConfigureAwait(false))
					{
						byte[] data = await reply.Content.ReadAsByteArrayAsync(linked.Token).ConfigureAwait(false);
						if (IsCookiesEnabled)
						{
							KeepCookies(reply);
						}
						response = new HTTPResponse(this, (int)reply.StatusCode, reply.ReasonPhrase, data);
					}
					finalState = HTTPRequestStates.Finished;
				}
				catch (Exception e) when (abort.IsCancellationRequested)
				{
					error = e;
					finalState = HTTPRequestStates.Aborted;
				}
				catch (Exception e) when (timeout.IsCancellationRequested)
				{
					error = e;
					finalState = HTTPRequestStates.TimedOut;
				}
				catch (Exception e) when (IsConnectTimeout(e))
				{
					error = e;
					finalState = HTTPRequestStates.ConnectionTimedOut;
				}
				catch (Exception e)
				{
					error = e;
					finalState = HTTPRequestStates.Error;
				}
				finally
				{
					message.Dispose();
				}
			}

			Player.EndAsync(() => Finish(finalState, response, error));
		}

		private void Finish(HTTPRequestStates finalState, HTTPResponse response, Exception error)
		{
			// A reply comes no sooner than the second frame after its send, as a round trip spans frames on a device.
			if (UnityEngine.Time.frameCount < m_sentFrame + 2)
			{
				Player.Post(() => Finish(finalState, response, error));
				return;
			}
			State = finalState;
			Response = response;
			Exception = error;
			if (error != null && finalState != HTTPRequestStates.Aborted)
			{
				UnityEngine.Debug.LogWarning("HTTPRequest " + Uri + ": " + finalState + " (" + error.Message + ")");
			}
			if (Callback != null)
			{
				Callback(this, response);
			}
		}

		private void KeepCookies(HttpResponseMessage reply)
		{
			IEnumerable<string> setCookies;
			if (reply.Headers.TryGetValues("Set-Cookie", out setCookies))
			{
				foreach (string setCookie in setCookies)
				{
					try
					{
						HTTPManager.CookieJar.SetCookies(Uri, setCookie);
					}
					catch (CookieException)
					{
					}
				}
			}
		}

		private static bool IsConnectTimeout(Exception e)
		{
			for (Exception inner = e; inner != null; inner = inner.InnerException)
			{
				if (inner is TimeoutException)
				{
					return true;
				}
			}
			return false;
		}

		private static string Quote(string text)
		{
			return "\"" + (text ?? string.Empty).Replace("\"", "%22") + "\"";
		}

		private static HttpMethod ToHttpMethod(HTTPMethods method)
		{
			switch (method)
			{
				case HTTPMethods.Head: return HttpMethod.Head;
				case HTTPMethods.Post: return HttpMethod.Post;
				case HTTPMethods.Put: return HttpMethod.Put;
				case HTTPMethods.Delete: return HttpMethod.Delete;
				case HTTPMethods.Patch: return HttpMethod.Patch;
				default: return HttpMethod.Get;
			}
		}
	}
}
