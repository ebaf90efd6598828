/*
 * The base class for ticket machine buttons wires PointerEventHandler's tap and hold actions to
 * the click and sound handlers. AttachToTM stores the machine and its data, then subscribes tap to
 * OnPointerDidClick and hold to PlaySound; OnDestroy removes both. Subclasses set m_soundId,
 * extend OnPointerDidClick and supply an analytics id.
 */
using UnityEngine;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.Core.V1.TicketMachine
{
	public class TicketMachineButtonController : PointerEventHandler
	{
		protected TicketMachine m_ticketMachine;
		protected TicketMachineData m_tmData;

		protected string m_soundId = string.Empty;

		public TicketMachineButtonController()
		{

		}

		protected virtual void ConnectToTM()
		{
			OnTapAction += OnPointerDidClick;
			OnHoldAction += PlaySound;
		}



		protected virtual void DisconnectFromTM()
		{
			OnTapAction -= OnPointerDidClick;
			OnHoldAction -= PlaySound;
		}

		/// <summary>
		/// Each call subscribes again, so attaching twice makes a single tap run the click handler
		/// twice.
		/// </summary>
		public void AttachToTM(TicketMachine tm)
		{
			m_ticketMachine = tm;
			m_tmData = tm.ticketMachineData;

			ConnectToTM();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			DisconnectFromTM();

		}



		protected virtual void OnPointerDidClick()
		{	
			// The machine is found again on every click, replacing the one passed to AttachToTM.
			m_ticketMachine = TicketMachine.Find ();
			m_tmData = m_ticketMachine.ticketMachineData;
			m_ticketMachine.TabClicked ();

			// Subclasses that don't override GetAnalyticsID pass null here.
			AnalyticsReceiver.instance.LogClickEvent (GetAnalyticsID ());
		}

		virtual protected void PlaySound()
		{
			m_ticketMachine.PlaySound(m_soundId);
		}

		protected void Navigate(SynapseCommand command, string url)
		{
			// url is only tested for emptiness; the command is the only thing sent.
			if (string.IsNullOrEmpty(url) == false)
			{
				Transmitter.instance.SendCommandToDynamicListeners(command);
			}
		}

		virtual protected string GetAnalyticsID()
		{
			return null;
		}
			
	}
}
