/*
 * Advances a dot-to-dot drawing by one dot when the requested dot or dot pair matches the
 * document's current dot. On a match it swaps in the new layer texture and keeps the old one for
 * undo. It animates a line from the previous dot and recolors the dots. It then either moves the
 * highlight circle to the next dot and repositions the board, or, at the last dot, blocks input
 * and prepares the switch to another activity type. Any request that does not match the current
 * dot changes nothing.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Art.V1.Dots
{
    public class DotToDotStartAutoDrawingIC : UpdateLayerTextureIC
    {
        public DotToDotStartAutoDrawingIC(int firstDotIndex, int secondDotIndex, Texture2D newlayerTextureWithLine,
            int origLayerId, Rect rect, Rect textureRect, Rect targetBoardRect) : base(newlayerTextureWithLine,
            origLayerId, rect, textureRect)
        {
            this.firstDotIndex = firstDotIndex;
            this.secondDotIndex = secondDotIndex;
            this.targetBoardRect = targetBoardRect;
        }

        public int firstDotIndex { get; set; }

        public int secondDotIndex { get; set; }

        public Rect targetBoardRect { get; set; }

        /// <summary>
        /// -1 in secondDotIndex marks single-dot mode for Execute.
        /// </summary>
        public DotToDotStartAutoDrawingIC(int dotIndex)
        {
            this.firstDotIndex = dotIndex;
            this.secondDotIndex = -1;
        }

        public override string ToString()
        {
            return string.Format("{0}:{1}", this.GetType().Name, firstDotIndex);
        }

        protected override List<OutputCommand> Execute(Model modelBase)
        {
            var model = modelBase as DotToDotModel;
            var doc = model.GetDotToDotDocument();
            var results = new List<OutputCommand>();

            var isSingleDot = false;
            var isTwoDots = false;

            // Pair mode needs consecutive dots ending at the current one, for example first 2,
            // second 3 with current 3. Single mode needs first to equal the current dot.
            if (secondDotIndex != -1)
            {
                if (firstDotIndex + 1 == secondDotIndex && secondDotIndex == doc.currentDotIndex)
                {
                    isTwoDots = true;
                }
            }
            else
            {
                if (firstDotIndex == doc.currentDotIndex)
                {
                    isSingleDot = true;
                }
            }

            if (isSingleDot)
            {

                var layer = doc.GetActiveLayer();

                if (newLayerTexture != null)
                {
                    oldActivelayerTexture = layer.texture; // keep reference for undo
                    layer.texture = this.newLayerTexture; // apply
                    results.Add(new UpdateLayerTextureOC(layer.id, layer.texture, layer.rect, layer.textureRect)); // apply visual
                }

                // The lowest dot has no predecessor, so only its color changes and no line is
                // drawn.
                if (firstDotIndex == doc.dots.GetMinId())
                {
                    results.Add(new DotToDotChangeSingleDotColorOC(firstDotIndex, 0)); // change color of first dot
                }


                if (firstDotIndex != doc.dots.GetMinId())
                {
                    // The line runs from the previous dot to this one, and input stays blocked for
                    // the length of the animation.
                    var point1 = doc.dots.GetById(firstDotIndex - 1).position;
                    var point2 = doc.dots.GetById(firstDotIndex).position;

                    var newPoints = new List<Vector3>();

                    newPoints.Add(point1);
                    newPoints.Add(point2);

                    var data = new AnimationData(newPoints, model.drawingLineTimeInterval);

                    results.Add(new BlockDrawingInputOC(true, model.drawingLineTimeInterval));
                    results.Add(new PlayDrawingAnimationOC(data));
                    results.Add(new DotToDotChangeDotsColorOC(firstDotIndex - 1,
                        firstDotIndex)); // change color of the previous and the new dots
                }

                // The current dot equals firstDotIndex here. Below the last id, the circle moves
                // to the next dot; at the last id, drawing is blocked and the early return leaves
                // currentDotIndex unchanged.
                if (doc.currentDotIndex != doc.dots.GetMaxId())
                {
                    results.Add(new UpdateCurrentCircleAroundDotPositionOC(doc.currentDotIndex + 1, 1));
                    results.Add(new ScaleAndPositionBoardOC(targetBoardRect, false, false, 2));
                }
                else if (doc.currentDotIndex == doc.dots.GetMaxId()
                ) // dots ended. Forbid drawing, change activity type, clear background
                {
                    results.Add(new BlockDrawingInputOC(true, 0));
                    results.Add(new PrepareToChangeActivityTypeOC(layer.texture));
                    return
                        results; // return early, because we need to close input and change activity type for free drawing
                }

                // Moves to the next dot after a completed single step.
                doc.currentDotIndex += 1;
            }

            if (isTwoDots)
            {
                var layer = doc.GetActiveLayer();

                if (newLayerTexture != null)
                {
                    oldActivelayerTexture = layer.texture;
                    layer.texture = this.newLayerTexture;

                    // When the new texture is the one already on the layer, the saved undo texture
                    // is cleared.
                    if (this.newLayerTexture == oldActivelayerTexture)
                    {
                        oldActivelayerTexture = null;
                    }
                }

                if (secondDotIndex != doc.dots.GetMinId())
                {
                    // Because first + 1 equals second, this line runs from firstDotIndex to
                    // secondDotIndex.
                    var point1 = doc.dots.GetById(secondDotIndex - 1).position;
                    var point2 = doc.dots.GetById(secondDotIndex).position;

                    var newPoints = new List<Vector3>();

                    newPoints.Add(point1);
                    newPoints.Add(point2);

                    var data = new AnimationData(newPoints, model.drawingLineTimeInterval);

                    results.Add(new BlockDrawingInputOC(true, model.drawingLineTimeInterval));
                    results.Add(new PlayDrawingAnimationOC(data));
                    results.Add(new DotToDotChangeDotsColorOC(firstDotIndex,
                        secondDotIndex)); // change color of the previous and the new dots
                }

                if (this.newLayerTexture != null)
                {
                    // Keeps the texture saved above; only a cleared value falls back to the
                    // layer's current texture.
                    oldActivelayerTexture = oldActivelayerTexture ?? layer.texture; // keep reference for undo
                    layer.texture = this.newLayerTexture; // apply

                    results.Add(new UpdateLayerTextureOC(layer.id, layer.texture, layer.rect,
                        layer.textureRect)); // apply visual
                }

                if (doc.currentDotIndex != doc.dots.GetMaxId())
                {
                    results.Add(new UpdateCurrentCircleAroundDotPositionOC(doc.currentDotIndex + 1, 1));
                    results.Add(new ScaleAndPositionBoardOC(targetBoardRect, false, false, 2));
                }

                if (doc.currentDotIndex ==
                    doc.dots.GetMaxId()) // dots ended. Forbid drawing, change activity type, clear background
                {
                    // At the last dot, input is blocked for one line interval and the method
                    // returns without advancing.
                    results.Add(new BlockDrawingInputOC(true, model.drawingLineTimeInterval));
                    results.Add(new PrepareToChangeActivityTypeOC(layer.texture));
                    return results;
                }

                doc.currentDotIndex += 1;
            }
            // Reached only when no early return happened, including when neither mode matched.
            results.Add(new DotToDotStartAutoDrawingOC(firstDotIndex));
            return results;
        }
    }
}
