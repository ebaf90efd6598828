/*
 * Synapse command with no data of its own; only its type tells it apart.
 */
using UnityEngine;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1;

namespace CYDAVIK.DalneTia
{
    public class FinishDownloadAllAssets : SynapseCommand
    {

    }
}
