// Stand-in for the app's web server: the student pages' endpoints (student homepage, classroom, subject pages, basics,
// teacher class login). Seed keys: student_homepage, classroom, subject_pages, class_roster.
using System.Linq;
using Newtonsoft.Json.Linq;

namespace StandIn.Server
{
	public partial class Server
	{
		private static readonly string[] s_studentPageEndpoints = { "homepage_build_student", "user_get_classroom_info", "get_navigation_build", "teacher_get_full_roster", "teacher_change" };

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
		/// (navigation_nodes, page_files, grade_level_info; the empty grade, which the site map's library asks for, is
		/// the seed's "" build); a grade the seed lacks is an invalid content key.
		/// </summary>
		private JObject NavigationBuild(Request request, Call call)
		{
			JObject build = State.Seed["subject_pages"]?[call.Scalar(3) ?? ""] as JObject;
			return build == null ? Fail(INVALID_CONTENT_KEY) : Ok(build.DeepClone());
		}

		/// <summary>
		/// teacher_get_full_roster: the seed's teacher and classrooms (class_roster) with the family's children as the
		/// students, in the keys of TeacherLandingPayload.
		/// </summary>
		private JObject FullRoster(Request request, Call call)
		{
			JObject roster = State.Seed["class_roster"] as JObject ?? new JObject();
			JObject teacher = (JObject)(roster["teacher"] ?? new JObject()).DeepClone();
			JObject students = new JObject();
			foreach (JObject child in State.Members.Where(m => (string)m["type_of_user"] == "child"))
			{
				students[(string)child["id"]] = new JObject { ["id"] = child["id"], ["firstname"] = child["firstname"], ["avatar"] = "", ["gender"] = child["gender"] };
			}
			JObject classrooms = roster["classrooms"] as JObject ?? new JObject();
			return Ok(new JObject
			{
				["teacher_ids"] = new JArray((string)teacher["id"]),
				["teacher_info"] = new JObject { [(string)teacher["id"] ?? ""] = teacher },
				["classroom_ids"] = new JArray(classrooms.Properties().Select(p => p.Name)),
				["classroom_info"] = new JObject(classrooms.Properties().Select(p => new JProperty(p.Name, new JObject { ["id"] = p.Name, ["name"] = p.Value["name"] }))),
				["classroom_students"] = new JObject(classrooms.Properties().Select(p => new JProperty(p.Name, p.Value["students"].DeepClone()))),
				["student_ids"] = new JArray(students.Properties().Select(p => p.Name)),
				["student_info"] = students
			});
		}
	}
}
