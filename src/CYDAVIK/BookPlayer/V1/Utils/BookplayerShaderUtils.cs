using UnityEngine;

namespace CYDAVIK.BookPlayer.V1.Utils
{
	/// <summary>
	/// Property ids of the page shader (page curl shading and the line that cuts a turning page).
	/// </summary>
	public static class BookplayerShaderUtils
	{
		public static readonly int m_spShowInnerShadowLeft = Shader.PropertyToID("_ShowInnerShadowLeft");
		public static readonly int m_spShowInnerShadowRight = Shader.PropertyToID("_ShowInnerShadowRight");
		public static readonly int m_spMaxDist = Shader.PropertyToID("_MaxDist");
		public static readonly int m_spInvertedMaxDist = Shader.PropertyToID("_InvertedMaxDist");
		public static readonly int m_spMinReduction = Shader.PropertyToID("_MinReduction");
		public static readonly int m_spVertex1x = Shader.PropertyToID("_Vertex1x");
		public static readonly int m_spVertex1y = Shader.PropertyToID("_Vertex1y");
		public static readonly int m_spVertex2x = Shader.PropertyToID("_Vertex2x");
		public static readonly int m_spVertex2y = Shader.PropertyToID("_Vertex2y");
		public static readonly int m_spShowLine = Shader.PropertyToID("_ShowLine");
		public static readonly int m_spForward = Shader.PropertyToID("_Forward");
		public static readonly int m_spFlipProgress = Shader.PropertyToID("_FlipProgress");
		public static readonly int m_spApplyCut = Shader.PropertyToID("_ApplyCut");
		public static readonly int m_spHideCompletely = Shader.PropertyToID("_HideCompletely");

		public static void SetFloat(Material p_material, int p_propertyId, float p_value)
		{
			if (p_material != null)
			{
				p_material.SetFloat(p_propertyId, p_value);
			}
		}
	}
}
