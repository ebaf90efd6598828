/*
 * Indexes the child key buttons by their note name and applies highlighting and name visibility to
 * them. Awake builds the map from every UIKeyButton under this object. Because Dictionary.Add
 * throws on a repeated key, two keys with the same m_note make Awake fail. Lookups by note string
 * ignore unknown notes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class KeyboardManager : MonoBehaviour 
{
	/// <summary>
	/// Stores the state from the most recent ShowHideAllNames call.
	/// </summary>
	private bool m_showingNames = false;	

	private Dictionary<string, KeyButtonInfo> m_keyButtonsInfo = null;
	public Dictionary<string, KeyButtonInfo> KeyButtonsInfo
	{ 
		get { return m_keyButtonsInfo; }
	}

	/// <summary>
	/// HighlightKey adds to this list; ClearHighlight and ClearAllNotes leave it unchanged.
	/// </summary>
	private List<KeyButtonInfo> m_currentHighlightedKeys = null;

	public class KeyButtonInfo
	{
		public UIKeyButton KeyButton;
		public Button Button;
	}

	private void Awake() 
	{
		UIKeyButton[] keyButtons = GetComponentsInChildren<UIKeyButton>(); 
		m_keyButtonsInfo = new Dictionary<string, KeyButtonInfo>();	
		
		foreach(UIKeyButton keyButton in keyButtons)
		{			
			// Button is taken from the same GameObject as the UIKeyButton and may be null if that
			// object has none.
			m_keyButtonsInfo.Add(keyButton.m_note, new KeyButtonInfo(){KeyButton = keyButton, Button = keyButton.GetComponent<Button>()});						
		}

		m_currentHighlightedKeys = new List<KeyButtonInfo>();		
	}
	private void Start() 
	{		

		m_showingNames = false;
	}


	/// <summary>
	/// Highlighting the same key twice adds it to the list twice.
	/// </summary>
	public void HighlightKey(string key)
	{
		if(m_keyButtonsInfo.ContainsKey(key)) 
		{
			KeyButtonInfo buttonInfo = m_keyButtonsInfo[key];			
			buttonInfo.KeyButton.HighlightKey();
		
			m_currentHighlightedKeys.Add(buttonInfo);			
		}
	}

	public void ClearHighlight(string key)
	{
		if(m_keyButtonsInfo.ContainsKey(key)) 
		{
			KeyButtonInfo buttonInfo = m_keyButtonsInfo[key];			
			buttonInfo.KeyButton.ClearKeyHighlight();		
		}
	}

	/// <summary>
	/// Applies the state to every key, including keys whose names are already in that state.
	/// </summary>
	public void ShowHideAllNames(bool showingNames)
	{
		m_showingNames = showingNames;
		foreach(KeyValuePair<string, KeyButtonInfo> pair in m_keyButtonsInfo)
		{				
			if(m_showingNames)
			{
				pair.Value.KeyButton.ShowName();				
			}
			else
			{
				pair.Value.KeyButton.HideName();
			}			
		}
	}

	/// <summary>
	/// Resets the sprite on every key, whether or not it was highlighted.
	/// </summary>
	public void ClearAllNotes()
	{
		foreach(KeyValuePair<string, KeyButtonInfo> pair in m_keyButtonsInfo)
		{
			KeyButtonInfo info = pair.Value;
			info.KeyButton.ClearKeyHighlight();
		}
	}
}
