/*
 * Normalizes the analytics page-area string. Native areas lose a member-type prefix and always
 * start with "native". Webview areas drop everything up to the last "native" and get an "html5
 * member::" prefix. Payload areas have "native member::" removed after the base fills them.
 */
using CYDAVIK.Analytics.V1;
using UnityEngine;

namespace ELA.Analytics
{
    public class ELAAnalyticsTranslator : AnalyticsTranslator
    {
        override protected string GetNativePageArea()
        {
            // strip any member type prefix and make sure the area starts with 'native'.
            string area = m_pageArea ?? string.Empty;

            if (area != null && area.Contains("native non-member::"))
            {
                area = area.Replace("native non-member::", string.Empty);
            }

            // The non-member prefix is removed wherever it appears, but this one only when it
            // leads. Example: "native member::home" becomes "home", then "native home".
            if (area.StartsWith("native member::"))
            {
                area = area.Replace("native member::", string.Empty);
            }

            if (area.StartsWith("native"))
            {
                return area;
            }
            else
            {
                return "native " + area;
            }
        }

        override protected string GetWebviewPageArea()
        {
            string area = m_pageArea ?? string.Empty;

            // trim everything up to and including the last 'native'.
            if (area.Contains("native"))
            {
                // Adding 5 and then 1 skips all six letters of the last "native". Example: "native
                // home" leaves " home", giving "html5 member:: home", since Trim only affects the
                // ends.
                int index = area.LastIndexOf("native") + 5;
                area = area.Substring(index + 1);
            }

            return ("html5 member::" + area).Trim();
        }

        override protected void SetAreaAndPageInfoForPayload(CYDAVIK.Analytics.V1.BaseEventLogPayload eventLogObject)
        {
            base.SetAreaAndPageInfoForPayload(eventLogObject);

            if (eventLogObject.m_area.Contains("native member::"))
            {
                eventLogObject.m_area = eventLogObject.m_area.Replace("native member::", string.Empty);
            }
        }
    }
}
