/*
 * Sent by the Transmitter after every ISynapseReversalCommand it delivered; ActionStack pushes the
 * wrapped command onto the back-button history.
 */
namespace CYDAVIK.Core.Synapse.V1
{
    public class HandleReversableCommandSC : SynapseCommand
    {
        public ISynapseReversalCommand reversableCommand;

        public HandleReversableCommandSC()
        {
        }

        public HandleReversableCommandSC(ISynapseReversalCommand reversableCommand)
        {
            this.reversableCommand = reversableCommand;
        }
    }
}
