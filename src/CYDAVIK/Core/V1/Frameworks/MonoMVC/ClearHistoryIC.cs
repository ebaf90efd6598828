/*
 * Empties the active document's undo history and sends the emptied list to the view. Its
 * IsCommandForHistory returns false, so Model does not record it in the history it clears.
 */
using System.Collections.Generic;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    public class ClearHistoryIC : InputCommand
    {
        public ClearHistoryIC()
        {
        }

        public override bool IsCommandForHistory()
        {
            return false;
        }

        protected override List<OutputCommand> Execute(Model model)
        {
            var document = model.activeDocument;
            // A pointer of -1 means nothing is left to undo, and UndoIC checks for that before
            // indexing.
            document.historyPointer = -1;
            document.history.Clear();

            var result = new List<OutputCommand>();
            result.Add(new UpdateHistoryOC(document.history, document.historyPointer));

            return result;
        }

        protected override List<OutputCommand> UnExecute(Model model)
        {
            return new List<OutputCommand>();
        }
    }
}
