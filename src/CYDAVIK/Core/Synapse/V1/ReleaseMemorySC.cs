namespace CYDAVIK.Core.Synapse.V1
{
    /// <summary>
    /// Asks the listeners (audio player, persistent page loaders) to free what they hold. No listener
    /// in the tree reads the three flags; they are kept as the senders give them.
    /// </summary>
    public class ReleaseMemorySC : SynapseCommand
    {
        public bool m_unloadUnusedAssets;
        public bool m_collectGarbage;
        public bool m_clearCaches;

        public ReleaseMemorySC(bool unloadUnusedAssets, bool collectGarbage = false, bool clearCaches = false)
        {
            m_unloadUnusedAssets = unloadUnusedAssets;
            m_collectGarbage = collectGarbage;
            m_clearCaches = clearCaches;
        }
    }
}
