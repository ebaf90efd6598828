/*
 * Holds the parent homepage response as a Payload. Json.NET fills it from snake_case keys, and
 * each homepage section is modelled by a nested class. Some sections nest further: FeaturedInfo
 * and WhatsNewInfo hold string-keyed dictionaries of ActivityInfo and NewsInfo, and Notifications
 * holds MyAccount and Assessments. The ToString overrides chain downwards, so one call on the root
 * dumps the whole tree as labelled text. Failures go through GetErrorObject into BuildParentError,
 * which documents no codes of its own.
 */
using System.Collections.Generic;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using System.Text;

namespace CYDAVIK.DalneTia.Models.Homepage
{
	/// <summary>
	/// Inherits m_error from Payload; GetErrorObject below passes it to this endpoint's error type.
	/// </summary>
	public class BuildParent : Payload
	{
		[JsonProperty ("featured_info")]
		public FeaturedInfo featuredInfo { get; set;}

		[JsonProperty ("whats_new_info")]
		public WhatsNewInfo whatsNewInfo { get; set; }

		[JsonProperty ("assessment_center_info")]
		public AssessmentCenterInfo assessmentCenterInfo { get; set; }

		[JsonProperty ("language_info")]
		public LanguageInfo languageInfo { get; set; }

		[JsonProperty ("notifications")]
		public Notifications notifications { get; set; }

		/// <summary>
		/// A plain bool, so if the key is absent the value stays false rather than null.
		/// </summary>
		[JsonProperty ("show_dashboard_intro")]
		public bool showDashboardIntro { get; set; }

		[JsonProperty("welcome_back_info")]
		public WelcomeBackInfo welcomeBackInfo { get; set; }

		public BuildParent ()
		{
		}
		
		/// <summary>
		/// One entry of FeaturedInfo.activityInfo; every field except id is a string copied as
		/// sent.
		/// </summary>
		public class ActivityInfo
		{
			public ActivityInfo ()
			{
			}

			[JsonProperty("id")]
			public int id { get; set; }
			
			[JsonProperty("type")]
			public string type { get; set; }

			[JsonProperty("name")]
			public string name { get; set; }

			[JsonProperty("icon")]
			public string icon { get; set; }

			[JsonProperty("url")]
			public string url { get; set; }

			/// <summary>
			/// Bound to the key icontext through the attribute, so renaming the property does not
			/// change which JSON key it reads.
			/// </summary>
			[JsonProperty("icontext")]
			public string iContext { get; set; }

		/// <summary>
		/// Calls ToString on each field, so every string field must be non-null when this runs.
		/// </summary>
		public override string ToString ()
		{
			return string.Format ("[ActivityInfo] id:{0}, type:{1}, name:{2}, icon:{3}, url:{4}, iContext:{5}", id.ToString(), type.ToString(), name.ToString(), icon.ToString(), url.ToString(), iContext.ToString());
		}

		}

		/// <summary>
		/// Uses public fields rather than properties; Json.NET binds both, so the attributes work
		/// the same way.
		/// </summary>
		public class FeaturedInfo
		{
			[JsonProperty("activity_info")]
			public Dictionary<string, ActivityInfo> activityInfo;
			
			[JsonProperty("prize_points")]
			public int prizePoints;
			
			public FeaturedInfo ()
			{
			}
			
			/// <summary>
			/// Builds the dictionary part first, one key/value block per entry, each starting on a
			/// new line, and then formats it together with prizePoints.
			/// </summary>
			public override string ToString ()
			{
				StringBuilder sbAI = new StringBuilder ();
				
				foreach (KeyValuePair<string, ActivityInfo> entry in activityInfo) {
					sbAI.Append ("\n");
					sbAI.Append ("key:\n");
					sbAI.Append (entry.Key.ToString ());
					sbAI.Append ("value:\n");
					sbAI.Append (entry.Value.ToString ());
				}

				return string.Format ("[FeaturedInfo] id:{0}, type:{1}", sbAI.ToString(), prizePoints.ToString());
			}
		}
		
		/// <summary>
		/// One item of WhatsNewInfo.newsInfo; date and titleColor arrive as ints and are kept as
		/// raw numbers.
		/// </summary>
		public class NewsInfo
		{
			public NewsInfo ()
			{
			}

			[JsonProperty ("news_id")]
			public int newsId { get; set;}
			
			[JsonProperty ("date")]
			public int date { get; set;}

			[JsonProperty ("title")]
			public string title { get; set;}
			
