/*
 * Carries a sound id and a clip to listeners. Execute does nothing and returns 0.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

public class PlayNoteOC : OutputCommand
{
	private string m_soundId;
	public string SoundId
	{
		get { return m_soundId; }
	}

	private UnityEngine.AudioClip m_audioClip;
	public UnityEngine.AudioClip AudioClip
	{
		get { return m_audioClip; }
	}

	public PlayNoteOC(string soundId, UnityEngine.AudioClip audioClip)
    {
		m_soundId = soundId;
		m_audioClip = audioClip;
	}

	/// <summary>
	/// KeyboardView.HandleOC reads only SoundId.
	/// </summary>
	protected override float Execute(View view)
	{		
		return 0f;
	}
}
