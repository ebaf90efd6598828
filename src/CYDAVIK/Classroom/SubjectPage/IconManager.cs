using System;
using System.Collections;
using UnityEngine;

namespace CYDAVIK.Classroom.SubjectPage
{
    /// <summary>
    /// Loads icon textures: a web address as is, anything else as a file under m_local_path.
    /// Each loaded texture is handed to the callback (a failed load is logged and skipped).
    /// </summary>
    public class IconManager : MonoBehaviour
    {
        public string m_local_path;

        public void LoadIcons(string[] urls, Action<Texture2D> onLoaded)
        {
            if (urls == null)
            {
                return;
            }

            foreach (string url in urls)
            {
                if (!string.IsNullOrEmpty(url))
                {
                    StartCoroutine(LoadIcon(GetFullUrl(url), onLoaded));
                }
            }
        }

        private string GetFullUrl(string url)
        {
            if (url.Contains("://"))
            {
                return url;
            }

            string path = string.IsNullOrEmpty(m_local_path) ? url : System.IO.Path.Combine(m_local_path, url);
            return path.Contains("://") ? path : "file://" + path;
        }

        private IEnumerator LoadIcon(string url, Action<Texture2D> onLoaded)
        {
            WWW www = new WWW(url);
            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogWarning("IconManager could not load icon " + url + ": " + www.error);
                yield break;
            }

            if (onLoaded != null)
            {
                onLoaded(www.texture);
            }
        }
    }
}
