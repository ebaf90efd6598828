// Stand-in for the app's web server: the jigsaw made from a picture of the user's art. Its data is the seed's
// "puzzles" key: user_art (the reply template of user_start_user_art per type). The puzzle activities themselves are
// rows of the seed's activities and content.user_start_activity, as every activity is.
using Newtonsoft.Json.Linq;

namespace StandIn.Server
{
	public partial class Server
	{
		/// <summary>
		/// user_start_user_art: arguments [type, image path, level, path id, lesson id, analytics]. A jigsaw of the given
		/// picture (the user's saved art, or a picture on the CDN under /av/); it opens a game result of the make-a-puzzle
		/// activity, so that its end gives tickets as any activity's does.
		/// </summary>
		private JObject StartUserArt(Request request, Call call)
		{
			string type = call.Scalar(0);
			string image = call.Scalar(1);
			JObject template = type != null ? State.Seed["puzzles"]?["user_art"]?[type] as JObject : null;
			if (template == null || string.IsNullOrEmpty(image))
			{
				return Fail(INVALID_INPUT);
			}
			long id = State.NextGameResultId++;
			State.GameResults[id] = new JObject { ["cid"] = (string)template["cid"], ["member_id"] = call.Session.UserId, ["state"] = "started" };
			JObject payload = (JObject)template["reply"].DeepClone();
			payload["engine_info"]["content_info"]["background_image_path"] = image;
			payload["game_result_id"] = id;
			return Ok(payload);
		}
	}
}
