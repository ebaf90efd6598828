/*
 * Rotates short facts in a loading-screen label while assets update. Each time the component is
 * enabled, it loads a facts set cached in PlayerPrefs if that set parses; otherwise the built-in
 * list stays. It then picks up to m_maxFacts distinct facts at random, shows the first, and asks
 * the web service for the latest facts file. That download only refreshes the cache for a later
 * enable, not the facts already on screen. Update advances to the next selected fact every
 * m_secondsPerFact seconds, wrapping around.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

using CYDAVIK.WebServices.V1;

using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.AppInit
{
    public class UpdaterProgressBar : MonoBehaviour
    {
        /// <summary>
        /// JSON shape of the downloaded facts file, which is also the text cached under
        /// FACTS_FILE_KEY in PlayerPrefs.
        /// </summary>
        private struct Facts
        {
            [JsonProperty("max_facts")]
            public int m_maxFacts;

            [JsonProperty("seconds_per_fact")]
            public float m_secondsPerFact;

            [JsonProperty("facts")]
            public string[] m_facts;
        }

        /// <summary>
        /// Asset group key used both in the unity_get_assets request and in its response map.
        /// </summary>
        private const string FACTS_GET_ASSETS_KEY = "Loading_Scene";
        /// <summary>
        /// Serves both as the facts file's key inside that asset group and as the PlayerPrefs key
        /// of the cached JSON.
        /// </summary>
        private const string FACTS_FILE_KEY = "LoadingSceneFacts";

        /// <summary>
        /// These defaults apply until a cached facts set parses.
        /// </summary>
        private int m_maxFacts = 4;
        private float m_secondsPerFact = 5;
        private string[] m_facts = new string[]
        {
            "Hamsters have pouches inside their cheeks to save food for later.",
            "Many owls hunt and fly only at night.",
            "An elephant’s large ears help keep it cool in hot weather.",
            "There are more than 250 kinds of monkeys in the world today.",
            "Most animals cannot drink salt water, but seagulls can.",
            "You can only see a rainbow when the sun is behind you.",
            "The sun is so big that a million Earths could fit inside it.",
            "Jupiter is bigger than all of the other planets put together.",
            "Saturn has over 50 moons.",
            "More than half of the weight of a person's body is water.",
            "In some places the Grand Canyon is more than one mile deep.",
            "The Statue of Liberty was a gift to America from the people of France.",
            "The lowest number that is spelled using the letter a is one thousand.",
            "If you add or subtract two odd numbers, you will always get an even number.",
            "A fact is something you can show is true.",
            "Homophones are different words that sound the same.",
        };

        private string[] m_selectedFacts = null;
        private int m_selectedIndex;

        private float m_timeElapsed = 0;

        public static UpdaterProgressBar instance { get; private set; }

        [SerializeField]
        private TextMeshProUGUI m_progressText;

        void Awake()
        {
            instance = this;
        }

        void OnEnable ()
        {
            LoadSavedFacts ();
            SelectFacts ();

            RequestUpdatedFacts ();
        }

        private void LoadSavedFacts ()
        {
            Facts facts;
            // A cached string that fails to parse is ignored and the current values stay. A
            // successful parse replaces all three values with what was parsed.
            if (PlayerPrefs.HasKey (FACTS_FILE_KEY) && DeserializeFacts (PlayerPrefs.GetString (FACTS_FILE_KEY), out facts))
            {
                m_maxFacts = facts.m_maxFacts;
                m_secondsPerFact = facts.m_secondsPerFact;
                m_facts = facts.m_facts;
            }
        }

        private void SelectFacts()
        {
            List<int> m_chosenFactIDs = new List<int> ();

            // Selection stops at m_maxFacts or at the number of facts, whichever is smaller, so
            // the probing loop below always finds a free index. For example, 16 facts with 4
            // wanted yields 4 distinct indices.
            while (m_chosenFactIDs.Count < m_maxFacts && m_chosenFactIDs.Count < m_facts.Length)
            {
                int factIndex = Random.Range (0, m_facts.Length);
                while (m_chosenFactIDs.Contains (factIndex))
                {
                    // On a collision the index probes forward with wrap-around, so with 16 facts a
                    // taken index 15 moves on to 0.
                    factIndex = (factIndex + 1) % m_facts.Length;
                }

                m_chosenFactIDs.Add (factIndex);
            }

            m_selectedFacts = new string[m_chosenFactIDs.Count];
            m_selectedIndex = 0;
            for (int i = 0; i < m_selectedFacts.Length; ++i)
            {
                m_selectedFacts[i] = m_facts[m_chosenFactIDs[i]];
            }

            if (m_progressText != null && m_selectedFacts.Length > 0)
            {
                m_progressText.text = m_selectedFacts[m_selectedIndex];
            }
        }

        private void RequestUpdatedFacts ()
        {
            // Produces the JSON [["Loading_Scene"]]: an argument list whose single argument is the
            // list of requested asset group keys.
            string arguments = Newtonsoft.Json.JsonConvert.SerializeObject(new object[]{ new string[]{ FACTS_GET_ASSETS_KEY }});
            Dictionary<string, string> parameters = new Dictionary<string, string>()
            {
                { "arguments", arguments }
            };

            CYDAVIK.WebServices.V1.WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<GetAssetsPayload>> (
                "unity_get_assets",
                parameters,
                OnRequestFactsComplete
            );
        }

        private void OnRequestFactsComplete (WebServices.V1.CYDAVIKWebServicesResponse<GetAssetsPayload> response)
        {
            Dictionary<string, string> assets;
            string urlPath;
            // If any level is missing, the method logs an error and stops: a failed response, no
            // payload, no asset map, no Loading_Scene group or no LoadingSceneFacts entry.
            if (!response.m_success || response.m_payload == null || response.m_payload.m_assets == null
                || !response.m_payload.m_assets.TryGetValue (FACTS_GET_ASSETS_KEY, out assets)
                || !assets.TryGetValue(FACTS_FILE_KEY, out urlPath))
            {
                Debug.LogError ("Request for facts failed");
                return;
            }
                
            // The returned path is relative and is joined to the CDN content root with a slash.
            urlPath = string.Format ("{0}/{1}", WebServicesWrapper.instance.GetDomainWithKey (WebServices.V1.WebServicesWrapper.DomainKey.CdnContentRootUrl), urlPath);
            LoadWebAssetRequest<RuntimeTextAsset> loadFactsAssetRequest = new LoadWebAssetRequest<RuntimeTextAsset>
            {
                m_url = urlPath,
                m_callback = OnFactsDownloaded
            };

            WebServices.V1.WebServicesWrapper.instance.GetAsset<RuntimeTextAsset> (loadFactsAssetRequest);
        }

        private void OnFactsDownloaded(bool success, RuntimeTextAsset asset, LoadWebAssetRequest<RuntimeTextAsset> request)
        {
            if (!success || string.IsNullOrEmpty(asset.text))
            {
                Debug.LogError ("Could not download facts");
                return;
            }

            Facts facts;
            // Only text that parses is cached, so LoadSavedFacts can read it on the next enable.
            // The displayed selection is not rebuilt here.
            if (DeserializeFacts (asset.text, out facts))
            {
                PlayerPrefs.SetString (FACTS_FILE_KEY, asset.text);
            }
            else
            {
                Debug.LogError ("Could not deserialize facts");
            } 
        }

        /// <summary>
        /// Any exception from Json.NET is logged and turned into false with a default struct.
        /// </summary>
        private bool DeserializeFacts(string text, out Facts facts)
        {
            try
            {
                facts = JsonConvert.DeserializeObject<Facts>(text);
                return true;
            }
            catch (System.Exception e)
            {
                Debug.LogException (e);
                facts = default(Facts);
                return false;
            }
        }

        void Update()
        {
            if (m_selectedFacts != null && m_selectedFacts.Length > 0)
            {
                m_timeElapsed += Time.deltaTime;
                if (m_timeElapsed >= m_secondsPerFact)
                {
                    // Subtracting instead of resetting keeps the leftover time, so a long frame
                    // does not delay the next switch. At most one fact advances per frame.
                    m_timeElapsed -= m_secondsPerFact;

                    m_selectedIndex = (m_selectedIndex + 1) % m_selectedFacts.Length;
                    if (m_progressText != null)
                    {
                        m_progressText.text = m_selectedFacts[m_selectedIndex];
                    }
                }
            }
        }

        /// <summary>
        /// Deactivating the parent also deactivates this object, so Update stops.
        /// </summary>
        public void FinishAndDisable()
        {
            transform.parent.gameObject.SetActive(false);
        }
    }
}
