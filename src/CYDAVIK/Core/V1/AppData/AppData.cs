/*
 * Holds app-wide configuration in static fields, filled once from a bundled JSON text resource.
 * LoadLocalConfigFile reads and parses the resource and hands the parsed object to
 * UpdateDataUsingJson, which copies values and turns store, market and language names into enums.
 * It then marks the config loaded and always broadcasts AppDataLoadedSC. Read-only properties
 * expose the result, and every field stays at its default until a load succeeds, so callers must
 * wait for IsConfigLoaded. GetURLExtension maps the loaded market to a domain suffix.
 */
using System;
using Newtonsoft.Json;
using System.Collections.Generic;
using CYDAVIK.Core.Synapse.V1;
using Core.Localization.LinguaFranca.Runtime;

namespace CYDAVIK.Core.V1.AppData
{
    //Class to store persistent data about the app, such as server uri, platform, etc
    public class AppData
    {
		/// <summary>
		/// These four are joined by ResourceEnumerate into a four-segment path.
		/// </summary>
		private static string m_resourceEnumerateType;
		private static string m_resourceEnumerateVersion;
		private static string m_resourceEnumerateLang;
		private static string m_resourceEnumeratePath;
		private static string m_serverURI;
		private static string m_platform;
		private static string m_marketURI;
		private static string m_proxyHost;
		private static string m_appVersion;
        private static string m_buildNumber;
		private static string m_versionCode;
		private static string m_facebookAppID;
        private static StoreInfo m_store;
        private static Dictionary<StoreInfo,string> m_storeBundleID;
        private static List<string> m_iapProducts;
        private static AdjustKeys m_Adjusteys;

		public AppData()
		{
		}
		/// <summary>
		/// Becomes true only after the resource is found and parses to a non-null object; nothing
		/// here resets it.
		/// </summary>
		private static bool m_isConfigLoaded = false;

		private static int m_proxyPort = 0;

		private static string m_clearDataBelowVersion = String.Empty;

		private static float m_apiVersion = 0.0f;

        /// <summary>
        /// These three defaults stay in effect when the config has no international block, or when
        /// parsing fails before reaching it.
        /// </summary>
        private static MarketInfo m_market = MarketInfo.US;
        private static Language m_defaultLanguage = Language.en_US;
        private static Language m_localizedLanguage = Language.en_US;
		private static bool m_isOldComVersion = false;

        /// <summary>
        /// Read once, when the class is first used, and never taken from the config.
        /// </summary>
        private static string m_osVersion = UnityEngine.SystemInfo.operatingSystem;

        /// <summary>
        /// Null until a config load reaches the store dictionaries.
        /// </summary>
        private static Dictionary<StoreInfo,string> m_storeURL = null;



		#region Properties Start Here

		// should expose if the app data was DeserializeObject'ed from a json file
		public static bool IsConfigLoaded { get { return m_isConfigLoaded; } }

		public static string ServerURI { get { return m_serverURI; } set { m_serverURI = value; } }

		public static string ProxyHost { get { return m_proxyHost; } set{ m_proxyHost = value; } }

		public static int ProxyPort { get { return m_proxyPort; } set{ m_proxyPort = value; } }

		public static float ApiVersion { get { return m_apiVersion; } }

		/// <summary>
		/// Builds the path on every read. For example, type "res", version "1", language "en" and
		/// path "list" give "/res/1/en/list". Unset fields give empty segments, so an unloaded
		/// config yields "////".
		/// </summary>
		public static string ResourceEnumerate
        {
            get
            {
                return String.Format("/{0}/{1}/{2}/{3}", m_resourceEnumerateType, m_resourceEnumerateVersion,
                                                        m_resourceEnumerateLang, m_resourceEnumeratePath);
            }
        }

		public static string ClearDataBelowVersion { get { return m_clearDataBelowVersion; } }
        public static string MarketURI { get { return m_marketURI; } }
        public static string BuildNumber { get { return m_buildNumber; } }
		public static string VersionCode { get { return m_versionCode; } }

        public static MarketInfo Market { get { return m_market; } }
        public static StoreInfo Store { get { return m_store; } }
        public static string FacebookAppID { get { return m_facebookAppID; } }

        public static Language DefaultLanguage { get { return m_defaultLanguage; } }
        public static Language LocalizedLanguage { get { return m_localizedLanguage; } }

        public static Dictionary<StoreInfo,string> StoreURL { get { return m_storeURL; } }

        public static Dictionary<StoreInfo, string> StoreID { get { return m_storeBundleID; } }

        public static string OSVersion { get { return m_osVersion; } }
        public static string Platform { get { return m_platform; } }

        public static List<string> IapProducts { get { return m_iapProducts; } }

        public static AdjustKeys AdjustKeys { get { return m_Adjusteys; } }

		#endregion Properties End;

        private const string JSON_FILE_NAME = "AppDataConfig";

