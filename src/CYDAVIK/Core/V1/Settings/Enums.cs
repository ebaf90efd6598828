/*
 * Declares shared value types for screen settings, subjects, markets, error categories, homepage
 * buttons and audio groups, each in its own namespace. None of them holds logic. The homepage
 * struct gathers one button's sprites, tap-animation flag, text, audio and analytics ids and
 * navigation data into a single serializable record that Unity can store. No enum here sets
 * explicit values, so each member's number is its position, and inserting or reordering members
 * changes any saved or serialized value.
 */
namespace CYDAVIK.Core.V1.Settings
{
	public enum AspectRatio
	{
		/// <summary>
		/// As member 0, UNKNOWN is what an unassigned AspectRatio field holds.
		/// </summary>
		UNKNOWN,
		WIDE_16_10,
		WIDE_16_9,
		STANDARD_4_3,
		STANDARD_3_2
	}

	public enum HandheldType
	{
		/// <summary>
		/// NONE is member 0, so an unassigned HandheldType reads as NONE rather than as a real
		/// device.
		/// </summary>
		NONE,
		OTHER,
		PHONE,
		TABLET
	}

	public enum QualityDetectionMode
	{
		ASPECT,
		RESOLUTION,
		DPI
	}
}

namespace CYDAVIK.Core.V1.TicketMachine
{
	public enum InternationalSubjects
	{
		ART,
		SONGS,
		PUZZLES,
		GAMES,
		READING,
		LIBRARY
	}

}

namespace CYDAVIK.Core.V1.Utils
{
	public enum MarketLocation
	{
		US,
		INTERNATIONAL
	}

}

namespace CYDAVIK.Error.V1
{
	public enum ErrorCategory
	{
		INFO,
		WARNING,
		ERROR,
		TEST,
		CAN_NOT_LOAD_RES,
		CAN_NOT_RECOGNIZE_RES,
		EXCEPTION_IN_LOAD_RES_CALLBACK,
		TRANSMITTER
	}
}

namespace CYDAVIK.StudentHomepage.V1
{
	//Enums
	public enum LinkType
	{
		NONE,
		NATIVE,
		UNITY,
		ACTIVITY_GROUP
	}

	public enum StudentHomepageButtonType
	{
		MY_LEARNING_PATH,
		CLASSROOM,
		ZOO,
		MAP,
		FARM,
		WHATSNEW,
		FEATURED_ACTIVITIES,
		THINGS_TO_DO,
		BASICS,
		POPUP
	}


	//Structs
	[System.Serializable]
	public struct CharacterSpriteWithOffset
	{
		/// <summary>
		/// Each entry in m_additionalCharacters pairs a sprite with its own offset.
		/// </summary>
		public UnityEngine.Sprite m_sprite;
		public UnityEngine.Vector3 m_offset;
	}

	//DTO Structs
	[System.Serializable]
	public struct StudentHomepageItemPropetries
	{
		public System.Collections.Generic.List<UnityEngine.Sprite> m_backgroundSprites;
		public System.Collections.Generic.List<UnityEngine.Sprite> m_characterSprites;
		public System.Collections.Generic.List<UnityEngine.Sprite> m_additionalBackdrounds; // All screen backdrops are in this list.
		public System.Collections.Generic.List<CharacterSpriteWithOffset> m_additionalCharacters; // All screen characters (and their offsets) are in this list.
		public bool m_animateTap;

		public string m_ticketText;

		public int m_carouselDotNumber;
		public string m_audioID;
		public string m_analyticsId; // for tracking button taps
		public string m_navigationId; // for tracking button navigation

		public string m_groupActivityName; // used to identify what a button should launch
		public string m_navPendingId;
		public string m_jsonParams;
		public string m_gateNavigationURL;

		public CYDAVIK.Analytics.V1.AnalyticsEventTypeEnum m_eventType; // activity related event type of the button.
		/// <summary>
		/// When left unset, this is NONE, the first LinkType member.
		/// </summary>
		public LinkType m_linkType;
	};

}

namespace CYDAVIK.SubjectPage
{
	public enum InternationalSubject
	{
		FREE_DRAW_INTERNATIONAL_ID,
		KEYBOARD_INTERNATIONAL_ID,
		SPEAK_ENGLISH_CATEGORY,
		SPEAK_ENGLISH_ALL,
		MUSIC_AND_SONGS_INTERNATIONAL,
		ART_AND_COLORS_INTERNATIONAL
	}
}

namespace CYDAVIK.UnityAudio.V1
{
	public enum AudioGroupType
	{
		BACKGROUND_AUDIO,
		CONTENT_AUDIO,
		EFFECT_AUDIO,
		ROLLOVER_AUDIO,
		VIDEO_AUDIO,
		MASTER
	}
}
