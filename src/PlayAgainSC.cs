/*
 * An empty command whose type alone signals play again.
 */
using UnityEngine;

using CYDAVIK.Core.Synapse.V1;

public class PlayAgainSC : SynapseCommand
{
}
