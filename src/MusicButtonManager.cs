using System;
using System.Collections.Generic;
using CYDAVIK.SubjectPagesKeyboard.V1.JSON;
using TMPro;
using UnityEngine;

// this class is responsible for instantiating buttons for each music entry.
public class MusicButtonManager : MonoBehaviour 
{
	[SerializeField]
	private GameObject m_contentParent;

	private List<MusicPlayButton> m_musicButtons = null;
	
	public void Initialize(List<JsonSongInfo> songInfoList) 
	{				
		m_musicButtons = new List<MusicPlayButton>(m_contentParent.GetComponentsInChildren<MusicPlayButton>(true));
		
		m_musicButtons[0].gameObject.SetActive(true);
		
		var i = 0;
		foreach(JsonSongInfo songInfo in songInfoList) 
		{			
			if(i == m_musicButtons.Count) 
			{
                // instantiate a new button when there are more songs than buttons
                var newButton = GameObject.Instantiate<MusicPlayButton>(m_musicButtons[i - 1]);
				newButton.gameObject.name = "SongButton";
				newButton.transform.SetParent(m_contentParent.transform);
				newButton.transform.localPosition = Vector3.zero;
				newButton.transform.localScale = Vector3.one;
                m_musicButtons.Add(newButton.GetComponent<MusicPlayButton>());
			}

			m_musicButtons[i].LoadMusicEntry(songInfo);
			i++;
		}

        for (int j = i; j < m_musicButtons.Count; j++)
        {
            // disable every other button that is not on use
            m_musicButtons[j].gameObject.SetActive(false);
        }

        GetComponent<SongButtonsView>().Initialize();
	}
}
