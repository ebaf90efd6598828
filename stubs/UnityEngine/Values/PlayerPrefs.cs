// Stand-in for UnityEngine.PlayerPrefs (Unity engine key/value preferences): kept in memory and written as JSON to
// <Application.persistentDataPath>/PlayerPrefs.json on Save() and when the process exits; read back from that file
// on first use (and again if persistentDataPath has been pointed elsewhere).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static partial class PlayerPrefs
	{
		private class Store
		{
			public Dictionary<string, int> ints = new Dictionary<string, int>();
			public Dictionary<string, string> strings = new Dictionary<string, string>();
		}

		private static readonly object s_lock = new object();
		private static Store s_store;
		private static string s_path;
		private static bool s_exitHooked;

		private static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
		}

		private static Store Current
		{
			get
			{
				string path = FilePath;
				if (s_store == null || s_path != path)
				{
					s_path = path;
					s_store = Read(path);
					if (!s_exitHooked)
					{
						s_exitHooked = true;
						AppDomain.CurrentDomain.ProcessExit += (sender, e) => Save();
					}
				}
				return s_store;
			}
		}

		private static Store Read(string path)
		{
			try
			{
				if (File.Exists(path))
				{
					Store store = JsonConvert.DeserializeObject<Store>(File.ReadAllText(path));
					if (store != null)
					{
						store.ints = store.ints ?? new Dictionary<string, int>();
						store.strings = store.strings ?? new Dictionary<string, string>();
						return store;
					}
				}
			}
			catch (Exception e)
			{
				Console.Out.WriteLine("PlayerPrefs: could not read " + path + ": " + e.Message);
			}
			return new Store();
		}

		private static void Forget(Store store, string key)
		{
			store.ints.Remove(key);
			store.strings.Remove(key);
		}

		public static void SetInt(string key, int value)
		{
			lock (s_lock)
			{
				Store s = Current;
				Forget(s, key);
				s.ints[key] = value;
			}
		}

		public static void SetString(string key, string value)
		{
			lock (s_lock)
			{
				Store s = Current;
				Forget(s, key);
				s.strings[key] = value ?? "";
			}
		}

		public static int GetInt(string key, int defaultValue)
		{
			lock (s_lock)
			{
				int value;
				return Current.ints.TryGetValue(key, out value) ? value : defaultValue;
			}
		}

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static string GetString(string key, string defaultValue)
		{
			lock (s_lock)
			{
				string value;
				return Current.strings.TryGetValue(key, out value) ? value : defaultValue;
			}
		}

		public static string GetString(string key) { return GetString(key, ""); }

		public static bool HasKey(string key)
		{
			lock (s_lock)
			{
				Store s = Current;
				return s.ints.ContainsKey(key) || s.strings.ContainsKey(key);
			}
		}

		public static void DeleteKey(string key)
		{
			lock (s_lock)
			{
				Forget(Current, key);
			}
		}

		public static void DeleteAll()
		{
			lock (s_lock)
			{
				Store s = Current;
				s.ints.Clear();
				s.strings.Clear();
			}
		}

		public static void Save()
		{
			lock (s_lock)
			{
				if (s_store == null)
				{
					return;
				}
				try
				{
					Directory.CreateDirectory(Path.GetDirectoryName(s_path));
					File.WriteAllText(s_path, JsonConvert.SerializeObject(s_store, Formatting.Indented));
				}
				catch (Exception e)
				{
					Console.Out.WriteLine("PlayerPrefs: could not write " + s_path + ": " + e.Message);
				}
			}
		}
	}
}
