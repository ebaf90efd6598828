using CYDAVIK.Core.V1.TicketMachine;

namespace CYDAVIK.Core.Synapse.V1
{
	/// <summary>
	/// Asks for the ticket machine to be shown over the persistent webview (a site video activity ended).
	/// </summary>
	public class TicketMachinePersistentDataSC : SynapseCommand
	{
		public TicketMachineData m_ticketMachineData;

		public TicketMachinePersistentDataSC(TicketMachineData ticketMachineData)
		{
			m_ticketMachineData = ticketMachineData;
		}
	}
}
