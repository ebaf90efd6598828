/*
 * Input command that, for a KeyboardModel, emits a single PlayTuneOC carrying the stored song
 * info. Any other model yields an empty list, and the command is never kept in history.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.SubjectPagesKeyboard.V1.JSON;

public class PlayTuneIC : InputCommand
{
    private JsonSongInfo m_musicEntry;

    public PlayTuneIC(JsonSongInfo musicEntry)
    {
        m_musicEntry = musicEntry;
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
            outputCommands.Add(new PlayTuneOC(m_musicEntry));
            return outputCommands;
        }
        return new List<OutputCommand>();
    }
}
