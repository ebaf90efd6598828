using System.Collections.Generic;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    public partial class InputCommand
    {
        /// <summary>
        /// Does the command's work on the model (Invoke calls it) and returns the output commands
        /// the view plays; a command that changes nothing returns an empty list.
        /// </summary>
        protected virtual List<OutputCommand> Execute(Model model)
        {
            return new List<OutputCommand>();
        }

        /// <summary>
        /// Takes the command's work back (UnInvoke calls it, e.g. from UndoIC) and returns the output
        /// commands that show the restored state.
        /// </summary>
        protected virtual List<OutputCommand> UnExecute(Model model)
        {
            return new List<OutputCommand>();
        }
    }
}
