/*
 * Builds new ARGB32 textures by compositing one image over another, either at an offset or pixel
 * by pixel, and by rendering a string with a TrueType font onto a background. DrawText is the main
 * path: it draws glyphs into a transparent layer prepared by FloodFill, merges that layer over the
 * background, then thickens the edges with ApplyFilterBorder before one final Apply. The
 * background textures passed in are read but never written; every result is a new texture.
 */
using UnityEngine;
using System;

namespace CYDAVIK.Core.V1.Doodle
{
    public class TextureHelper
    {
        public TextureHelper()
        {
        }

        // Helper function
        public static Texture2D DrawImage(Texture2D textureBg, int offsetX, int offsetY, Texture2D textureOverlay)
        {
            // The background is copied in full first, so pixels the overlay does not cover keep
            // their original colour and alpha.
            Texture2D newTexture = new Texture2D(textureBg.width, textureBg.height, TextureFormat.ARGB32, false);

            Color32[] testP = textureBg.GetPixels32();
            newTexture.SetPixels32(testP);


            for (int yPixel = 0; yPixel < textureOverlay.height; yPixel++)
            {
                for (int xPixel = 0; xPixel < textureOverlay.width; xPixel++)
                {
                    // Overlay pixels that would land outside the background are skipped, so
                    // negative or large offsets clip the overlay instead of failing.
                    if (xPixel + offsetX < 0 || xPixel + offsetX >= newTexture.width || yPixel + offsetY < 0 || yPixel + offsetY >= newTexture.height)
                        continue;
                    Color clrOverlayPix = textureOverlay.GetPixel(xPixel, yPixel);
                    Color clrBGPix = newTexture.GetPixel(xPixel + offsetX, yPixel + offsetY);

                    // Interpolate using the ink pixels alpha [0, 1].  alpha compositing
                    float fAlpha = clrOverlayPix.a;
                    // Straight alpha blend, for example overlay alpha 0.25, background red 0.8 and
                    // overlay red 0 give 0.75 * 0.8 = 0.6.
                    float r = (1 - fAlpha) * clrBGPix.r + fAlpha * clrOverlayPix.r;
                    float g = (1 - fAlpha) * clrBGPix.g + fAlpha * clrOverlayPix.g;
                    float b = (1 - fAlpha) * clrBGPix.b + fAlpha * clrOverlayPix.b;
                    // Every covered pixel becomes fully opaque, whatever alpha the background had
                    // there.
                    float a = 1.0f;

                    Color clrTest = new Color(r, g, b, a);

                    newTexture.SetPixel(xPixel + offsetX, yPixel + offsetY, clrTest);

                    
                }
            }

            newTexture.Apply();
            return newTexture;
        }

        public static Texture2D DrawImage32(Texture2D textureBg, Texture2D textureOverlay)
        {
            Color32[] texBG = textureBg.GetPixels32();
            Color32[] texOL = textureOverlay.GetPixels32();

            // Only the pixel counts are compared, so a 4x8 and an 8x4 texture pass this check and
            // are blended by array index.
            if (texBG.Length != texOL.Length)
            {
                Debug.LogError("The two textures must have the same width and height");
                return null;
            }

            Texture2D newTex = new Texture2D(textureBg.width, textureBg.height, TextureFormat.ARGB32, false);
            // This array is read only to get a buffer of the right length; every entry is
            // overwritten below.
            Color32[] newTexPixels = newTex.GetPixels32();

            for (int i = 0; i < newTexPixels.Length; i++)
            {
                // The overlay alpha is the blend factor, so alpha 255 gives the overlay pixel,
                // alpha 0 gives the background pixel, and the alpha channel itself is interpolated
                // too.
                newTexPixels[i] = Color32.Lerp(texBG[i], texOL[i], texOL[i].a / 255f);
            }

            newTex.SetPixels32(newTexPixels);
            newTex.Apply();

            return newTex;
        }







