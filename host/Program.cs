// The start: does Unity's part for the app, and no more. It loads the build's first scene, ApplicationEntryPoint,
// runs frames, and takes typed commands from standard input (or from the file named as the first argument):
//   click <object path or name, or an OnGUI button's label>     type <path> <text>     drag <path> <dx> <dy>
//   frames <n>     wait <seconds>     web <uniwebview://...>     back (the device's back key)     tree     quit
//   pause (the app goes to the background and comes back)
//   hold <path> <seconds> (press, wait, release)     hover <path> <seconds> (pointer enters, waits, leaves)
// A path or name followed by #n (Name#2) is its n-th active match in tree's order. A drag starts at the target's centre,
// or at <path>@x,y: fractions of its width and height from its lower left corner (@0.1,0.5 near its left edge). A name
// that matches nothing is reported and the next command runs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			Driver driver = new Driver(Console.Out);
			driver.Start();
			TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
			string line;
			while ((line = input.ReadLine()) != null)
			{
				if (!driver.Execute(line))
				{
					break;
				}
			}
			driver.Stop();
			return 0;
		}
	}

	/// <summary>Boots the app from its first scene and plays a person's typed commands against it.</summary>
	public class Driver
	{
		public const string FirstScene = "ApplicationEntryPoint";

		private readonly TextWriter m_out;

		/// <summary>The server stand-in on 127.0.0.1 of the latest start; it keeps its state in the app's data folder.</summary>
		public static StandIn.Server.Server Server { get; private set; }

		public Driver(TextWriter output)
		{
			m_out = output;
		}

		/// <summary>Starts the server stand-in afresh on the app's data folder (port: CYDAVIK_SERVER_PORT, else 8085),
		/// points the app's server setting at it, loads the first scene and runs its first frame.</summary>
		public void Start()
		{
			if (Server != null)
			{
				Server.Stop();
			}
			Server = new StandIn.Server.Server(null, Player.PersistentDataPath);
			Server.Start();
			PlayerPrefs.SetString("APIServer", Server.Url);
			Player.Boot(FirstScene);
			Player.Frame();
		}

		public void Stop()
		{
			Player.Reset();
			Server.Stop();
			Server = null;
		}

		/// <summary>Runs one command line; false when it was quit.</summary>
		public bool Execute(string line)
		{
			string[] parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0 || parts[0].StartsWith("#"))
			{
				return true;
			}
			string rest = parts.Length > 1 ? parts[1].Trim() : "";
			try
			{
				return Run(parts[0], rest);
			}
			catch (Exception e) when (e is ArgumentException || e is FormatException)
			{
				m_out.WriteLine(e.Message);
				return true;
			}
		}

		private bool Run(string command, string rest)
		{
			switch (command)
			{
				case "click":
					if (GUI.siButtons.Contains(rest))
					{
						GUI.siClick = rest;
						Player.Frame();
					}
					else
					{
						Click(Find(rest));
					}
					break;
				case "type":
					int space = rest.IndexOf(' ');
					Type(Find(space < 0 ? rest : rest.Substring(0, space)), space < 0 ? "" : rest.Substring(space + 1));
					break;
				case "drag":
					string[] words = rest.Split(' ');
					string[] at = string.Join(" ", words, 0, words.Length - 2).Split('@');
					string[] start = (at.Length > 1 ? at[1] : "0.5,0.5").Split(',');
					Drag(Find(at[0]), float.Parse(words[words.Length - 2], CultureInfo.InvariantCulture), float.Parse(words[words.Length - 1], CultureInfo.InvariantCulture),
						float.Parse(start[0], CultureInfo.InvariantCulture), float.Parse(start[1], CultureInfo.InvariantCulture));
					break;
				case "hold":
				case "hover":
					int cut = rest.LastIndexOf(' ');
					GameObject target = Find(rest.Substring(0, cut));
					Input.SetMousePosition(UIInput.ScreenPointOf(target));
					Action release = command == "hold" ? UIInput.HoldDown(target) : UIInput.Hover(target);
					Player.Wait(float.Parse(rest.Substring(cut + 1), CultureInfo.InvariantCulture));
					release();
					Player.Frame();
					break;
				case "frames":
					Player.Frames(int.Parse(rest));
					break;
				case "wait":
					Player.Wait(float.Parse(rest, CultureInfo.InvariantCulture));
					break;
				case "web":
					if (UniWebView.SimulateMessage(rest) == 0)
					{
						m_out.WriteLine("no web page is showing");
					}
					Player.Frame();
					break;
				case "back":
					Input.SimulateKeyDown(KeyCode.Escape);
					Player.Frame();
					Input.SimulateKeyUp(KeyCode.Escape);
					Player.Frame();
					break;
				case "pause":
					Player.Focus(false);
					Player.Pause(true);
					Player.Frame();
					Player.Pause(false);
					Player.Focus(true);
					Player.Frame();
					break;
				case "tree":
					m_out.Write(Tree());
					break;
				case "quit":
					return false;
				default:
					m_out.WriteLine("unknown command: " + command);
					break;
			}
			return true;
		}

		/// <summary>An active object by path from a root ("Root/Child/Leaf") or by name anywhere; "Name#2" is the second
		/// match, in the order of the roots and of `tree`.</summary>
		public static GameObject Find(string pathOrName)
		{
			int hash = pathOrName.LastIndexOf('#');
			int n;
			if (hash <= 0 || !int.TryParse(pathOrName.Substring(hash + 1), out n) || n < 1)
			{
				hash = pathOrName.Length;
				n = 1;
			}
			string wanted = pathOrName.Substring(0, hash);
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject root in Player.Roots())
			{
				FindIn(root.transform, wanted, true, found);
			}
			foreach (GameObject root in Player.Roots())
			{
				FindIn(root.transform, wanted, false, found);
			}
			if (found.Count < n)
			{
				throw new ArgumentException("no active object '" + pathOrName + "'");
			}
			return found[n - 1];
		}

		private static void FindIn(Transform t, string pathOrName, bool asPath, List<GameObject> found)
		{
			if (!t.gameObject.activeInHierarchy)
			{
				return;
			}
			if (asPath)
			{
				int slash = pathOrName.IndexOf('/');
				if (slash < 0 || t.name != pathOrName.Substring(0, slash))
				{
					return;
				}
				Transform child = t.Find(pathOrName.Substring(slash + 1));
				if (child != null && child.gameObject.activeInHierarchy)
				{
					found.Add(child.gameObject);
				}
				return;
			}
			if (t.name == pathOrName)
			{
				found.Add(t.gameObject);
			}
			for (int i = 0; i < t.childCount; i++)
			{
				FindIn(t.GetChild(i), pathOrName, false, found);
			}
		}

		/// <summary>A tap on the object (pointer enter, down, up, click, exit), then a frame.</summary>
		public static void Click(GameObject target)
		{
			Input.SetMousePosition(UIInput.ScreenPointOf(target));
			UIInput.Click(target);
			Player.Frame();
		}

		/// <summary>Types the text into the input field on (or below) the object and ends the edit, then a frame.</summary>
		public static void Type(GameObject target, string text)
		{
			UIInput.Type(target, text);
			Player.Frame();
		}

		/// <summary>A drag by (dx, dy) in five moves, a frame after each, from the point (x, y) of the target's rect
		/// (fractions from its lower left corner; by default its centre).</summary>
		public static void Drag(GameObject target, float dx, float dy, float x = 0.5f, float y = 0.5f)
		{
			UIInput.PointerDrag drag = UIInput.BeginDrag(target, x, y);
			for (int i = 0; i < 5; i++)
			{
				drag.Move(new Vector2(dx / 5f, dy / 5f));
				Player.Frame();
			}
			drag.End();
			Player.Frame();
		}

		/// <summary>The active objects, indented by depth, with their texts and states.</summary>
		public static string Tree()
		{
			StringBuilder sb = new StringBuilder();
			foreach (GameObject root in Player.Roots())
			{
				Append(sb, root.transform, 0);
			}
			foreach (string label in GUI.siButtons)
			{
				sb.Append("[button] ").AppendLine(label);
			}
			return sb.ToString();
		}

		private static void Append(StringBuilder sb, Transform t, int depth)
		{
			if (!t.gameObject.activeInHierarchy)
			{
				return;
			}
			string state = UIInput.Describe(t.gameObject);
			sb.Append(' ', depth * 2).Append(t.name).AppendLine(state.Length > 0 ? " " + state : "");
			for (int i = 0; i < t.childCount; i++)
			{
				Append(sb, t.GetChild(i), depth + 1);
			}
		}
	}
}
