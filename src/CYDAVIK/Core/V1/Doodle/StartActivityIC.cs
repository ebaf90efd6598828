using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// Shows the model's active document: StartActivityOC (the views build it) followed by the
	/// model's start-of-document commands.
	/// </summary>
	public class StartActivityIC : InputCommand
	{
		public StartActivityIC()
		{
		}

		public override bool IsCommandForHistory()
		{
			return false;
		}

		protected override List<OutputCommand> Execute(Model model)
		{
			var result = new List<OutputCommand>();
			result.Add(new StartActivityOC(model.activeDocument));
			result.AddRange(model.GetStartDocumentCommands());
			return result;
		}
	}

	/// <summary>The user finished the activity: EndActivityOC tells the views and the controllers.</summary>
	public class EndActivityIC : InputCommand
	{
		public EndActivityIC()
		{
		}

		public override bool IsCommandForHistory()
		{
			return false;
		}

		protected override List<OutputCommand> Execute(Model model)
		{
			var result = new List<OutputCommand>();
			result.Add(new EndActivityOC());
			if (model != null) {
				result.AddRange(model.GetEndDocumentCommands());
			}
			return result;
		}
	}
}
