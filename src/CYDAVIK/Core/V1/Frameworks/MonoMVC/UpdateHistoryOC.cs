/*
 * Carries the document's history list and pointer to the view. The list is stored by reference, so
 * later changes to the document's history show through it. Execute itself does nothing.
 */
using System.Collections.Generic;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    public class UpdateHistoryOC : OutputCommand
    {
        public UpdateHistoryOC()
        {
        }

        public UpdateHistoryOC(List<InputCommand> history, int historyPointer, int tick = 0) : base(tick)
        {
            this.history = history;
            this.historyPointer = historyPointer;
        }

        public List<InputCommand> history { get; set; }
        public int historyPointer { get; set; }

        protected override float Execute(View view)
        {
            return 0f;
        }
    }
}
