using System.Collections.Generic;
using Newtonsoft.Json;
using CYDAVIK.Bundles.V2;
using CYDAVIK.Puzzles.V1;

namespace CYDAVIK.DalneTia.Activities.V1
{
	/// <summary>Settings of one jigsaw level: the grid, the hint and the rotation options.</summary>
	public class JigsawLevel : Level
	{
		[JsonProperty("rows")]
		public int m_rows;
		[JsonProperty("columns")]
		public int m_columns;
		[JsonProperty("has_shape_overlay")]
		public bool m_hasShapeOverlay;
		[JsonProperty("has_hint_button")]
		public bool m_hasHintButton;
		[JsonProperty("rotation")]
		public bool m_rotation;
		[JsonProperty("background_opacity")]
		public float m_backgroundOpacity;
		[JsonProperty("hint_duration")]
		public float m_hintDuration;
		[JsonProperty("amount_to_snap")]
		public float m_amountToSnap;
		[JsonProperty("rotation_angle")]
		public float m_rotationAngle;
	}

	/// <summary>Settings of one cutout level.</summary>
	public class CutoutLevel : Level
	{
		[JsonProperty("click_to_snap")]
		public bool m_clickToSnap;
	}

	/// <summary>One cutout piece: its picture and where it belongs on the board.</summary>
	public class PieceInfo
	{
		[JsonProperty("piece_id")]
		public int m_pieceId;
		[JsonProperty("image_path")]
		public string m_imagePath;
		[JsonProperty("x")]
		public float m_X;
		[JsonProperty("y")]
		public float m_Y;
	}

	/// <summary>One entry of a puzzle's bundle_info reply: the bundle's manifest.</summary>
	public class UnityBundleInfoV2
	{
		[JsonProperty("manifest")]
		public BundleManifest m_manifest;
	}

	/// <summary>Music shared by all puzzles.</summary>
	public class GenericPuzzleInfo
	{
		[JsonProperty("background_music_paths")]
		public string[] m_backgroundMusicPaths;
	}

	/// <summary>Content of a puzzle: its picture, levels and audio.</summary>
	public class PuzzleContentInfo<TLevel>
	{
		[JsonProperty("background_image_path")]
		public string m_backgroundImagePath;
		[JsonProperty("level_info")]
		public Dictionary<string, TLevel> m_levelInfo;
		[JsonProperty("generic_puzzle_info")]
		public GenericPuzzleInfo m_genericPuzzleInfo;
		[JsonProperty("puzzle_completion_audio_path")]
		public string m_puzzleCompletionAudioPath;
	}

	/// <summary>Content of a cutout puzzle: adds the start audio and the pieces.</summary>
	public class CutoutContentInfo<TLevel> : PuzzleContentInfo<TLevel>
	{
		[JsonProperty("activity_start_audio_path")]
		public string m_activityStartAudioPath;
		[JsonProperty("piece_info")]
		public List<PieceInfo> m_pieceInfo;
	}

	/// <summary>Where a puzzle's bundles are.</summary>
	public class PuzzleUnityBundleInfo
	{
		[JsonProperty("bundle_paths")]
		public Dictionary<string, string> m_bundlePaths;
		[JsonProperty("bundle_info")]
		public Dictionary<string, UnityBundleInfoV2> m_bundleInfo;
	}

	public class PuzzleEngineInfo<TContent>
	{
		[JsonProperty("activity_info")]
		public ArtActivityInfo m_activityInfo;
		[JsonProperty("content_info")]
		public TContent m_contentInfo;
		[JsonProperty("unity_bundle_info")]
		public PuzzleUnityBundleInfo m_unityBundleInfo;
	}

	/// <summary>Reply of the start activity service for a jigsaw puzzle.</summary>
	public class StartPuzzleActivityPayload<TLevel> : StartActivityPayload
	{
		[JsonProperty("engine_info")]
		public PuzzleEngineInfo<PuzzleContentInfo<TLevel>> m_engineInfo;
	}

	/// <summary>Reply of the start activity service for a cutout puzzle.</summary>
	public class StartCutoutActivityPayload<TLevel> : StartActivityPayload
	{
		[JsonProperty("engine_info")]
		public PuzzleEngineInfo<CutoutContentInfo<TLevel>> m_engineInfo;
	}

	/// <summary>Reply of the end activity service for a puzzle.</summary>
	public class EndPuzzleActivityPayload : EndActivityPayload
	{
	}
}
