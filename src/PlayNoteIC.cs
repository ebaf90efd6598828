/*
 * Input command that, for a KeyboardModel, looks up the sound entry for this note and emits one
 * PlayNoteOC with an available sound ID. Any other model yields an empty list.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

public class PlayNoteIC : InputCommand
{
    private string note;

    public PlayNoteIC(string note)
    {
        this.note = note;
    }
	
	public override bool IsCommandForHistory()
	{
		return false;
	}
        
	protected override List<OutputCommand> Execute(Model model)
	{
		if(model is KeyboardModel)
		{
			List<OutputCommand> outputCommands = new List<OutputCommand>();
			var soundId = string.Empty;
			AudioClip clip = null;
			// The key is "Note_" plus the lowercased note, e.g. "C4" becomes "Note_c4"; the clip
			// passed on stays null.
			soundId = (model as KeyboardModel).SoundNotes["Note_"+ note.ToLower()].GetAvailableSoundId();
			outputCommands.Add(new PlayNoteOC(soundId, clip));
			return outputCommands;
		}
		return new List<OutputCommand>();
	}
}
