using UnityEngine;
using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.Core.V1.TicketMachine
{
	/// <summary>
	/// Sits in an activity scene, on the object that holds the ticket machine over the activity: when an activity
	/// sends TicketMachineDataSC at its end (or the web view's video activity TicketMachinePersistentDataSC), it makes
	/// the machine (TicketMachine.Create, a new one each time) under itself and shows it with the data.
	/// </summary>
	public class TicketMachineLoader : MonoBehaviour, ISynapseListener<TicketMachineDataSC>, ISynapseListener<TicketMachinePersistentDataSC>
	{
		[SerializeField]
		private TicketMachineSettings m_settings = new TicketMachineSettings();

		public void HandleSC(TicketMachineDataSC command)
		{
			Show(command.m_ticketMachineData);
		}

		public void HandleSC(TicketMachinePersistentDataSC command)
		{
			Show(command.m_ticketMachineData);
		}

		private void Show(TicketMachineData data)
		{
			TicketMachine.Create(transform, delegate(TicketMachine ticketMachine)
			{
				ticketMachine.Show(data);
			}, m_settings);
		}
	}
}
