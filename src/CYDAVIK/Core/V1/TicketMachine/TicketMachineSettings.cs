using System;

namespace CYDAVIK.Core.V1.TicketMachine
{
	/// <summary>
	/// How the ticket machine is shown: its canvas's sorting, and whether it blocks touches to what lies under it.
	/// </summary>
	[Serializable]
	public class TicketMachineSettings
	{
		public bool overrideSorting;
		public int sortingOrder;
		public bool isBlockingWindow;
	}
}
