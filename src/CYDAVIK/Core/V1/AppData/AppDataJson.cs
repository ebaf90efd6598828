/*
 * Describes the shape of the bundled configuration for Newtonsoft.Json. Each field binds to the
 * JSON key named in its attribute, and AppData copies most fields into its static state after
 * deserialization. Store, market and language values arrive as strings and must match enum member
 * names exactly. Absent keys leave defaults: null for strings and collections, zero for numbers.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CYDAVIK.Core.V1.AppData
{
    /// <summary>
    /// To hold the data coming from the json file AppDataConfig.json in /Assets/Resources/
    /// </summary>
    public class AppDataJson
    {
		[JsonProperty("uri")]
		public string uri;

		[JsonProperty("resourceEnumerateType")]
		public string resourceEnumerateType;

		[JsonProperty("resourceEnumerateVersion")]
		public string resourceEnumerateVersion;

		[JsonProperty("resourceEnumerateLang")]
		public string resourceEnumerateLang;

		[JsonProperty("resourceEnumeratePath")]
		public string resourceEnumeratePath;

		[JsonProperty("proxyHost")]
		public string proxyHost;

		[JsonProperty("proxyPort")]
		public int proxyPort;

		[JsonProperty("platform")]
		public string platform;

		/// <summary>
		/// Not copied by AppData, which takes the market URL from the storesURL entry for the
		/// configured store instead.
		/// </summary>
		[JsonProperty("marketUri")]
		public string marketUri;

		// Still being used but for ALL platforms
		[JsonProperty("appVersionAndroid")]
		public string appVersionAndroid;

		[JsonProperty("appVersionIOS")]
		public string appVersionIOS;

		[JsonProperty("clearDataBelowVersion")]
		public string clearDataBelowVersion;

		[JsonProperty("buildNumber")]
		public string buildNumber;

		[JsonProperty("versionNumber")]
		public string versionNumber;

		[JsonProperty("apiVersion")]
		public float apiVersion;

		[JsonProperty("store")]
		public string store;

		[JsonProperty("facebookAppID")]
		public string facebookAppID;

		/// <summary>
		/// The JSON key is the plural storesURL, unlike the field name; each key must name a store
		/// enum member.
		/// </summary>
		[JsonProperty("storesURL")]
		public Dictionary<string, string> storeURL;

		[JsonProperty("storesBundleID")]
		public Dictionary<string, string> storeBundleID;


        /// <summary>
        /// Leaving this out makes AppData keep its default market and languages and report an old
        /// version.
        /// </summary>
        [JsonProperty("international")]
        public InternationalData international;

        [JsonProperty("products")]
        public List<string> iapProducts;

        [JsonProperty("adjustKeys")]
        public AdjustKeys adjustKeys;

        public class InternationalData
        {
            [JsonProperty("defaultLanguage")]
            public string defaultLanguage;

            [JsonProperty("localizedLanguage")]
            public string localizedLanguage;

            [JsonProperty("market")]
            public string market;
        }
    }

    public class AdjustKeys
    {
        public AdjustKeys()
        {
        }

        /// <summary>
        /// Adjust's SignIn key
        /// </summary>
        /// <value>The sign in key.</value>
        [JsonProperty("signInKey")]
        public string signInKey { get; protected set; }
    }
}
