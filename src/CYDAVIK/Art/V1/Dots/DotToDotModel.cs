/*
 * Prepares the Dot-To-Dot document and builds the command lists that start a stage and change its
 * difficulty. Starting sets up layers, palette and selection, appends the base commands, then runs
 * tool, color, layer and difficulty input commands against this model. Changing difficulty clears
 * the drawing and resets dot progress. Level settings come from the levels container by id, so
 * difficulty values are used as level ids.
 */
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;
using System.Collections.Generic;

namespace CYDAVIK.Art.V1.Dots
{
	/// <summary>
	/// This class use MVC pattern. Use this class to control the game stage and level progress.
	/// </summary>
	public class DotToDotModel : DrawingModel
	{
        /// <summary>
        /// One is subtracted from this at stage start, so a stage starts on level id 0.
        /// </summary>
        private readonly int m_defaultDifficultyLevel = 1;

        public float drawingLineTimeInterval { get; set; }
        public Color lineColor { get; set; }
        public LevelInfoContainer levels { get; set; }
        public ToolBox[] setOfToolbox { get; set; }
        #region Getters

        public DotToDotDocument GetDotToDotDocument()
        {
            // Returns null when the active document is of another type.
            return activeDocument as DotToDotDocument;
        }
        public override List<OutputCommand> GetChangeLevelDifficultyCommands(int levelDifficulty)
        {
            // levelInfo is looked up by the argument, while the click and helper flags below are
            // looked up by doc.currentLevelDifficulty, which is read after this base call.
            List<OutputCommand> commands = base.GetChangeLevelDifficultyCommands(levelDifficulty);
            var controller = DotToDotDrawingController.instance;
            DotToDotDocument doc = activeDocument as DotToDotDocument;
            doc.levelInfo = levels.GetById(levelDifficulty);
            controller.ChangeAutoDrawingState(levels.GetById(doc.currentLevelDifficulty).isClickNeeded);
            // Clears the drawing through the layer-clearing input command (argument -1) without an
            // extra save, resets the command queue and updates the helper circle, so the new
            // difficulty starts over.
            commands.AddRange(new ClearLayerWithoutExtraSavingIC(-1).Invoke(this));
            commands.Add(new ResetCommandQueueOC());
            commands.Add(new UpdateCurrentCircleAroundDotPositionOC(levels.GetById(doc.currentLevelDifficulty).isVisibleDotHelper));
            // Dot progress restarts at the first dot for the new difficulty.
            doc.ResetCurrentDotIndex();
            return commands;
        }
        public override System.Type GetRecomendedDocumentType()
        {
            return typeof(DotToDotDocument);
        }
        /// <summary>
        /// Call this method before stage starting.
        /// </summary>
        public override List<OutputCommand> GetStartDocumentCommands()
        {
            DotToDotDocument doc = activeDocument as DotToDotDocument;

            // Mask layers start hidden on every stage start.
            foreach (SerializableObject sl in doc.layers.children.Values)
            {
                Layer layer = sl as Layer;
                if (layer.isMask)
                {
                    layer.isHided = true;
                }
            }
            // Setup default settings.
            if (doc.palette == null)
            {
                doc.palette = new ColorInfoContainer();
            }

            // Id 0 counts as no selection, so the layer with the highest id is selected instead.
            if (doc.selectedLayerId == 0)
            {
                doc.selectedLayerId = doc.layers.GetMaxId();
            }

            List<OutputCommand> commands = base.GetStartDocumentCommands();

            commands.Add(new SwapHandOC(false));
            commands.Add(new UpdateLayersListOC(doc.selectedLayerId, doc.layers));
            commands.AddRange(new SelectToolContainerIC(int.MinValue).Invoke(this));
            commands.AddRange(new SelectToolIC(int.MinValue).Invoke(this));
            commands.AddRange(new SelectColorIC(0, Color.black).Invoke(this));
            commands.AddRange(new AddLayerIC().Invoke(this));
            commands.AddRange(new SetLevelDifficultyIC(m_defaultDifficultyLevel - 1).Invoke(this));
            doc.levelInfo = levels.GetById(m_defaultDifficultyLevel - 1);
            doc.levelDifficultiesCount = levels.count;
            return commands;
        }
        /// <summary>
        /// This method can return null if such id doesn't exist!
        /// </summary>
        /// <param name="levelIndex">Level id.</param>
        public LevelInfo GetLevelInfo(int levelIndex)
        {
            var levelInfo = levels.GetById(levelIndex);
            return levelInfo;
        }
        #endregion
    }
}
