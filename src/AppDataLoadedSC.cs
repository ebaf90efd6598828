/*
 * Empty notice sent after every config load attempt, whether or not parsing succeeded.
 */
using CYDAVIK.Core.Synapse.V1;

public class AppDataLoadedSC : SynapseCommand
{
    public AppDataLoadedSC()
    {
    }
}
