using System;
using System.Collections.Generic;

namespace CYDAVIK.Core.V1.TicketMachine
{
	/// <summary>
	/// What the ticket machine shows after an activity: the tickets earned and the new total, the
	/// activity that ended, and where its continue / more buttons lead.
	/// </summary>
	[Serializable]
	public class TicketMachineData
	{
		public int numberOfTickets;
		public int totalNumOfTickets;
		public int currentCid;

		public string continueImg;
		public string continueSound;
		public string continueUrl;

		public string activityType;

		public string moreImage;
		public string moreSound;
		public string moreText;
		public string moreType;
		public string moreUrl;

		public Dictionary<string, string> parameters;

		public bool activityCompleted;
		public bool doNotPlayFiveTimeAudio;
		public bool hasFavoritesButton = true;
	}
}
