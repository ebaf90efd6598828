using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using UnityEngine;

using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Doodle;

// Model is a class which only stores the documents, and all the documents structure. 
// Along with this it receives new change in commands from the controller and process them into documents.
// This uses the similar structure for all the modules in Art Activity.
namespace CYDAVIK.Art.V1.PaintByMVC
{
    public class PaintByModel : DrawingModel
    {
        private const int PRIMARY_COLOR = 0;
        private const int TOOL_INDEX = 0;
        private const int MAX_DIFFICULTY = 3;

        public LevelDifficulty difficulty { get; set; }

        public PaintByDocument GetPaintBytDocument()
        {
            return activeDocument as PaintByDocument;
        }

        public override List<OutputCommand> GetStartDocumentCommands()
        {
            PaintByDocument paintByDocument = GetPaintBytDocument();

            List<OutputCommand> returnCommands = base.GetStartDocumentCommands();

            paintByDocument.layers = paintByDocument.GetCurrentLevel().layers;          //In architecture only one file can send new layers, controller can only send SElectPalette and Save OC
            paintByDocument.palette = paintByDocument.GetCurrentLevel().palette;
            paintByDocument.levelDifficultiesCount = MAX_DIFFICULTY;

            returnCommands.Add(new PaintByShowLevelInfoOC(paintByDocument.level, paintByDocument.width, paintByDocument.height));
            returnCommands.Add(new SelectPaletteOC(paintByDocument.palette));
            returnCommands.AddRange(new SelectToolIC(TOOL_INDEX).Invoke(this));
            returnCommands.AddRange(new SelectColorIC(PRIMARY_COLOR, paintByDocument.palette.GetById(PRIMARY_COLOR).color).Invoke(this));

            return returnCommands;
        }
    }
}
