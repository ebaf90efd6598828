/*
 * Models a read-to-me item's content info in JSON. The loader sets the player's VideoName from the
 * name. The mp4 path must be non-empty for playback to start. The foreground image path is
 * appended to the CDN root to build the overlay, and has_glossary is passed to the video player.
 * The remaining image paths and the settings describe player layout; colour arrives as a string
 * and positions as floats.
 */
using Newtonsoft.Json;
using CYDAVIK.WebServices;
using CYDAVIK.WebServices.V1;

public class ReadToMePayload : Payload
{
	#region Inner Classes
	// Payload Actual
	[JsonProperty("name")]
	public string m_name;

	[JsonProperty("video_path")]
	public ReadToMeVideoPath m_videoPath;

	[JsonProperty("has_glossary")]
	public bool m_hasGlossary;

	[JsonProperty("foreground_image_path")]
	public string m_foregroundImagePath;

	[JsonProperty("background_image_path")]
	public string m_backgroundImagePath;

	[JsonProperty("pause_button_image_path")]
	public string m_pauseButtonImagePath;

	[JsonProperty("play_button_image_path")]
	public string m_playButtonImagePath;

	[JsonProperty("slider_image_path")]
	public string m_sliderImagePath;

	[JsonProperty("settings")]
	public ReadToMeSettings m_settings;
	#endregion
}

/// <summary>
/// Holds one path per video format; the loader plays only the mp4 entry.
/// </summary>
public class ReadToMeVideoPath
{
	[JsonProperty("mp4")]
	public string m_mp4;

	[JsonProperty("ogv")]
	public string m_ogv;
}

/// <summary>
/// Positions and sizes of the back control, slider and play/pause control, plus the slider colour
/// as a string.
/// </summary>
public class ReadToMeSettings
{
	[JsonProperty("back_left")]
	public float m_backLeft;

	[JsonProperty("back_top")]
	public float m_backTop;

	[JsonProperty("slider_left")]
	public float m_sliderLeft;

	[JsonProperty("slider_top")]
	public float m_sliderTop;

	[JsonProperty("slider_width")]
	public float m_sliderWidth;

	[JsonProperty("slider_height")]
	public float m_sliderHeight;

	[JsonProperty("slider_color")]
	public string m_sliderColor;

	[JsonProperty("play_pause_left")]
	public float m_playPauseLeft;

	[JsonProperty("play_pause_top")]
	public float m_playPauseTop;
}