        #region Text
        public static Texture2D DrawText(Texture2D textureBg, string textToPrint, int offsetX, int offsetY, Font ttfFont, Texture2D fontTexture, int fontSize, Color color, Action callback = null)
        {
            Texture2D newTexture = new Texture2D(textureBg.width, textureBg.height, TextureFormat.ARGB32, false);

            Color[] colorBg = textureBg.GetPixels();

            Texture2D emptyTexture2d = new Texture2D(textureBg.width, textureBg.height, TextureFormat.ARGB32, false);
            // A fully transparent layer of background size collects the glyphs, so they can be
            // recoloured and merged in one pass later.
            emptyTexture2d = FloodFill(emptyTexture2d, emptyTexture2d.width, emptyTexture2d.height, new Color(0, 0, 0, 0));

            string ttfChars = "abcdefghijklmnopqrstuvxywzABCDEFGHIJKLMNOPQRSTUVXYWZ `'~'^\"/?!@#$%^&*()[]{}<>.,;-_=+áéíóúâêîôûàèìòùãẽĩõũçÇÁÉÍÓÚÂÊÎÔÛÃẼĨÕŨ";
            // The fixed character set and the text itself are requested at this size so that
            // GetCharacterInfo below finds glyph data for them.
            ttfFont.RequestCharactersInTexture(ttfChars + textToPrint, fontSize);

            CharacterInfo characterInfo;
            char[] arrayOftextToPrint = textToPrint.ToCharArray();
            Texture2D tmpFontTexture = fontTexture;

            int x, y, w, h;
            int charToAddWidth = 0;

            for (int i = 0; i < arrayOftextToPrint.Length; i++)
            {


                ttfFont.GetCharacterInfo(arrayOftextToPrint[i], out characterInfo, fontSize);
                // Glyph UVs are turned into a pixel rectangle of fontTexture, which therefore has
                // to be the font's texture at this size and readable for GetPixels.
                x = (int)(tmpFontTexture.width * characterInfo.uv.x);
                y = (int)(tmpFontTexture.height * (characterInfo.uv.y + characterInfo.uv.height));
                w = (int)(tmpFontTexture.width * characterInfo.uv.width);
                h = (int)(tmpFontTexture.height * -characterInfo.uv.height);

                Color[] colorInfo = tmpFontTexture.GetPixels(x, y, w, h);

                if (characterInfo.flipped)
                {
                    // Flipped glyphs are passed through PixelHelper.FlipRight, and their width and
                    // height are swapped below to match the new layout.
                    colorInfo = PixelHelper.FlipRight(colorInfo, w, h);
                    x = charToAddWidth;
                    y = (int)(0 - characterInfo.vert.y);

                    // FLIP WIDTH AND HEIGHT.
                    int changeW = w;
                    w = h;
                    h = changeW;
                }
                else
                {
                    x = charToAddWidth + (int)characterInfo.vert.x;
                    y = (int)(0 - characterInfo.vert.y);
                }


                int ofX, ofY;
                int width, height;
                int posXGoTo, posYGoTo;

                ofX = offsetX;
                ofY = offsetY;
                width = w;
                height = h;

                // Adding the layer size before the modulo wraps small negative positions, for
                // example x = -5 on a 256 wide layer gives 251.
                posXGoTo = (x + ofX + emptyTexture2d.width) % emptyTexture2d.width;
                posYGoTo = (y + ofY + emptyTexture2d.height) % emptyTexture2d.height;

                // Drawing stops at the first glyph that would run past the right or top edge;
                // glyphs already drawn stay, and the optional callback tells the caller the text
                // was cut.
                if (posXGoTo + width > emptyTexture2d.width || posYGoTo + height > emptyTexture2d.height)
                {
                    if (callback != null)
                        callback();
                    break;
                }

                Color[] colorEmpty = emptyTexture2d.GetPixels(posXGoTo, posYGoTo, width, height);

                for (int j = 0; j < colorInfo.Length; j++)
                {
                    // Only the glyph's alpha is kept, so the text takes the requested colour.
                    colorInfo[j] = new Color(color.r, color.g, color.b, colorInfo[j].a);
                }

                PixelHelper.MergePixel(ref colorEmpty, colorInfo, width, height);

                emptyTexture2d.SetPixels(posXGoTo, posYGoTo, width, height, colorEmpty);
                // The pen moves right by the glyph's advance, not by its bitmap width.
                charToAddWidth += (int)characterInfo.width;
            }

            Color[] transparent2dEmpty = emptyTexture2d.GetPixels();

            //HELPER === START Flip texture vertically.
            transparent2dEmpty = PixelHelper.FlipVertically(transparent2dEmpty, emptyTexture2d.width, emptyTexture2d.height);

            for (int j = 0; j < transparent2dEmpty.Length; j++)
            {
                // Colour is applied again after the flip, since merging and flipping may have
                // changed the RGB values.
                transparent2dEmpty[j] = new Color(color.r, color.g, color.b, transparent2dEmpty[j].a);
            }



            PixelHelper.MergePixel(ref colorBg, transparent2dEmpty, newTexture.width, newTexture.height);
            //HELPER === END


            newTexture.SetPixels(colorBg);
            // A 1 pixel outline at alpha 1/255 is added to the merged result before the single
            // Apply below.
            ApplyFilterBorder(newTexture, 1, 1 / 255f);


            newTexture.Apply();
            return newTexture;
        }


        /// <summary>
        /// Every pixel whose alpha is above boardOpacity paints the fully transparent pixels within
        /// borderSize around it, using its own colour with alpha equal to boardOpacity. Because
        /// those new pixels are not above the threshold, they do not spread the border further
        /// during the same scan. The texture is changed in place without Apply, so the caller must
        /// call Apply.
        /// </summary>
        public static void ApplyFilterBorder(Texture2D emptyImage, int borderSize = 1, float boardOpacity = 1/128f)
        {
            for (int y = 0; y < emptyImage.height; y++)
            {
                for (int x = 0; x < emptyImage.width; x++)
                {
                    Color pixelColor = emptyImage.GetPixel(x, y);
                    if (pixelColor.a <= boardOpacity) continue;

                    for (int nx = x - borderSize; nx <= x + borderSize; nx++)
                    {
                        for (int ny = y - borderSize; ny <= y + borderSize; ny++)
                        {
                            if (nx == x && ny == y) continue;
                            if (nx < 0 || ny < 0) continue;
                            if (nx >= emptyImage.width || ny >= emptyImage.height) continue;
                            if (emptyImage.GetPixel(nx, ny).a != 0) continue;
                            emptyImage.SetPixel(nx, ny, new Color(pixelColor.r, pixelColor.g, pixelColor.b, boardOpacity));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets each pixel of the w by h region from the origin to c, applies, and returns the same
        /// texture instance.
        /// </summary>
        public static Texture2D FloodFill(Texture2D textureTofill, int w, int h, Color c)
        {
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    textureTofill.SetPixel(x, y, c);
                }
            }
            textureTofill.Apply();
            return textureTofill;
        }
        #endregion Text
    }
}
