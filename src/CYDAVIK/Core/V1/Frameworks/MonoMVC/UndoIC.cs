/*
 * Undoes the history entry at historyPointer: moves the pointer back by one, calls UnInvoke on
 * that command, then appends an UpdateHistoryOC. It never enters the history itself.
 */
using System.Collections.Generic;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    public class UndoIC : InputCommand
    {
        public UndoIC()
        {
        }

        public override bool IsCommandForHistory()
        {
            return false;
        }

        protected override List<OutputCommand> Execute(Model model)
        {
            var document = model.activeDocument;
            // Example: with 3 entries and pointer 2, entry 2 is undone and the pointer becomes 1.
            // At -1 nothing is left to undo, and the command sees the pointer already moved back.
            if (document.history.Count == 0 || document.historyPointer == -1)
                return new List<OutputCommand>();
            var last = document.history[document.historyPointer];

            document.historyPointer -= 1;
            var resultOutPutIC = last.UnInvoke(model);

            resultOutPutIC.Add(new UpdateHistoryOC(document.history, document.historyPointer));

            return resultOutPutIC;
        }

        protected override List<OutputCommand> UnExecute(Model model)
        {
            return new List<OutputCommand>();
        }
    }
}
