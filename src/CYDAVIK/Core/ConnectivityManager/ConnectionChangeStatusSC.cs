/*
 * Synapse message carrying the new state after HasConnection changes.
 */
namespace CYDAVIK.Core.ConnectivityManager{
	public class ConnectionChangeStatusSC : CYDAVIK.Core.Synapse.V1.SynapseCommand {
		public bool HasConnection;
	}
}
