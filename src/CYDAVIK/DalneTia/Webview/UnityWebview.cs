using System;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.DalneTia.Webview
{
    /// <summary>
    /// The app's web view: UniWebView plus what the app's native web view side adds to it, namely a
    /// cookie jar addressed by domain, the list of site URLs that are turned into app scenes,
    /// and the hidden / loading state and history clearing the webview controller asks about.
    /// </summary>
    public class UnityWebview : UniWebView
    {
        /// <summary>
        /// Cookies by domain (lower case, without leading dot, scheme, port or path), then by name.
        /// Shared by every web view of the app, like the device's cookie store.
        /// </summary>
        private static readonly Dictionary<string, Dictionary<string, string>> m_cookies = new Dictionary<string, Dictionary<string, string>>();

        // URLs that the site navigates to and the app turns into one of its own scenes (the native side intercepts them).
        private readonly List<string> m_redirectUrls = new List<string>();
        private bool m_isLoading;

        protected virtual void Awake()
        {
            OnLoadBegin += OnWebviewLoadBegin;
            OnLoadComplete += OnWebviewLoadComplete;
        }

        private void OnWebviewLoadBegin(UniWebView webView, string loadingUrl)
        {
            m_isLoading = true;
        }

        private void OnWebviewLoadComplete(UniWebView webView, bool success, string errorMessage)
        {
            m_isLoading = false;
        }

        #region Visibility

        public bool IsHidden()
        {
            return !Visible;
        }

        #endregion

        #region Loading

        public bool IsLoading()
        {
            return m_isLoading;
        }

        /// <summary>
        /// Forgets the pages visited so far, so that going back starts from the next page loaded.
        /// </summary>
        public void CleanHistory()
        {
            ClearBackHistory();
        }

        #endregion

        #region Redirections

        public void InitList()
        {
            m_redirectUrls.Clear();
        }

        public void AddToList(string redirectUrl)
        {
            if (!string.IsNullOrEmpty(redirectUrl) && !m_redirectUrls.Contains(redirectUrl))
            {
                m_redirectUrls.Add(redirectUrl);
            }
        }

        #endregion

        #region Cookies

        /// <summary>
        /// The value of the cookie named name visible to domainOrUrl (a domain such as ".site.com"
        /// or a URL), or null when there is none.
        /// </summary>
        public string GetCookie(string domainOrUrl, string name)
        {
            string host = NormalizeDomain(domainOrUrl);
            foreach (KeyValuePair<string, Dictionary<string, string>> domainCookies in m_cookies)
            {
                string value;
                if (DomainMatches(host, domainCookies.Key) && domainCookies.Value.TryGetValue(name, out value))
                {
                    return value;
                }
            }
            return null;
        }

        /// <summary>
        /// Stores the cookie for domain (or, when no domain is given, for the host of url).
        /// </summary>
        public void SetCookie(string url, string name, string value, string domain)
        {
            if (string.IsNullOrEmpty(name))
            {
                return;
            }

            string key = NormalizeDomain(string.IsNullOrEmpty(domain) ? url : domain);
            Dictionary<string, string> domainCookies;
            if (!m_cookies.TryGetValue(key, out domainCookies))
            {
                domainCookies = new Dictionary<string, string>();
                m_cookies.Add(key, domainCookies);
            }
            domainCookies[name] = value;
        }

        /// <summary>
        /// Removes the cookie named key from every domain, or every cookie when key is null.
        /// </summary>
        public new void CleanCookie(string key = null)
        {
            if (key == null)
            {
                m_cookies.Clear();
            }
            else
            {
                foreach (Dictionary<string, string> domainCookies in m_cookies.Values)
                {
                    domainCookies.Remove(key);
                }
            }
            base.CleanCookie(key);
        }

        private static string NormalizeDomain(string domainOrUrl)
        {
            if (string.IsNullOrEmpty(domainOrUrl))
            {
                return string.Empty;
            }

            string host = domainOrUrl.Trim();
            int scheme = host.IndexOf("://", StringComparison.Ordinal);
            if (scheme >= 0)
            {
                host = host.Substring(scheme + 3);
            }

            int end = host.IndexOfAny(new[] { '/', '?', '#' });
            if (end >= 0)
            {
                host = host.Substring(0, end);
            }

            int port = host.LastIndexOf(':');
            if (port >= 0)
            {
                host = host.Substring(0, port);
            }

            return host.TrimStart('.').ToLowerInvariant();
        }

        /// <summary>
        /// Whether a cookie of cookieDomain is sent to host: the same domain, or one of its subdomains
        /// (and the other way round, since the app also asks with a cookie domain instead of a host).
        /// </summary>
        private static bool DomainMatches(string host, string cookieDomain)
        {
            if (host == cookieDomain)
            {
                return true;
            }
            if (host.Length == 0 || cookieDomain.Length == 0)
            {
                return false;
            }
            return host.EndsWith("." + cookieDomain, StringComparison.Ordinal) || cookieDomain.EndsWith("." + host, StringComparison.Ordinal);
        }

        #endregion
    }
}
