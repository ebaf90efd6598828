// Stand-in for Unity's engine: UnityEngine.Resources (no Unity source recalled; written from the app's callers and
// Unity's documented behaviour). Paths are relative to <AssetsRoot>/Resources, without extension (matched without
// regard to case when the exact name is not there):
//  - a GameObject (or a component on it) from a plain view file <path>.json (see StandIn/ViewBuilder.cs): an asset,
//    built once and cached, with no lifecycle; Instantiate makes the live copies;
//  - a TextAsset from a text file <path>(.txt|.json|.bytes|.xml|.csv| no extension);
//  - art that isn't there (Texture2D, Sprite, AudioClip, Font, Material, Shader, ...): a blank object of the asked type
//    with the asked name, from a factory registered with StandIn.Player.RegisterAssetFactory or the type's own
//    parameterless constructor;
//  - null for a missing GameObject or TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public static partial class Resources
	{
		private static readonly string[] s_textExtensions = { ".txt", ".json", ".bytes", ".xml", ".csv", "" };
		private static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		internal static readonly Dictionary<Type, Func<string, Object>> Factories = new Dictionary<Type, Func<string, Object>>();

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null)
			{
				return null;
			}
			Type type = systemTypeInstance ?? typeof(Object);
			path = path.Replace('\\', '/').Trim().TrimStart('/');

			if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject prefab = LoadPrefab(path);
				if ((object)prefab != null)
				{
					if (typeof(Component).IsAssignableFrom(type))
					{
						return prefab.GetComponent(type);
					}
					return prefab;
				}
				if (type != typeof(Object))
				{
					return null;
				}
			}
			if (type.IsAssignableFrom(typeof(TextAsset)))
			{
				return LoadText(path);
			}
			return LoadArt(path, type);
		}

		public static ResourceRequest LoadAsync<T>(string path) where T : Object
		{
			return LoadAsync(path, typeof(T));
		}

		public static ResourceRequest LoadAsync(string path)
		{
			return LoadAsync(path, typeof(Object));
		}

		/// <summary>Loaded at once; a coroutine yielding the request goes on in the next frame.</summary>
		public static ResourceRequest LoadAsync(string path, Type type)
		{
			ResourceRequest request = new ResourceRequest();
			request.siAsset = Load(path, type);
			request.Complete();
			return request;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.Complete();
			return op;
		}

		/// <summary>Drops a loaded asset; the next Load makes it afresh.</summary>
		public static void UnloadAsset(Object assetToUnload)
		{
			Forget(assetToUnload);
		}

		internal static void Forget(Object asset)
		{
			if ((object)asset == null)
			{
				return;
			}
			foreach (KeyValuePair<string, Object> entry in new List<KeyValuePair<string, Object>>(s_cache))
			{
				if (ReferenceEquals(entry.Value, asset))
				{
					s_cache.Remove(entry.Key);
				}
			}
		}

		internal static void ClearCache()
		{
			s_cache.Clear();
		}

		private static string LastSegment(string path)
		{
			int slash = path.LastIndexOf('/');
			return slash < 0 ? path : path.Substring(slash + 1);
		}

		private static GameObject LoadPrefab(string path)
		{
			string key = "prefab:" + path;
			Object cached;
			if (s_cache.TryGetValue(key, out cached) && Object.IsAlive(cached))
			{
				return (GameObject)cached;
			}
			string file = FindFile(path, new[] { ".json" });
			if (file == null)
			{
				return null;
			}
			JObject view;
			try
			{
				view = JToken.Parse(File.ReadAllText(file)) as JObject;
			}
			catch (Newtonsoft.Json.JsonException)
			{
				return null;
			}
			if (view == null || !ViewBuilder.IsView(view))
			{
				return null;
			}
			GameObject prefab = ViewBuilder.BuildAsset(view, LastSegment(path));
			s_cache[key] = prefab;
			return prefab;
		}

		private static TextAsset LoadText(string path)
		{
			string key = "text:" + path;
			Object cached;
			if (s_cache.TryGetValue(key, out cached) && Object.IsAlive(cached))
			{
				return (TextAsset)cached;
			}
			string file = FindFile(path, s_textExtensions);
			if (file == null)
			{
				return null;
			}
			TextAsset asset = new TextAsset(File.ReadAllBytes(file), LastSegment(path));
			s_cache[key] = asset;
			return asset;
		}

		private static Object LoadArt(string path, Type type)
		{
			string key = type.FullName + ":" + path;
			Object cached;
			if (s_cache.TryGetValue(key, out cached) && Object.IsAlive(cached))
			{
				return cached;
			}
			Object asset = null;
			for (Type t = type; t != null; t = t.BaseType)
			{
				// A type may register its factory in its static constructor.
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
			}
			for (Type t = type; t != null && asset == null; t = t.BaseType)
			{
				Func<string, Object> factory;
				if (Factories.TryGetValue(t, out factory))
				{
					asset = factory(path);
					break;
				}
			}
			if (asset == null && !type.IsAbstract && type != typeof(Object) && !typeof(ScriptableObject).IsAssignableFrom(type))
			{
				try
				{
					asset = (Object)Activator.CreateInstance(type, true);
				}
				catch (MissingMethodException)
				{
					Debug.LogWarning("Resources.Load: no blank " + type.Name + " can be made for '" + path + "'");
				}
			}
			if (asset == null || !type.IsInstanceOfType(asset))
			{
				return null;
			}
			asset.name = LastSegment(path);
			s_cache[key] = asset;
			return asset;
		}

		/// <summary>The file for a Resources path with one of the extensions; the exact name first, then any case.</summary>
		internal static string FindFile(string path, string[] extensions)
		{
			string root = Path.Combine(Player.AssetsRoot, "Resources");
			foreach (string ext in extensions)
			{
				string exact = Path.Combine(root, path + ext);
				if (File.Exists(exact))
				{
					return exact;
				}
			}
			string[] parts = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0 || !Directory.Exists(root))
			{
				return null;
			}
			string dir = root;
			for (int i = 0; i < parts.Length - 1; i++)
			{
				string next = null;
				foreach (string d in Directory.GetDirectories(dir))
				{
					if (string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase))
					{
						next = d;
						break;
					}
				}
				if (next == null)
				{
					return null;
				}
				dir = next;
			}
			string last = parts[parts.Length - 1];
			foreach (string ext in extensions)
			{
				foreach (string f in Directory.GetFiles(dir))
				{
					if (string.Equals(Path.GetFileName(f), last + ext, StringComparison.OrdinalIgnoreCase))
					{
						return f;
					}
				}
			}
			return null;
		}
	}
}
