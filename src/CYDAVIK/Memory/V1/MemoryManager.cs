/*
 * Frees memory when asked through ReleaseMemorySC (sent when a document's history is trimmed,
 * after media playback, from the debug panel): unloads the assets nothing uses any more, runs the
 * garbage collector, and clears the download cache, as the command's flags say.
 */
using System;
using CYDAVIK.Core.Synapse.V1;
using UnityEngine;

namespace CYDAVIK.Memory.V1
{
    public class MemoryManager : MonoBehaviour, ISynapseListener<ReleaseMemorySC>
    {
        public void HandleSC(ReleaseMemorySC command)
        {
            if (command.m_unloadUnusedAssets)
            {
                Resources.UnloadUnusedAssets();
            }

            if (command.m_collectGarbage)
            {
                GC.Collect();
            }

            if (command.m_clearCaches)
            {
                Caching.ClearCache();
            }
        }
    }
}
