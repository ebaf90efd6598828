using System;

using UnityEngine;

namespace CYDAVIK.DalneTia.Activities.V1
{
	public static partial class Blitter
	{
		public enum BlurType
		{
			StandardGauss = 0,
			SgxGauss = 1,
		}

		public enum BlendEnum
		{
			OneOne,
			SrcAlphaOneMinusSrcAlpha
		}

		#region Data
		static Material s_standardBlitMaterial;
		static string[] s_additiveShaderNames =	new string[] { "Hidden/TextureBlit/Additive_Blend_One_One",
			"Hidden/TextureBlit/Additive_Blend_SrcAlpha_OneMinusSrcAlpha"};
		static Material[] s_additiveBlitMaterials = new Material[Enum.GetValues(typeof(BlendEnum)).Length];
		static Material s_blurMaterial;

		static Texture2D clearTexture;
		static Texture2D whiteTexture;
		#endregion // Data

		#region Properties
		public static Texture2D ClearTexture
		{
			get
			{
				if ( clearTexture == null )
				{
					clearTexture = new Texture2D( 1, 1, TextureFormat.ARGB32, false, false );
					clearTexture.SetPixels32( new Color32[] { Color.clear } );
					clearTexture.Apply();
				}
				return clearTexture;
			}
		}
		public static Texture2D WhiteTexture
		{
			get
			{
				if ( whiteTexture == null )
				{
					whiteTexture = new Texture2D( 1, 1, TextureFormat.ARGB32, false, false );
					whiteTexture.filterMode = FilterMode.Point;
					whiteTexture.SetPixels32( new Color32[] { Color.white } );
					whiteTexture.Apply();
				}
				return whiteTexture;
			}
		}

		/// <summary>
		/// Standard blit materials applies brightness, saturation, rgba scale, and rgba offset, as well as UV matrix.
		/// </summary>
		public static Material StandardBlitMaterial
		{
			get
			{
				if ( s_standardBlitMaterial == null )
				{
					Shader standardBlitShader = Shader.Find("Hidden/TextureBlit/Standard3");
					s_standardBlitMaterial = new Material( standardBlitShader );
				}
				return s_standardBlitMaterial;
			}
		}
		public static Material GetAdditiveBlitMaterial(BlendEnum blend)
		{
			int index = (int)blend;
			if ( s_additiveBlitMaterials[index] == null )
			{
				Shader additiveBlitShader = Shader.Find( s_additiveShaderNames[index] );
				s_additiveBlitMaterials[index] = new Material( additiveBlitShader );
			}
			return s_additiveBlitMaterials[index];
		}
		public static Material BlurMaterial
		{
			get
			{
				if ( s_blurMaterial == null )
				{
					Shader blurShader = Shader.Find( "Hidden/FastBlur" );
					s_blurMaterial = new Material( blurShader );
				}
				return s_blurMaterial;
			}
		}
		#endregion // Properties

		#region Methods
		/// <summary>
		/// Blits one texture to another. Blits a cleared rendertexture first to ensure alpha.
		/// </summary>
		public static void Blit( Texture2D src, Texture2D dest )
		{
			RenderTexture rTex = RenderTexture.GetTemporary( dest.width, dest.height );
			Graphics.Blit( ClearTexture, rTex );
			Graphics.Blit( src, rTex );
			dest.ReadPixels( new Rect( 0, 0, dest.width, dest.height ), 0, 0 );
			dest.Apply();
			RenderTexture.ReleaseTemporary( rTex );
		}
		
