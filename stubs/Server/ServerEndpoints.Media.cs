// Stand-in for the app's web server: the media endpoints: the sound recorder's uploads, kept per content
// id as base64 WAV in ServerState.AudioRecordings, and the movie theater's navigation build.
using System;
using Newtonsoft.Json.Linq;

namespace StandIn.Server
{
	public partial class Server
	{
		/// <summary>
		/// user_set_activity_audio / user_set_card_audio: arguments [{cid: "audioRecord"}] and the recording uploaded in
		/// the file field the argument names. The take is kept under the cid.
		/// </summary>
		private JObject SetRecordedAudio(Request request, Call call)
		{
			JObject placement = call.Arguments.Count > 0 ? call.Arguments[0] as JObject : null;
			if (placement == null)
			{
				return Fail(INVALID_INPUT);
			}
			foreach (JProperty place in placement.Properties())
			{
				System.Collections.Generic.KeyValuePair<string, byte[]> file;
				if (!request.Files.TryGetValue((string)place.Value, out file) || file.Value.Length == 0)
				{
					return Fail(INVALID_INPUT);
				}
				State.AudioRecordings[place.Name] = Convert.ToBase64String(file.Value);
			}
			return Ok(new JObject());
		}

		/// <summary>
		/// get_navigation_build_by_key: arguments [key] (the movie theater's "&lt;locale&gt;-th-az-al") → the seed's navigation
		/// build of that key (movie_theater: page_files by page id, each with its CDN JSON); an unknown key is an invalid content key.
		/// </summary>
		private JObject NavigationBuildByKey(Request request, Call call)
		{
			JObject build = State.Seed["movie_theater"]?[call.Scalar(0) ?? ""] as JObject;
			return build == null ? Fail(INVALID_CONTENT_KEY) : Ok(build.DeepClone());
		}
	}
}
