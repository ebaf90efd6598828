using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;
using System;

[Serializable]
public class KeyboardModel : Model
{	
	private Dictionary<string, NoteAudio> m_soundNotes;
	public Dictionary<string, NoteAudio> SoundNotes
	{
		get { return m_soundNotes; }
		set { m_soundNotes = value; }
	}

	// the editor needs audio clips because it does not have the webservices.
	private Dictionary<string, AudioClip> m_soundNotesEditor;
	public Dictionary<string, AudioClip> SoundNotesEditor
	{
		get { return m_soundNotesEditor; }
		set { m_soundNotesEditor = value; }
	}

}
