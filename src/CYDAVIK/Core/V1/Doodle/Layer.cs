/*
 * Holds one canvas layer (its texture, placement rect, z order, blend mode and visibility) plus
 * the static pixel routines that build, blend and merge layer textures. CPU blending uses the
 * straight-alpha "over" rule of MixPixel, repeated inline in MergeTwoTexture. MergeTwoLayers
 * drives the merge chain: MergeDrawingTextureToLayer makes a transparent canvas, copies the lower
 * texture in with RecpaleTextureAreaInRect, blends the upper one on top with MergeTextureInRect,
 * and CreateLayer wraps the result. isMonoColor marks textures the layer itself made or copied,
 * and only those are destroyed by Dispose.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
namespace CYDAVIK.Core.V1.Doodle{
	[System.Serializable]
	public class Layer : SerializableObject
	{
		/// <summary>
		/// When true, Dispose destroys the texture; CreateLayer sets it for textures it fills,
		/// Clone and MergeTwoLayers for the textures they produce.
		/// </summary>
		public bool isMonoColor;
		public bool isHided						{ get; set; } 
		public Color color						{ get; set; }
		public Rect rect						{ get; set; }
		/// <summary>
		/// Pixel region of texture that is drawn into rect; MergeDrawingTextureToLayer treats the
		/// all-zero default Rect as the whole texture.
		/// </summary>
		public Rect textureRect					{ get; set; }
		public bool isMask						{ get; set; }
		public Texture2D texture				{ get; set; }
		public BlendMode blendMode				{ get; set; }
		public int zOrder						{ get; set; }
		public string tagMarker					{ get; set; }

		public DrawingMode drawingMode			{ get; set; }
		public bool isPaintedCorrectly 			{ get; set; }
		
		public Layer(){
			color = Color.white;
		}
		#region override
		public override string ToString ()
		{
			return string.Format ("{0}:Z={1};{2} ", id, zOrder, name);
		}
		/// <summary>
		/// id is not copied here, so containers restore it afterwards. The texture is duplicated
		/// with Instantiate and isMonoColor is set, so disposing the clone destroys its own copy
		/// and leaves the source texture alone.
		/// </summary>
		public override SerializableObject Clone (){
			Layer clone = new Layer();
			clone.isHided 	= this.isHided;
			clone.color		= this.color;
			clone.rect		= this.rect;
			clone.textureRect = this.textureRect;
			clone.isMask	= this.isMask;
			clone.texture 	= GameObject.Instantiate(this.texture);
			clone.isMonoColor = true;
			clone.texture.name = "clonedLayer " + this.name;
			clone.blendMode	= this.blendMode;
			clone.zOrder	= this.zOrder;
			clone.tagMarker = this.tagMarker;

			clone.drawingMode = this.drawingMode;
			clone.name		= this.name;
			return clone;
		}
		#endregion
		
		/// <summary>
		/// A given texture is used as is and isMonoColor stays false, so Dispose leaves it to its
		/// owner; with null, a rect-sized texture filled with monoColor is made and owned. Rect
		/// size is truncated, e.g. 100.9 wide gives 100 pixels.
		/// </summary>
		public static Layer CreateLayer(Rect rect, Texture2D tex, Color monoColor, bool isMask = false){
			Layer layer = new Layer();
			if(tex != null){
				layer.texture = tex;
			} else {
				
				layer.texture = CreateMonoColorTexture( (int)rect.width, (int)rect.height , monoColor );
				layer.isMonoColor = true;
			}
			layer.name = "new " + layer.id;
			layer.rect = rect;
			layer.isMask = isMask;
			layer.texture.name = "new_layer_" + layer.id;
			return layer;
		}

		public static Texture2D CreateMonoColorTexture(int width, int height, Color clr){
			Texture2D tex = new Texture2D(width, height, TextureFormat.ARGB32, false);
			Drawing.FillTextureOneColor( tex, clr);
			return tex;
		}

		/// <summary>
		/// Overwrites each pixel of this texture with oneActionTexture's pixel at the same
		/// coordinates over this texture's size; the single Apply after the loops uploads all
		/// SetPixel writes at once.
		/// </summary>
		public void CopyTextureToLayer(Texture2D oneActionTexture, BlendMode brushBlendMode){			
			int tw = this.texture.width;
			int th = this.texture.height;
			for( int u = 0; u < tw; u++ ) {
				for( int v = 0; v < th; v++ ) {			
					this.texture.SetPixel(u, v, oneActionTexture.GetPixel(u, v));
				}
			}
			this.name = "copy " + this.id;
			this.texture.Apply();
		}

		/// <summary>
		/// Blends oneActionTexture over this layer with MixPixel at matching coordinates, then
		/// uploads once with Apply.
		/// </summary>
		public void MergeUp(Texture2D oneActionTexture, BlendMode brushBlendMode){			
			int tw = this.texture.width;
			int th = this.texture.height;
			for( int u = 0; u < tw; u++ ) {
				for( int v = 0; v < th; v++ ) {			
					this.texture.SetPixel(u, v, MixPixel(oneActionTexture.GetPixel(u, v), this.texture.GetPixel(u, v)));
				}
			}
			this.name = "merUp " + this.id;
			this.texture.Apply();
		}

		/// <summary>
		/// GPU path: blits texBelow through the MergeLayers shader, with texAbove bound as
		/// _AboveTex, into a temporary render target of texAbove's size, then reads it back into
		/// resultingTexture or a new ARGB32 texture.
		/// </summary>
		public static Texture2D MergeTwoTextureByShader(Texture2D texAbove, Texture2D texBelow, BlendMode blendMode = BlendMode.NORMAL, Texture2D resultingTexture = null){

			int aboveW = texAbove.width;
			int aboveH = texAbove.height;

			RenderTexture renderTexture = RenderTexture.GetTemporary(aboveW, aboveH);
			Shader shader = Shader.Find ("CYDAVIK/Doodle/MergeLayers");
			Material material = new Material (shader);
			material.SetTexture ("_AboveTex", texAbove);
			
			// ReadPixels reads from the active render target, so it stays active until the
			// read-back and is reset before the temporary is released.
			RenderTexture.active = renderTexture;
			GL.Clear(true, true, Color.clear, 0f);
			Graphics.Blit(texBelow, renderTexture, material);
			GameObject.Destroy(material);
			
			Texture2D tex = resultingTexture;
			if(tex == null){
				tex = new Texture2D(aboveW, aboveH, TextureFormat.ARGB32, false);
			}

			tex.ReadPixels(new Rect(0, 0, aboveW, aboveH), 0, 0);
			tex.Apply();
			RenderTexture.active = null;
			RenderTexture.ReleaseTemporary(renderTexture);
			return tex;
		}

		/// <summary>
		/// CPU version of MixPixel's blend on Color32 arrays. Pixels are indexed by texAbove's
		/// width, so texBelow and any resultingTexture need texAbove's dimensions. Example: top
		/// alpha 0.5 over an opaque bottom gives resultMult 0.5, resultAlpha 1, and k1 = k2 = 0.5,
		/// an even mix.
		/// </summary>
		public static Texture2D MergeTwoTexture(Texture2D texAbove, Texture2D texBelow, BlendMode blendMode = BlendMode.NORMAL, Texture2D resultingTexture = null){
			int aboveW = texAbove.width;
			int aboveH = texAbove.height;

			Texture2D tex = resultingTexture;
			if(tex == null){
				tex = new Texture2D(aboveW, aboveH, TextureFormat.ARGB32, false);
			}
			
			Color32[] colorsU = texAbove.GetPixels32();		
			Color32[] colorsD = texBelow.GetPixels32();
			Color32[] result = new Color32[colorsU.Length];
			
			Color32 blank = new Color32(0, 0, 0, 0);
			int y = 0;
			for (y = 0; y < aboveH; y++) {
				int yOffset = y * aboveW;
				
				for( int x=0; x<aboveW; x++ ) {
					Color32 c = blank;
					Color ca = colorsD[yOffset + x];// layerBelow
					Color cb = colorsU[yOffset + x]; //layerAbove
					
					float topAlpha = cb.a;
					float botAlpha = ca.a;
					
					// If both pixels are transparent this branch returns cb, so resultAlpha below
					// is never zero.
					if(botAlpha == 0){
						c = cb;
					}else if(topAlpha == 0){
						c = ca;
					}else{
						float resultMult = (1.0f - topAlpha) * botAlpha;
						float resultAlpha = topAlpha + resultMult;
						float k1 = topAlpha / resultAlpha;
						float k2 = resultMult / resultAlpha;
						
						c.a = (byte)(resultAlpha * 255.0f);
						c.r = (byte)((cb.r * k1 + k2 * ca.r) * 255.0f);
						c.g = (byte)((cb.g * k1 + k2 * ca.g) * 255.0f);
						c.b = (byte)((cb.b * k1 + k2 * ca.b) * 255.0f);
					}	
					result[yOffset + x] = c;			
				}
			}
			
			tex.SetPixels32(result);
			tex.Apply();
			
			return tex;
		}

		public static Texture2D CloneTexture(Texture2D originalTexture){
			Texture2D newTexture = GameObject.Instantiate(originalTexture);	
			Debug.Log("Layer: cloning texture " + originalTexture.name);
			return newTexture;
		}
		private static void RecpaleTextureAreaWithDisplacment(Texture2D texture, Texture2D texMerged, int dx, int dy){
			int tw = texture.width + dx;
			int th = texture.height + dy;
			for( int u = dx; u < tw; u++ ) {
				for( int v = dy; v < th; v++ ) {					
					texMerged.SetPixel(u, v,  texture.GetPixel(u, v)); 
				}
			}
		}

		//recpale "rect" by "texture"
		private static void RecpaleTextureAreaInRect(Texture2D texture, Texture2D texMerged, Rect upRect, Rect upTexRect){
			//where rect of texure on new texture (mergedTexture)
			Rect texRect = 
				new Rect( 
				         upTexRect.x/ texture.width,
				         upTexRect.y/ texture.height,
				         upTexRect.width/ texture.width,
				         upTexRect.height/ texture.height
				);
			
			// Replaces, without blending, the pixels of texMerged inside upRect with the upTexRect
			// region of texture stretched to fit: texRect holds that region as 0..1 UVs, and each
			// destination pixel is sampled bilinearly at its fractional position. Example: upRect
			// 200 wide with a 100-wide texture and full upTexRect gives texRect width 1, and u = x
			// + 100 samples U 0.5, the source centre.
			int rectX = (int)upRect.x;
			int rectY = (int)upRect.y;
			int rectW = (int)upRect.width + rectX;
			int rectH = (int)upRect.height + rectY;
			
			int w = rectW;
			int h = rectH;
			for( int u = rectX; u < w; u++ ) {
				for( int v = rectY; v < h; v++ ) {
					
					float resU = (u - upRect.x)/upRect.width;
					float resV = (v - upRect.y)/upRect.height;
					
					float texU = texRect.x + resU * texRect.width;
					float texV = texRect.y + resV * texRect.height;
					
					texMerged.SetPixel(u, v,  texture.GetPixelBilinear(texU, texV));
				}
			}
		}

		private static void MergeTextureAreaWithDisplacment(Texture2D texture, Texture2D texMerged, int dx, int dy){
			int tw = texture.width + dx;
			int th = texture.height + dy;
			Color cu;
			for( int u = 0; u < tw; u++ ) {
				for( int v = 0; v < th; v++ ) {
					cu = MixPixel(texture.GetPixel(u, v), texMerged.GetPixel(u, v));
					texMerged.SetPixel(u, v, cu);
				}
			}
		}
		private static void MergeTextureInRect(Texture2D texture, Texture2D texMerged, Rect upRect, Rect upTexRect){
			
			//where rect of texure on new texture (mergedTexture)
			Rect texRect = 
				new Rect( 
				         upTexRect.x/ texture.width,
				         upTexRect.y/ texture.height,
				         upTexRect.width/ texture.width,
				         upTexRect.height/ texture.height
				);
			
			// Same mapping as RecpaleTextureAreaInRect, but each sample is blended over the
			// existing pixel with MixPixel instead of replacing it.
			int rectX = (int)upRect.x;
			int rectY = (int)upRect.y;
			int rectW = (int)upRect.width + rectX;
			int rectH = (int)upRect.height + rectY;

			for( int u = rectX; u < rectW; u++ ) {
				for( int v = rectY; v < rectH; v++ ) {
					
					float resU = (u - upRect.x)/upRect.width;
					float resV = (v - upRect.y)/upRect.height;
					
					float texU = texRect.x + resU * texRect.width;
					float texV = texRect.y + resV * texRect.height;
					
					Color c = MixPixel(texture.GetPixelBilinear(texU, texV), texMerged.GetPixel(u, v));
					texMerged.SetPixel(u, v, c);
				}
			}
		}

		/// <summary>
		/// True when the texture's pixel size equals rect's truncated size, so the layer shows at
		/// 1:1 with no stretching.
		/// </summary>
		public bool IsPixelPerfect(){
			return this.texture.width == (int)this.rect.width && this.texture.height == (int)this.rect.height;
		}

		/// <summary>
		/// The result is sized to the rect GetEmbracingRect returns and starts as transparent
		/// mid-grey; each layer rect is shifted so that rect's origin is 0,0, e.g. merged x 10 and
		/// below x 30 put the lower texture at column 20. The lower texture must go in first
		/// because the upper one blends onto what is already there.
		/// </summary>
		public static Texture2D MergeDrawingTextureToLayer(Texture2D texAbove, Rect rectAbove, Rect rectAboveTexture, Texture2D texBelow, Rect rectBelow, Rect rectBelowTexture){

			if(rectAboveTexture == default(Rect)){
				rectAboveTexture = new Rect(0,0, texAbove.width, texAbove.height);
			}
			
			if(rectBelowTexture == default(Rect)){
				rectBelowTexture = new Rect(0,0, texBelow.width, texBelow.height);
			}
			
			Rect rect = CanvasExtensions.GetEmbracingRect(rectAbove, rectBelow);			
			Texture2D texMerge = CreateMonoColorTexture( (int)rect.width, (int)rect.height, new Color(.5f, .5f, .5f, 0));
			RecpaleTextureAreaInRect(texBelow, texMerge, 
			                         new Rect( rectBelow.x - rect.x, rectBelow.y - rect.y, rectBelow.width, rectBelow.height), rectBelowTexture);
			MergeTextureInRect(texAbove, texMerge, 
			                   new Rect( rectAbove.x - rect.x, rectAbove.y - rect.y, rectAbove.width, rectAbove.height), rectAboveTexture);

			texMerge.Apply();
			return texMerge;
		}

		/// <summary>
		/// Since a texture is passed, CreateLayer's fill colour is unused; isMonoColor is then set
		/// so Dispose destroys the merged texture. zOrder, blendMode and textureRect are not set
		/// here.
		/// </summary>
		public static Layer MergeTwoLayers(Layer layerAbove, Layer layerBelow){
			Rect merRect = CanvasExtensions.GetEmbracingRect(layerAbove.rect, layerBelow.rect);
			Texture2D mergedTex = MergeDrawingTextureToLayer(layerAbove.texture, layerAbove.rect, layerAbove.textureRect, layerBelow.texture, layerBelow.rect, layerBelow.textureRect);
			Layer mergedLayer = CreateLayer(merRect, mergedTex, new Color(.5f, .5f, .5f, 0), false);
			mergedLayer.name = "merTwo: " + layerAbove.id + "+" + layerBelow.id;
			mergedLayer.isMonoColor = true;
			return mergedLayer;
		}

		/// <summary>
		/// Straight-alpha over: resultAlpha = aA + aB - aA*aB, and each channel is weighted by each
		/// layer's share of it. Example: red at 0.5 over opaque blue gives alpha 1, weights 0.5 and
		/// 0.5, colour (0.5, 0, 0.5, 1). A transparent side returns the other colour untouched.
		/// </summary>
		public static Color MixPixel(Color cAbove, Color cBelow){
			if(cBelow.a == 0) return cAbove;
			if(cAbove.a == 0) return cBelow;
			
			float resultAlpha	= cAbove.a + cBelow.a - cAbove.a * cBelow.a;
			float resultAlpha1 	= cAbove.a / resultAlpha;
			float resultAlpha2 	= (1 - cAbove.a) * cBelow.a / resultAlpha;
			
			Color c = new Color(cAbove.r * resultAlpha1 + resultAlpha2 * cBelow.r,  
			                    cAbove.g * resultAlpha1 + resultAlpha2 * cBelow.g,
			                    cAbove.b * resultAlpha1 + resultAlpha2 * cBelow.b,
			                    resultAlpha);
			return c;
		}

		/// <summary>
		/// Flattens textureAbove onto textureBellow and resets textureAbove to transparent
		/// mid-grey. The arrays are combined index by index, so a size mismatch logs an error and
		/// changes neither texture.
		/// </summary>
		public static void MoveTextureToSecondTextureAndClear(Texture2D textureAbove, Texture2D textureBellow){
			if(textureAbove.width != textureBellow.width || textureAbove.height != textureBellow.height){
				Debug.LogError("Textures are not the same!");
				return;
			}

			Color[] colorsA = textureAbove.GetPixels();
			Color[] colorsB = textureBellow.GetPixels();
			Color blank = new Color(.5f, .5f, .5f, 0.0f);

			for( int i=0; i<colorsA.Length; i++ ) {
				colorsB[i] 	= MixPixel(colorsA[i], colorsB[i]);
				colorsA[i]	= blank;
			}			
			textureAbove.SetPixels(colorsA);
			textureBellow.SetPixels(colorsB);
			textureAbove.Apply();
			textureBellow.Apply();
		}

		/// <summary>
		/// Replaces each pixel's RGB with color but keeps that pixel's alpha, so color's own alpha
		/// is ignored; (0.2, 0.3, 0.4, 0.7) with red becomes (1, 0, 0, 0.7).
		/// </summary>
		public static void PaintOneColorAndKeepTransparency(Texture2D texture, Color color){
			Color c 	= color;
			Color[] cs	= texture.GetPixels();
			for(int i = 0; i < cs.Length; i++){
				c.a = cs[i].a;
				cs[i] = c;
			}
			texture.SetPixels(cs);
			texture.Apply();
		}
		/// <summary>
		/// Destroys the texture only when isMonoColor marks it as the layer's own.
		/// </summary>
		public void Dispose()
		{
			if(this.texture != null && isMonoColor){
				GameObject.Destroy(this.texture);
			}
		}
	}
}