		/// <summary>
		/// Blits a region of source texture onto destination texture. Allows scale, scrolling, and rotation.
		/// </summary>
		/// <param name="sourceRectUv">Region of the source texture to extract (in UV space).</param>
		/// <param name="srcRotationDeg">Rotation clockwise of source UVs. Applied around srcRotationPivotUv.</param>
		/// <param name="srcRotationPivotUv">Pivot around which to rotate source UVs.</param>
		/// <param name="blitMaterial">Specific material to use, or null for the default blit material.</param>
		public static void Blit( Texture2D src, Texture2D dest, Rect sourceRectUv, float srcRotationDeg, Vector2 srcRotationPivotUv, Material blitMaterial = null )
		{
			AdjustRectForBlit( ref sourceRectUv );
			// Unity's default blit shader produces a lossy result, so we are
			// using our own custom blit shader to ensure that the blit is lossless.
			if ( blitMaterial == null )
			{
				blitMaterial = Blitter.StandardBlitMaterial;
			}
			RenderTexture rTex = RenderTexture.GetTemporary( dest.width, dest.height );
			Graphics.Blit( ClearTexture, rTex);
			// Set up transformation matrix
			Matrix4x4 matrix = Matrix4x4.TRS( new Vector3( -1f * sourceRectUv.xMin * sourceRectUv.size.x, -1f * sourceRectUv.yMin * sourceRectUv.size.y ), Quaternion.identity, new Vector2( sourceRectUv.size.x, sourceRectUv.size.y ) )
			                * Matrix4x4.TRS( srcRotationPivotUv, Quaternion.identity, Vector3.one )
			                * Matrix4x4.TRS( Vector3.zero, Quaternion.Euler( 0f, 0f, srcRotationDeg ), Vector3.one )
			                * Matrix4x4.TRS( srcRotationPivotUv * -1f, Quaternion.identity, Vector3.one );
			// Apply matrix to a custom blit shader that uses it
			blitMaterial.SetMatrix( "_MainTexMatrix", matrix );
			// Blit src to dest using that UV transform matrix
			Graphics.Blit( src, rTex, blitMaterial );

			// Read to Texture2D
			RenderTexture.active = rTex;
			dest.ReadPixels( new Rect( 0, 0, dest.width, dest.height ), 0, 0 );
			dest.Apply();
			RenderTexture.active = null;

			RenderTexture.ReleaseTemporary( rTex );
		}
		
		/// <summary>
		/// Blits a region of source texture onto destination texture. Allows scale, scrolling, and rotation.
		/// </summary>
		/// <param name="sourceRectUv">Region of the source texture to extract (in UV space).</param>
		/// <param name="srcRotationDeg">Rotation clockwise of source UVs. Applied around srcRotationPivotUv.</param>
		/// <param name="srcRotationPivotUv">Pivot around which to rotate source UVs.</param>
		/// <param name="blitMaterial">Specific material to use, or null for the default blit material.</param>
		public static void Blit( Texture2D src, RenderTexture dest, Rect sourceRectUv, float srcRotationDeg, Vector2 srcRotationPivotUv, Material blitMaterial = null )
		{
			AdjustRectForBlit( ref sourceRectUv );
			// Unity's default blit shader produces a lossy result, so we are
			// using our own custom blit shader to ensure that the blit is lossless.
			if ( blitMaterial == null )
			{
				blitMaterial = Blitter.StandardBlitMaterial;
			}
			Graphics.Blit( ClearTexture, dest);
			// Set up transformation matrix
			Matrix4x4 matrix = Matrix4x4.TRS( new Vector3( -1f * sourceRectUv.xMin * sourceRectUv.size.x, -1f * sourceRectUv.yMin * sourceRectUv.size.y ), Quaternion.identity, new Vector2( sourceRectUv.size.x, sourceRectUv.size.y ) )
				* Matrix4x4.TRS( srcRotationPivotUv, Quaternion.identity, Vector3.one )
				* Matrix4x4.TRS( Vector3.zero, Quaternion.Euler( 0f, 0f, srcRotationDeg ), Vector3.one )
				* Matrix4x4.TRS( srcRotationPivotUv * -1f, Quaternion.identity, Vector3.one );
			// Apply matrix to a custom blit shader that uses it
			blitMaterial.SetMatrix( "_MainTexMatrix", matrix );
			// Blit src to dest using that UV transform matrix
			Graphics.Blit( src, dest, blitMaterial );
		}
		