			/// <summary>
			/// Read from the JSON key short.
			/// </summary>
			[JsonProperty ("short")]
			public string shorty { get; set;}
			
			[JsonProperty ("title_color")]
			public int titleColor { get; set;}
			
			[JsonProperty ("html5_image")]
			public string html5Image { get; set;}
			
			[JsonProperty ("link")]
			public string link { get; set;}

			[JsonProperty ("body")]
			public string body { get; set;}
			
			[JsonProperty ("minimum_ios_version")]
			public string minimumIosVersion { get; set;}

			[JsonProperty ("minimum_android_version")]
			public string minimumAndroidVersion { get; set;}

			[JsonProperty ("display_method")]
			public int displayMethod { get; set;}
			
			[JsonProperty ("activity_id")]
			public int activityId { get; set;}
			
		/// <summary>
		/// Passes values straight to string.Format, so null strings print as empty text.
		/// </summary>
		public override string ToString ()
		{
			return string.Format ("[NewsInfo] newsId:{0}, date:{1}, title:{2}, shorty:{3}, titleColor:{4}, html5Image:{5}, link:{6}, body:{7}, minimumIosVersion:{8}, minimumAndroidVersion:{9}, displayMethod:{10}, activityId:{11}", newsId, date, title, shorty, titleColor, html5Image, link, body, minimumIosVersion, minimumAndroidVersion, displayMethod, activityId);
		}
			
		}
		
		/// <summary>
		/// Carries two views of the news, an id list and a string-keyed dictionary of items;
		/// nothing here checks that they agree.
		/// </summary>
		public class WhatsNewInfo
		{
			[JsonProperty ("news_ids")]
			public List<int> newsIds;
			
			[JsonProperty ("news_info")]
			public Dictionary<string, NewsInfo> newsInfo;
			
			public WhatsNewInfo ()
			{
			}
			
			/// <summary>
			/// Dumps the ids and the dictionary into separate builders, one item per line, and
			/// places them in the two format slots; for example, newsIds [3, 7] becomes "\n3\n7".
			/// </summary>
			public override string ToString ()
			{
				StringBuilder sbNI = new StringBuilder ();
				
				foreach (int entry in newsIds) {
					sbNI.Append ("\n");
					sbNI.Append (entry.ToString());
				}	

				StringBuilder sbNIE = new StringBuilder ();
				foreach (KeyValuePair<string, NewsInfo> entry in newsInfo) {
					sbNIE.Append ("\n");
					sbNIE.Append ("key:\n");
					sbNIE.Append (entry.Key.ToString ());
					sbNIE.Append ("value:\n");
					sbNIE.Append (entry.Value.ToString ());
				}
			
				return string.Format ("[WhatsNewInfo] newsIds:{0}, newsInfo:{1}", sbNI.ToString(), sbNIE.ToString());
				}
		}
		
		/// <summary>
		/// The counts are ints, while has_access and show_button stay strings exactly as sent.
		/// </summary>
		public class AssessmentCenterInfo
		{
			public AssessmentCenterInfo ()
			{
			}
			
			[JsonProperty ("assessments_available")]
			public int assessmentsAvailable { get; set;}

			[JsonProperty ("assessments_in_progress")]
			public int assessmentsInProgress { get; set;}
			
			[JsonProperty ("has_access")]
			public string hasAccess { get; set;}
			
			[JsonProperty ("show_button")]
			public string showButton { get; set;}
			
		public override string ToString ()
		{
			return string.Format ("[AssessmentCenterInfo] assessmentsAvailable:{0}, assessmentsInProgress:{1}, hasAccess:{2}, showButton:{3}", assessmentsAvailable, assessmentsInProgress, hasAccess, showButton);
		}
		}
		
		public class LanguageInfo
		{
			public LanguageInfo ()
			{
			}
			
			[JsonProperty ("user_language")]
			public string userLanguage { get; set;}
			
		public override string ToString ()
		{
			return string.Format ("[LanguageInfo] userLanguage:{0}", userLanguage);
		}
		}
		
		public class MyAccount
		{
			public MyAccount ()
			{
			}
			
			[JsonProperty ("total_notifications")]
			public int totalNotifications { get; set;}
			
		public override string ToString ()
		{
			return string.Format ("[MyAccount] totalNotifications:{0}", totalNotifications);
		}
		}
		
		/// <summary>
		/// Every member is typed object, so Json.NET keeps the JSON there untyped, as tokens or
		/// boxed primitives, and callers must check the runtime type.
		/// </summary>
		public class Assessments
		{
			public Assessments ()
			{
			}

