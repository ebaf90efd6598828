namespace CYDAVIK.BookPlayer.V1.JSON
{
	/// <summary>
	/// One page: its picture, its text layer ("" when none), the word highlights (one list, in [0]),
	/// the narration time at which the spread ends (even pages; null when none) and its animations.
	/// </summary>
	public class JsonPage
	{
		public string ImgUrl;
		public string Text_ImgUrl;
		public JsonHilight[][] Hilight;
		public float? BreakPos;
		public JsonAnimation[] Animations;
	}
}