        /// <summary>
        /// Loads the resource by name, without an extension, from a Resources folder and reports
        /// failures only by logging. It sends AppDataLoadedSC on every path, so listeners must
        /// check IsConfigLoaded rather than treat the notice as success.
        /// </summary>
        public static void LoadLocalConfigFile()
		{
			UnityEngine.TextAsset jsonConfig = UnityEngine.Resources.Load<UnityEngine.TextAsset>(JSON_FILE_NAME);

			if (jsonConfig != null)
			{
                AppDataJson appData = null;
                try
                {
                    // A malformed file is logged and leaves appData null, which takes the
                    // invalid-parse branch below.
                    appData = JsonConvert.DeserializeObject<AppDataJson>(jsonConfig.text);
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogException(e);
                }

                if (appData != null)
                {
                    UpdateDataUsingJson(appData);
                    // Set even if UpdateDataUsingJson caught an exception partway through, so
                    // loaded means parsed, not fully applied.
                    m_isConfigLoaded = true;
                }
                else
                {
                    UnityEngine.Debug.Log("Invalid parse for app data");
                }
			}
			else
			{
				UnityEngine.Debug.LogError("AppData: AppDataConfig file not found!");
			}

			Transmitter.instance.Send(new AppDataLoadedSC());
		}

        /// <summary>
        /// Copies fields in order inside one try block. The first exception is logged, and every
        /// later field in the block keeps its previous value; causes include an unknown enum name
        /// from Enum.Parse, a store missing from the URL map, or a null dictionary. The IAP product
        /// list and adjust keys are assigned after the block, so they are set either way.
        /// </summary>
        private static void UpdateDataUsingJson(AppDataJson appDataJson)
        {
            try
            {
                // populate members using the packet from config file
                m_serverURI = appDataJson.uri;
				// In debug builds only, an APIServer value saved in PlayerPrefs replaces the
				// configured server.
				if (UnityEngine.Debug.isDebugBuild && UnityEngine.PlayerPrefs.HasKey("APIServer"))
				{
					m_serverURI = UnityEngine.PlayerPrefs.GetString("APIServer");
				}

				m_resourceEnumerateType = appDataJson.resourceEnumerateType;
				m_resourceEnumerateVersion = appDataJson.resourceEnumerateVersion;
				m_resourceEnumerateLang = appDataJson.resourceEnumerateLang;
				m_resourceEnumeratePath = appDataJson.resourceEnumeratePath;

				m_proxyHost = appDataJson.proxyHost;
				m_proxyPort = appDataJson.proxyPort;

                m_platform = appDataJson.platform;

				m_appVersion = appDataJson.appVersionAndroid;
				m_clearDataBelowVersion = appDataJson.clearDataBelowVersion;

				m_buildNumber = appDataJson.buildNumber;
				m_versionCode = appDataJson.versionNumber;
				m_apiVersion = appDataJson.apiVersion;

				m_facebookAppID = appDataJson.facebookAppID;



				// Rebuilt on each load. Enum.Parse matches names case-sensitively, and Add throws
				// on a duplicate store.
				m_storeURL = new Dictionary<StoreInfo, string>();
                foreach (var kvPair in appDataJson.storeURL)
                {
                    StoreInfo store = (StoreInfo)Enum.Parse(typeof(StoreInfo), kvPair.Key);
                    string url = kvPair.Value;
                    m_storeURL.Add(store, url);
                }

                m_storeBundleID = new Dictionary<StoreInfo, string>();
                foreach (var kvpair in appDataJson.storeBundleID)
                {
                    StoreInfo store = (StoreInfo)Enum.Parse(typeof(StoreInfo),kvpair.Key);
                    string bundleID = kvpair.Value;
                    m_storeBundleID.Add(store, bundleID);
                }

                m_store = (StoreInfo)Enum.Parse(typeof(StoreInfo), appDataJson.store);
                // The configured store must also be a key in the store URL map, or a
                // KeyNotFoundException ends the block here. For example, store "GOOGLE" with a
                // storesURL entry for GOOGLE sets MarketURI to that entry's URL.
                m_marketURI = m_storeURL[m_store];

                // Without an international block, market and languages keep their defaults and the
                // old-version flag is raised instead.
                if (appDataJson.international != null)
                {
                    m_market = (MarketInfo)Enum.Parse(typeof(MarketInfo), appDataJson.international.market);
                    m_defaultLanguage = (Language)Enum.Parse(typeof(Language), appDataJson.international.defaultLanguage);
                    m_localizedLanguage = (Language)Enum.Parse(typeof(Language), appDataJson.international.localizedLanguage);
                }
                else
                {
                    m_isOldComVersion = true;
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }

            m_iapProducts = appDataJson.iapProducts;
            m_Adjusteys = appDataJson.adjustKeys;
        }


        /// <summary>
        /// Reports whether the last loaded config lacked the international block; it is false
        /// before any load.
        /// </summary>
        public static bool isOldComVersion()
        {
			return m_isOldComVersion; 
        }

        /// <summary>
        /// Gets the URL extension.
        /// </summary>
        public static string GetURLExtension()
        {
            // For example, a loaded market of JP returns "jp", while US and any unlisted market
            // return "com".
            switch (Market)
            {
                case MarketInfo.US:
					return "com";

                case MarketInfo.CN:
                    return "cn";

                case MarketInfo.JP:
                    return "jp";

                case MarketInfo.TW:
                    return "tw";

                case MarketInfo.KR:
                    return "kr";

                default:
                    return "com";
            }
        }
	}
}
