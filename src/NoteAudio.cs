/// <summary>
/// Wraps one sound id and returns it unchanged from GetAvailableSoundId.
/// </summary>
public class NoteAudio 
{	
	private string m_soundId = null;

	public NoteAudio(string soundId) 
	{		
		m_soundId = soundId;
	}

	public string GetAvailableSoundId()
	{	
		return m_soundId;
	}

}
