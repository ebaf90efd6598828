/*
 * Shape of the asset-list response. asset_info maps each payload key to names and paths, and
 * LoadPayload adds the CDN root to those paths.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CYDAVIK.BasicsLandingPage.V1.Payload
{

	public class Payloads {
		/// <summary>
		/// Each dictionary starts empty, so LoadPayload's Count checks work when the response
		/// leaves out a key.
		/// </summary>
		[JsonProperty("basics_payload_INT")]
		public Dictionary<string, string> m_basicsPayload_INT = new Dictionary<string, string>();
		[JsonProperty("basics_payload_zh-CN")]
		public Dictionary<string, string> m_basicsPayload_CN = new Dictionary<string, string>();
		[JsonProperty("basics_payload_en-US")]
		public Dictionary<string, string> m_basicsPayload_US = new Dictionary<string, string>();
		[JsonProperty("basics_payload_language")]
		public Dictionary<string, string> m_basicsPayload = new Dictionary<string, string>();
    }

    public class BasicsPayload
    {
        [JsonProperty("asset_info")]
        public Payloads m_assetInfo;
    }
}
