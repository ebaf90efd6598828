/*
 * Turns an integer into an ordered list of sound configs that speak it from pre-recorded clips. On
 * Awake it registers as the static instance and requests the counting_audio asset group from a web
 * service. The reply fills m_numberMap by looking up each NUMBER_MAP value among the returned
 * assets. GetOrderedNumber splits the number into millions, thousands and a remainder, each spoken
 * as a whole-hundreds clip plus a 1 to 99 clip. AddNumber builds each config's clip path from the
 * content root and the mapped asset. Calls made before the reply arrives find no keys and give
 * configs without a clip path.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;

namespace CYDAVIK.UnityAudio.V1
{
    public class Counting : MonoBehaviour
    {
        const string AMOUNT = "Amount";

        const string TOKEN = "token";
        const string ARGUMENTS = "arguments";
        const string ASSETS = "counting_audio";

        const int MILLIONS = 1000000;
        const int THOUSANDS = 1000;
        const int HUNDREDS = 100;

        const string MILLION = "million";
        const string THOUSAND = "thousand";

        /// <summary>
        /// Appended to number keys when useDaily is set, so the alternate entries in NUMBER_MAP are
        /// picked.
        /// </summary>
        const string DAILY = "_daily";

        const string GET_ASSETS_ENDPOINT = "unity_get_assets";
        const string CDN_CONTENT_ROOT_URL = "cdn_content_root_url";

        /// <summary>
        /// Filled in OnReceivedData; its keys are the NUMBER_MAP keys and its values are the asset
        /// values returned for each one.
        /// </summary>
        Dictionary<string, string> m_numberMap = new Dictionary<string, string>();

        /// <summary>
        /// The keys are the words GetOrderedNumber asks for, and the values are names looked up in
        /// the received asset dictionary. Single clips exist for 0 to 100 and for whole hundreds up
        /// to 1000, each with a _daily variant; the scale words have no variant.
        /// </summary>
        static readonly Dictionary<string, string> NUMBER_MAP = new Dictionary<string, string>()
        {
            { "0", "0" }, { "0_daily", "0t" },
            { "1", "1" }, { "1_daily", "1t" },
            { "2", "2" }, { "2_daily", "2t" },
            { "3", "3" }, { "3_daily", "3t" },
            { "4", "4" }, { "4_daily", "4t" },
            { "5", "5" }, { "5_daily", "5t" },
            { "6", "6" }, { "6_daily", "6t" },
            { "7", "7" }, { "7_daily", "7t" },
            { "8", "8" }, { "8_daily", "8t" },
            { "9", "9" }, { "9_daily", "9t" },
            { "10", "10" }, { "10_daily", "10t" },
            { "11", "11" }, { "11_daily", "11t" },
            { "12", "12" }, { "12_daily", "12t" },
            { "13", "13" }, { "13_daily", "13t" },
            { "14", "14" }, { "14_daily", "14t" },
            { "15", "15" }, { "15_daily", "15t" },
            { "16", "16" }, { "16_daily", "16t" },
            { "17", "17" }, { "17_daily", "17t" },
            { "18", "18" }, { "18_daily", "18t" },
            { "19", "19" }, { "19_daily", "19t" },
            { "20", "20" }, { "20_daily", "20t" },
            { "21", "21" }, { "21_daily", "21t" },
            { "22", "22" }, { "22_daily", "22t" },
            { "23", "23" }, { "23_daily", "23t" },
            { "24", "24" }, { "24_daily", "24t" },
            { "25", "25" }, { "25_daily", "25t" },
            { "26", "26" }, { "26_daily", "26t" },
            { "27", "27" }, { "27_daily", "27t" },
            { "28", "28" }, { "28_daily", "28t" },
            { "29", "29" }, { "29_daily", "29t" },
            { "30", "30" }, { "30_daily", "30t" },
            { "31", "31" }, { "31_daily", "31t" },
            { "32", "32" }, { "32_daily", "32t" },
            { "33", "33" }, { "33_daily", "33t" },
            { "34", "34" }, { "34_daily", "34t" },
            { "35", "35" }, { "35_daily", "35t" },
            { "36", "36" }, { "36_daily", "36t" },
            { "37", "37" }, { "37_daily", "37t" },
            { "38", "38" }, { "38_daily", "38t" },
            { "39", "39" }, { "39_daily", "39t" },
            { "40", "40" }, { "40_daily", "40t" },
            { "41", "41" }, { "41_daily", "41t" },
            { "42", "42" }, { "42_daily", "42t" },
            { "43", "43" }, { "43_daily", "43t" },
            { "44", "44" }, { "44_daily", "44t" },
            { "45", "45" }, { "45_daily", "45t" },
            { "46", "46" }, { "46_daily", "46t" },
            { "47", "47" }, { "47_daily", "47t" },
            { "48", "48" }, { "48_daily", "48t" },
            { "49", "49" }, { "49_daily", "49t" },
            { "50", "50" }, { "50_daily", "50t" },
            { "51", "51" }, { "51_daily", "51t" },
            { "52", "52" }, { "52_daily", "52t" },
            { "53", "53" }, { "53_daily", "53t" },
            { "54", "54" }, { "54_daily", "54t" },
            { "55", "55" }, { "55_daily", "55t" },
            { "56", "56" }, { "56_daily", "56t" },
            { "57", "57" }, { "57_daily", "57t" },
            { "58", "58" }, { "58_daily", "58t" },
            { "59", "59" }, { "59_daily", "59t" },
            { "60", "60" }, { "60_daily", "60t" },
            { "61", "61" }, { "61_daily", "61t" },
            { "62", "62" }, { "62_daily", "62t" },
            { "63", "63" }, { "63_daily", "63t" },
            { "64", "64" }, { "64_daily", "64t" },
            { "65", "65" }, { "65_daily", "65t" },
            { "66", "66" }, { "66_daily", "66t" },
            { "67", "67" }, { "67_daily", "67t" },
            { "68", "68" }, { "68_daily", "68t" },
            { "69", "69" }, { "69_daily", "69t" },
            { "70", "70" }, { "70_daily", "70t" },
            { "71", "71" }, { "71_daily", "71t" },
            { "72", "72" }, { "72_daily", "72t" },
            { "73", "73" }, { "73_daily", "73t" },
            { "74", "74" }, { "74_daily", "74t" },
            { "75", "75" }, { "75_daily", "75t" },
            { "76", "76" }, { "76_daily", "76t" },
            { "77", "77" }, { "77_daily", "77t" },
            { "78", "78" }, { "78_daily", "78t" },
            { "79", "79" }, { "79_daily", "79t" },
            { "80", "80" }, { "80_daily", "80t" },
            { "81", "81" }, { "81_daily", "81t" },
            { "82", "82" }, { "82_daily", "82t" },
            { "83", "83" }, { "83_daily", "83t" },
            { "84", "84" }, { "84_daily", "84t" },
            { "85", "85" }, { "85_daily", "85t" },
            { "86", "86" }, { "86_daily", "86t" },
            { "87", "87" }, { "87_daily", "87t" },
            { "88", "88" }, { "88_daily", "88t" },
            { "89", "89" }, { "89_daily", "89t" },
            { "90", "90" }, { "90_daily", "90t" },
            { "91", "91" }, { "91_daily", "91t" },
            { "92", "92" }, { "92_daily", "92t" },
            { "93", "93" }, { "93_daily", "93t" },
            { "94", "94" }, { "94_daily", "94t" },
            { "95", "95" }, { "95_daily", "95t" },
            { "96", "96" }, { "96_daily", "96t" },
            { "97", "97" }, { "97_daily", "97t" },
            { "98", "98" }, { "98_daily", "98t" },
            { "99", "99" }, { "99_daily", "99t" },
            { "100", "100" }, { "100_daily", "100t" },
            { "200", "200" }, { "200_daily", "200t" },
            { "300", "300" }, { "300_daily", "300t" },
            { "400", "400" }, { "400_daily", "400t" },
            { "500", "500" }, { "500_daily", "500t" },
            { "600", "600" }, { "600_daily", "600t" },
            { "700", "700" }, { "700_daily", "700t" },
            { "800", "800" }, { "800_daily", "800t" },
            { "900", "900" }, { "900_daily", "900t" },
            { "1000", "1000" }, { "1000_daily", "1000t" },
            { "hundred", "hundred" },
            { "million", "million1" },
            { "million1", "million2" },
            { "million2", "million3" },
            { "thousand", "thousand" }
        };

        public static Counting instance
        {
            private set;
            get;
        }

        void Awake()
        {
            instance = this;

            Initialize();
        }

        /// <summary>
        /// The arguments entry is a JSON array that holds one array containing the asset group
        /// name, and OnReceivedData receives the reply.
        /// </summary>
        void Initialize()
        {
            Dictionary<string, string> arguments = new Dictionary<string, string>();
            arguments.Add(ARGUMENTS, JsonConvert.SerializeObject(new object[]{ new string[]{ ASSETS } }));

            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<GetAssetsPayload>>(GET_ASSETS_ENDPOINT, arguments, OnReceivedData);
        }

        /// <summary>
        /// Every NUMBER_MAP value must be present in the returned group; a missing name makes the
        /// indexer throw, and the map stops filling at that point.
        /// </summary>
        void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> response)
        {
            Dictionary<string, string> assets = response.m_payload.m_assets[ASSETS];

            foreach (var pair in NUMBER_MAP)
            {
                m_numberMap.Add(pair.Key, assets[pair.Value]);
            }
        }

        /// <summary>
        /// Example: 2,345,067 gives 2, million, 300, 45, thousand, 67. A million multiplier above
        /// 1000 gives unmapped keys such as 2100, which are only logged.
        /// </summary>
        public List<SoundConfigParamObject> GetOrderedNumber(int number, bool useDaily = false)
        {
            List<SoundConfigParamObject> configs = new List<SoundConfigParamObject>();

            string daily = string.Empty;

            if (useDaily)
            {
                daily = DAILY;
            }

            int parsedNumber = number;

            // Zero needs this branch because every later step adds only positive parts, so zero
            // would otherwise give an empty list; negative numbers still give one.
            if (parsedNumber == 0)
            {
                AddNumber("0", configs, daily);
                return configs;
            }

            int multiplier = parsedNumber / MILLIONS;

            if (multiplier > 0)
            {
                parsedNumber -= multiplier * MILLIONS;

                GetOrderedNumberForHundreds(multiplier, configs, daily);

                // Scale words are added without the daily suffix, so they use the same clip
                // whether or not useDaily is set.
                AddNumber(MILLION, configs);
            }

            multiplier = parsedNumber / THOUSANDS;

            if (multiplier > 0)
            {
                parsedNumber -= multiplier * THOUSANDS;

                GetOrderedNumberForHundreds(multiplier, configs, daily);

                AddNumber(THOUSAND, configs);
            }

            GetOrderedNumberForHundreds(parsedNumber, configs, daily);

            return configs;
        }

        /// <summary>
        /// Speaks 0 to 999 as at most two clips, whole hundreds as one key and the rest as another;
        /// for example, 405 gives 400 then 5, and 0 adds nothing.
        /// </summary>
        void GetOrderedNumberForHundreds(int number, List<SoundConfigParamObject> configs, string daily)
        {
            int hundreds = number / HUNDREDS;
            int remainder = number % HUNDREDS;

            if (hundreds > 0)
            {
                hundreds *= HUNDREDS;
                AddNumber(hundreds.ToString(), configs, daily);
            }

            if (remainder > 0)
            {
                AddNumber(remainder.ToString(), configs, daily);
            }
        }

        /// <summary>
        /// Adds a config on every call, even when the key is missing. A missing key is logged and
        /// m_pathToClip stays unassigned, so the list still has one entry per part.
        /// </summary>
        void AddNumber(string value, List<SoundConfigParamObject> configs, string daily = "")
        {
            SoundConfigParamObject config = new SoundConfigParamObject();
            // Turns the config's play-on-load and play-on-awake flags off and its
            // destroy-after-playing flag on, so the caller decides when each clip plays.
            config.m_isPlayOnLoad = false;
            config.m_isPlayOnAwake = false;
            config.m_destroyAfterPlaying = true;

            if (m_numberMap.ContainsKey(value + daily))
            {
                // The path is the domain registered under cdn_content_root_url joined directly to
                // the asset value, with no separator added.
                config.m_pathToClip = WebServicesWrapper.instance.GetDomainWithKey(CDN_CONTENT_ROOT_URL) + m_numberMap[value + daily];
            }
            else
            {
                Debug.LogWarning("Counting number map does not contain key: " + value + daily);
            }

            config.m_isPlayOnAwake = false;
            
            configs.Add(config);
        }
    }
}
