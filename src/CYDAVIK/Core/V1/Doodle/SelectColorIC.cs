/*
 * Undoable command that sets the primary color (index 0) or the secondary color (any other index),
 * keeping the replaced color and the palette's previous active id for undo. Execute also creates a
 * one-entry palette when the document has none, and marks the chosen index as active. Each
 * direction emits one SelectColorOC for the slot that changed.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
    public class SelectColorIC : InputCommand
    {
        public SelectColorIC()
        {
        }

        public SelectColorIC(int colorIndex, Color newColor)
        {
            this.colorIndex = colorIndex;
            this.newColor = newColor;
        }

        public int colorIndex { get; set; }
        public Color newColor { get; set; }
        public Color oldColor { get; set; }
        /// <summary>
        /// Null when the document had no palette before Execute, in which case undo leaves
        /// ActiveColorId as Execute set it on the palette it created.
        /// </summary>
        private int? oldActiveColorId;

        public override string ToString()
        {
            // Each channel is scaled from 0–1 to 0–255 and truncated, so a red of 0.5 prints as
            // 127.
            return string.Format("SelectColor {0}:({1},{2},{3})", colorIndex, (int) (newColor.r*255),
                (int) (newColor.g*255), (int) (newColor.b*255));
        }

        protected override List<OutputCommand> Execute(Model modelBase)
        {
            var model = modelBase as DrawingModel;
            var document = model.GetDrawingDocument();

            // Any index other than 0 goes to the secondary color, so index 1 and index 5 behave
            // the same.
            if (colorIndex == 0)
            {
                oldColor = document.primaryColor;
                document.primaryColor = newColor;
            }
            else
            {
                oldColor = document.secondaryColor;
                document.secondaryColor = newColor;
            }
            // Read before the palette may be created, so it is null exactly when the document
            // started without a palette.
            oldActiveColorId = document.palette != null ? (int?) document.palette.ActiveColorId : null;
            if (document.palette == null)
            {
                // A new palette gets a single entry for this index and color; later calls on an
                // existing palette add no entries.
                document.palette = new ColorInfoContainer();
                document.palette.Add(new ColorInfo(colorIndex,newColor));
            }
            if (document.palette != null) document.palette.ActiveColorId = colorIndex;
            var result = new List<OutputCommand>();
            result.Add(new SelectColorOC(colorIndex, newColor));
            return result;
        }

        protected override List<OutputCommand> UnExecute(Model modelBase)
        {
            var model = modelBase as DrawingModel;
            var document = model.GetDrawingDocument();

            if (colorIndex == 0)
            {
                document.primaryColor = oldColor;
            }
            else
            {
                document.secondaryColor = oldColor;
            }
            // A palette created by Execute stays in place on undo; only a previously recorded
            // active id is restored.
            if (document.palette != null && oldActiveColorId.HasValue)
                document.palette.ActiveColorId = oldActiveColorId.Value;


            var result = new List<OutputCommand>();
            result.Add(new SelectColorOC(colorIndex, oldColor));
            return result;
        }
    }
}
