/*
 * Undoable command that sets the model's selected tool id within the toolbox's current container.
 * A missing toolbox, a missing current container or an unknown tool id is logged and produces no
 * output, and a negative id picks the container's lowest id. Execute and undo both send a
 * SelectToolOC with the active tool and the ids of the tools in its container.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;


namespace CYDAVIK.Core.V1.Doodle
{
    public class SelectToolIC : InputCommand
    {
        public SelectToolIC()
        {
        }

        public SelectToolIC(int toolIndex)
        {
            toolId = toolIndex;
        }

        /// <summary>
        /// toolId>=0 select tool with selectedToolId=toolId in current tool container
        /// toolId<0 select min id from current tool container
        /// </summary>
        public int toolId { get; set; }

        public int oldToolId { get; set; }

        public override string ToString()
        {
            return string.Format("{0}:{1}", GetType().Name, toolId);
        }

        protected override List<OutputCommand> Execute(Model modelBase)
        {
            var model = modelBase as DrawingModel;
            var result = new List<OutputCommand>();
            if (model.toolbox == null)
            {
                UnityEngine.Debug.LogError("You try to set tool in toolbox but toolbox is null");
                return result;
            }

            if (model.toolbox.GetCurrentTools() == null)
            {
                UnityEngine.Debug.LogError("You try to set tool in toolbox but toolcontainer is null");
                return result;
            }

            var toolContainer = model.toolbox.GetCurrentTools();
            // The previous id is saved before the target is validated, so it is recorded even when
            // Execute then finds no tool.
            oldToolId = model.selectedToolId;


            // Resolution depends on the current container, so SelectToolContainerIC has to run
            // first when both change, as at DrawingModel's document start.
            if (toolId < 0)
            {
                toolId = toolContainer.GetMinId();
            }

            var tool = toolContainer.GetById(toolId);
            if (tool == null)
            {
                UnityEngine.Debug.LogError("You try to set tool in toolbox but tool is not found");
                return result;
            }

            model.selectedToolId = toolId;
            // GetActiveTool reads selectedToolId, so the id is assigned on the line above before
            // the output is built.
            result.Add(new SelectToolOC(model.GetActiveTool(), toolContainer.GetChildrenIds()));
            return result;
        }

        protected override List<OutputCommand> UnExecute(Model modelBase)
        {
            var model = (modelBase as DrawingModel);
            var toolContainer = model.toolbox.GetCurrentTools();
            // Undo resolves the tool against whichever container is current at undo time.
            model.selectedToolId = oldToolId;
            var result = new List<OutputCommand>();
            result.Add(new SelectToolOC(model.GetActiveTool(), toolContainer.GetChildrenIds()));
            return result;
        }
    }
}
