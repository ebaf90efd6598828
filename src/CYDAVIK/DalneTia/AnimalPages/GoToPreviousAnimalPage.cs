namespace CYDAVIK.Core.Synapse.V1
{
    /// <summary>
    /// Asks the animal page to change to the neighbouring animal.
    /// </summary>
    public class GoToPreviousAnimalPage : SynapseCommand
    {
        public bool m_isLeftDirection;
    }
}
