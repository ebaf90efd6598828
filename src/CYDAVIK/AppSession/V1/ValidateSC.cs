/*
 * Declares a synapse command type that carries no data of its own.
 */
namespace CYDAVIK.AppSession.V1
{
    public class ValidateSC : CYDAVIK.Core.Synapse.V1.SynapseCommand
    {
        public ValidateSC() : base()
        {

        }
    }
}
