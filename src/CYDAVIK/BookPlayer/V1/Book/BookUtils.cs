using UnityEngine;
using CYDAVIK.BookPlayer.V1.JSON;
using CYDAVIK.BookPlayer.V1.Utils;
using CYDAVIK.Core.V1.AppData;

namespace CYDAVIK.BookPlayer.V1.Book
{
	/// <summary>
	/// Book timing: spread f (flip f) runs in the narration until the break position of page 2f;
	/// flip 0 is the closed front cover and flip Pages.Length/2 the closed back cover.
	/// </summary>
	public static class BookUtils
	{
		public static string GetPlatformForAPI()
		{
			return AppData.Platform;
		}

		public static Color HexToColor(string p_hex)
		{
			return ColorUtils.HexToColor(p_hex);
		}

		/// <summary>
		/// The flip the narration is in at p_time: how many spreads have ended by then.
		/// </summary>
		public static int GetCurrentFlipByTime(JsonBook p_book, float p_time)
		{
			int l_flip = 0;
			for (int i = 0; i < p_book.Pages.Length; i += 2)
			{
				float? l_breakPos = p_book.Pages[i].BreakPos;
				if (l_breakPos.HasValue && l_breakPos.Value <= p_time)
				{
					l_flip++;
				}
			}
			return Mathf.Min(l_flip, p_book.Pages.Length / 2);
		}

		/// <summary>
		/// The narration time at which flip p_flip starts: the break position ending the flip before it.
		/// </summary>
		public static float GetAudioTimeByCurrentFlip(JsonBook p_book, int p_flip, float p_audioLength)
		{
			for (int i = (p_flip - 1) * 2; i >= 0; i -= 2)
			{
				if (i < p_book.Pages.Length && p_book.Pages[i].BreakPos.HasValue)
				{
					float l_time = p_book.Pages[i].BreakPos.Value;
					if (p_audioLength > 0f && l_time > p_audioLength)
					{
						l_time = p_audioLength;
					}
					return l_time;
				}
			}
			return 0f;
		}
	}
}