		/// <summary>
		/// Blurs a texture.
		/// </summary>
		/// <param name="texture"></param>
		/// <param name="downsample">Amount of downsampling to do. Smaller values -> larger texture -> slower. 0 is a sane default.</param>
		/// <param name="blurSize">Amount of blur, in texels.</param>
		/// <param name="blurIterations">How many times to apply blur shader.</param>
		/// <param name="blurType"></param>
		public static void Blur( Texture2D texture, int downsample = 0, float blurSize = 3.0f, int blurIterations = 1, BlurType blurType = BlurType.StandardGauss )
		{
			Material material = Blitter.BlurMaterial;

			float widthMod = 1.0f / ( 1.0f * ( 1 << downsample ) );

			material.SetVector( "_Parameter", new Vector4( blurSize * widthMod, - blurSize * widthMod, 0.0f, 0.0f ) );
			texture.filterMode = FilterMode.Bilinear;
			
			int rtW = texture.width >> downsample;
			int rtH = texture.height >> downsample;

			RenderTexture rt = RenderTexture.GetTemporary( rtW, rtH, 0, RenderTextureFormat.ARGB32 );
			rt.filterMode = FilterMode.Bilinear;
			Graphics.Blit( texture, rt, material, 0 );
			
			int passOffs = (blurType == BlurType.StandardGauss) ? 0 : 2;

			int i;
			float iterationOffs;
			RenderTexture temp;
			for(i = 0; i < blurIterations; i++ )
			{
				iterationOffs = (i * 1.0f);
				
				material.SetVector( "_Parameter", new Vector4( blurSize * widthMod + iterationOffs, - blurSize * widthMod - iterationOffs, 0f, 0f ) );
				temp = RenderTexture.GetTemporary( rtW, rtH, 0, RenderTextureFormat.ARGB32 );
				temp.filterMode = FilterMode.Bilinear;
				Graphics.Blit( rt, temp, material, 1 + passOffs );
				RenderTexture.ReleaseTemporary( rt );
				rt = temp;
				temp = RenderTexture.GetTemporary( rtW, rtH, 0, RenderTextureFormat.ARGB32 );
				temp.filterMode = FilterMode.Bilinear;
				Graphics.Blit( rt, temp, material, 2 + passOffs );
				RenderTexture.ReleaseTemporary( rt );
				rt = temp;
			}

			temp = RenderTexture.GetTemporary( texture.width, texture.height, 0, RenderTextureFormat.ARGB32 );
			Graphics.Blit( rt, temp );
			RenderTexture.ReleaseTemporary( rt );
			
			RenderTexture.active = temp;
			texture.ReadPixels( new Rect( 0f, 0f, texture.width, texture.height ), 0, 0 );
			texture.Apply();
			RenderTexture.active = null;
			RenderTexture.ReleaseTemporary( temp );
		}
		
		/// <summary>
		/// Blurs a render texture.
		/// </summary>
		/// <param name="texture"></param>
		/// <param name="downsample">Amount of downsampling to do. Smaller values -> larger texture -> slower. 0 is a sane default.</param>
		/// <param name="blurSize">Amount of blur, in texels.</param>
		/// <param name="blurIterations">How many times to apply blur shader.</param>
		/// <param name="blurType"></param>
		public static void Blur( RenderTexture texture, int downsample = 0, float blurSize = 3.0f, int blurIterations = 1, BlurType blurType = BlurType.StandardGauss )
		{
			Material material = Blitter.BlurMaterial;

			texture.MarkRestoreExpected();

			float widthMod = 1.0f / ( 1.0f * ( 1 << downsample ) );

			material.SetVector( "_Parameter", new Vector4( blurSize * widthMod, - blurSize * widthMod, 0.0f, 0.0f ) );
			texture.filterMode = FilterMode.Bilinear;
			
			int rtW = texture.width >> downsample;
			int rtH = texture.height >> downsample;

			RenderTexture rt = RenderTexture.GetTemporary( rtW, rtH, 0, texture.format );
			rt.filterMode = FilterMode.Bilinear;
			Graphics.Blit( texture, rt, material, 0 );
			
			int passOffs = (blurType == BlurType.StandardGauss) ? 0 : 2;
			
			for(int iter = 0; iter < blurIterations; iter++ )
			{
				float iterationOffs = (iter * 1.0f);
				
				material.SetVector( "_Parameter", new Vector4( blurSize * widthMod + iterationOffs, - blurSize * widthMod - iterationOffs, 0f, 0f ) );
				RenderTexture temp = RenderTexture.GetTemporary( rtW, rtH, 0, texture.format );
				temp.filterMode = FilterMode.Bilinear;
				Graphics.Blit( rt, temp, material, 1 + passOffs );
				RenderTexture.ReleaseTemporary( rt );
				rt = temp;
				temp = RenderTexture.GetTemporary( rtW, rtH, 0, texture.format );
				temp.filterMode = FilterMode.Bilinear;
				Graphics.Blit( rt, temp, material, 2 + passOffs );
				RenderTexture.ReleaseTemporary( rt );
				rt = temp;
			}

			Graphics.Blit( rt, texture );
			RenderTexture.ReleaseTemporary( rt );
		}
		#endregion // Methods
	}
}