			[JsonProperty ("notification_ids")]
			public object notificationIds { get; set; }

			[JsonProperty ("notification_info")]
			public object notificationInfo { get; set; }
			
			[JsonProperty ("assessment_info")]
			public object assessmentInfo { get; set; }

			[JsonProperty ("assessment_group_info")]
			public object assessmentGroupInfo { get; set; }

			[JsonProperty ("user_info")]
			public object userInfo { get; set;}
		}
		
		/// <summary>
		/// total_notifications here is read separately from MyAccount.totalNotifications.
		/// </summary>
		public class Notifications
		{
			public Notifications ()
			{
			}
			
			[JsonProperty ("my_account")]
			public MyAccount myAccount { get; set;}
			
			[JsonProperty ("assessments")]
			public Assessments assessments { get; set; }
			
			[JsonProperty ("total_notifications")]
			public int totalNotifications { get; set; }
			
		/// <summary>
		/// Assessments has no ToString override, so its slot prints the default type name.
		/// </summary>
		public override string ToString ()
		{
			return string.Format ("[Notifications] myAccount:{0}, assessments:{1}, totalNotifications:{2}", myAccount.ToString(), assessments.ToString(), totalNotifications);
		}
		}

		public class Spk 
		{
			public Spk ()
			{
			}
			
			[JsonProperty ("frames")]
			public string frames { get; set;}

			public override string ToString ()
			{
				return string.Format ("[Spk] frames:{0}", frames);
			}
		}

		public class WelcomeBackInfo
		{
			public WelcomeBackInfo ()
			{
			}
			
			[JsonProperty ("file_path")]
			public string filePath { get; set;}

			[JsonProperty ("spk")]
			public Spk spk { get; set; }

			[JsonProperty ("is_default")]
			public bool isDefault { get; set; }
			
			/// <summary>
			/// spk is passed as an object, so string.Format calls Spk.ToString on it, or prints
			/// nothing when it is null.
			/// </summary>
			public override string ToString ()
			{
				return string.Format ("[WelcomeBackInfo] filePath:{0}, spk:{1}, isDefault:{2}", filePath, spk, isDefault);
			}
		}
		
		/// <summary>
		/// Stacks each section's dump under a labelled header. It calls ToString on every section,
		/// so all seven must be present; the bool prints as True or False.
		/// </summary>
		public override string ToString ()
		{
			return string.Format ("[BuildParent] featuredInfo\n:{0}\n[BuildParent] whatsNewInfo\n:{1}\n[BuildParent] assessmentCenterInfo\n:{2}\n[BuildParent] languageInfo\n:{3}\n[BuildParent] notifications\n:{4}\n[BuildParent] showDashboardIntro\n:{5}\n[BuildParent] welcomeBackInfo\n:{6}\n", featuredInfo.ToString (), whatsNewInfo.ToString (), assessmentCenterInfo.ToString (), languageInfo.ToString(), notifications.ToString(), showDashboardIntro.ToString(), welcomeBackInfo.ToString());
		}

		/// <summary>
		/// Wraps m_error in BuildParentError so that callers get this endpoint's error mapping.
		/// </summary>
		public override IEndpointError GetErrorObject ()
		{
			return new BuildParentError (m_error);
		}
	}

	public class BuildParentError : EndpointError
	{
		public BuildParentError (ErrorCode code) : base (code, allPossibleErrors)
		{

		}
		
		/// <summary>
		/// Empty: this endpoint declares no known errors. The same list goes to the base
		/// constructor and is returned by GenerateAllPossibleResponseErrors.
		/// </summary>
		private static List<ResponseError> allPossibleErrors =  new List<ResponseError>(){
			
		};
		protected override List<ResponseError> GenerateAllPossibleResponseErrors()
		{
			return allPossibleErrors;
		}
		/// <summary>
		/// The switch has only a default branch, so every non-null code becomes an undocumented
		/// error; for example, code 500 yields UndocumentedError(500).
		/// </summary>
		protected override  List<ResponseError>  GenerateResponseErrors(ErrorCode code)
		{
			List<ResponseError> responseErrors = new List<ResponseError>();			
			if(code != null)
			{
				switch( code.m_code)
				{
				default:
					responseErrors.Add(ResponseError.UndocumentedError(code.m_code));
					break;
				}
			}
			else
			{
				// A null code is logged and produces an empty list rather than an exception.
				UnityEngine.Debug.LogError("ErrorCode is null.");
			}
			return responseErrors;
		}
	}
}
