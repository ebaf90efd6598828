/*
 * Undoable command that exchanges the document's primary and secondary colors through a temporary
 * and reports both slots with SelectColorOC, index 0 first and then index 1.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
    public class SwapColorIC : InputCommand
    {
        public SwapColorIC()
        {
        }

        public override string ToString()
        {
            return string.Format("{0}", GetType().Name);
        }

        protected override List<OutputCommand> Execute(Model modelBase)
        {
            var model = modelBase as DrawingModel;
            var document = model.GetDrawingDocument();
            var swapColor = document.primaryColor;

            document.primaryColor = document.secondaryColor;
            document.secondaryColor = swapColor;


            var result = new List<OutputCommand>();
            result.Add(new SelectColorOC(0, document.primaryColor));
            result.Add(new SelectColorOC(1, document.secondaryColor));
            return result;
        }

        /// <summary>
        /// Swapping is its own inverse, so undo runs Execute again; swapping red and blue twice
        /// restores the original pair.
        /// </summary>
        protected override List<OutputCommand> UnExecute(Model model)
        {
            return Execute(model);
        }
    }
}
