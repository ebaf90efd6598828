/*
 * A command carrying a ticket machine and one of three show modes: BeforeShow, Show or Hide. Both
 * values are set in the constructor and exposed only through getters, so an instance does not
 * change after it is created.
 */
using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.Core.V1.TicketMachine
{
	public class TicketMachineShowModeChanged : SynapseCommand
	{
		//- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		//- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		public enum ShowModeEnum
		{
			BeforeShow, Show, Hide
		}

		//- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		private TicketMachine m_ticketMachine;
		private ShowModeEnum m_showMode;

		//- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		public TicketMachineShowModeChanged(TicketMachine ticketMachine, ShowModeEnum showMode)
		{
			m_ticketMachine = ticketMachine;
			m_showMode = showMode;
		}

		//- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		//- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		public TicketMachine ticketMachine
		{
			get { return m_ticketMachine; }
		}

		//- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
		public ShowModeEnum showMode
		{
			get { return m_showMode; }
		}

	}
}
