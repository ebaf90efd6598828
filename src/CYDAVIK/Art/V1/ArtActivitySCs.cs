namespace CYDAVIK.Core.Synapse.V1
{
    /// <summary>An art activity began building its model and views (the loading indicator shows until it is done).</summary>
    public class ArtActivityStartingSC : SynapseCommand
    {
        public ArtActivityStartingSC()
        {
        }
    }

    /// <summary>The art activity has played its start commands and is ready for the user.</summary>
    public class ArtActivityStartedSC : SynapseCommand
    {
        public ArtActivityStartedSC()
        {
        }
    }
}
