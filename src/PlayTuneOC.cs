/*
 * Carries a song entry to listeners. Execute does nothing and returns 0.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.SubjectPagesKeyboard.V1.JSON;

public class PlayTuneOC : OutputCommand
{
	private JsonSongInfo m_musicEntry;
	public JsonSongInfo MusicEntry { get { return m_musicEntry; } }

	public PlayTuneOC(JsonSongInfo musicEntry)
	{
		m_musicEntry = musicEntry;
	}
	
	protected override float Execute(View view)
	{		
		return 0f;
	}
}
