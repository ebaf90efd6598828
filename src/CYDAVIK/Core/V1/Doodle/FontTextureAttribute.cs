using System;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// Marks a texture that belongs to a font (shared by every text layer using that font): it is
	/// neither saved with the layer nor destroyed with it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class FontTextureAttribute : Attribute
	{
	}
}
