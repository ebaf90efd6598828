/*
 * Document state for one drawing: canvas size, layers, labels, palette, the two current colors and
 * the selected layer id. GetActiveLayer resolves selectedLayerId against the layer container, and
 * GetDocumentRect returns the canvas bounds starting at the origin.
 */
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
    using Core.V1.Frameworks.MonoMVC;

    public class DrawingDocument : Document
    {
        public DrawingDocument()
        {
        }

        public int width { get; set; }

        public int height { get; set; }

        public LayerContainer layers { get; set; }


        public LabelContainer labels { get; set; }

        public int selectedLayerId { get; set; }

        public ColorInfoContainer palette { get; set; }

        public Color primaryColor { get; set; }

        public Color secondaryColor { get; set; }

        public Layer GetActiveLayer()
        {
            // Returns whatever GetById yields for an id with no matching layer; callers such as
            // SelectDrawingModeIC use the result without a null check.
            return layers.GetById(selectedLayerId);
        }

        public Rect GetDocumentRect()
        {
            return new Rect(0, 0, width, height);
        }
    }
}
