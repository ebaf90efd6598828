/// <summary>
/// Bus command carrying the handedness flag read by the hand-swap sound handler.
/// </summary>
public class SwapHandSC : CYDAVIK.Core.Synapse.V1.SynapseCommand
{
	public bool isLefthanded;

	public SwapHandSC (bool isLeft)
	{
		this.isLefthanded = isLeft;
	}
}
