using System.Collections.Generic;

using Newtonsoft.Json;

using CYDAVIK.WebServices.V1;

namespace CYDAVIK.DalneTia.Activities.V1
{
	/// <summary>
	/// Reply of the end activity service: the tickets earned, the new total, the activity's kind,
	/// and the activities that may come next (by cid), for the ticket machine's continue button.
	/// </summary>
	public class EndActivityPayload : Payload
	{
		public int points;

		public int total_points;

		public string meta_type;

		public Dictionary<int, EndActivityInfo> activityInfo;

		public int nextCidInBlock;

		public int nextMemberLessonActivityId;
	}

	/// <summary>
	/// An activity that may follow the ended one.
	/// </summary>
	public class EndActivityInfo
	{
		[JsonProperty("url")]
		public string m_url;
	}
}
