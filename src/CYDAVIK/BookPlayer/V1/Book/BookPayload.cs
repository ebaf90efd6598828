/*
 * Data classes that Newtonsoft.Json fills from a book response. BookPayload, a Payload subtype,
 * holds a result id and EngineInfo, which groups the activity record, the book content and the
 * Unity bundle info. ContentInfo carries book-wide settings, audio paths per format and the pages,
 * each with animations, highlight timings and boxes. UnityBundleInfo maps keys to bundle paths and
 * to manifests of packages. Fields bind by their JsonProperty name strings, and keys absent from
 * the JSON leave a field at its default.
 */
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CYDAVIK.BookPlayer.V1.Book
{
	public class Box
	{
		[JsonProperty("x")]
		public int x;

		[JsonProperty("y")]
		public int y;

		[JsonProperty("width")]
		public int width;

		[JsonProperty("height")]
		public int height;
	};

	/// <summary>
	/// One highlight entry: a stretch of audio starting at sound_position and lasting sound_length,
	/// with the boxes tied to it.
	/// </summary>
	public class HighlightData
	{
		[JsonProperty("sound_position")]
		public float sound_position;

		[JsonProperty("sound_length")]
		public float sound_length;

		[JsonProperty("boxes")]
		public IList<Box> boxes;
	};

	public class BookPayloadAnimation
	{
		[JsonProperty("id")]
		public string id;

		[JsonProperty("x")]
		public int x;

		[JsonProperty("y")]
		public int y;

		[JsonProperty("height")]
		public int height;

		[JsonProperty("width")]
		public int width;

		[JsonProperty("playpos")]
		public float playpos;

		[JsonProperty("duration")]
		public float duration;

		[JsonProperty("playOnHover")]
		public bool playOnHover;

		[JsonProperty("playOnClick")]
		public bool playOnClick;

		[JsonProperty("animation_path")]
		public string animation_path;

		[JsonProperty("image_assets_path")]
		public string image_assets_path;

		[JsonProperty("audio_assets_path")]
		public string audio_assets_path;
	};

	public class Page
	{
		[JsonProperty("image_path")]
		public string image_path;

		[JsonProperty("image_text_path")]
		public string image_text_path;

		[JsonProperty("image_text")]
		public string image_text;

		[JsonProperty("page_color")]
		public string page_color;

		[JsonProperty("animations")]
		public IList<BookPayloadAnimation> animations;

		
		/// <summary>
		/// Nullable, so a missing or null break_position stays null instead of becoming 0.
		/// </summary>
		[JsonProperty("break_position")]
		public float? break_position;

		[JsonProperty("highlight")]
		public IList<HighlightData> highlight;
	};

	public class ContentInfo
	{
		[JsonProperty("name")]
		public string name;

		/// <summary>
		/// The same clip offered in up to four formats; sound_slow_path uses the same shape.
		/// </summary>
		[JsonProperty("sound_path")]
		public ContentInfoSounds sound_path;

		[JsonProperty("sound_slow_path")]
		public ContentInfoSounds sound_slow_path;

		[JsonProperty("sound_length")]
		public int sound_length;

		[JsonProperty("sound_slow_length")]
		public int sound_slow_length;

		[JsonProperty("book_plate")]
		public string book_plate;

		[JsonProperty("display_mode")]
		public string display_mode;

		[JsonProperty("book_color")]
		public string book_color;

		[JsonProperty("highlight_color")]
		public string highlight_color;

		[JsonProperty("highlight_brightness")]
		public float highlight_brightness;
		
		[JsonProperty("pages")]
		public IList<Page> pages;

		[JsonProperty("has_glossary_info")]
		public bool has_glossary_info;
	};

	public class ContentInfoSounds
	{
		[JsonProperty("mp3")]
		public string mp3;

		[JsonProperty("mp4")]
		public string mp4;

		[JsonProperty("m4a")]
		public string m4a;

		[JsonProperty("ogg")]
		public string ogg;
	};

	public class Package
	{
		/// <summary>
		/// Wire names keep the m_ prefix, so the JSON keys must read m_packageName, m_isRequired
		/// and so on.
		/// </summary>
		[JsonProperty("m_packageName")]
		public string m_packageName;

		[JsonProperty("m_isRequired")]
		public bool m_isRequired;

		[JsonProperty("m_loadAsync")]
		public bool m_loadAsync;

		[JsonProperty("m_priority")]
		public int m_priority;

		[JsonProperty("m_version")]
		public int m_version;

		/// <summary>
		/// Declared long so CRC values above int.MaxValue still decode.
		/// </summary>
		[JsonProperty("m_crc")]
		public long m_crc;

		[JsonProperty("m_packageType")]
		public int m_packageType;

		[JsonProperty("m_bundleType")]
		public int m_bundleType;
	};

	public class Manifest
	{
		[JsonProperty("packages")]
		public Package[] packages;
	};

	public class BundleInfo
	{
		[JsonProperty("manifest")]
		public Manifest manifest;
	};

	public class UnityBundleInfo
	{
		/// <summary>
		/// bundle_paths maps string keys to paths, and bundle_info maps its own keys to manifests.
		/// </summary>
		[JsonProperty("bundle_paths")]
		public Dictionary<string, string> bundle_paths;

		[JsonProperty("bundle_info")]
		public Dictionary<string, BundleInfo> bundle_info;
	};

	public class EngineInfo
	{
		[JsonProperty("activity_info")]
		public ActivityInfo activity_info;

		[JsonProperty("content_info")]
		public ContentInfo content_info;

		[JsonProperty("unity_bundle_info")]
		public UnityBundleInfo unity_bundle_info;
	};

	public class BookPayload : Payload
	{
		/// <summary>
		/// Declared long so result ids beyond the int range decode.
		/// </summary>
		[JsonProperty("game_result_id")]
		public long game_result_id;

		[JsonProperty("engine_info")]
		public EngineInfo engine_info;
	};
}
