/*
 * Turns a loadscene message from the web page into a scene-load command, and ignores an exact
 * repeat of the last accepted message.
 */
using CYDAVIK.Core.Synapse.V1;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

namespace CYDAVIK.DalneTia.Webview.Components
{
    /// <summary>
    /// Communicate with the webview controller regarding potential redirects from a loaded uiview (web) url.
    /// </summary>
    public class WebviewRedirectController : MonoBehaviour
    {
        public string m_prevRawMessage = string.Empty;

        /// <summary>
        /// rawMessageValueArray is the colon-split message and needs at least three parts. For
        /// "app:loadscene: Home" the parts are app, loadscene and " Home", and the regex removes
        /// everything up to the last "loadscene:" plus its spaces, so scene Home is loaded. A
        /// rejected message is not remembered, so it can be retried.
        /// </summary>
        public void IdentifyRedirectCall(string rawMessage, string[] rawMessageValueArray)
        {
            if (rawMessage.Equals(m_prevRawMessage))
            {
                Debug.LogWarning("WebviewRedirectController: Received same message twice. Not following redirect on second message.");
                return;
            }

            Debug.Log("Webview redirect to loadscene: " + rawMessage);
            if (rawMessageValueArray.Length < 3)
            {
                Debug.LogError("No loadscene arguments found, in message: " + rawMessage);
                return;
            }
            m_prevRawMessage = rawMessage;
            Transmitter.instance.Send(new LoadSceneSC( Regex.Replace(rawMessage, @".*loadscene:\s*", string.Empty, RegexOptions.IgnoreCase), null, false ));
        }

        //Editor Only Functions
        public void IdentifyRedirectCallFromEditor(string rawMessage)
        {
            string[] rawMessageValueArray = rawMessage.Split(":".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
            IdentifyRedirectCall(rawMessage, rawMessageValueArray);
        }
    }
}
