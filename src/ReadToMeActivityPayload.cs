/*
 * Models the start-activity response in JSON. game_result_id is sent back later to end the
 * activity. engine_info nests the activity's own info, whose id is passed to the video player, and
 * the content info that describes the video and its images.
 */
using System;
using Newtonsoft.Json;

public class ReadToMeActivityPayload : CYDAVIK.WebServices.V1.Payload
{
	[JsonProperty("game_result_id")]
	public long m_gameResultId;

	[JsonProperty("engine_info")]
	public EngineInfo m_engineInfo;

	[JsonProperty("unity_bundle_info")]
	public String[] m_unityBundleInfo;

	#region Inner Classes
	public class ActivityInfo : CYDAVIK.WebServices.V1.Payload
	{
		[JsonProperty("id")]
		public int    m_id;

		[JsonProperty("type")]
		public string m_type;

		[JsonProperty("name")]
		public string m_name;

		[JsonProperty("url")]
		public string m_url;

		[JsonProperty("icon")]
		public string m_icon;

		[JsonProperty("description")]
		public string m_description;

		[JsonProperty("flash_only")]
		public int m_flashOnly;

		[JsonProperty("sound")]
		public string m_sound;

		[JsonProperty("icontext")]
		public string m_iconText;
	}

	public class EngineInfo : CYDAVIK.WebServices.V1.Payload
	{
		[JsonProperty("activity_info")]
		public ActivityInfo m_activityInfo;

		[JsonProperty("content_info")]
		public ReadToMePayload m_contentInfo;
	}
	#endregion
}
