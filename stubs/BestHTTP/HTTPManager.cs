// Stand-in for BestHTTP's HTTPManager and HTTPProxy (paid Unity HTTP asset), written from the app's calls
// (HTTPManager.Proxy = new HTTPProxy(Uri) in SROptions.cs) and from what HTTPRequest needs: the shared HttpClient
// (no proxy unless Proxy is set, cookies handled here rather than by the handler) and the cookie jar that requests
// with IsCookiesEnabled send and fill.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;

namespace BestHTTP
{
	public sealed class HTTPProxy
	{
		public HTTPProxy(Uri address)
		{
			Address = address;
		}

		public Uri Address { get; private set; }
	}

	public static class HTTPManager
	{
		private static readonly object s_lock = new object();
		private static readonly Dictionary<string, HttpClient> s_clients = new Dictionary<string, HttpClient>();

		/// <summary>The proxy every later request goes through (none by default).</summary>
		public static HTTPProxy Proxy { get; set; }

		/// <summary>Cookies kept from responses, sent with requests that have IsCookiesEnabled.</summary>
		public static CookieContainer CookieJar { get; } = new CookieContainer();

		internal static HttpClient GetClient(TimeSpan connectTimeout)
		{
			HTTPProxy proxy = Proxy;
			string key = (proxy != null && proxy.Address != null ? proxy.Address.ToString() : "") + "|" + connectTimeout.Ticks;
			lock (s_lock)
			{
				HttpClient client;
				if (!s_clients.TryGetValue(key, out client))
				{
					SocketsHttpHandler handler = new SocketsHttpHandler();
					handler.UseCookies = false;
					handler.AllowAutoRedirect = true;
					handler.AutomaticDecompression = DecompressionMethods.All;
					handler.ConnectTimeout = connectTimeout > TimeSpan.Zero ? connectTimeout : TimeSpan.FromSeconds(20);
					if (proxy != null && proxy.Address != null)
					{
						handler.Proxy = new WebProxy(proxy.Address);
						handler.UseProxy = true;
					}
					else
					{
						handler.UseProxy = false;
					}
					client = new HttpClient(handler);
					client.Timeout = System.Threading.Timeout.InfiniteTimeSpan;
					s_clients.Add(key, client);
				}
				return client;
			}
		}
	}
}
