using System.Collections.Generic;
using Newtonsoft.Json;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.DalneTia.Activities.V1
{
	/// <summary>Name (and id) of the activity in a start activity reply.</summary>
	public class ArtActivityInfo
	{
		[JsonProperty("id")]
		public int m_ID;
		[JsonProperty("name")]
		public string m_name;
	}

	/// <summary>Where the activity's asset bundles are: path per bundle key, and their manifests.</summary>
	public class ArtUnityBundleInfo
	{
		[JsonProperty("bundle_paths")]
		public Dictionary<string, string> m_bundlePaths;
		[JsonProperty("bundle_info")]
		public Dictionary<string, object> m_bundleInfo;
	}

	/// <summary>One numbered dot of a dot-to-dot picture and its label, in picture pixels (y from the top).</summary>
	public class DotJson
	{
		[JsonProperty("point_x")]
		public float m_pointX;
		[JsonProperty("point_y")]
		public float m_pointY;
		[JsonProperty("label")]
		public string m_label;
		[JsonProperty("label_x")]
		public float m_labelX;
		[JsonProperty("label_y")]
		public float m_labelY;
	}

	/// <summary>One difficulty level of a dot-to-dot activity.</summary>
	public class DotsLevel
	{
		[JsonProperty("auto_draw")]
		public bool m_autoDraw;
		[JsonProperty("visible_dot")]
		public bool m_visibleDot;
	}

	public class DotsContentInfo<TLevel>
	{
		[JsonProperty("default_tool")]
		public string m_defaultTool;
		[JsonProperty("default_fill_mode")]
		public string m_defaultFillMode;
		[JsonProperty("background_image_path")]
		public string m_backgroundImagePath;
		[JsonProperty("background_music_paths")]
		public string[] m_backgroundMusicPaths;
		[JsonProperty("level_info")]
		public Dictionary<string, TLevel> m_levelInfo;
		[JsonProperty("dots")]
		public List<DotJson> m_dots;
		[JsonProperty("point_style")]
		public string m_pointStyle;
		[JsonProperty("color_guide")]
		public List<string> m_colorGuide;
	}

	public class DotsEngineInfo<TLevel>
	{
		[JsonProperty("activity_info")]
		public ArtActivityInfo m_activityInfo;
		[JsonProperty("content_info")]
		public DotsContentInfo<TLevel> m_contentInfo;
		[JsonProperty("unity_bundle_info")]
		public ArtUnityBundleInfo m_unityBundleInfo;
	}

	/// <summary>Reply of the start activity service for a dot-to-dot activity.</summary>
	public class StartDotsActivityPayload<TLevel> : StartActivityPayload
	{
		[JsonProperty("engine_info")]
		public DotsEngineInfo<TLevel> m_engineInfo;
	}

	/// <summary>One difficulty level of a paint-by activity.</summary>
	public class PaintByLevel
	{
		[JsonProperty("allow_incorrect_fill")]
		public bool m_allowIncorrectFill;
	}

	/// <summary>One region of a paint-by picture: its image and the (1-based) color key it must get.</summary>
	public class PaintingPiece
	{
		[JsonProperty("color_key")]
		public int m_colorKey;
		[JsonProperty("image_path")]
		public string m_imagePath;
	}

	/// <summary>One palette color of a paint-by picture: 0xRRGGBB, its name and its spoken name.</summary>
	public class ColorKey
	{
		[JsonProperty("value")]
		public int m_value;
		[JsonProperty("label")]
		public string m_label;
		[JsonProperty("label_audio_path")]
		public string m_labelAudioPath;
	}

	public class PaintByContentInfo<TLevel>
	{
		[JsonProperty("background_image_path")]
		public string m_backgroundImagePath;
		[JsonProperty("background_image_outline_path")]
		public string m_backgroundImageOutlinePath;
		[JsonProperty("background_music_paths")]
		public string[] m_backgroundMusicPaths;
		[JsonProperty("painting_pieces")]
		public PaintingPiece[] m_paintingPieces;
		[JsonProperty("color_keys")]
		public Dictionary<string, ColorKey> m_colorKeys;
		[JsonProperty("level_info")]
		public Dictionary<string, TLevel> m_levelInfo;
	}

	public class PaintByEngineInfo<TLevel>
	{
		[JsonProperty("activity_info")]
		public ArtActivityInfo m_activityInfo;
		[JsonProperty("content_info")]
		public PaintByContentInfo<TLevel> m_contentInfo;
		[JsonProperty("unity_bundle_info")]
		public ArtUnityBundleInfo m_unityBundleInfo;
	}

	/// <summary>Reply of the start activity service for a paint-by activity.</summary>
	public class StartPaintByActivityPayload<TLevel> : StartActivityPayload
	{
		[JsonProperty("engine_info")]
		public PaintByEngineInfo<TLevel> m_engineInfo;
	}

	public class PaintingContentInfo
	{
		[JsonProperty("default_tool")]
		public string m_defaultTool;
		[JsonProperty("default_color")]
		public int m_defaultColor;
		[JsonProperty("default_fill_mode")]
		public string m_defaultFillMode;
		[JsonProperty("background_image_path")]
		public string m_backgroundImagePath;
		[JsonProperty("background_music_paths")]
		public string[] m_backgroundMusicPaths;
		[JsonProperty("color_guide")]
		public List<string> m_colorGuide;
	}

	public class PaintingEngineInfo
	{
		[JsonProperty("activity_info")]
		public ArtActivityInfo m_activityInfo;
		[JsonProperty("content_info")]
		public PaintingContentInfo m_contentInfo;
		[JsonProperty("unity_bundle_info")]
		public ArtUnityBundleInfo m_unityBundleInfo;
	}

	/// <summary>Reply of the start activity service for a colouring page.</summary>
	public class StartPaintingActivityPayload : StartActivityPayload
	{
		[JsonProperty("engine_info")]
		public PaintingEngineInfo m_engineInfo;
	}

	/// <summary>Reply of the end activity service for an art activity.</summary>
	public class EndArtActivityPayload : EndActivityPayload
	{
	}

	/// <summary>Reply of save_user_art: where the saved picture is.</summary>
	public class UserArtSavedPayload : Payload
	{
		[JsonProperty("media_path")]
		public string m_mediaPath;
	}
}
