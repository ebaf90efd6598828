using CYDAVIK.Core.V1.TicketMachine;

namespace CYDAVIK.Core.Synapse.V1
{
	/// <summary>
	/// Asks for the ticket machine to be shown with the given data.
	/// </summary>
	public class TicketMachineDataSC : SynapseCommand
	{
		public TicketMachineData m_ticketMachineData;

		public TicketMachineDataSC(TicketMachineData ticketMachineData)
		{
			m_ticketMachineData = ticketMachineData;
		}
	}
}
