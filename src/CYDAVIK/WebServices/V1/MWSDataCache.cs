/*
 * Caches server-sent lookup tables in static dictionaries. When a ResourceEnumerateSC command
 * arrives, the GOTO_KEY_MAPS and GOTO_KEY_PERMISSIONS entries of its resource layout are parsed
 * from JSON into string-to-string and string-to-bool maps and merged into the shared tables. The
 * last instance to run Awake is exposed as the singleton.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using CYDAVIK.DalneTia.Models.UserDataPayload;
using CYDAVIK.DalneTia.Webview;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.AppSession.V1;
using CYDAVIK.ResourceEnumerate;

namespace CYDAVIK.WebServices.V1
{
    public class MWSDataCache : MonoBehaviour,
    ISynapseListener<ResourceEnumerateSC>
    {

        /// <summary>
        /// These are static, so their contents outlive any one instance. Entries are merged and
        /// never cleared: a later command replaces keys it repeats and keeps the keys it omits.
        /// </summary>
        public static Dictionary<string, string> m_locationMap = new Dictionary<string, string>();
        public static Dictionary<string, bool> m_goto_permissions = new Dictionary<string, bool>();
        public static Dictionary<string, string> m_videoMap = new Dictionary<string, string>();

        public static MWSDataCache instance { get; private set; }

        protected virtual void Awake()
        {
            // Each Awake overwrites this, so with several instances the last one awakened wins.
            instance = this;
        }

        public void HandleSC(ResourceEnumerateSC command)
        {
            // If the key is missing or its value is null, this block is skipped with no log.
            if (command.resourceLayout != null && command.resourceLayout.ContainsKey("GOTO_KEY_MAPS") && command.resourceLayout["GOTO_KEY_MAPS"] != null)
            {
                Dictionary<string, string> goto_map = new Dictionary<string, string>();
                try
                {
                    goto_map = JsonConvert.DeserializeObject<Dictionary<string, string>>(command.resourceLayout["GOTO_KEY_MAPS"].ToString());
                }
                catch
                {
                    Debug.LogError("MWSDataCache: Error deserializing GOTO_KEY_MAPS.");
                    // Null marks the failure so the merge below is skipped and earlier entries
                    // stay intact.
                    goto_map = null;
                }

                if (goto_map != null)
                {
                    foreach (var map in goto_map)
                    {
                        // Assigning through the indexer replaces a duplicate key instead of
                        // throwing. For example, "home":"b" replaces an earlier "home":"a".
                        m_locationMap[map.Key] = map.Value;
                    }
                }
            }
            if (command.resourceLayout != null && command.resourceLayout.ContainsKey("GOTO_KEY_PERMISSIONS") && command.resourceLayout["GOTO_KEY_PERMISSIONS"] != null)
            {
                Dictionary<string, bool> goto_permissions = new Dictionary<string, bool>();
                try
                {
                    // Any value that cannot be converted to bool makes this throw, and the whole
                    // permissions map is discarded.
                    goto_permissions = JsonConvert.DeserializeObject<Dictionary<string, bool>>(command.resourceLayout["GOTO_KEY_PERMISSIONS"].ToString());
                }
                catch
                {
                    Debug.LogError("MWSDataCache: Error deserializing GOTO_KEY_PERMISSIONS.");
                    goto_permissions = null;
                }


                if (goto_permissions != null)
                {
                    foreach (var map in goto_permissions)
                    {
                        m_goto_permissions[map.Key] = map.Value;
                    }
                }
            }
        }
    }
}
