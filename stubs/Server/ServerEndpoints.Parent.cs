// Stand-in for the app's web server: the parent-dashboard endpoints that the seed's content table can't answer alone
// (see ServerEndpoints.cs for the envelope and the other parent endpoints).
using System.Linq;
using Newtonsoft.Json.Linq;

namespace StandIn.Server
{
	public partial class Server
	{
		/// <summary>
		/// homepage_build_parent: the seed's parent home page, with the dashboard intro shown until the parent
		/// answers the "parent_announcement" popup.
		/// </summary>
		private JObject BuildParent(Request request, Call call)
		{
			JObject page = (JObject)(ContentTable(call.Key)?["*"] ?? new JObject()).DeepClone();
			bool showIntro = (bool?)State.Seed["parent_dashboard"]?["show_intro"] ?? false;
			page["show_dashboard_intro"] = showIntro && !State.PopupResponses.Contains("parent_announcement");
			return Ok(page);
		}
	}
}
