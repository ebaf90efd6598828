// Stand-in for the app's web server, art activities: an activity's start content kept as a file,
// content/user_start_activity/<cid>.json (the engine_info of its start reply; bundles under bundles/).
using System.IO;
using Newtonsoft.Json.Linq;

namespace StandIn.Server
{
	public partial class Server
	{
		private JObject StartContentFile(string cid)
		{
			int id;
			if (!int.TryParse(cid, out id))
			{
				return null;
			}
			string path = Path.Combine(m_root, "content", "user_start_activity", id + ".json");
			return File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : null;
		}
	}
}
