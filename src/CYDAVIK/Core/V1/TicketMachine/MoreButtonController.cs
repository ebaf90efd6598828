/*
 * Sends the player to a subject page picked from the ticket machine's moreType, the market and the
 * classroom level. OnEnable asks the web service for classroom info, and the callback stores the
 * level. MoreClicked reads that stored value, so a click before the reply arrives uses the last
 * stored level, which starts at 0 and selects the kindergarten branch. A tap runs the base click
 * handling first, which refreshes the ticket machine and its data. MoreClicked then sets the
 * subject page id and params on SessionManager and loads SubjectPageMain. Start changes the button
 * icon only if ticket machine data is already attached.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using CYDAVIK.Core.Synapse.V1;
using Core.Localization.LinguaFranca.Runtime;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.Classroom.V1;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.WebServices.V1;
using Core.Localization.LinguaFranca;
using CYDAVIK.Analytics.V1;

namespace CYDAVIK.Core.V1.TicketMachine
{
	public class MoreButtonController : TicketMachineButtonController
	{
		/// <summary>
		/// These are the page parameter arrays sent with subject ids. The KINDER pair is used when
		/// level is below 7 and the FIRST pair when level is 7 or more; Art and Books take the
		/// plain arrays, and every other moreType takes the _LIBRARY arrays.
		/// </summary>
		private const string KINDER_JSON = "[\"T-K Classroom\", \"\", \"en\", \"Kindergarten\"]";
		private const string KINDER_LIBRARY_JSON = "[\"T-K Classroom Libraries\", \"\", \"en\", \"\"]";
		private const string FIRST_JSON = "[\"1st & 2nd Grade Classroom\", \"\", \"en\", \"1st Grade\"]";
		private const string FIRST_LIBRARY_JSON = "[\"1st & 2nd Grade Classroom Library\", \"\", \"en\", \"\"]";

		//Kindergarten
		private const string READING_ID = "en-tk-re-kind";
		private const string MATH_K_ID = "en-tk-ma-kind";
		private const string WORLD_AROUND_US_ID = "en-tk-wo-kind";
		private const string ART_ID = "en-tk-ar-kind";
		private const string SONGS_ID = "en-tk-mu-pres";
		private const string LIBRARY_ID = "en-tk-li-pres";
		private const string PUZZLES_ID = "en-tk-pu";
		private const string GAMES_ID = "en-tk-ga";
		private const string ALPHABET_ID = "ALPHABET";

		//First Grade
		private const string READING_AND_WRITING_ID = "en-fi-re-firs";
		private const string MATH_1_ID = "en-fi-ma-firs";
		private const string SCIENCE_AND_HEALTH_ID = "en-fi-sc-firs";
		private const string SOCIAL_STUDIES_ID = "en-fi-so-firs";
		private const string ART_AND_MUSIC_ID = "en-fi-ar-firs";
		private const string LIBRARY_1_ID = "en-fi-li-firs";
		private const string VIDEOS_ID = "en-fi-vi-firs";
		private const string GAMES_AND_PUZZLES_ID = "en-fi-ga-firs";

		//International
		private const string LANGUAGE_PREFIX = "language_prefix";
		/// <summary>
		/// The "language_prefix" text inside these two strings is the LANGUAGE_PREFIX token, and
		/// MoreClicked replaces it with the native string mapped from the localization language.
		/// </summary>
		private const string KINDER_LIBRARY_JSON_INT = "[\"T-K Classroom Libraries\", \"\", \"language_prefix\", \"\"]";
		private const string KINDER_LIBRARY_ART_JSON_INT = "[\"T-K Classroom\", \"\", \"language_prefix\", \"Unique\"]";
		/// <summary>
		/// GetInternationalID puts the native language string in front of each of these suffixes,
		/// so a mapped value of "fr" with ART gives "fr-tk-ar-uniq".
		/// </summary>
		private const string ART_ID_INT = "-tk-ar-uniq";
		private const string SONGS_ID_INT = "-tk-mu";
		private const string PUZZLES_ID_INT = "-tk-pu";
		private const string GAMES_ID_INT = "-tk-ga";
		private const string READING_ID_INT = "-tk-re";
		private const string LIBRARY_ID_INT = "-tk-li";

		/// <summary>
		/// Unlike the suffixes above, this id is used as it stands, with no language prefix, for
		/// the Basics landing page.
		/// </summary>
		private const string ALPHABET_ID_INT = "ALPHABET";


		public Sprite[] m_sprites;

		/// <summary>
		/// Classroom level from the last successful reply, 0 until one arrives. Below 7 picks
		/// kindergarten ids, 7 and up picks first-grade ids, and a negative value picks none.
		/// </summary>
		private int level;

		#region Class Functions

		//- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		private void Start()
		{
			Initialize();
		}

		//- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		private void Awake()
		{
			// This is the prefix of the hold sound; the PlaySound override adds the lowercased
			// moreType to it.
			m_soundId = "more";
		}

		//- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		private void OnEnable()
		{
			// The request carries an empty arguments entry, and every enable sends a new one. The
			// reply lands in OnClassroomRequestComplete.
			var payload = new System.Collections.Generic.Dictionary<string, string>();
			payload["arguments"] = "";
			WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<ClassroomInfoPayload>>(
				"user_get_classroom_info", 
				payload, 
				new Action<CYDAVIKWebServicesResponse<ClassroomInfoPayload>>(OnClassroomRequestComplete));
		}

		//- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		public void Initialize()
		{
			// m_tmData is set only by AttachToTM or by a base click, so if neither has run before
			// Start the icon stays as authored.
			if (m_tmData != null)
			{
				SetMoreButtonImage (m_tmData.moreImage);
			}
		}

		private void SetMoreButtonImage(string pathToImage)
		{
			// A null or empty path leaves the icon unchanged.
			if (!string.IsNullOrEmpty (pathToImage)) 
			{
				// The search covers morePuzzles' own object and its active descendants, and it
				// matches the name "icon" in any letter case.
				Image[] images = m_ticketMachine.morePuzzles.gameObject.GetComponentsInChildren<Image>();

				foreach(Image img in images)
				{
					if (img.name.ToLower() == "icon")
					{
						Sprite sprite = Resources.Load<Sprite>(pathToImage);
						if (sprite != null)
						{
							img.sprite = sprite;
						}
						// The loop stops at the first icon match even when the sprite failed to
						// load, so a bad path keeps the existing sprite.
						break;
					}
				}
			}
	
		}

		//- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		#endregion


		#region Overrides and Implements

		//- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		protected override void OnPointerDidClick()
		{
			// The base call finds the ticket machine again and refreshes m_tmData before
			// MoreClicked reads moreType.
			base.OnPointerDidClick();
			MoreClicked();
		}

		//- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		//- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -

		#endregion


		#region Interface implementation

		//- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		override protected void PlaySound()
		{
			// For example, a moreType of "Art" plays the sound id "moreart".
			m_ticketMachine.PlaySound(m_soundId + m_ticketMachine.ticketMachineData.moreType.ToLower());
		}

		#endregion

		public string GetInternationalID(InternationalSubjects subject)
		{
			string nativeString = LanguageToNative.mapping[MarketAndLanguage.GetLocalizationLanguage()];

			string subjectID = "";

			switch (subject)
			{
			case InternationalSubjects.ART:
				subjectID = ART_ID_INT;
				break;
			case InternationalSubjects.GAMES:
				subjectID = GAMES_ID_INT;
				break;
			case InternationalSubjects.LIBRARY:
				subjectID = LIBRARY_ID_INT;
				break;
			case InternationalSubjects.PUZZLES:
				subjectID = PUZZLES_ID_INT;
				break;
			case InternationalSubjects.READING:
				subjectID = READING_ID_INT;
				break;
			case InternationalSubjects.SONGS:
				subjectID = SONGS_ID_INT;
				break;
			}

			// A subject outside the switch leaves subjectID empty, so only the native string is
			// returned.
			return nativeString + subjectID;
		}

		public void MoreClicked()
		{	
			// The international branch ignores level, so the web service reply has no effect here.
			if (MarketAndLanguage.GetMarketLocation () == MarketLocation.INTERNATIONAL)
			{
				Debug.Log ("****** More Button Type for international: " + m_ticketMachine.ticketMachineData.moreType);

				string kInternationalArtPage = KINDER_LIBRARY_ART_JSON_INT;
				string kInternationalLibraryPage = KINDER_LIBRARY_JSON_INT;

				kInternationalArtPage = 
					kInternationalArtPage.Replace(LANGUAGE_PREFIX, LanguageToNative.mapping [MarketAndLanguage.GetLocalizationLanguage ()]);
				
				kInternationalLibraryPage =
					kInternationalLibraryPage.Replace (LANGUAGE_PREFIX, LanguageToNative.mapping [MarketAndLanguage.GetLocalizationLanguage ()]);

				
				// Music and Songs both map to SONGS, Books maps to READING with the library
				// params, and only Art uses the art param string. Any unlisted type falls to
				// LIBRARY.
				switch (m_ticketMachine.ticketMachineData.moreType) 
				{
					case "Art":
						SessionManager.SetSubjectPageIdAndParams (GetInternationalID(InternationalSubjects.ART), kInternationalArtPage);
						break;
					case "Books":
						SessionManager.SetSubjectPageIdAndParams (GetInternationalID(InternationalSubjects.READING), kInternationalLibraryPage);
						break;
					case "Games":
						SessionManager.SetSubjectPageIdAndParams (GetInternationalID(InternationalSubjects.GAMES), kInternationalLibraryPage);
						break;
					case "Music":
						SessionManager.SetSubjectPageIdAndParams (GetInternationalID(InternationalSubjects.SONGS), kInternationalLibraryPage);
						break;
					case "Puzzles":
						SessionManager.SetSubjectPageIdAndParams (GetInternationalID(InternationalSubjects.PUZZLES), kInternationalLibraryPage);
						break;
					case "Songs":
						SessionManager.SetSubjectPageIdAndParams (GetInternationalID(InternationalSubjects.SONGS), kInternationalLibraryPage);
						break;
					case "Basics":
						// Basics runs the landing page command and returns, so the SubjectPageMain
						// load at the end is skipped.
						LandingPageIC landingPageIC = new LandingPageIC (ALPHABET_ID_INT, null);
						Facade.instance.Run (landingPageIC);
						return;
					default:
						SessionManager.SetSubjectPageIdAndParams (GetInternationalID(InternationalSubjects.LIBRARY), kInternationalLibraryPage);
						break;
				}
			} else
			{	
				// A negative level sets no subject page, but the scene load below still runs with
				// whatever SessionManager already holds.
				if (level >= 0) {
					Debug.Log ("More Button Type: " + m_ticketMachine.ticketMachineData.moreType);
					// For example, level 7 with moreType "Games" sets GAMES_AND_PUZZLES_ID with
					// FIRST_LIBRARY_JSON, and level 3 sets GAMES_ID with KINDER_LIBRARY_JSON. At
					// first grade, Music and Songs both go to ART_AND_MUSIC_ID.
					switch (m_ticketMachine.ticketMachineData.moreType) {
					case "Art":
						if (level < 7) {
							SessionManager.SetSubjectPageIdAndParams (ART_ID, KINDER_JSON);
						} else {
							SessionManager.SetSubjectPageIdAndParams (ART_AND_MUSIC_ID, FIRST_JSON);
						}
						break;
					case "Books":
						if (level < 7) {
							SessionManager.SetSubjectPageIdAndParams (READING_ID, KINDER_JSON);
						} else {
							SessionManager.SetSubjectPageIdAndParams (READING_AND_WRITING_ID, FIRST_JSON);
						}
						break;
					case "Games":
						if (level < 7) {
							SessionManager.SetSubjectPageIdAndParams (GAMES_ID, KINDER_LIBRARY_JSON);
						} else {
							SessionManager.SetSubjectPageIdAndParams (GAMES_AND_PUZZLES_ID, FIRST_LIBRARY_JSON);
						}
						break;
					case "Music":
						if (level < 7) {
							SessionManager.SetSubjectPageIdAndParams (SONGS_ID, KINDER_LIBRARY_JSON);
						} else {
							SessionManager.SetSubjectPageIdAndParams (ART_AND_MUSIC_ID, FIRST_LIBRARY_JSON);
						}
						break;
					case "Puzzles":
						if (level < 7) {
							SessionManager.SetSubjectPageIdAndParams (PUZZLES_ID, KINDER_LIBRARY_JSON);
						} else {
							SessionManager.SetSubjectPageIdAndParams (GAMES_AND_PUZZLES_ID, FIRST_LIBRARY_JSON);
						}
						break;
					case "Songs":
						if (level < 7) {
							SessionManager.SetSubjectPageIdAndParams (SONGS_ID, KINDER_LIBRARY_JSON);
						} else {
							SessionManager.SetSubjectPageIdAndParams (ART_AND_MUSIC_ID, FIRST_LIBRARY_JSON);
						}
						break;
					case "Basics":
						LandingPageIC landingPageIC = new LandingPageIC (ALPHABET_ID, null);
						Facade.instance.Run (landingPageIC);
						return;
					// An unknown type is routed exactly like "Games".
					default:
						if (level < 7) {
							SessionManager.SetSubjectPageIdAndParams (GAMES_ID, KINDER_LIBRARY_JSON);
						} else {
							SessionManager.SetSubjectPageIdAndParams (GAMES_AND_PUZZLES_ID, FIRST_LIBRARY_JSON);
						}
						break;
					}
				}
			}

			// Every path except Basics reaches this load, after the id and params have been set
			// above.
			Transmitter.instance.Send(new LoadSceneSC("SubjectPageMain", new System.Collections.Generic.Dictionary<string, string>(), false));

		}

		/// <summary>
		/// Each null check keeps the previous level, so a failed or empty reply leaves 0 or the
		/// last value received.
		/// </summary>
		private void OnClassroomRequestComplete(CYDAVIKWebServicesResponse<ClassroomInfoPayload> response)
		{
			if (response != null) 
			{
				if (response.m_payload != null) 
				{
					if(response.m_payload.m_pathInfo != null)
					{
						level = response.m_payload.m_pathInfo.m_level;
					}
				}
			}

		}

		//- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -

		protected override string GetAnalyticsID ()
		{
			return string.Format ("native ticket machine:native more {0}", m_tmData.activityType);
		}
	}
}
