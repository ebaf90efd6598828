/*
 * Drawing-specific model that owns the toolbox and the selected tool id, and exposes the active
 * document as a DrawingDocument. When the model starts, every tool in every container of the
 * toolbox is bound to this model, and ReleaseTools walks the same two levels to release them. When
 * a document starts, the model replays select commands for tool container, tool, both colors and
 * layer, so the document begins with a defined selection and the views receive matching output
 * commands.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
    using Core.V1.Frameworks.MonoMVC;

    public class DrawingModel : Model
    {
        public DrawingModel()
        {
        }

        public int maxLayerNumber { get; set; }

        public TextureFillInfoContainer textureFillInfoContainer { get; set; }

        public ToolBox toolbox { get; set; }

        public int selectedToolId { get; set; }

        public DrawingDocument GetDrawingDocument()
        {
            // The as cast yields null when the active document is not a DrawingDocument, and the
            // commands in this namespace dereference the result directly.
            return activeDocument as DrawingDocument;
        }

        public override List<OutputCommand> GetStartModelCommands()
        {
            var startCommandList = base.GetStartModelCommands();

            InitTools();

            return startCommandList;
        }

        private void InitTools()
        {
            foreach (var tool in toolbox.children.Values)
            {
                foreach (var subTool in tool.children.Values)
                {
                    // Entries two levels down in the toolbox are expected to be Tool instances,
                    // since the cast result is used without a check.
                    var t = subTool as Tool;
                    t.InitWithModel(this);
                }
            }
        }


        public void ReleaseTools()
        {
            foreach (var tool in toolbox.children.Values)
            {
                foreach (var subTool in tool.children.Values)
                {
                    var t = subTool as Tool;
                    t.Release();
                }
            }
        }


        public override List<OutputCommand> GetStartDocumentCommands()
        {
            var document = GetDrawingDocument();
            var startDocCommands = base.GetStartDocumentCommands();

            startDocCommands.Add(new UpdateLayersListOC(document.selectedLayerId, document.layers));


            // int.MinValue is negative, so both commands fall back to the lowest id: first the
            // container, then the tool inside it. This order matters because SelectToolIC looks
            // the tool up in the current container.
            startDocCommands.AddRange(new SelectToolContainerIC(int.MinValue).Invoke(this));
            startDocCommands.AddRange(new SelectToolIC(int.MinValue).Invoke(this));

            // Index 1 is the secondary slot and 0 the primary, so the secondary becomes red and
            // the primary blue; being set last, index 0 also leaves the palette's ActiveColorId at
            // 0.
            startDocCommands.AddRange(new SelectColorIC(1,Color.red).Invoke(this));
            startDocCommands.AddRange(new SelectColorIC(0,Color.blue).Invoke(this));

            // int.MaxValue makes SelectLayerIC select the highest layer id.
            startDocCommands.AddRange(new SelectLayerIC(int.MaxValue).Invoke(this));

            return startDocCommands;
        }


        /// <summary>
        /// The tool is looked up only in the currently selected container, so a selectedToolId from
        /// another container resolves to whatever has that id here, or to nothing.
        /// </summary>
        public Tool GetActiveTool()
        {
            return toolbox.GetCurrentTools().GetById(selectedToolId);
        }
        public override Type GetRecomendedDocumentType()
        {
            return typeof(DrawingDocument);
        }
    }
}
