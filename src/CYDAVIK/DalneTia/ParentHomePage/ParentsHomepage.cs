/*
 * Defines the JSON payload shape for the parent home page response, using Newtonsoft.Json
 * attributes. It holds featured activities, assessment-center flags, news items and a welcome-back
 * entry. News items are stored in a dictionary keyed by string next to a separate list of integer
 * ids, so looking an item up from the list means turning each id into its string key. The file
 * also declares a TextToTranslate subclass whose only member is an inspector-serialized
 * TextMeshPro field carrying a translation-key attribute.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using CYDAVIK.DalneTia;
using Newtonsoft.Json;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.WebServices.V1;
using CYDAVIK.WebServices;
using CYDAVIK.UI.V1;
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.V1.Scenes;

namespace CYDAVIK.DalneTia.ParentHomePage
{
	public class ParentHomePagePayload : CYDAVIK.WebServices.V1.Payload
	{
		// Payload Actual
		public FeaturedInfo featured_info;
		public AssessmentCenterInfo assessment_center_info;
		public WhatsNewInfo whats_new_info;
		public WelcomeBackInfo welcome_back_info;

		public class AssessmentCenterInfo
		{
			/// <summary>
			/// Both flags are strings, not bools, so callers compare text values.
			/// </summary>
			public string show_button;
			public string has_access;
		}
		public class ActivityInfo
		{
			public int id;
			public string name;
			public string icon;
			public string url;
			public string type;
			public string icontext;
		}

		public class FeaturedInfo
		{
			/// <summary>
			/// Keyed by string, so the JSON object's keys become dictionary keys with no conversion
			/// to numbers.
			/// </summary>
			public Dictionary<string, ActivityInfo> activity_info;
			public int prize_points;
		}


		public class NewInfo
		{
			public int news_id;
			public int date;
			public string title;
			/// <summary>
			/// "short" is a C# keyword, so the field uses another name and the attribute maps it
			/// back to the JSON key.
			/// </summary>
			[JsonProperty("short")]
			public string m_short;
			public int title_color;
			public string html5_image;
			public string link;
			public string body;
			public string minimum_ios_version;
			public string minimum_android_version;
			public int display_method;
			public int activity_id;
		}

		public class WhatsNewInfo
		{
			/// <summary>
			/// Integer ids, while news_info below is keyed by strings.
			/// </summary>
			public List<int> news_ids;
			public Dictionary<string, NewInfo> news_info;
		}
		public class Spk
		{
			public string frames;

		}
		public class WelcomeBackInfo
		{
			public string file_path;
			public Spk spk;
			public bool is_default;
		}
	}

}



public class TextToTranslate_ParentHomepage : Core.Localization.LinguaFranca.Runtime.TextToTranslate{

	#pragma warning disable
	[SerializeField][Core.Localization.LinguaFranca.Runtime.TranslationKeyIsValueInInspector("Parents Home", null, true)]
	private TMPro.TextMeshProUGUI text = null;
	#pragma warning restore
}
