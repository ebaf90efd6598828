/*
 * Stand-ins for two UnityEngine types that only the UI stand-in's callers use: RectOffset (a layout
 * group's padding, written from SideTray/ParentHomepage: new RectOffset(l, r, t, b), left/right/top/
 * bottom) and TextGenerator (Text.cachedTextGenerator.fontSizeUsedForBestFit, read by ColorButton).
 */
namespace UnityEngine
{
	[System.Serializable]
	public class RectOffset
	{
		public int left;
		public int right;
		public int top;
		public int bottom;

		public RectOffset() { }

		public RectOffset(int left, int right, int top, int bottom)
		{
			this.left = left;
			this.right = right;
			this.top = top;
			this.bottom = bottom;
		}
	}

	public sealed class TextGenerator
	{
		/// The font size the last generated text was set at (best fit picks it within its min..max).
		public int fontSizeUsedForBestFit { get; internal set; }
	}
}
