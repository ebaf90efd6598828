using System;
using System.Collections.Generic;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// Makes a new empty document of the model's recommended type the active one, with a fresh
    /// history. It is not recorded in the history it creates.
    /// </summary>
    public class CreateNewDocumentIC : InputCommand
    {
        public CreateNewDocumentIC()
        {
        }

        public override bool IsCommandForHistory()
        {
            return false;
        }

        protected override List<OutputCommand> Execute(Model model)
        {
            var document = Activator.CreateInstance(model.GetRecomendedDocumentType()) as Document;
            document.InitHistory();
            model.activeDocument = document;

            return model.GetStartDocumentCommands();
        }
    }
}
