// Stand-in for the app's web server: the puzzle activities (jigsaw and cutout) and the jigsaw made from a picture of
// the user's art. Their data is the seed's "puzzles" key: activities (as the seed's "activities"), start (the start
// activity reply per cid, without its game result id) and user_art (the reply template of user_start_user_art).
using Newtonsoft.Json.Linq;

namespace StandIn.Server
{
	public partial class Server
	{
		/// <summary>puzzles[table][key] of the seed, or null.</summary>
		private JObject PuzzleSeed(string table, string key)
		{
			JObject puzzles = State.Seed["puzzles"] as JObject;
			JObject rows = puzzles != null ? puzzles[table] as JObject : null;
			return key != null && rows != null ? rows[key] as JObject : null;
		}

		/// <summary>
		/// user_start_user_art: arguments [type, image path, level, path id, lesson id, analytics]. A jigsaw of the given
		/// picture (the user's saved art, or a picture on the CDN under /av/); it opens a game result of the make-a-puzzle
		/// activity, so that its end gives tickets as any activity's does.
		/// </summary>
		private JObject StartUserArt(Request request, Call call)
		{
			string type = call.Scalar(0);
			string image = call.Scalar(1);
			JObject template = PuzzleSeed("user_art", type);
			if (template == null || string.IsNullOrEmpty(image))
			{
				return Fail(INVALID_INPUT);
			}
			long id = State.NextGameResultId++;
			State.GameResults[id] = new JObject { ["cid"] = (string)template["cid"], ["member_id"] = call.Session.UserId, ["state"] = "started" };
			JObject payload = (JObject)((JObject)template["reply"]).DeepClone();
			payload["engine_info"]["content_info"]["background_image_path"] = image;
			payload["game_result_id"] = id;
			return Ok(payload);
		}
	}
}
