/*
 * A command that can be undone by the back button. After such a command has been delivered the
 * Transmitter also sends it wrapped in a HandleReversableCommandSC, so ActionStack can stack it;
 * ReverseThisCommand is called when it is popped again.
 */
namespace CYDAVIK.Core.Synapse.V1
{
    public interface ISynapseReversalCommand
    {
        void ReverseThisCommand();
    }
}
