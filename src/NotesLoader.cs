/*
 * Downloads the list of note audio assets, preloads each sound into the shared audio controller
 * and publishes the id map on KeyboardModel so KeyboardView can play notes. Start requests the
 * "Notes_Audio_en" listing. OnDownloadNotes loads the notes and then calls SongsLoader.Initialize
 * on the same object whether or not the download worked, so songs always load after notes.
 * KeyboardModel must be assigned before the response arrives, because LoadWithAudioCore writes to
 * it. Each listing key serves as both the dictionary key and the sound id.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.WebServices.V1;
using CYDAVIK.UnityAudio.V1;
using Newtonsoft.Json;
using CYDAVIK.SubjectPagesKeyboard.V1.JSON;

public class NotesLoader : MonoBehaviour 
{
	private const int AUDIOS_PER_NOTE = 4;

	// dictionary key = device key value = sound id.
	private Dictionary<string, NoteAudio> m_notes;

	// for using with resouces sound files instead of CDN.
	private Dictionary<string, AudioClip> m_notesEditor;

	/// <summary>
	/// Assigned from outside through the KeyboardModel property. KeyboardView reads SoundNotes from
	/// it.
	/// </summary>
	private KeyboardModel m_keyboardModel;

	public Dictionary<string, NoteAudio> Notes
	{
		get { return m_notes; }
	}

	public KeyboardModel KeyboardModel
	{ 
		get { return m_keyboardModel; }
		set { m_keyboardModel = value; }
	}

	private void Start() 
	{
		// Both maps are created before the request is sent, so the callback can add to them.
		m_notes = new Dictionary<string, NoteAudio>();
		m_notesEditor = new Dictionary<string, AudioClip>();

		// load notes
		WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<AssetPathPayload>>("unity_get_assets", new Dictionary<string, string>()
		{
			{ "arguments", "[[\"Notes_Audio_en\"]]"}

		}, OnDownloadNotes);
	}		

	private void OnDownloadNotes(CYDAVIKWebServicesResponse<AssetPathPayload> jsonPayload) 
	{
		Debug.Log("OnDownloadNotes: " + jsonPayload);

		AssetPathPayload result = null;
		var response = jsonPayload;
		
		// A null response or a null payload skips loading the notes and logs an error.
		if (response != null) 
		{
			result = response.m_payload;
		}

		// Set values on object after donwload has succeded.
		if (result != null) 
		{
			LoadWithAudioCore(result);
		} 
		else 
		{
			Debug.LogError ("Error downloading song jsons");
		}


		// Runs even after a failure, so the songs still load without notes.
		InitializeSongsLoader();
	}

	/// <summary>
	/// Reads the listing from a JSON TextAsset and loads each clip from Resources instead of the
	/// CDN, filling the AudioClip map on the model.
	/// </summary>
	private void LoadFromResources(string path)
	{
		// Load the TextAsset containing the JSON from our Resources folder.
		string jsonString = Resources.Load<TextAsset>(path).text;

		// Convert the string to a C# class we created previously.
		JsonGetAsset resources = Newtonsoft.Json.JsonConvert.DeserializeObject<JsonGetAsset>(jsonString);

		// A listing without the "Notes_Audio_en" entry throws KeyNotFoundException.
		Dictionary<string, string> assetInfo = resources.payload.asset_info["Notes_Audio_en"];
		
		foreach (var entry in assetInfo) 
		{			
			var note = Resources.Load<AudioClip> (entry.Value);
			m_notesEditor.Add(entry.Key, note);
		}

		m_keyboardModel.SoundNotesEditor = m_notesEditor;
		InitializeSongsLoader();
	}

	private void InitializeSongsLoader()
	{
		// init next step.
		SongsLoader loader = GetComponent<SongsLoader>();
		// Without a SongsLoader on this object, nothing loads after the notes.
		if(loader != null)
		{
			loader.Initialize();
		}
	}

	private void LoadWithAudioCore(AssetPathPayload payload)
	{		
		// The listing maps note ids to CDN-relative paths. KeyboardView only finds a note when its
		// key here is "Note_" plus the lowercase note name.
		Dictionary<string, string> assetInfo = payload.assetInfo["Notes_Audio_en"];
		
		foreach (var entry in assetInfo) 
		{
			// The URL is the CDN root plus the relative path. For example, key "Note_c4" with path
			// "audio/c4.mp3" is preloaded from the root followed by "audio/c4.mp3", under the id
			// "Note_c4".
			UnityAudioPlayerController.instance.PreloadSound(WebServicesWrapper.instance.GetDomainWithKey("cdn_content_root_url") + entry.Value, entry.Key);

			// A repeated key in the listing throws ArgumentException from Add.
			m_notes.Add(entry.Key, new NoteAudio(entry.Key));
		}

		m_keyboardModel.SoundNotes = m_notes;
	}

	/// <summary>
	/// Logs the id of a sound that is about to play.
	/// </summary>
	private void OnPlaySound(string id) 
	{
		Debug.Log(("Playing sound: " + id));
	}
}
