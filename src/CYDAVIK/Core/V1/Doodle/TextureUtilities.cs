/*
 * Pixel-array helpers for a drawing surface: queue-driven flood fills that recolour the startColor
 * region connected to a start point, and a fill that tints a rectangle of a Texture2D wherever a
 * base mask is opaque. Arrays are row-major, with pixel (x, y) at y * width + x, so the width and
 * height passed in must match the array. The flood fills edit the caller's array in place;
 * FillByTexture rewrites the texture's whole pixel buffer and can defer Apply.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Core.V1.Doodle;

namespace CYDAVIK.Core.V1.Doodle
{
	public class TextureUtilities
	{
		/// <summary>
		/// Queued pixel coordinate; as a struct, each Enqueue stores its own copy, so FloodFill can
		/// reuse one nn variable.
		/// </summary>
		struct FillStruct
		{ 
			public int x;
			public int y;
			public FillStruct(int _x, int _y)
			{ 
				x = _x;
				y = _y;
			}
		}
		
		/// <summary>
		/// Breadth-first four-way fill: each neighbour still equal to startColor is recoloured
		/// before being enqueued, which marks it visited so it is not queued again. Equal start and
		/// new colours return at once, since filled pixels would keep matching and the loop would
		/// never end. The start pixel is not tested itself; it changes only when a neighbour's pass
		/// finds it still matching.
		/// </summary>
		public static void FloodFill(int startX, int startY, int width, int height, Color32 startColor, Color32 newColor, ref Color32[] pixels)
		{
			if (startColor.Equals(newColor))
				return;
			FillStruct firstNodes = new FillStruct(startX, startY);
			
			Queue<FillStruct> nodes = new Queue<FillStruct>();
			nodes.Enqueue(firstNodes);
			
			FillStruct n;
			FillStruct nn;

			int x = 0;
			int y = 0;
			
			while (nodes.Count > 0) 
			{
				n = nodes.Dequeue();
				x = n.x;
				y = n.y;
			

				// west
				if (x > 0 && pixels[(y * width) + (x - 1)].Equals(startColor))
				{
					pixels[(y * width) + (x - 1)] = newColor;
					nn.x = x - 1;	// west
					nn.y = y;
					nodes.Enqueue(nn);
					
				}
				
				// north
				if (y > 0 && pixels[((y - 1) * width) + x].Equals(startColor))
				{
					pixels[((y - 1) * width) + x] = newColor;
					nn.x = x;
					nn.y = y - 1;
					nodes.Enqueue(nn);
				}
				
				// east
				if (x < width - 1 && pixels[(y * width) + (x + 1)].Equals(startColor))
				{
					pixels[(y * width) + (x + 1)] = newColor;
					nn.x = x + 1;
					nn.y = y;
					nodes.Enqueue(nn);
				}
				
				// south
				if (y < height - 1 && pixels[((y + 1) * width) + x].Equals(startColor))
				{
					pixels[((y + 1) * width) + x] = newColor;
					nn.x = x;
					nn.y = y + 1;
					nodes.Enqueue(nn);
				}
			}
		}
		
		/// <summary>
		/// Tints each pixel of baseRect whose base mask (pixelsBase, baseTextureWidth per row) has
		/// alpha above 0. The tint strength is the alpha of pixelsFill, sampled at the absolute (x,
		/// y) through textureRotation. Pass applyTexture false to batch several fills and call
		/// Apply once.
		/// </summary>
		public static void FillByTexture(
			Rect baseRect,
			int fillingTextureWidth,
			int fillingTextureHeight,
			Color newColor,
			ref Color[] pixelsBase,
			ref Color32[] pixelsFill,
			Texture2D drawingTexture,
			int baseTextureWidth,
			int baseTextureHeight,
			FillingTextureRotation textureRotation = FillingTextureRotation.NO_ROTATION,
			bool applyTexture = true
		)
		{
			Color32[] datas = drawingTexture.GetPixels32();
			int width = drawingTexture.width;	
			int baseMinX = (int)baseRect.xMin;
			int baseMinY = (int)baseRect.yMin;
			int baseMaxX = baseMinX + baseTextureWidth;
			int baseMaxY = baseMinY + baseTextureHeight;
			int basePosition = 0;
			int filledPosition = 0;
			int indexMainTexture = 0;
			int yBaseIndex = 0;
			// Overwritten only by a valid sample, so a missed position or a null pixelsFill reuses
			// the last sampled colour, or white if none was sampled yet.
			Color newColorFill = Color.white;	
			int baseXDelta = (int)baseRect.x;
			int baseYDelta = (int)baseRect.y;
			int fillingArrayLength = 0;
			if (pixelsFill != null) 
			{
				fillingArrayLength = pixelsFill.Length;
			}
			
			for (int y = baseMinY; y < baseMaxY; ++y) 
			{
				// With a non-negative rect size, xMin equals x and yMin equals y, so the offsets
				// cancel and indexMainTexture below is y * width + x.
				int yIndex = ((y - baseMinY) * baseTextureWidth);
				// apply the optional y offset
				yBaseIndex = ((y - baseMinY + baseYDelta) * width);
				
				for (int x = baseMinX; x < baseMaxX; ++x) {
					basePosition = yIndex + (x - baseMinX); // get the position in the base array
					// apply the optional x offset					
					indexMainTexture = yBaseIndex + (x - baseMinX) + baseXDelta;
					// Example with fillingTextureWidth 4 at x 1, y 2: no rotation gives 2*4+1 = 9,
					// and FLIP_HORIZONTALLY gives 2*4+(4-1-1) = 10.
					switch(textureRotation)
					{
						case FillingTextureRotation.NO_ROTATION:
							filledPosition = (y * fillingTextureWidth) + x;
							break; 
						case FillingTextureRotation.FLIP_HORIZONTALLY:
							filledPosition = (y * fillingTextureWidth) + (fillingTextureWidth - 1 - x);
							break;
						case FillingTextureRotation.FLIP_VERTICALLY:
							filledPosition = ((fillingTextureHeight - 1 - y) * fillingTextureWidth) + x; 
							break;
						case FillingTextureRotation.ROTATE_180:
							filledPosition = ((fillingTextureHeight - 1 - y) * fillingTextureWidth) + fillingTextureWidth - 1 - x;
							break; 
						case FillingTextureRotation.ROTATE_270:
							filledPosition = (x * fillingTextureWidth) + fillingTextureWidth - 1 - y;
							break; 
						case FillingTextureRotation.ROTATE_90:
							filledPosition = ((fillingTextureHeight - 1 - x) * fillingTextureWidth) + y;
							break; 					
					}
	
					if (pixelsFill != null) 
					{	
						if (filledPosition >= 0 && filledPosition < fillingArrayLength) {
							newColorFill = pixelsFill[filledPosition];
						}
						// wrap around into the filling texture
						else if (filledPosition >= fillingArrayLength) {
							// Positions up to one array length past the end wrap once; further or
							// negative ones keep the previous sample.
							if(filledPosition - fillingArrayLength >= 0 && filledPosition - fillingArrayLength < fillingArrayLength) {
								newColorFill = pixelsFill[filledPosition - fillingArrayLength];
							}
						}
					}
					
					float baseAlpha = pixelsBase[basePosition].a;
					if(baseAlpha > 0.0f)
					{
						float filledAlphaVal = newColorFill.a;
						// Pattern alpha 0.5 with red (1,0,0) gives (1,0.5,0.5); the mask's alpha
						// then replaces the result's alpha.
						Color blendedColor = Color.Lerp(Color.white, newColor, filledAlphaVal); // this is the place where the colouring into the texture happens!!
						blendedColor.a = baseAlpha;
						datas[indexMainTexture] = blendedColor;
					}
				}
			}
			drawingTexture.SetPixels32(datas);//apply the new colors
			if (applyTexture)
			{
				drawingTexture.Apply();
			}
		}
		
		
		/// <summary>
		/// Scanline fill: each dequeued seed is widened east and west over matching pixels, the run
		/// is recoloured, and every matching pixel above or below it is enqueued. Pixels of one row
		/// may be queued several times, so seeds already recoloured are skipped on dequeue. Unlike
		/// FloodFill, it tests the start pixel and fills it with its run.
		/// </summary>
		public static void FloodFillSlow(int startX, int startY, int width, int height, Color32 startColor, Color32 newColor, ref Color32[] pixels)
		{
			FillStruct firstNodes = new FillStruct(startX, startY);
			if (startColor.Equals(newColor))
				return;
			// we need to test the first hit before processing
			if (!pixels[(firstNodes.y * width) + firstNodes.x].Equals( startColor))
				return;
			
			Queue<FillStruct> nodes = new Queue<FillStruct>();
			nodes.Enqueue(firstNodes);
			
			FillStruct currentNode;
			
			int x = 0;
			int y = 0;
			
			while (nodes.Count > 0) 
			{
				currentNode = nodes.Dequeue();
				x = currentNode.x;
				y = currentNode.y;
				
				// test if the pixel is valid 
				if (!pixels[(y * width) + x].Equals( startColor))
				{
					continue;
				}
				// move to the east and west a pixel at a time until we are at the edge of the fill region
				int westX = x, eastX = x; 
				while (eastX < width - 1 && pixels[(y * width) + (eastX + 1)].Equals(startColor))
				{
					eastX++;
				}
				while (westX > 0 && pixels[(y * width) + (westX - 1)].Equals(startColor)) 					
				{
					westX--;
				}
				// go back across the fill area and look for any pixels above or below that are contiguous to the fill area
				// if any are found add them to the nodes queue
				for (int i = westX; i <= eastX; i++) 
				{
					pixels[(y * width) + i] = newColor;
					// north
					if (y > 0 && pixels[((y - 1) * width) + i].Equals(startColor)) 
					{
						nodes.Enqueue(new FillStruct(i, y - 1));
					}			
					// south
					if (y < height - 1 && pixels[((y + 1) * width) + i].Equals(startColor)) 
					{
						nodes.Enqueue(new FillStruct(i, y + 1));
					}
				}
			}
		}

			/// <summary>
			/// Sets only the alpha of pixel: successAlpha when maskColor equals testColor,
			/// otherwise failAlpha.
			/// </summary>
			public static void MaskAlpha(ref Color pixel, Color maskColor, Color testColor, byte successAlpha, byte failAlpha) 
		{
			if (maskColor == testColor)
			{
				pixel.a = successAlpha;
			}
			else
			{
				pixel.a = failAlpha;
			}
		}
		
		public static bool CompareColors(Color currentColor, Color white, float s, bool b) 
		{
			return true;
		}
		
		
		public static void FloodFillTolerance(int i, int i2, int wIDTH, int hEIGHT, Color32 color32, Color32 color322, ref Color32[] pixels, float s, bool b)
		{
			
		}
	}
}
