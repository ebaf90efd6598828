/*
 * Builds the request body for saving user settings by hand rather than through a serializer. Each
 * UserSettings pairs a Required part, the member id, with an Optional part whose null fields are
 * left out. ToJsonString walks the list and writes one bracketed object per usable entry, with
 * keys in a fixed order. It joins those objects with commas and then applies SquareBracketed to
 * the buffer. Strings go through Quoted, bools and the volume through JsonConvert, and ints and
 * some id strings are appended as raw text.
 */
using System.Collections.Generic;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Core.Utils.V2;
using System.Text;
using Newtonsoft.Json;

public class SetUserSettingsInput : IEndpointInput
{
	/// <summary>
	/// Keeps the caller's list reference, so entries added to that list later still appear in
	/// ToJsonString.
	/// </summary>
	public SetUserSettingsInput (List<UserSettings> userSettings)
	{
		this.userSettings = userSettings;
	}
	
	public List<UserSettings> userSettings {get; private set;}

	/// <summary>
	/// Skips any entry that is null or lacks either part; for example, entries A (valid), B
	/// (optional null) and C (valid) yield two segments joined by one comma.
	/// </summary>
	public string ToJsonString()
	{
		
		StringBuilder stringBuilder = new StringBuilder();
		
		string delimiter = ":";
		string comma = ",";
		
		
		for (int i = 0; i < userSettings.Count; i++)
		{
			UserSettings us = userSettings[i];
			if ( us != null)
			{
				Required required = us.required;
				Optional optional = us.optional;
				
				if ( (required != null) && (optional != null) )
				{
					// The comma depends on the buffer length, not the index, so skipped entries
					// never leave a leading or doubled comma.
					if (stringBuilder.Length > 0)
					{
						stringBuilder.Append(comma);
					}
					// Each entry gets its own [{ ... }], so two entries produce [{...}],[{...}]
					// before SquareBracketed runs.
					stringBuilder.Append("[{");
					
					stringBuilder.Append("member_id".Quoted());
					stringBuilder.Append(delimiter);
					// memberID is appended without Quoted, so it lands in the text exactly as
					// stored; for example, "42" is written as 42 after the quoted key.
					stringBuilder.Append(us.required.memberID);
					
					// Each optional key follows one pattern: skip it when null, otherwise write a
					// comma, the quoted key, a colon and the value. The leading comma is always
					// valid because member_id is written first.
					if ( us.optional.firstName != null)
					{
						stringBuilder.Append(comma);
						stringBuilder.Append("first_name".Quoted());
						stringBuilder.Append(delimiter);
						stringBuilder.Append(us.optional.firstName.Quoted());
					}
					
					// Nullable ints go through StringBuilder.Append as plain decimal text, for
					// example 2012.
					if ( us.optional.dobYear != null)
					{
						stringBuilder.Append(comma);
						stringBuilder.Append("dob_year".Quoted());
						stringBuilder.Append(delimiter);
						stringBuilder.Append(us.optional.dobYear);
					}
					
					if (us.optional.dobMonth != null)
					{
						stringBuilder.Append(comma);
						stringBuilder.Append("dob_month".Quoted());
						stringBuilder.Append(delimiter);
						stringBuilder.Append(us.optional.dobMonth);
					}
					
					if (us.optional.gender != null)
					{
						stringBuilder.Append(comma);
						stringBuilder.Append("gender".Quoted());
						stringBuilder.Append(delimiter);
						stringBuilder.Append(us.optional.gender.Quoted());
					}
					
					// learningPathID and teacherID are strings but, like memberID, are appended
					// raw; firstName, gender, learningPathLevel and the voice-over name are
					// quoted.
					if (us.optional.learningPathID != null)
					{
						stringBuilder.Append(comma);
						stringBuilder.Append("learning_path_id".Quoted());
						stringBuilder.Append(delimiter);
						stringBuilder.Append(us.optional.learningPathID);
					}
					
					if (us.optional.learningPathLevel != null)
					{
						stringBuilder.Append(comma);
						stringBuilder.Append("learning_path_level".Quoted());
						stringBuilder.Append(delimiter);
						stringBuilder.Append(us.optional.learningPathLevel.Quoted());
					}
					
					if (us.optional.teacherID != null)
					{
						stringBuilder.Append(comma);
						stringBuilder.Append("teacher_id".Quoted());
						stringBuilder.Append(delimiter);
						stringBuilder.Append(us.optional.teacherID);
					}
					
					// JsonConvert.SerializeObject renders a bool as lowercase true or false, as
					// JSON requires, whereas bool.ToString gives True or False.
					if (us.optional.clothingBoy != null)
					{
						stringBuilder.Append(comma);
						stringBuilder.Append("clothing_boy".Quoted());
						stringBuilder.Append(delimiter);
						stringBuilder.Append(JsonConvert.SerializeObject(us.optional.clothingBoy));
					}
					
					if (us.optional.clothingGirl != null)
					{
						stringBuilder.Append(comma);
						stringBuilder.Append("clothing_girl".Quoted());
						stringBuilder.Append(delimiter);
						stringBuilder.Append(JsonConvert.SerializeObject(us.optional.clothingGirl));
					}
					
					if (us.optional.decorationsHalloween != null)
					{
						stringBuilder.Append(comma);
						stringBuilder.Append("decorations_halloween".Quoted());
						stringBuilder.Append(delimiter);
						stringBuilder.Append(JsonConvert.SerializeObject(us.optional.decorationsHalloween));
					}
					
					if (us.optional.decorationsThanksgiving != null)
					{
						stringBuilder.Append(comma);
						stringBuilder.Append("decorations_thanksgiving".Quoted());
						stringBuilder.Append(delimiter);
						stringBuilder.Append(JsonConvert.SerializeObject(us.optional.decorationsThanksgiving));
					}
					
					if (us.optional.decorationsWinterHolidays != null)
					{
						stringBuilder.Append(comma);
						stringBuilder.Append("decorations_winter_holidays".Quoted());
						stringBuilder.Append(delimiter);
						stringBuilder.Append(JsonConvert.SerializeObject(us.optional.decorationsWinterHolidays));
					}
					
					if (us.optional.userNameVoiceOver != null)
					{
						stringBuilder.Append(comma);
						stringBuilder.Append("username_voiceover".Quoted());
						stringBuilder.Append(delimiter);
						stringBuilder.Append(us.optional.userNameVoiceOver.Quoted());
					}
					if (us.optional.userNameVoiceOverEnabled != null)
					{
						stringBuilder.Append(comma);
						stringBuilder.Append("username_voiceover_enabled".Quoted());
						stringBuilder.Append(delimiter);
						stringBuilder.Append(JsonConvert.SerializeObject(us.optional.userNameVoiceOverEnabled));
					}
					
					if (us.optional.allowLangToggle != null)
					{
						stringBuilder.Append(comma);
						stringBuilder.Append("allow_lang_toggle".Quoted());
						stringBuilder.Append(delimiter);
						stringBuilder.Append(JsonConvert.SerializeObject(us.optional.allowLangToggle));
					}
					
					if (us.optional.allowSpendTickets != null)
					{
						stringBuilder.Append(comma);
						stringBuilder.Append("allow_spend_tickets".Quoted());
						stringBuilder.Append(delimiter);
						stringBuilder.Append(JsonConvert.SerializeObject(us.optional.allowSpendTickets));
					}
					
					if (us.optional.audioNoBackgroundMusic != null)
					{
						stringBuilder.Append(comma);
						stringBuilder.Append("audio_no_background_music".Quoted());
						stringBuilder.Append(delimiter);
						stringBuilder.Append(JsonConvert.SerializeObject(us.optional.audioNoBackgroundMusic));
					}
					
					// The volume is a double and also goes through JsonConvert, which uses
					// invariant formatting, so 0.5 is written as 0.5.
					if (us.optional.audioMasterVolume != null)
					{
						stringBuilder.Append(comma);
						stringBuilder.Append("audio_master_volume".Quoted());
						stringBuilder.Append(delimiter);
						stringBuilder.Append(JsonConvert.SerializeObject(us.optional.audioMasterVolume));
					}
					
					if (us.optional.audioTicketEffects != null)
					{
						stringBuilder.Append(comma);
						stringBuilder.Append("audio_ticket_effects".Quoted());
						stringBuilder.Append(delimiter);
						stringBuilder.Append(JsonConvert.SerializeObject(us.optional.audioTicketEffects));
					}
					
					if (us.optional.siteTimeLimitActive != null)
					{
						stringBuilder.Append(comma);
						stringBuilder.Append("site_time_limit_active".Quoted());
						stringBuilder.Append(delimiter);
						stringBuilder.Append(JsonConvert.SerializeObject(us.optional.siteTimeLimitActive));
					}
					
					// The minutes value is appended as plain int text and is the last key before
					// the object closes.
					if (us.optional.siteTimeLimitMinutes != null)
					{
						stringBuilder.Append(comma);
						stringBuilder.Append("site_time_limit_minutes".Quoted());
						stringBuilder.Append(delimiter);
						stringBuilder.Append(us.optional.siteTimeLimitMinutes);
					}
					stringBuilder.Append("}]");
				}
				
			}
		}
		// An empty list, or one with no usable entries, still reaches this call with an empty
		// buffer.
		stringBuilder.SquareBracketed();
		return stringBuilder.ToString();
	}
	
