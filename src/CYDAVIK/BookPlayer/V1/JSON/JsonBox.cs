namespace CYDAVIK.BookPlayer.V1.JSON
{
	/// <summary>
	/// A highlight box in page pixels (top-left origin, y down).
	/// </summary>
	public class JsonBox
	{
		public int X;
		public int Y;
		public int Width;
		public int Height;
	}
}
