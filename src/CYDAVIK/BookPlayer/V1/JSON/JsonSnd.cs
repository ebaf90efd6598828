namespace CYDAVIK.BookPlayer.V1.JSON
{
	/// <summary>
	/// The narration files: normal speed, and the slower one (null when the book has none).
	/// </summary>
	public class JsonSnd
	{
		public string FileName;
		public string SlowFile;
	}
}
