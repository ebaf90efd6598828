/*
 * Builds the art activity's toolbox when a new drawing model is created. InitDefaultTool replaces
 * model.toolbox with five containers, ids 0 to 4: freehand tools, a thin pencil, line tools,
 * shapes, and a masked fill container added by the base class. Tool ids are only unique inside a
 * container, so one number names different tools in different containers. LinePanel and ShapePanel
 * send a button's array index as the tool id, so their button order has to follow the ids below.
 * Container 4 is selected at the end.
 */
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.ArtActivities.UI
{
    /// <summary>
    /// Create new drawing model.
    /// </summary>
    public class CreateNewDrawingModelArtToolboxIC : CreateNewDrawingModelIC
    {
        /// <summary>
        /// Public so other code can name the masked fill container; it is also the container
        /// selected once setup ends.
        /// </summary>
        public const int TOOL_CONTAINER_ID_MASKED_FILL = 4;

        /// <summary>
        /// Shape tool ids, used only in container 3.
        /// </summary>
        private const int SQUARE_TOOL_ID = 0;
        private const int RECTANGLE_TOOL_ID = 1;
        private const int CIRCLE_TOOL_ID = 2;
        private const int OVAL_TOOL_ID = 3;
        private const int RHOMB_TOOL_ID = 4;
        private const int TRIANGLE_TOOL_ID = 5;
        private const int TRAPEZE_TOOL_ID = 6;
        private const int STAR_TOOL_ID = 7;
        private const int ROUNDED_STAR_TOOL_ID = 8;
        private const int BIG_STAR_TOOL_ID = 9;
        private const int FLOWER_BIG_PETALS__TOOL_ID = 10;

        /// <summary>
        /// Freehand tool ids for container 0; no tool here takes ids 6 to 8, so the textured brush
        /// sits at 9.
        /// </summary>
        private const int PENCIL_TOOL_ID = 0;
        private const int THIN_MARKER_ID = 1;
        private const int BRUSH_TOOL_ID = 2;
        private const int THICK_MARKER_TOOL_ID = 3;
        private const int CRAYON_TOOL_ID = 4;
        private const int ERASER_TOOL_ID = 5;
        private const int TEXTURED_BRUSH_TOOL_ID = 9;

        private const int TEXT_PENCIL_TOOL_ID = 0;

        private const int LINE_TOOL_0_ID = 0;
        private const int LINE_TOOL_1_ID = 1;
        private const int LINE_TOOL_2_ID = 2;
        private const int LINE_TOOL_3_ID = 3;
        private const int LINE_TOOL_4_ID = 4;
        private const int LINE_TOOL_5_ID = 5;
        private const int LINE_TOOL_6_ID = 6;
        private const int LINE_TOOL_7_ID = 7;
        private const int LINE_TOOL_8_ID = 8;
        /// <summary>
        /// Each of containers 0 to 3 gets an eraser with this id, so selecting tool 15 yields an
        /// eraser in any of them.
        /// </summary>
        private const int INPUT_TEXT_ERASER_TOOL_ID = 15;

        #region PUBLIC METHODS
        /// <summary>
        /// Constructor
        /// </summary>
        public CreateNewDrawingModelArtToolboxIC()
            : base()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="width">Width.</param>
        /// <param name="height">Height.</param>
        public CreateNewDrawingModelArtToolboxIC(int width, int height)
            : base(width, height)
        {
            this.width = width;
            this.height = height;
        }
        #endregion

        #region COMMON PUBLIC METHODS
        public override void InitDefaultTool(DrawingModel model)
        {
            // A new ToolBox discards any earlier containers and selection state on the model.
            model.toolbox = new ToolBox();

            //--- pencil container
            ToolContainer cont = new ToolContainer();
            // Container ids are what SelectDrawingModeContainerIC stores in
            // selectedToolContainerId, so they must stay 0 to 4 as set here.
            cont.id = 0;
            model.toolbox.Add(cont);
            cont.Add(new PencilWithMasking(PENCIL_TOOL_ID, 1, 1.0f, false));
            cont.Add(new FeltTipWithMasking(THIN_MARKER_ID, 2, 1.0f, false));
            cont.Add(new BrushWithMasking(BRUSH_TOOL_ID, 30, 0.4f, false));
            // The thick marker is another BrushWithMasking, differing from the brush at id 2 only
            // in its numeric arguments.
            cont.Add(new BrushWithMasking(THICK_MARKER_TOOL_ID, 12, 100.0f, false));
            cont.Add(new CrayonWithMasking(CRAYON_TOOL_ID, 2, 1.0f, false));
            // Passes INPUT_TEXT_ERASER_TOOL_ID as its second argument, the same value the id-15
            // erasers pass.
            cont.Add(new EraserWithMasking(ERASER_TOOL_ID, INPUT_TEXT_ERASER_TOOL_ID, 0.7f));
            cont.Add(new EraserWithMasking(INPUT_TEXT_ERASER_TOOL_ID, INPUT_TEXT_ERASER_TOOL_ID, 0.5f));

            // The result of Find() is used directly, so a ToolMasksController must exist in the
            // scene before the model is created.
            var maskTexture = ToolMasksController.Find().opacityMask;
            cont.Add(new CircleBrushTexturedTool(TEXTURED_BRUSH_TOOL_ID, 18, 0.75f, maskTexture));

            //--- line tool container
            ToolContainer lineToolsC = new ToolContainer();
            lineToolsC.id = 1;
            model.toolbox.Add(lineToolsC);
            // Shares id 0 with the pencil in container 0 but is a BrushWithMasking of size 1.
            lineToolsC.Add(new BrushWithMasking(TEXT_PENCIL_TOOL_ID, 1, 1.0f, false));
            lineToolsC.Add(new EraserWithMasking(INPUT_TEXT_ERASER_TOOL_ID, INPUT_TEXT_ERASER_TOOL_ID, 0.5f));

            //line toolbox
            ToolContainer lineTb = new ToolContainer();
            lineTb.id = 2;
            model.toolbox.Add(lineTb);
            // Solid lines take ids 0 to 5 with second arguments 12, 9, 7, 5, 2 and 1; LinePanel's
            // m_linesList index 0 therefore selects the first of these.
            lineTb.Add(new LineTool(LINE_TOOL_0_ID, 12, 100.0f));
            lineTb.Add(new LineTool(LINE_TOOL_1_ID, 9, 100.0f));
            lineTb.Add(new LineTool(LINE_TOOL_2_ID, 7, 100.0f));
            lineTb.Add(new LineTool(LINE_TOOL_3_ID, 5, 100.0f));
            lineTb.Add(new LineTool(LINE_TOOL_4_ID, 2, 100.0f));
            lineTb.Add(new LineTool(LINE_TOOL_5_ID, 1, 100.0f));

            // Adding dashline tools.
            lineTb.Add(new DashLineTool(LINE_TOOL_6_ID, 7, 10.0f, 13.0f, 13.0f));
            lineTb.Add(new DashLineTool(LINE_TOOL_7_ID, 5, 10.0f, 10.0f, 10.0f));

            // Adding dotted line tools.
            lineTb.Add(new DotLineTool(LINE_TOOL_8_ID, 1, 6.0f, 1.0f, 6.0f));
            // The line container's eraser, reachable with id 15 like the others.
            lineTb.Add(new EraserWithMasking(INPUT_TEXT_ERASER_TOOL_ID, INPUT_TEXT_ERASER_TOOL_ID, 0.5f));

            //
            // Shapes toolbox.
            //
            ToolContainer shapesTb = new ToolContainer();
            shapesTb.id = 3;
            model.toolbox.Add(shapesTb);

            // The square is a four-sided NgoneTool turned by π/4, and the triangle below is a
            // three-sided one turned by π/2; ShapePanel's button index n selects the tool with id
            // n.
            shapesTb.Add(new NgoneTool(SQUARE_TOOL_ID, 3, Mathf.PI / 4.0f, true, true, 4, 3.0f));
            shapesTb.Add(new RectangleTool(RECTANGLE_TOOL_ID, 3, 0.0f, true, true, 1.0f, 0.6f, 3.0f));
            shapesTb.Add(new CircleTool(CIRCLE_TOOL_ID, 3, true, true, 64, 3.0f));
            shapesTb.Add(new OvalTool(OVAL_TOOL_ID, 3, false, true, 64, 0.4f, 3.0f));
            shapesTb.Add(new Parallelogram(RHOMB_TOOL_ID, 3, 0.0f, true, true, 0.6f, 3.0f));
            shapesTb.Add(new NgoneTool(TRIANGLE_TOOL_ID, 3, Mathf.PI / 2.0f, true, true, 3, 3.0f));
            shapesTb.Add(new Trapeze(TRAPEZE_TOOL_ID, 3, 0.0f, true, true, 0.6f, 1.0f, 0.6f, 3.0f));
            // STAR and BIG_STAR share every argument except 0.4f against 0.6f.
            shapesTb.Add(new StarTool(STAR_TOOL_ID, 3, 0.9377889f, true, true, 5, 0.4f, 3.0f));
            shapesTb.Add(new Star5Tool(ROUNDED_STAR_TOOL_ID, 3, 0.1f * Mathf.PI, true, true, 5, 0.4f, 3.0f));
            shapesTb.Add(new StarTool(BIG_STAR_TOOL_ID, 3, 0.9377889f, true, true, 5, 0.6f, 3.0f));
            shapesTb.Add(new FlowerEightBigPetalTool(FLOWER_BIG_PETALS__TOOL_ID, 3, 0.1f * Mathf.PI, true, true, 5, 0.4f, 3.0f));
            shapesTb.Add(new EraserWithMasking(INPUT_TEXT_ERASER_TOOL_ID, INPUT_TEXT_ERASER_TOOL_ID, 0.5f));
            // The base-class helper adds the fifth container under TOOL_CONTAINER_ID_MASKED_FILL.
            AddTexturingToolContainer(model, TOOL_CONTAINER_ID_MASKED_FILL);

            // The literal 4 equals TOOL_CONTAINER_ID_MASKED_FILL, so masked fill starts selected;
            // changing the constant alone would not change this line.
            model.toolbox.selectedToolContainerId = 4;
        }
        #endregion
    }
}
