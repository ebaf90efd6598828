using UnityEngine;

namespace CYDAVIK.DalneTia.Activities.V1
{
	public static partial class Blitter
	{
		/// <summary>
		/// Hook for a graphics back end that needs the source UV rect shifted before a blit
		/// (half-texel offset). None of the targets of this build needs it, so no part implements it.
		/// </summary>
		static partial void AdjustRectForBlit( ref Rect uvRect );
	}
}
