/*
 * Draws a smoothed frame time and frames-per-second readout in the top-left corner through
 * immediate-mode GUI. It also adds a button that sends a scene-load request with a fixed parameter
 * through the Transmitter.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.Synapse.V1;

public class FPSDisplay : MonoBehaviour
{
	float deltaTime = 0.0f;

	void Update()
	{
		// Exponential moving average that moves 10% toward each new frame time. For example, an
		// average of 0.020 and a frame of 0.030 give 0.021.
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
	}


	
	void OnGUI()
	{
		int w = Screen.width, h = Screen.height;
		
		GUIStyle style = new GUIStyle();
		
		// Label height and font size are both 2% of screen height with integer division, so a
		// 1080-pixel screen gives 21.
		Rect rect = new Rect(0, 0, w, h * 2 / 100);
		style.alignment = TextAnchor.UpperLeft;
		style.fontSize = h * 2 / 100;
		style.normal.textColor = new Color (0.0f, 0.0f, 0.5f, 1.0f);
		float msec = deltaTime * 1000.0f;
		float fps = 1.0f / deltaTime;
		string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
		GUI.Label(rect, text, style);

		if(GUI.Button(new Rect(50.0f, 0.0f, 50.0f, 50.0f), "Book"))
		{
			Dictionary<string, string> _parameterList = new Dictionary<string, string>();
			_parameterList.Add("cid", "21645");
            LoadSceneSC _loadScene = new LoadSceneSC("BookPlayerMain", _parameterList, false);
			Transmitter.instance.Send(_loadScene);

		}
	}
}
