/*
 * Ends a stroke between two dots. When the stroke joins the current dot to the next one, the
 * active layer takes the new texture, commands to move the highlight circle and recolor the dots
 * are queued, and the document's dot index advances. A result command reporting success or failure
 * is always appended last.
 */
using System;
using CYDAVIK.Core.V1.Doodle;
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
namespace CYDAVIK.Art.V1.Dots
{
	public class DotToDotEndDrawingIC : UpdateLayerTextureIC
	{
		public int dotIndexFirst { get; set; }
		public int dotIndexSecond { get; set; }

		public DotToDotEndDrawingIC (int dotIndexFirst, int dotIndexSecond, Texture2D newlayerTextureWithLine, int origLayerId, Rect rect, Rect textureRect) : base (newlayerTextureWithLine, origLayerId, rect, textureRect)
		{
			this.dotIndexFirst = dotIndexFirst;
			this.dotIndexSecond = dotIndexSecond;
		}

		public override string ToString ()
		{
			return String.Format ("{0}:{1},{2}", GetType ().Name, dotIndexFirst, dotIndexSecond);
		}

		protected override List<OutputCommand> Execute (Model modelBase)
		{			
			var model = modelBase as DotToDotModel;
			var document = model.GetDotToDotDocument ();
			 var result = new List<OutputCommand> ();
			// Correct only for the next step in order: with currentDotIndex 3, the pair 3,4 passes
			// while 3,5 or 2,3 fails.
			bool isConnectedCorrect = dotIndexFirst + 1 == dotIndexSecond && dotIndexFirst == document.currentDotIndex;
			if (isConnectedCorrect) {

				var layer = document.GetActiveLayer ();
				layer.texture = newLayerTexture;

				result.Add (new UpdateCurrentCircleAroundDotPositionOC (document.currentDotIndex + 2, 1));
				result.Add (new DotToDotChangeDotsColorOC (dotIndexSecond, document.currentDotIndex, 1));

                // Checked before the index advances, so it fires on the link reaching the highest
                // dot id, locking input and passing the finished texture on.
                if (document.currentDotIndex + 1 == document.dots.GetMaxId())
                {
                    result.Add(new BlockDrawingInputOC(true, model.drawingLineTimeInterval));
                    result.Add(new PrepareToChangeActivityTypeOC(layer.texture, 2));                  
                }


				document.currentDotIndex += 1;

			}
			result.Add (new DotToDotEndDrawingOC (dotIndexFirst, dotIndexSecond, isConnectedCorrect));
			return result;
		}
	}
}
