using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.BookPlayer.V1.Utils
{
	/// <summary>
	/// Turns the cut line of a page's material on (while the page turns) and off (page shown whole).
	/// </summary>
	public static class LineCutterShaderUtils
	{
		private const string PAGE_TEXT_CHILD = "PageTxt";

		public static void StartLineCutterShader(Material p_material)
		{
			if (p_material == null)
			{
				return;
			}

			p_material.SetInt(BookplayerShaderUtils.m_spApplyCut, 1);
		}

		/// <summary>
		/// Puts the cut line outside the page, on its outer side, so nothing of it is cut.
		/// </summary>
		public static void ResetLineCutterShader(Material p_material, bool p_isLeft)
		{
			if (p_material == null)
			{
				return;
			}

			float l_x = p_isLeft ? -0.1f : 1.1f;

			p_material.SetInt(BookplayerShaderUtils.m_spApplyCut, 0);
			p_material.SetInt(BookplayerShaderUtils.m_spHideCompletely, 0);
			BookplayerShaderUtils.SetFloat(p_material, BookplayerShaderUtils.m_spVertex1x, l_x);
			BookplayerShaderUtils.SetFloat(p_material, BookplayerShaderUtils.m_spVertex1y, 0f);
			BookplayerShaderUtils.SetFloat(p_material, BookplayerShaderUtils.m_spVertex2x, l_x);
			BookplayerShaderUtils.SetFloat(p_material, BookplayerShaderUtils.m_spVertex2y, 1f);
			BookplayerShaderUtils.SetFloat(p_material, BookplayerShaderUtils.m_spFlipProgress, 0f);
		}

		/// <summary>
		/// Resets the page's picture and its text layer.
		/// </summary>
		public static void ResetLineCutterShader(GameObject p_page, bool p_isLeft)
		{
			if (p_page == null)
			{
				return;
			}

			RawImage l_image = p_page.GetComponent<RawImage>();
			if (l_image != null)
			{
				ResetLineCutterShader(l_image.materialForRendering, p_isLeft);
			}

			Transform l_text = p_page.transform.Find(PAGE_TEXT_CHILD);
			if (l_text != null)
			{
				RawImage l_textImage = l_text.GetComponent<RawImage>();
				if (l_textImage != null)
				{
					ResetLineCutterShader(l_textImage.materialForRendering, p_isLeft);
				}
			}
		}
	}
}
