/*
 * Plays a note sound whenever a keyboard key is pressed down. Start adds a PointerDown
 * EventTrigger to each child UIKeyButton, so the sound starts on touch-down rather than on
 * release. The handler builds the id "Note_" plus the key's lowercase note name, for example
 * m_note "C4" gives "Note_c4". It looks that id up in the SoundNotes map that NotesLoader placed
 * on its KeyboardModel and plays the sound through the shared audio controller. HandleOC plays ids
 * from PlayNoteOC commands the same way. The first press in this view's lifetime also logs a
 * single interaction event.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.WebServices.V1;
using UnityEngine;
using CYDAVIK.Core.V1.Utils;
using TMPro;
using CYDAVIK.Analytics.V1;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine.EventSystems;
using CYDAVIK.Core.V1.Forms;
using CYDAVIK.SubjectPagesKeyboard.V1.Audio;

[Serializable]
public class KeyboardView : BindedObject, IListener, IMonoListener<PlayNoteOC>
{	
	/// <summary>
	/// Used only by the AudioClip overload of PlayNote.
	/// </summary>
	public AudioSource m_audioSource;	
	public TextMeshProUGUI m_tunesLabel;	
	/// <summary>
	/// Set in Start by MarketAndLanguage.Initialize. The language keeps en_US until then.
	/// </summary>
	protected MarketLocation m_location;
	protected Core.Localization.LinguaFranca.Runtime.Language m_language = Core.Localization.LinguaFranca.Runtime.Language.en_US;

	public NotesLoader m_NotesLoader;

	/// <summary>
	/// Ensures the interaction event is logged only once per view.
	/// </summary>
	private bool m_HasKeyboardInteractYet = false;

	private readonly string NOTE_PREFIX = "Note_";

	private class KeyButtonInfo
	{
		public UIKeyButton KeyButton;
		public UnityEngine.UI.Button Button;
	}

	public void Start()
	{
		SubcribeButons();	
		LocalizeTunesLabel();
	}

	public float HandleOC(PlayNoteOC command)
	{		
		PlayNote(command.SoundId);
		return 0f;
	}

	[BindedHandlerForButton("KeyButton")]
	public void KeyButtonPressed()
	{
		// The pressed key is found through the EventSystem's current selection, not through the
		// trigger's event data.
		var noteName = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.GetComponent<UIKeyButton>().m_note;
		var noteId = NOTE_PREFIX + noteName.ToLower();
		SaveToAnalysic();

		NoteAudio noteAudio = null;
		// NotesLoader's KeyboardModel and its SoundNotes must already exist. NotesLoader sets
		// SoundNotes only after the notes download succeeds.
		if (m_NotesLoader.KeyboardModel.SoundNotes.TryGetValue(noteId, out noteAudio))
		{
			if (noteAudio != null)
			{
				PlayNote(noteAudio.GetAvailableSoundId());
			}
			else
			{
				Debug.LogError("Error on retrieving note audio from dictionary. Key name: " + noteId);
			}
		}
		else
		{
			Debug.LogError("No key with name " + noteId + " was found in the sound notes dictionary.");
		}
	}

	private void SaveToAnalysic()
	{
		if (!m_HasKeyboardInteractYet)
		{
			m_HasKeyboardInteractYet = true;
			AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("keyboardInteraction"));
		}
	}

	private void PlayNote (string id)
	{				
		// A null id does nothing. Otherwise AudioPlayer is stopped first, so the note does not
		// play over it.
		if(id != null)
		{            
            AudioPlayer.Instance.Stop();
            UnityAudioPlayerController.instance.PlaySoundById(id);
			SendPlayNoteAnalytics ();
		}
	}

	private void SendPlayNoteAnalytics ()
	{
		
	}

	/// <summary>
	/// Plays the clip as a one-shot with spatialBlend 0, which is fully 2D.
	/// </summary>
	private void PlayNote(AudioClip audioClip)
	{
        AudioPlayer.Instance.Stop();
        m_audioSource.PlayOneShot(audioClip);
		m_audioSource.spatialBlend = 0f;
		m_audioSource.spatialBlend = 0f;
	}

	private void SubcribeButons()
	{
		var keys = transform.GetComponentsInChildren<UIKeyButton>();
		foreach(var key in keys)
		{
			var trigger = key.gameObject.AddComponent<EventTrigger>();
			var entryDown = new EventTrigger.Entry();
			entryDown.eventID = EventTriggerType.PointerDown;
			// The event data argument is ignored; KeyButtonPressed reads the selection itself.
			entryDown.callback.AddListener((bed) => { KeyButtonPressed(); });
			trigger.triggers = new List<EventTrigger.Entry>();
			trigger.triggers.Add(entryDown);
			trigger.triggers = new List<EventTrigger.Entry>();
			trigger.triggers.Add(entryDown);
		}
	}

	private void LocalizeTunesLabel()
	{
		// Only fills m_location and m_language; no label text is set here.
		MarketAndLanguage.Initialize(out m_location, out m_language);
	}
}
