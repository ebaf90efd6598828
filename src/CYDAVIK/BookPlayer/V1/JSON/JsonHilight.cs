namespace CYDAVIK.BookPlayer.V1.JSON
{
	/// <summary>
	/// A word highlighted while the narration reads it: its boxes on the page, when it is read
	/// (seconds in the normal-speed narration), for how long, and the index of its page.
	/// </summary>
	public class JsonHilight
	{
		public JsonBox[] Boxes;
		public float SndPos;
		public float SndLen;
		public string Page;
	}
}
