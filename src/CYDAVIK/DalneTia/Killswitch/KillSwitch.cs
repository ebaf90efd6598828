/*
 * Decides which version-update prompts to show on the running device and shows them as popups
 * through the Transmitter. Kill switch data arrives in HandleSC, where an entry is dropped if the
 * device model is excluded or if Compare finds the API, app or OS version outside its range.
 * Matching informative entries go into a static prompt table that is saved to PlayerPrefs as JSON
 * and reloaded in Awake, while the first matching restrictive entry is shown at once and
 * remembered. DisplayNextPrompt shows the remembered restrictive prompt or the next due
 * informative one, and PromptCallback handles button taps and logs click analytics.
 */
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.ResourceEnumerate;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CYDAVIK.DalneTia.Killswitch
{
    public class KillSwitch : MonoBehaviour, ISynapseListener<KillSwitchSC>
    {
        /// <summary>
        /// Button labels double as callback keys: PromptCallback switches on the label text it
        /// receives, so changing one of these strings changes both what is shown and which case
        /// runs.
        /// </summary>
        public const string INFORMATIVE_CANCEL_TEXT = "Remind Me Later";
        public const string INFORMATIVE_STORE_TEXT = "Download";
        public const string RESTRICTIVE_BUTTON_TEXT = "Update";

        /// <summary>
        /// Set only when HandleSC shows a restrictive prompt; while non-null, DisplayNextPrompt
        /// shows it again and skips every informative prompt. It lives in memory only and is not
        /// saved with the informative table.
        /// </summary>
        private static KillSwitchPromptData m_restrictivePrompt;

        /// <summary>
        /// Order matters: index 0 is logged for restrictive views and index 1 for informative
        /// views.
        /// </summary>
        private static readonly List<ViewAnalyticsEvent> ViewAnalyticsEventList = new List<ViewAnalyticsEvent>()
        {
            new ViewAnalyticsEvent("native member::native system message::native restrictive::native PurebredMobile5.0", "native member::native restrictive kill switch", "native member::native system message::native restrictive::native PurebredMobile5.0"),
            new ViewAnalyticsEvent("native member::native system message::native informative::native PurebredMobile5.0", "native member::native informative kill switch", "native member::native system message::native informative::native PurebredMobile5.0")
        };

        public static string PROMPT_STORE_KEY = "Killswitch_Prompts";

        /// <summary>
        /// Informative prompts keyed by identifier, with their display counts and last display
        /// times; replaced by the saved copy in LoadPromptData and written back by StorePromptData.
        /// </summary>
        private static InformativePromptPayload m_infoPrompts = new InformativePromptPayload();
        /// <summary>
        /// Key of an informative prompt that reached its display limit, removed after the loop in
        /// DisplayNextPrompt so the table is not changed while it is being enumerated.
        /// </summary>
        private static string m_promptToRemove;
        public static bool hasRestrictive = false;

        private static List<string> m_buttonNames = new List<string>();

        /// <summary>
        /// A quick instance getter to be used throughout the scene.
        /// </summary>
        public static KillSwitch instance
        {
            get;
            private set;
        }

        /// <summary>
        /// Keeps the newest instance: an existing one has its GameObject destroyed, this one
        /// survives scene loads, and saved informative prompts are loaded before any kill switch
        /// data is handled.
        /// </summary>
        void Awake()
        {
            if (instance != null) Destroy(instance.gameObject);
            instance = this;
            DontDestroyOnLoad(gameObject);
            LoadPromptData();
        }

        public static void DisplayNextPrompt()
        {
            Debug.Log("DisplayNextPrompt");
            // A restrictive prompt takes priority and returns here, so once one has matched no
            // informative prompt is shown for the rest of the session.
            if(m_restrictivePrompt != null)
            {
                SendRestrictiveAnalytics();

                Transmitter.instance.Send(new ShowMessageSC(m_restrictivePrompt.m_message, m_restrictivePrompt.m_title,
                    "Popup_KillSwitchRestrictive", PromptCallback, new List<string>() { RESTRICTIVE_BUTTON_TEXT }, null, typeof(KillSwitchWindow), true)
                { ignoreShellOffsetX = true });

                return;
            }

            // Shows at most one informative prompt: the first in table order that is below its
            // display limit and whose repeat interval has passed. A prompt at its limit has its
            // key recorded for removal and is skipped.
            foreach (var prompt in m_infoPrompts.prompts)
            {
                if (!IsBelowMaxTimesDisplayed(prompt.Value))
                {
                    m_promptToRemove = prompt.Key;
                    continue;
                }

                if (!HasPassedRepeatFrequency(prompt.Value)) continue;

                m_buttonNames = new List<string>(prompt.Value.m_buttonNames);
                Transmitter.instance.Send(new ShowMessageSC(prompt.Value.m_message, prompt.Value.m_title,
                    "Popup_KillSwitchInformative", PromptCallback, m_buttonNames, null, typeof(KillSwitchWindow), false) { ignoreShellOffsetX = true });

                SendInformativeAnalytics();

                // Count and timestamp are updated and saved right away, so a prompt dismissed with
                // Remind Me Later is skipped by the next DisplayNextPrompt call unless its repeat
                // frequency is zero or less. StorePromptData runs on the instance, so Awake must
                // have run first.
                m_infoPrompts.prompts[prompt.Key].m_displayCount++;
                m_infoPrompts.prompts[prompt.Key].m_lastDisplay = System.DateTime.UtcNow;
                instance.StorePromptData();
                break;
            }

            if (!string.IsNullOrEmpty(m_promptToRemove))
                m_infoPrompts.prompts.Remove(m_promptToRemove);
        }

        /// <summary>
        /// Example: with m_maxDisplays 3 the prompt is eligible at counts 0, 1 and 2 and recorded
        /// for removal at 3.
        /// </summary>
        public static bool IsBelowMaxTimesDisplayed(InformativePrompt prompt)
        {
            return prompt.m_displayCount < prompt.m_maxDisplays;
        }

        /// <summary>
        /// Repeat frequency is in hours and compared in UTC; with frequency 24 and a last display
        /// at 10:00 the prompt is due again from 10:00 the next day.
        /// </summary>
        public static bool HasPassedRepeatFrequency(InformativePrompt prompt)
        {
            return prompt.m_lastDisplay.AddHours(prompt.m_repeatFrequency) <= System.DateTime.UtcNow;
        }

        private static void PromptCallback(string objectName)
        {
            // Keys on the pressed button's label text. Store buttons open the store URL for the
            // current AppData.Store; Remind Me Later shows the next due prompt. Unknown labels do
            // nothing.
            switch(objectName)
            {
                case RESTRICTIVE_BUTTON_TEXT:
                    Debug.Log("Callback pressed. Opening store page: " + AppData.StoreURL[AppData.Store]);
                    SendRestrictiveLinkAnalytics();
                    Application.OpenURL(AppData.StoreURL[AppData.Store]);
                    break;

                case INFORMATIVE_STORE_TEXT:
                    Debug.Log("Callback pressed. Opening store page: " + AppData.StoreURL[AppData.Store]);
                    SendInformativeLinkAnalytics();
                    Application.OpenURL(AppData.StoreURL[AppData.Store]);
                    break;

                case INFORMATIVE_CANCEL_TEXT:
                    Debug.Log("Callback pressed. Closing informative prompt");
                    SendInformativeCancelAnalytics();
                    DisplayNextPrompt();
                    break;

                default:
                    break;
            }
        }

        private static void SendRestrictiveLinkAnalytics()
        {
            AnalyticsReceiver.instance.LogClickEvent("native killswitch:native restrictive:native update now");
        }

        private static void SendInformativeLinkAnalytics()
        {
            AnalyticsReceiver.instance.LogClickEvent("native killswitch:native informative:native download");
        }

        private static void SendInformativeCancelAnalytics()
        {
            AnalyticsReceiver.instance.LogClickEvent("native killswitch:native informative:native remind me later");
        }

        private static void SendRestrictiveAnalytics()
        {
            AnalyticsReceiver.instance.LogEvent(ViewAnalyticsEventList[0]);
        }

        private static void SendInformativeAnalytics()
        {
            AnalyticsReceiver.instance.LogEvent(ViewAnalyticsEventList[1]);
        }

        /// <summary>
        /// Returns true only when the device passes all three checks in turn: API, app version and
        /// OS version. Missing bounds are written back into payloadData as open limits, so the
        /// passed object is changed.
        /// </summary>
        public bool Compare(KillSwitchPromptData payloadData)
        {
            // Check API first.
            // If payloadData for API value is 0 then set to MaxValue to be valid
            if (!payloadData.m_apiVersion.HasValue || payloadData.m_apiVersion.Value == 0.0f)
                payloadData.m_apiVersion = float.MaxValue;
            // A prompt applies only to apps whose API version is below the payload's; for example,
            // payload 3.0 matches app 2.5 but not 3.0. A missing or zero value becomes
            // float.MaxValue and so matches any app version below it.
            if (payloadData.m_apiVersion.HasValue && AppData.ApiVersion >= payloadData.m_apiVersion.Value)
                return false;

            // Check bundle version next
            // payloadData values are valid (MinValue/MaxValue) if not specified
            payloadData.m_appVersionMin = !string.IsNullOrEmpty(payloadData.m_appVersionMin) ? payloadData.m_appVersionMin : int.MinValue.ToString();
            // Defaults are integer strings so IsStringWithinRange can parse them;
            // int.MinValue.ToString() is negative, so any nonnegative first component exceeds it.
            payloadData.m_appVersionMax = !string.IsNullOrEmpty(payloadData.m_appVersionMax) ? payloadData.m_appVersionMax : int.MaxValue.ToString();
            if (!IsStringWithinRange(Application.version, payloadData.m_appVersionMin, payloadData.m_appVersionMax))
                return false;

            // Check OS version last.
            // payloadData values are valid (MinValue/MaxValue) if not specified
            payloadData.m_osMin = !string.IsNullOrEmpty(payloadData.m_osMin) ? payloadData.m_osMin : int.MinValue.ToString();
            payloadData.m_osMax = !string.IsNullOrEmpty(payloadData.m_osMax) ? payloadData.m_osMax : int.MaxValue.ToString();
            if (!IsStringWithinRange(AppData.OSVersion, payloadData.m_osMin, payloadData.m_osMax))
                return false;

            return true;
        }

        /// <summary>
        /// Informative entries are only added, never updated: an identifier already in the table
        /// keeps its stored text, counts and times. The table is saved even when no informative
        /// data arrived.
        /// </summary>
        public void HandleSC(KillSwitchSC parameters)
        {
            Debug.Log("Kill switch data caught: " + parameters);

            //Outer KillSwitchData caught
            if (parameters.killSwitchData == null) return;

            //Informative Data
            if(parameters.killSwitchData.informative != null)
            {
                foreach(var payloadData in parameters.killSwitchData.informative)
                {
                    if (ShouldExclude(payloadData))
                        continue;

                    if (!Compare(payloadData))
                        continue;

                    // Already exists in the payload so do nothing.
                    if (m_infoPrompts.prompts.ContainsKey(payloadData.m_identifier))
                        continue;

                    // Need to convert from remote prompt to local payload
                    m_infoPrompts.prompts[payloadData.m_identifier] = new InformativePrompt
                    (
                        payloadData.m_repeatFrequency,
                        payloadData.m_displayMax,
                        payloadData.m_message,
                        payloadData.m_title,
                        payloadData.m_imageBG,
                        new string[] { INFORMATIVE_CANCEL_TEXT, INFORMATIVE_STORE_TEXT },
                        0
                    );
                }
            }

            StorePromptData();

            //Restrictive Data
            if (parameters.killSwitchData.restrictive != null)
            {
                // Only the first restrictive entry that passes the exclusion and version checks is
                // shown and remembered; the rest are ignored.
                foreach(var payloadData in parameters.killSwitchData.restrictive)
                {
                    if (ShouldExclude(payloadData))
                        continue;

                    //This will show the restrictive prompt if criteria is correct
                    if (Compare(payloadData))
                    {
                        SendRestrictiveAnalytics();

                        Transmitter.instance.Send(new ShowMessageSC(payloadData.m_message, payloadData.m_title,
                        "Popup_KillSwitchRestrictive", PromptCallback, new List<string>() { RESTRICTIVE_BUTTON_TEXT }, null, typeof(KillSwitchWindow), true)
                        { ignoreShellOffsetX = true });

                        hasRestrictive = true;

                        m_restrictivePrompt = payloadData;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// True when the payload's device field contains this device's model, which makes the
        /// caller skip the entry entirely.
        /// </summary>
        public bool ShouldExclude(KillSwitchPromptData payloadData)
        {
            return payloadData.m_device != null && payloadData.m_device.Contains(SystemInfo.deviceModel);
        }

        private void StorePromptData()
        {
            // Skips the write when serialization yields an empty string, so an earlier saved copy
            // is left in place.
            string check = JsonConvert.SerializeObject(m_infoPrompts);
            if (string.IsNullOrEmpty(check))
                return;

            PlayerPrefs.SetString(PROMPT_STORE_KEY, check);
        }

        private void LoadPromptData()
        {
            // With nothing saved, the default empty table is kept.
            string check = PlayerPrefs.GetString(PROMPT_STORE_KEY, string.Empty);
            if (string.IsNullOrEmpty(check))
                return;

            m_infoPrompts = JsonConvert.DeserializeObject<InformativePromptPayload>(check);
        }

        /// <summary>
        /// Compares dotted version strings component by component. minFound turns true once a
        /// component exceeds the minimum's and maxFound once one falls below the maximum's; both
        /// true means inside the range, while a component below min before minFound, or above max
        /// before maxFound, means outside. Equal on every compared component returns true, so both
        /// bounds are inclusive.
        /// </summary>
        private bool IsStringWithinRange(string currentVersion, string minVersion, string maxVersion)
        {
            bool minFound, maxFound;
            minFound = maxFound = false;

            //First cut off any string before "OS" Only if "OS" exists.
            if (currentVersion.Contains("OS"))
            {
                // For example "Android OS 4.4.4 API-19 (KTU84Q/2.3.10.219263.42)" becomes "4.4.4
                // API-19 (KTU84Q/2.3.10.219263.42)" after the split and trim.
                var temp = currentVersion.Split(new string[] { "OS" }, System.StringSplitOptions.RemoveEmptyEntries);
                currentVersion = temp[1].Trim();

                //There could be a space besides the Major number after "OS"
                //2.2.2"Android OS 4.4.4" or 2.2.2"Android OS 4.4.4 API-19 (KTU84Q/2.3.10.219263.42)"
                temp = currentVersion.Split('\"');
                currentVersion = temp[0];

                //Remove any leading version specifics, like API-
                currentVersion = currentVersion.TrimStart(new char[] { 'A', 'P', 'I', '-' });
            }

            int current, max, min;

            var minSplit = minVersion.Split('.');
            var maxSplit = maxVersion.Split('.');
            var currentSplit = currentVersion.Split('.');

            // The loop runs over the current version's components; bounds shorter than it count as
            // 0 there. Example: current 5.1 against max 5 passes index 0 on equality, then 1 > 0
            // at index 1 returns false, while 4.4.4 against min 4.0 and max 5 returns true at
            // index 1.
            for (int index = 0; index < currentSplit.Length; index++)
            {
                // Only the leading digits of each component count, so "4 API-19 (KTU84Q/2" reads
                // as 4 and a component with no leading digit reads as 0. Bound components go
                // through int.Parse, which throws on non-numeric text.
                int.TryParse(new string(currentSplit[index].TakeWhile(char.IsDigit).ToArray()), out current);
                min = index < minSplit.Length ? int.Parse(minSplit[index]) : 0;
                max = index < maxSplit.Length ? int.Parse(maxSplit[index]) : 0;

                minFound = minFound || current > min ? true : false;
                maxFound = maxFound || current < max ? true : false;

                //It will pass to the next smallest number
                if(minFound)
                {
                    if (maxFound)
                        return true;
                }
                else
                {
                    if (current < min)
                        return false;
                }

                if(!maxFound)
                {
                    if (current > max)
                        return false;
                }
            }

            return true;
        }
    }
}
