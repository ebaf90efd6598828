/*
 * Data classes for a basics subpage description, read by Newtonsoft.Json. A payload carries page
 * metadata, analytics page-view records and a list of content entries. Each content entry also
 * picks its hover sound by market and language, and turns its audio configuration into a
 * string-to-string dictionary.
 */
using System.Collections.Generic;
using CYDAVIK.BasicsSubpages.MonoMVC.V1;

public class BasicsSubpageAnalyticsPageView
{	
	public string url;
	public string area;

	public string page_wall;
	public string page_category;
	public string page_section;
	public string page_detail;
}

public class BasicsSubpageContent
{
	public string id;
	public string title;
	public string headerTitle;

    /// <summary>
    /// These private fields are filled by the deserializer only because of this attribute; callers
    /// read them through GetSoundHover.
    /// </summary>
    [Newtonsoft.Json.JsonProperty("soundHover")]
	string soundHover;

    [Newtonsoft.Json.JsonProperty("soundHoverInt")]
    string soundHoverInt;

	[Newtonsoft.Json.JsonProperty("audio_config_hold")]
	public Dictionary<string, object> audioConfigHold;

	public string buttonImage;
	public string navigationId;
	public int activityID;
	public string URL;
	public string linkType;
	public string groupActivityName;
	public string eventType;
	public string analyticsId;

	/// <summary>
	/// The US market always gets the US sound. Other markets get it only when the current language
	/// is en_US, and otherwise get the international sound; either value is null if the JSON lacked
	/// it.
	/// </summary>
	public string GetSoundHover()
	{
		string soundHoverForCurrentLanguage = null;
		if (CYDAVIK.Core.V1.AppData.AppData.Market == CYDAVIK.Core.V1.AppData.MarketInfo.US) {
			soundHoverForCurrentLanguage = soundHover;
		} else {
			//in the case of value free version, if they are in the US return US sound, otherwise return international. This takes into account if a chinese user changes
			//the language to English.
			if (Core.Localization.LinguaFranca.Runtime.TranslationManager.instance.currentLanguage  == Core.Localization.LinguaFranca.Runtime.Language.en_US) {
				soundHoverForCurrentLanguage = soundHover;
			} else {
				soundHoverForCurrentLanguage = soundHoverInt;
			}
		}
		return soundHoverForCurrentLanguage;
	}
	
	public Dictionary<string, string> GetAudioConfig()
	{
		// Returns an empty dictionary rather than null when no config was deserialized, so callers
		// can iterate without a check.
		if (this.audioConfigHold == null)
		{
			return new Dictionary<string, string>();
		}
		
		Dictionary<string, string> result = new Dictionary<string, string>();
		
		foreach (KeyValuePair<string, object> pair in this.audioConfigHold)
		{
			// Each value must be non-null, since ToString is called on it; for example, a
			// deserialized number 3 becomes the string "3".
			result.Add(pair.Key, pair.Value.ToString());
		}
		
		return result;
	}
}

public class BasicsSubpageInfoPayload
{
    public string subpageName;
	public int subpageID;
    public string subpageType;
	public string headerTitle;

	public IList<BasicsSubpageAnalyticsPageView> analyticsPageView;
	public IList<BasicsSubpageContent> content;

	public string packageUrl;
	public string bundleManifest;
}
