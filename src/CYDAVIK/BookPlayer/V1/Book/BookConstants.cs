/*
 * Fixed page dimensions, book-centering time, minimum border scale and maximum outer shadow size.
 */
namespace CYDAVIK.BookPlayer.V1.Book
{
	public class BookConstants
	{
		public const int PAGE_SIZE_WIDTH = 380;
		public const int PAGE_SIZE_HEIGHT = 520;
		public const float TIME_TO_CENTRALIZE_BOOK = 0.4f;
		public const float MINIMUM_STATIC_BORDER_SCALE = 0.3f;
		public const float MAX_OUTER_SHADOW_SIZE = 10;
	}
}
