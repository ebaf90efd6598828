// Stand-in for UnityEngine.AssetBundle (Unity engine asset bundles). Headless, a bundle is a zip of plain asset files:
// a view (a .prefab file, or a .json file in the plain view form, as StandIn.ViewBuilder.IsView tells) is
// loaded as a GameObject built by the view builder; .png/.jpg as Texture2D (or Sprite); .wav/.mp3 as AudioClip; any
// other file as a TextAsset. An asset's name is its file name without extension (case-insensitive), or its path in
// the zip. LoadAssetAsync finishes at once and returns UnityEngine.StandIn.AssetBundleRequest: Unity's
// AssetBundleRequest is not declared in namespace UnityEngine, because many app files import both UnityEngine and the
// app's own CYDAVIK.Assets.V2.AssetBundleRequest.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public partial class AssetBundle : Object
	{
		private enum Kind
		{
			View,
			Image,
			Audio,
			Text,
		}

		private sealed class Entry
		{
			public string path;
			public string shortName;
			public byte[] data;
			public Kind kind;
			public Object loaded;
		}

		private readonly List<Entry> m_entries = new List<Entry>();
		internal bool m_unloaded;

		private AssetBundle()
		{
		}

		/// <summary>Reads a bundle zip; null (with an error logged) if the data is no zip.</summary>
		public static AssetBundle LoadFromMemory(byte[] binary)
		{
			if (binary == null || binary.Length < 4 || binary[0] != 'P' || binary[1] != 'K')
			{
				Debug.LogError("Failed to decompress data for the AssetBundle 'Memory'.");
				return null;
			}
			AssetBundle bundle = new AssetBundle();
			try
			{
				using (ZipArchive zip = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read))
				{
					foreach (ZipArchiveEntry e in zip.Entries)
					{
						if (e.FullName.EndsWith("/"))
						{
							continue;
						}
						using (Stream s = e.Open())
						using (MemoryStream ms = new MemoryStream())
						{
							s.CopyTo(ms);
							bundle.Add(e.FullName, ms.ToArray());
						}
					}
				}
			}
			catch (InvalidDataException e)
			{
				Debug.LogError("Failed to read AssetBundle: " + e.Message);
				return null;
			}
			return bundle;
		}

		private void Add(string path, byte[] data)
		{
			string ext = Path.GetExtension(path).ToLowerInvariant();
			string shortName = Path.GetFileNameWithoutExtension(path);
			Kind kind = Kind.Text;
			if (ext == ".prefab")
			{
				kind = Kind.View;
			}
			else if (ext == ".png" || ext == ".jpg" || ext == ".jpeg")
			{
				kind = Kind.Image;
			}
			else if (ext == ".wav" || ext == ".mp3")
			{
				kind = Kind.Audio;
			}
			else if (ext == ".json" && LooksLikeView(data))
			{
				kind = Kind.View;
			}
			m_entries.Add(new Entry { path = path, shortName = shortName, data = data, kind = kind });
		}

		private static bool LooksLikeView(byte[] data)
		{
			try
			{
				Newtonsoft.Json.Linq.JObject root = Newtonsoft.Json.Linq.JToken.Parse(Encoding.UTF8.GetString(data)) as Newtonsoft.Json.Linq.JObject;
				return root != null && StandIn.ViewBuilder.IsView(root);
			}
			catch (Exception)
			{
				return false;
			}
		}

		private static bool Fits(Kind kind, Type type)
		{
			if (type == null || type == typeof(Object))
			{
				return true;
			}
			switch (kind)
			{
				case Kind.View:
					return type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
				case Kind.Image:
					return type.IsAssignableFrom(typeof(Texture2D)) || type == typeof(Sprite);
				case Kind.Audio:
					return type == typeof(AudioClip);
				default:
					return type == typeof(TextAsset);
			}
		}

		private Entry Find(string name, Type type)
		{
			if (m_unloaded || name == null)
			{
				return null;
			}
			foreach (Entry e in m_entries)
			{
				bool named = string.Equals(e.shortName, name, StringComparison.OrdinalIgnoreCase) || string.Equals(e.path, name, StringComparison.OrdinalIgnoreCase);
				// any file can be read as a TextAsset, as Unity imports .json/.txt/.bytes
				if (named && (Fits(e.kind, type) || type == typeof(TextAsset)))
				{
					return e;
				}
			}
			return null;
		}

		private Object Load(Entry e, Type type)
		{
			if (type == typeof(TextAsset))
			{
				return MakeText(e);
			}
			if (e.loaded == null)
			{
				switch (e.kind)
				{
					case Kind.View:
						e.loaded = StandIn.ViewBuilder.BuildAsset((Newtonsoft.Json.Linq.JObject)Newtonsoft.Json.Linq.JToken.Parse(Encoding.UTF8.GetString(e.data)), e.shortName);
						break;
					case Kind.Image:
						Texture2D tex = new Texture2D(2, 2);
						tex.LoadImage(e.data);
						tex.name = e.shortName;
						e.loaded = tex;
						break;
					case Kind.Audio:
						e.loaded = AudioClip.FromBytes(e.shortName, e.data, AudioType.UNKNOWN);
						break;
					default:
						e.loaded = MakeText(e);
						break;
				}
			}
			Object asset = e.loaded;
			if (type == typeof(Sprite) && asset is Texture2D)
			{
				Texture2D t = (Texture2D)asset;
				Sprite sprite = Sprite.Create(t, new Rect(0f, 0f, t.width, t.height), new Vector2(0.5f, 0.5f));
				sprite.name = e.shortName;
				return sprite;
			}
			if (type != null && typeof(Component).IsAssignableFrom(type) && asset is GameObject)
			{
				return ((GameObject)asset).GetComponent(type);
			}
			return asset;
		}

		private static TextAsset MakeText(Entry e)
		{
			return new TextAsset(e.data, e.shortName);
		}

		public Object LoadAsset(string name)
		{
			return LoadAsset(name, typeof(Object));
		}

		public Object LoadAsset(string name, Type type)
		{
			Entry e = Find(name, type);
			return e != null ? Load(e, type) : null;
		}

		public T LoadAsset<T>(string name) where T : Object
		{
			return LoadAsset(name, typeof(T)) as T;
		}

		public StandIn.AssetBundleRequest LoadAssetAsync(string name)
		{
			return LoadAssetAsync(name, typeof(Object));
		}

		public StandIn.AssetBundleRequest LoadAssetAsync(string name, Type type)
		{
			StandIn.AssetBundleRequest request = new StandIn.AssetBundleRequest();
			request.siAsset = LoadAsset(name, type);
			request.Complete();
			return request;
		}

		public Object[] LoadAllAssets()
		{
			return LoadAllAssets(typeof(Object));
		}

		public Object[] LoadAllAssets(Type type)
		{
			List<Object> all = new List<Object>();
			if (!m_unloaded)
			{
				foreach (Entry e in m_entries)
				{
					if (Fits(e.kind, type) || type == typeof(TextAsset))
					{
						Object asset = Load(e, type);
						if (asset != null)
						{
							all.Add(asset);
						}
					}
				}
			}
			return all.ToArray();
		}

		public T[] LoadAllAssets<T>() where T : Object
		{
			Object[] all = LoadAllAssets(typeof(T));
			List<T> typed = new List<T>();
			foreach (Object o in all)
			{
				if (o is T)
				{
					typed.Add((T)o);
				}
			}
			return typed.ToArray();
		}

		/// <summary>Frees the bundle; with true also the assets loaded from it are destroyed, as in Unity.</summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
			{
				foreach (Entry e in m_entries)
				{
					if (e.loaded != null)
					{
						DestroyImmediate(e.loaded, true);
					}
				}
			}
			m_entries.Clear();
			m_unloaded = true;
		}
	}
}

namespace UnityEngine.StandIn
{
	/// <summary>What AssetBundle.LoadAssetAsync returns (Unity's AssetBundleRequest; see AssetBundle.cs for why it lives here).</summary>
	public partial class AssetBundleRequest : AsyncOperation
	{
		internal Object siAsset;

		public Object asset
		{
			get { return siAsset; }
		}

	}
}
