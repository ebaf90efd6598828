/*
 * Implemented by a MonoBehaviour that wants commands of type T from the Transmitter. The bus finds
 * listeners among the live, enabled components and calls HandleSC through this interface.
 */
namespace CYDAVIK.Core.Synapse.V1
{
    public interface ISynapseListener<T>
    {
        void HandleSC(T command);
    }
}
