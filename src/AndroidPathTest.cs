/*
 * Debug screen that reads sample files from the streaming-assets folder and shows what came back.
 * Each OnGUI pass stacks labels and buttons in one column. A clicked button fetches a file with
 * WWW or through FileSystem and stores the result in tex, sss and fullPath, so the next pass draws
 * it. A corner button loads the TestLFHandler scene.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

public class AndroidPathTest : MonoBehaviour {

	/// <summary>
	/// Last texture loaded; it is drawn as the image of a button, so it stays on screen across
	/// frames.
	/// </summary>
	Texture tex;
	/// <summary>
	/// Text for the second label: file content or a status marker, reset to "empty" before each
	/// load.
	/// </summary>
	string sss = "no data";
	string fullPath = "??";

	/// <summary>
	/// Only STREAMING_ASSETS maps to the streaming path; every other folder type falls through to
	/// persistentDataPath.
	/// </summary>
	public string GetPath(DocumentFolderType documentFolderType){
		if(documentFolderType == DocumentFolderType.STREAMING_ASSETS){
			return Application.streamingAssetsPath;
		}
		return Application.persistentDataPath;
	}

	void OnGUI () {
		// Row counter: each stacked widget uses row juri and then advances it, so with h = 50 rows
		// sit at y = 50, 100, 150 and so on.
		int juri = 1;
		int h = 50;
		// Height of the scene button, a tenth of the screen; for example, 108 on a 1080-pixel
		// screen.
		int fH = Screen.height / 10;


		GUI.Label(new Rect(5, h * juri++, 410, h), fullPath);
		GUI.Label(new Rect(5, h * juri++, 410, h), sss);
		// Placed at the origin with its own height, outside the row stacking.
		if (GUI.Button(new Rect(0, 0, h, fH), "to locale")) {
			SceneManager.LoadScene ("TestLFHandler");
		}

		if (GUI.Button(new Rect(5, h * juri++, 410, h), "load png")) {
			sss = "empty";

			// WWW reads the file because on Android streaming assets sit inside the app package
			// and System.IO cannot reach them.
			fullPath = System.IO.Path.Combine(GetPath(DocumentFolderType.STREAMING_ASSETS), "drawingmodel/initialdocs/doc_1/painthole_1.png");
			WWW www = new WWW(fullPath);
			while (!www.isDone) ;
			// The 2x2 size is only initial; LoadImage resizes the texture to the decoded image.
			Texture2D texture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
			texture.LoadImage(www.bytes);
			tex = texture;
		}

		// Shows tex as the button's image; clicking does nothing.
		if (GUI.Button(new Rect(5, h * juri++, 410, h), tex)) {
		}

		if (GUI.Button(new Rect(5, h * juri++, 410, h), "load xml")) {
			sss = "empty";

			fullPath = System.IO.Path.Combine(GetPath(DocumentFolderType.STREAMING_ASSETS), "drawingmodel/initialdocs/doc_1/main.json");
			WWW www = new WWW(fullPath);
			while (!www.isDone) ;
			sss = System.Text.Encoding.UTF8.GetString (www.bytes);
		}

		if (GUI.Button(new Rect(5, h * juri++, 410, h), "load not  existed file")) {
			sss = "empty";

			// The button label says this file is expected not to exist; sss then shows what WWW
			// returned.
			fullPath = System.IO.Path.Combine(GetPath(DocumentFolderType.STREAMING_ASSETS), "drawingmodel/b.txt");
			WWW www = new WWW(fullPath);
			while (!www.isDone) ;
			sss = System.Text.Encoding.UTF8.GetString (www.bytes);
			if (sss == null) {
				sss = "null";
			}
			// Gives an empty response visible text, so it can be told apart from real content.
			if (sss == string.Empty) {
				sss = "empty string";
			}
		}

		if (GUI.Button(new Rect(5, h * juri++, 410, h), "load file in editor(win)")) {
			sss = "empty"; 
			fullPath = "file://" + GetPath(DocumentFolderType.STREAMING_ASSETS) + "/drawingmodel/initialdocs/model/main.json";
			WWW www = new WWW(fullPath);
			while (!www.isDone) ;
			sss = System.Text.Encoding.UTF8.GetString (www.bytes);
		}

		if (GUI.Button(new Rect(5, h * juri++, 410, h), "load file in editor(win)")) {
			sss = "empty"; 
			fullPath = "file://" + GetPath(DocumentFolderType.STREAMING_ASSETS) + "/drawingmodel/initialdocs/model/main.json";
			WWW www = new WWW(fullPath);
			while (!www.isDone) ;
			sss = System.Text.Encoding.UTF8.GetString (www.bytes);
		}

		if (GUI.Button(new Rect(5, h * juri++, 410, h), "FileSystem GetFileContent" ) ) {
			sss = "empty";
			 sss = FileSystem.instance.GetFileContent(DocumentFolderType.STREAMING_ASSETS, "drawingmodel", "initialdocs", "model", "main.json");
		}

		if (GUI.Button(new Rect(5, h * juri++, 410, h), "FileSystem GetFileContent Up" ) ) {
			sss = "empty";
			 // Same path as the previous button, but with different letter case in two folder
			 // names.
			 sss = FileSystem.instance.GetFileContent(DocumentFolderType.STREAMING_ASSETS, "Drawingmodel", "initialdocs", "Model", "main.json");
		}

		if (GUI.Button(new Rect(5, h * juri++, 410, h), "FileSystem png") ) {
			// The file name is passed without an extension; the result replaces tex, shown by the
			// image button.
			tex = FileSystem.instance.LoadTextureForCurrentDocument(DocumentFolderType.STREAMING_ASSETS, "drawingmodel/initialdocs/doc_1", "painthole_1");
		}
	}
}
