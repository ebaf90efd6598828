/*
 * Empty synapse command type that adds nothing to its base class.
 */
namespace CYDAVIK.Core.Synapse.V1
{
    public class BackToLoginSC : SynapseCommand
    {
        
    }
}
