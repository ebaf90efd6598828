using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>The model's tool containers (pencils, lines, shapes, fills...), one of them selected.</summary>
	public class ToolBox : SerializableContainer<ToolContainer>
	{
		public ToolBox() : base()
		{
		}

		public int selectedToolContainerId { get; set; }

		public ToolContainer GetCurrentTools()
		{
			return GetById(selectedToolContainerId);
		}
	}

	/// <summary>One group of tools of the tool box.</summary>
	public class ToolContainer : SerializableContainer<Tool>
	{
		public ToolContainer() : base()
		{
		}
	}
}
