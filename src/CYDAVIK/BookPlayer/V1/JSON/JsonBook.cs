namespace CYDAVIK.BookPlayer.V1.JSON
{
	/// <summary>
	/// The book as the player uses it, built from the start activity payload by BookContentManager.
	/// Page 0 is the front cover, then the story pages, the inside of the back cover and the back cover.
	/// </summary>
	public class JsonBook
	{
		public string Book;
		public string Name;
		public string Pagecolor;
		public string Color;
		public string Highlight;
		public string BookPlate;
		public float Brightness;
		public bool BackCoverEnabled;
		public JsonSnd Snd;
		public JsonPage[] Pages;

		/// <summary>
		/// The page with this index, or null when the book has no such page.
		/// </summary>
		public JsonPage GetPageByPageNumber(int pageNumber)
		{
			if (Pages == null || pageNumber < 0 || pageNumber >= Pages.Length)
			{
				return null;
			}
			return Pages[pageNumber];
		}
	}
}
