/*
 * Input command that, for a KeyboardModel, emits one ShowLabelsOC with the stored on/off flag. Any
 * other model yields an empty list; the command is not kept in history.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

public class ShowLabelsIC :  InputCommand
{

    private bool m_on;

    public ShowLabelsIC(bool on)
    {
        m_on = on;
    }

    public override bool IsCommandForHistory()
    {
        return false;
    }

    protected override List<OutputCommand> Execute(Model model)
    {
        if (model is KeyboardModel)
        {
            List<OutputCommand> outputCommands = new List<OutputCommand>();
            outputCommands.Add(new ShowLabelsOC(m_on));
            return outputCommands;
        }
        return new List<OutputCommand>();
    }
}
