// Stand-in for the app's web server: the student pages' endpoints (student homepage, classroom, subject pages, basics,
// teacher class login). Seed keys: student_homepage, classroom, subject_pages, page_activities, page_activity_groups.
using System.Linq;
using Newtonsoft.Json.Linq;

namespace StandIn.Server
{
	public partial class Server
	{
		private static readonly string[] s_studentPageEndpoints = { "homepage_build_student", "user_get_classroom_info", "get_navigation_build" };

		/// <summary>
		/// homepage_build_student: the seed's student homepage (teacher, featured activities, things to do, what's new,
		/// welcome back) with the current member's path_info and child_info.
		/// </summary>
		private JObject StudentHomepage(Request request, Call call)
		{
			JObject member = State.Member(call.Session.UserId);
			JObject payload = (JObject)(State.Seed["student_homepage"] ?? new JObject()).DeepClone();
			if (member != null)
			{
				payload["path_info"] = member["path_info"]?.DeepClone();
				payload["child_info"] = new JObject { ["id"] = member["id"], ["username"] = member["firstname"], ["has_custom_username_audio"] = false };
			}
			return Ok(payload);
		}

		/// <summary>user_get_classroom_info: the current member's path_info with the seed's teacher and greeting.</summary>
		private JObject ClassroomInfo(Request request, Call call)
		{
			JObject member = State.Member(call.Session.UserId);
			JObject payload = (JObject)(State.Seed["classroom"] ?? new JObject()).DeepClone();
			payload["path_info"] = member?["path_info"]?.DeepClone();
			return Ok(payload);
		}

		/// <summary>
		/// get_navigation_build: arguments [classroom key, "", language, grade] → the seed's subject pages of that grade
		/// (navigation_nodes, page_files, grade_level_info); a grade the seed lacks is an invalid content key.
		/// </summary>
		private JObject NavigationBuild(Request request, Call call)
		{
			JObject build = State.Seed["subject_pages"]?[call.Scalar(3) ?? ""] as JObject;
			return build == null ? Fail(INVALID_CONTENT_KEY) : Ok(build.DeepClone());
		}
	}
}
