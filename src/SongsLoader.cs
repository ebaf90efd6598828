/*
 * Fetches the song list after the notes, downloads each song's JSON from the CDN, resolves its
 * music path and passes the list to MusicButtonManager. NotesLoader calls Initialize, which resets
 * the list and requests the "Keyboard_Songs_en" listing. OnDownloadJsons starts the download
 * coroutine only when the request succeeded. The coroutine starts every download before waiting on
 * any of them, then handles the results in dictionary order and skips failed ones, so only songs
 * that downloaded get buttons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.SubjectPagesKeyboard.V1.JSON;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;

public class SongsLoader : MonoBehaviour 
{
	public MusicButtonManager m_musicButtonManager;

	private List<JsonSongInfo> m_songInfoList;

		
	public void Initialize () 
	{	
		// The list is reset so that calling Initialize again does not duplicate songs.
		m_songInfoList = new List<JsonSongInfo>();

		// do the WS stuff
		WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<AssetPathPayload>>("unity_get_assets", new Dictionary<string, string>()
		{
			{ "arguments", "[[\"Keyboard_Songs_en\"]]"}
			
		}, OnDownloadJsons);
	}

	/// <summary>
	/// Resources variant: each listing value is a resource path to a song JSON.
	/// </summary>
	private void DownloadJsonsFromResources(string path)
	{
		// Load the TextAsset containing the JSON from our Resources folder.
		string jsonString = Resources.Load<TextAsset>(path).text;
		
		// Convert the string to a C# class we created previously.
		JsonGetAsset resources = Newtonsoft.Json.JsonConvert.DeserializeObject<JsonGetAsset>(jsonString);
		
		Dictionary<string, string> assetInfo = resources.payload.asset_info["Keyboard_Songs_en"];

		foreach (var entry in assetInfo) 
		{
			var res = Resources.Load<TextAsset>(entry.Value);
			var jsonEntry = JsonConvert.DeserializeObject<JsonSongInfo>(res.text);						
			// musicPath is relative to the JSON's folder. For example, "songs/a/song" with
			// musicPath "a" becomes "songs/a/a".
			jsonEntry.musicPath = System.IO.Path.GetDirectoryName(entry.Value) + "/" + jsonEntry.musicPath;
			m_songInfoList.Add(jsonEntry);
		}	

		m_musicButtonManager.Initialize(m_songInfoList);
	}

	private void OnDownloadJsons(CYDAVIKWebServicesResponse<AssetPathPayload> jsonPayload) 
	{
		var response = jsonPayload;

		// On failure the button manager is never initialized.
		if (response == null) 
		{
			Debug.LogError ("Error downloading song jsons");
		}
		else if (response.m_success == false) 
		{			
			Debug.LogError ("Error downloading song jsons");
		}		
		else 
		{
			StartCoroutine(DownloadJsons(response.m_payload));
		}			
	}	

	private IEnumerator DownloadJsons(AssetPathPayload payload)
	{	
		Dictionary<string, string> dict = payload.assetInfo["Keyboard_Songs_en"];
		// Every request starts here before the first yield, so the downloads run in parallel.
		Dictionary<string, WWW> wwwDict = new Dictionary<string, WWW>();

		foreach (var entry in dict) 
		{			
			var url = string.Empty;
			url = WebServicesWrapper.instance.GetDomainWithKey("cdn_content_root_url") + entry.Value;
			WWW www = new WWW(url);
			wwwDict.Add(entry.Key , www);
		}

		foreach (var entry in wwwDict) 
		{
			// Yielding a WWW waits until that download finishes.
			yield return entry.Value;
			if (!string.IsNullOrEmpty(entry.Value.error))
			{
				Debug.LogError ("Error downloading song json: " + entry.Value.error);
				entry.Value.Dispose();
				continue;
			}
			JsonSongInfo songInfo = JsonConvert.DeserializeObject<JsonSongInfo>(entry.Value.text);
			// The text up to and including the last '/' of the JSON URL is the folder. For
			// example, "root/songs/one.json" with musicPath "one.mp3" gives "root/songs/one.mp3".
			songInfo.musicPath = entry.Value.url.Substring(0, entry.Value.url.LastIndexOf('/') + 1) + songInfo.musicPath;
			m_songInfoList.Add(songInfo);
			entry.Value.Dispose();

		}


		// Called after every entry has been handled, even if all of them failed and the list is
		// empty.
		m_musicButtonManager.Initialize(m_songInfoList);

	}
}
