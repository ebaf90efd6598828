/*
 * Turns the isLeftHand flag into a SwapHandOC without changing the model. It keeps the default
 * IsCommandForHistory, so it enters the undo history.
 */
using System.Collections.Generic;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    public class SwapHandIC : InputCommand
    {
        public SwapHandIC()
        {
        }

        public SwapHandIC(bool isLeftHand)
        {
            this.isLeftHand = isLeftHand;
        }

        public bool isLeftHand { get; set; }

        protected override List<OutputCommand> Execute(Model model)
        {
            var result = new List<OutputCommand>();
            result.Add(new SwapHandOC(isLeftHand));
            return result;
        }
    }
}
