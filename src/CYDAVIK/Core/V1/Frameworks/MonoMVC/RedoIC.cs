/*
 * Re-executes the history entry just after historyPointer, advances the pointer, and appends an
 * UpdateHistoryOC with the new state. It never enters the history itself.
 */
using System.Collections.Generic;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    public class RedoIC : InputCommand
    {
        public RedoIC()
        {
        }

        public override bool IsCommandForHistory()
        {
            return false;
        }

        protected override List<OutputCommand> Execute(Model model)
        {
            var document = model.activeDocument;
            // Nothing to redo when the pointer is on the last entry. Example: with 3 entries and
            // pointer 0, the pointer becomes 1 and entry 1 is invoked again.
            if (document.historyPointer == document.history.Count - 1)
                return new List<OutputCommand>();

            document.historyPointer += 1;
            var lastcommand = document.history[document.historyPointer];

            var resultOutputIC = lastcommand.Invoke(model);
            resultOutputIC.Add(new UpdateHistoryOC(document.history, document.historyPointer));

            return resultOutputIC;
        }

        protected override List<OutputCommand> UnExecute(Model model)
        {
            return new List<OutputCommand>();
        }
    }
}