	/// <summary>
	/// Pairs the two parts; ToJsonString writes the entry only when both are non-null.
	/// </summary>
	public class UserSettings
	{
		public UserSettings (Required required, Optional optional)
		{
			this.required = required;
			this.optional = optional;
		}
		
		public Required required {get; private set;}
		public Optional optional {get; private set;}
	}
	
	/// <summary>
	/// Holds the one value written for every usable entry.
	/// </summary>
	public class Required
	{
		public Required (string memberID)
		{
			this.memberID = memberID;
		}
		public string memberID { get; private set;}
	}

	/// <summary>
	/// Public mutable fields; leave one null to keep its key out of the body. Key order in the
	/// output follows ToJsonString, not the declaration order here.
	/// </summary>
	public class Optional
	{
		public string firstName;
		public int? dobYear;
		public int? dobMonth;
		public string gender;
		public string teacherID;
		public string learningPathID;
		public string learningPathLevel;
		public bool? clothingBoy;
		public bool? clothingGirl;
		public string userNameVoiceOver;
		public bool? userNameVoiceOverEnabled;
		public bool? allowLangToggle;
		public bool? allowSpendTickets;
		public bool? audioNoBackgroundMusic;
		public double? audioMasterVolume;
		public bool? audioTicketEffects;
		public bool? decorationsHalloween;
		public bool? decorationsThanksgiving;
		public bool? decorationsWinterHolidays;
		public bool? siteTimeLimitActive;
		public int? siteTimeLimitMinutes;
	}
}
