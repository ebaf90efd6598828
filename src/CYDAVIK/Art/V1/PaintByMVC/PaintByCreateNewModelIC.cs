/*
 * Builds a new PaintByModel capped at 50 layers, at beginner difficulty, with a toolbox holding a
 * single bucket tool. It returns the commands from that model's GetStartModelCommands; the old
 * model is not read.
 */
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Art.V1.PaintByMVC
{
    public class PaintByCreateNewModelIC : CreateNewDrawingModelIC
    {
        public PaintByCreateNewModelIC()
        {

        }

        protected override List<OutputCommand> Execute(Model oldModel)
        {
            PaintByModel newModel = new PaintByModel();
            newModel.maxLayerNumber = 50;
            InitDefaultTool(newModel);
            newModel.difficulty = LevelDifficulty.BEGINER;
            return newModel.GetStartModelCommands();
        }

        /// <summary>
        /// Replaces any existing toolbox with one container, id 0, holding a BucketTool with id 0,
        /// and selects that container.
        /// </summary>
        public override void InitDefaultTool(DrawingModel model)
        {
            model.toolbox = new ToolBox();

            ToolContainer container = new ToolContainer();
            container.id = 0;

            BucketTool tool = new BucketTool();
            tool.id = 0;

            container.Add(tool);
            model.toolbox.Add(container);
            model.toolbox.selectedToolContainerId = 0;
        }
    }
}
