/*
 * Flattens every layer view in the scene into one new Layer and hands it on as a
 * MergeAllLayersDownOC. It does this either on the GPU, drawing each view into a temporary
 * RenderTexture, or on the CPU, merging layers two at a time off a stack. Drawing.Mode picks the
 * path when Execute runs. If a callback was given, the result goes to it once. Otherwise the
 * result is returned in the output command list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.UI.V1;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Art.V1.EndDialog
{
	public class MergeAllLayersDownIC : InputCommand
	{
        /// <summary>
        /// One-shot receiver for the result; Execute clears it after the first call.
        /// </summary>
        private Action<MergeAllLayersDownOC>    OnFinishMerging;

        public MergeAllLayersDownIC() {}

        public MergeAllLayersDownIC( Action<MergeAllLayersDownOC> finishMerging ) {
            this.OnFinishMerging        += finishMerging;
        }

		/// <summary>
		/// Returns an empty list when a callback took the result, otherwise a list holding the one
		/// output command.
		/// </summary>
		protected override List<OutputCommand> Execute(Model modelBase)
		{
			List<OutputCommand>     outputCommands  = new List<OutputCommand>();
            Layer                   mergedLayer     = null;

            if ( Drawing.Mode == Drawing.DrawingMode.GL )
                mergedLayer = MergeLayersByGL( modelBase );
            else
                mergedLayer = MergeLayersByPixels( modelBase );

            if ( OnFinishMerging != null ) {
                OnFinishMerging( new MergeAllLayersDownOC( mergedLayer ) );
                // Clearing the callback means a second Execute returns its result in the list
                // instead of calling the callback again.
                OnFinishMerging = null;
            } else {
                outputCommands.Add(new MergeAllLayersDownOC( mergedLayer ) );
            }

            return outputCommands;
        }

        /// <summary>
        /// Writes the lower layer into a fresh transparent gray texture sized by overRect, then
        /// blends the upper layer over it. The order matters: MergeTexture mixes with what is
        /// already there, so writing the lower layer first puts it underneath. Each layer rect is
        /// shifted by overRect's origin into the new texture's local pixels.
        /// </summary>
        private Layer MergePaintByLayersByPixel(Layer layerAbove, Layer layerBelow)
        {
            Rect aRect = layerAbove.textureRect;
            Rect bRect = layerBelow.textureRect;

            // A default textureRect stands for the whole texture.
            if ( aRect == default(Rect) )
                aRect = new Rect(0, 0, layerAbove.texture.width, layerAbove.texture.height);

            if ( bRect == default(Rect) )
                bRect = new Rect(0, 0, layerBelow.texture.width, layerBelow.texture.height);

            Rect overRect    = layerAbove.rect.GetEmbracingRect(layerBelow.rect);            

            Texture2D i    = Layer.CreateMonoColorTexture((int)overRect.width, (int)overRect.height, new Color(0.5f, 0.5f, 0.5f, 0f));
            

            ReplaceTextureArea(layerBelow.texture, i,
                new Rect(layerBelow.rect.x - overRect.x, layerBelow.rect.y - overRect.y, layerBelow.rect.width, layerBelow.rect.height),
                bRect, layerBelow.color);

            MergeTexture(layerAbove.texture, i,
                new Rect(layerAbove.rect.x - overRect.x, layerAbove.rect.y - overRect.y, layerAbove.rect.width, layerAbove.rect.height),
                aRect, layerAbove.color);

            // Uploads the SetPixel writes so the texture can be drawn.
            i.Apply();

            Layer mergedLayer = Layer.CreateLayer(overRect, i, new Color(0.5f, 0.5f, 0.5f, 0.0f));
            mergedLayer.name = "merTwo: " + layerAbove.id + "+" + layerBelow.id;
            return mergedLayer;
        }

        private void ReplaceTextureArea(
            Texture2D texture, Texture2D texMerged,
            Rect upRect, Rect upTexRect,
            Color color)
        {        
            // Turns the source sub-rect into 0..1 texture coordinates. For example, (64,0,128,256)
            // on a 256x256 texture becomes (0.25,0,0.5,1).
            Rect nPCUpTexRect = new Rect(upTexRect.x / texture.width, upTexRect.y / texture.height, upTexRect.width / texture.width, upTexRect.height / texture.height);

            int x = 0, y = 0, xStart = (int)(upRect.x), xEnd = (int)(upRect.width + xStart), yStart = (int)(upRect.y), yEnd = (int)(upRect.height + yStart);
            for (y = yStart; y < yEnd; y++)
            {
                for (x = xStart; x < xEnd; x++)
                {
                    // Gives the pixel's fractional position inside the destination rect. With
                    // upRect.x=10 and width 100, x=60 gives nx=0.5, which maps to
                    // texx=0.25+0.5*0.5=0.5 in the example above.
                    float   nx  = (x - upRect.x) / (upRect.width);
                    float   ny  = (y - upRect.y) / (upRect.height);

                    float   texx    = nPCUpTexRect.x + nx * nPCUpTexRect.width;
                    float   texy    = nPCUpTexRect.y + ny * nPCUpTexRect.height;

                    Color   aCol    = texture.GetPixelBilinear(texx, texy);
                    aCol            *= color;
                    // Overwrites the pixel with no blending, so anything already there is lost.
                    texMerged.SetPixel(x, y, aCol);
                }
            }
        }

        private void MergeTexture(
            Texture2D texture, Texture2D texMerged,
            Rect upRect, Rect upTexRect,
            Color color)
        {        
            Rect nPCUpTexRect = new Rect(upTexRect.x / texture.width, upTexRect.y / texture.height, upTexRect.width / texture.width, upTexRect.height / texture.height);

            int x = 0, y = 0, xStart = (int)(upRect.x), xEnd = (int)(upRect.width + xStart), yStart = (int)(upRect.y), yEnd = (int)(upRect.height + yStart);
            for (x = xStart; x < xEnd; x++)
            {
                for (y = yStart; y < yEnd; y++)
                {
                    float   nx      = (x - upRect.x) / (upRect.width);
                    float   ny      = (y - upRect.y) / (upRect.height);

                    float   texx    = nPCUpTexRect.x + nx * nPCUpTexRect.width;
                    float   texy    = nPCUpTexRect.y + ny * nPCUpTexRect.height;

                    Color   aCol    = texture.GetPixelBilinear(texx, texy) * color;
                    // Unlike ReplaceTextureArea, this reads back the current pixel so
                    // Layer.MixPixel can combine the upper sample with it.
                    Color   bCol    = texMerged.GetPixel(x, y);

                    Color   pixel   = Layer.MixPixel(aCol, bCol);

                    texMerged.SetPixel(x, y, pixel);
                }
            }
        }

        /// <summary>
        /// Builds a stack with a white document-sized layer at the bottom and the layer views in
        /// child order above it. Each pass pops the top two, merges them, and pushes the result
        /// back until one layer remains. With N views this makes N merges, and the last view in the
        /// hierarchy is treated as the topmost.
        /// </summary>
        private Layer MergeLayersByPixels(Model modelBase)
        {
            bool isPaintBy = (modelBase is V1.PaintByMVC.PaintByModel);
            DrawingModel    model       = modelBase as DrawingModel;
            DrawingDocument document    = model.GetDrawingDocument();

            LayerViewSet    layers      = GameObject.FindObjectOfType<LayerViewSet>();
            Stack<Layer>    mergingLayers   = new Stack<Layer>();

            Texture2D pic       = Layer.CreateMonoColorTexture(document.width, document.height, Color.white);

            var picLayer        = Layer.CreateLayer(new Rect(0, 0, pic.width, pic.height), pic, Color.white);
            mergingLayers.Push(picLayer);

            LayerView[] layerViews  = layers.GetComponentsInChildren<LayerView>();
            foreach ( var layerView in layerViews )
            {
                var layer               = document.layers.GetById(layerView.id);
                mergingLayers.Push(layer);
            }

            Layer lastMerged = null;
            while (mergingLayers.Count > 1)
            {
                Layer aboveLayer    = mergingLayers.Pop();
                Layer belowLayer    = mergingLayers.Pop();
                var mergedLayer   = ( !isPaintBy ) ? Layer.MergeTwoLayers(aboveLayer, belowLayer) :
                    MergePaintByLayersByPixel(aboveLayer, belowLayer);
                mergingLayers.Push(mergedLayer);
                // Frees the textures of intermediate merge results once they have been merged
                // again. Document layers are never lastMerged, so their textures are kept.
                if ( aboveLayer == lastMerged && mergedLayer.texture != aboveLayer.texture )
                    GameObject.Destroy(aboveLayer.texture);
                lastMerged = mergedLayer;
            }

            Layer ret   = mergingLayers.Pop();

            // Destroy useless object
            GameObject.Destroy(pic);

            return ret;
        }

		private Layer MergeLayersByGL(Model modelBase)
		{
			DrawingModel    model       = modelBase as DrawingModel;
			DrawingDocument document    = model.GetDrawingDocument();

            LayerViewSet    layers      = GameObject.FindObjectOfType<LayerViewSet>();
            int width   = document.width;
            int height  = document.height;

            RenderTexture venableRT = RenderTexture.GetTemporary(width, height);

            // Sets the current RenderTexture to rt
            RenderTexture.active = venableRT;

            // MergeAllLayers bottom up layer
            GL.PushMatrix();
            // Top-left origin with y pointing down, in pixel units.
            GL.LoadPixelMatrix(0, width, height, 0);

            // Clear with white
            GL.Clear( true, true, Color.white, 0 );

            
            LayerView[] layerViews  = layers.GetComponentsInChildren<LayerView>();
            foreach ( var layerView in layerViews )
            {     
                Rect rect   = layerView.rect;
                
                // Flips y between the layer's coordinates and this top-down matrix. With height
                // 1000, a 200-tall layer at y=100 is drawn from y=700.
                rect.y      = height - layerView.rect.height - layerView.rect.y;

                Rect texRect    = document.layers.GetById(layerView.id).textureRect;
                // Same normalisation as in the pixel path; a default textureRect samples the full
                // 0..1 range.
                Rect srcRect    = ( texRect == default(Rect) ) ? new Rect( 0, 0, 1, 1 ) :
                    new Rect( texRect.x / layerView.texture.width, texRect.y / layerView.texture.height,
                              texRect.width / layerView.texture.width, texRect.height / layerView.texture.height );

                // Graphics.DrawTexture treats 0.5 as the neutral tint, so halving makes a white
                // layer color draw unchanged.
                Color combinedColor = layerView.GetColor() * 0.5f;

                Graphics.DrawTexture(rect, layerView.texture, srcRect, 0, 0, 0, 0, combinedColor);
            }

            // Save image of current frame buffer
            Texture2D mergedTexture = new Texture2D(width, height, TextureFormat.ARGB32, false);
            // ReadPixels copies from RenderTexture.active, so it must come before active is reset
            // and the temporary texture is released.
            mergedTexture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            mergedTexture.Apply();

            GL.PopMatrix();
            RenderTexture.active = null;
            RenderTexture.ReleaseTemporary(venableRT);

            Layer mergedLayer   = Layer.CreateLayer(new Rect(0, 0, width, height), mergedTexture, Color.white);
            return mergedLayer;
		}
	}
}
