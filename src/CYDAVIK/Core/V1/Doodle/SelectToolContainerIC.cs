/*
 * Undoable command that selects which tool container of the model's toolbox is current. A negative
 * id falls back to the toolbox's lowest id. A null toolbox or an unknown id is logged and leaves
 * the selection unchanged, with no output. On success and on undo it emits a SelectToolContainerOC
 * carrying the tools of the now current container and the ids of all containers.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;


namespace CYDAVIK.Core.V1.Doodle
{
    public class SelectToolContainerIC : InputCommand
    {
        public SelectToolContainerIC()
        {
        }

        public SelectToolContainerIC(int toolIndex)
        {
            toolContainerId = toolIndex;
        }

        /// <summary>
        /// toolContainerId>=0 select tool container with selectedToolContainerId=toolContainerId
        /// toolContainerId<0 select min id from toolbox
        /// </summary>
        public int toolContainerId { get; set; }

        public int oldToolContainerId { get; set; }

        public override string ToString()
        {
            return string.Format("{0}:{1}", GetType().Name, toolContainerId);
        }

        protected override List<OutputCommand> Execute(Model modelBase)
        {
           
            var model = modelBase as DrawingModel;
            var result = new List<OutputCommand>();
            var toolbox = model.toolbox;
            if (model.toolbox == null)
            {
                UnityEngine.Debug.LogError("You try to set tool in toolbox but toolbox is null");
                return result;
            }
            // The resolved id replaces the field, so a redo reselects the same container;
            // DrawingModel passes int.MinValue at document start to land here.
            if (toolContainerId < 0)
            {
                toolContainerId = toolbox.GetMinId();
            }
            if (model.toolbox.GetById(toolContainerId) == null)
            {
                UnityEngine.Debug.LogError("You try to set tool in toolbox but toolcontainer is null toolContainerId= " + toolContainerId);
                return result;
            }

            // The old id is recorded only once the new one is known to exist.
            oldToolContainerId = toolbox.selectedToolContainerId;
            toolbox.selectedToolContainerId = toolContainerId;
            // GetCurrentTools is read after the id changes, so the output carries the newly
            // selected container.
            result.Add(new SelectToolContainerOC(model.toolbox.GetCurrentTools(), toolbox.GetChildrenIds()));
            return result;
        }

        protected override List<OutputCommand> UnExecute(Model modelBase)
        {
            var model = (modelBase as DrawingModel);
            var toolbox = model.toolbox;
            // Undo restores the recorded id without repeating the checks Execute makes.
            toolbox.selectedToolContainerId = oldToolContainerId;
            var result = new List<OutputCommand>();
            result.Add(new SelectToolContainerOC(model.toolbox.GetCurrentTools(), toolbox.GetChildrenIds()));
            return result;
        }
    }
}
