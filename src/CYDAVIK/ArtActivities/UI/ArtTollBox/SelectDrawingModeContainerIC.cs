using System;
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Doodle;

namespace CYDAVIK.ArtActivities.UI.ArtTollBox
{

    /// <summary>
    /// Select a drawing mode tool container.
    /// </summary>
    public class SelectDrawingModeContainerIC : InputCommand
    {
        #region PROPERTIES

        public int toolContainerId { get; set; }
        public int oldToolContainerId { get; set; }

        #endregion

        #region PUBLIC METHODS
        /// <summary>
        /// Constructor
        /// </summary>
        public SelectDrawingModeContainerIC()
            : base()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="toolIndex">Tool container id.</param>
        public SelectDrawingModeContainerIC(int toolIndex)
            : base()
        {
            this.toolContainerId = toolIndex;
        }
        #endregion

        #region COMMON PUBLIC METHODS
        /// <summary>
        /// Returns the string representation of this instance.
        /// </summary>
        public override string ToString()
        {
            return String.Format("{0}:{1}",
                                 this.GetType().Name,
                                 this.toolContainerId);
        }

        /// <summary>
        /// Execute the specified model.
        /// </summary>
        protected override List<OutputCommand> Execute(Model modelBase)
        {
            DrawingModel model = modelBase as DrawingModel;
            ToolBox tools = model.toolbox;

            // Save the old tool box index.
            this.oldToolContainerId = tools.selectedToolContainerId;
            // Set new toolbox.
            tools.selectedToolContainerId = this.toolContainerId;

            var commands = new List<OutputCommand>();
            commands.Add(new SelectDrawingModeContainerOC(model.toolbox.GetCurrentTools(), tools.GetChildrenIds()));
            return commands;
        }

        /// <summary>
        /// UnExecute the specified model.
        /// </summary>
        protected override List<OutputCommand> UnExecute(Model modelBase)
        {
            DrawingModel model = modelBase as DrawingModel;
            ToolBox tools = model.toolbox;
            tools.selectedToolContainerId = this.oldToolContainerId;

            var commands = new List<OutputCommand>();
            commands.Add(new SelectDrawingModeContainerOC(model.toolbox.GetCurrentTools(), tools.GetChildrenIds()));
            return commands;
        }
        #endregion
    }
}
