/*
 * Message sent with a success flag once the component updates after server init have finished.
 */
namespace CYDAVIK.Core.Synapse.V1
{
	public class UpdateAfterServerInitSC : SynapseCommand
	{
		public bool success;
		public UpdateAfterServerInitSC(bool success)
		{
			this.success = success;
		}
	}
}
