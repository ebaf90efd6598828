/*
 * Command that changes the active document's level difficulty. When the requested level differs
 * from the current one, it emits a SetLevelDifficultyOC with the new level and the document's
 * level count, followed by the model's own commands for that change; it does not write
 * currentLevelDifficulty itself.
 */
using System.Collections.Generic;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    public class SetLevelDifficultyIC : InputCommand
    {
        public SetLevelDifficultyIC()
        {
        }

        public SetLevelDifficultyIC(int levelDifficulty)
        {
            this.levelDifficulty = levelDifficulty;
        }

        public int levelDifficulty { get; set; }

        protected override List<OutputCommand> Execute(Model model)
        {
                var result = new List<OutputCommand>();

                // Asking for the level that is already current returns an empty list, so repeating
                // the command has no effect.
                if (model.activeDocument.currentLevelDifficulty != levelDifficulty)
                {
                    result.Add(new SetLevelDifficultyOC(levelDifficulty, model.activeDocument.levelDifficultiesCount));
                    result.AddRange(model.GetChangeLevelDifficultyCommands(levelDifficulty));
                }
                return result;
        }
    }
}
