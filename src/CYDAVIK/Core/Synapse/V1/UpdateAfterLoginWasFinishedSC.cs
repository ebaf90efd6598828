/*
 * Message sent with a success flag once every post-login component update has finished.
 */
namespace CYDAVIK.Core.Synapse.V1
{
	public class UpdateAfterLoginWasFinishedSC : SynapseCommand
	{
		public bool success;
		public UpdateAfterLoginWasFinishedSC(bool success)
		{
			this.success = success;
		}
	}
}
