// Stand-in for UnityEngine.Material and UnityEngine.Shader (Unity engine shading). A material is a named property bag
// over a shader; Shader.Find gives a placeholder shader that carries the asked name (no shader code exists headless).
// Blank placeholders: `new Material()` / `new Shader()` (name settable).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Shader : Object
	{
		private static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();
		private static readonly Dictionary<int, string> s_names = new Dictionary<int, string>();

		public Shader()
		{
		}

		public Shader(string name)
		{
			this.name = name;
		}

		public static Shader Find(string name)
		{
			return name == null ? null : new Shader(name);
		}

		internal static string NameOfID(int id)
		{
			lock (s_ids)
			{
				string name;
				return s_names.TryGetValue(id, out name) ? name : "#" + id;
			}
		}

		public static int PropertyToID(string name)
		{
			lock (s_ids)
			{
				int id;
				if (!s_ids.TryGetValue(name, out id))
				{
					id = s_ids.Count + 1;
					s_ids[name] = id;
					s_names[id] = name;
				}
				return id;
			}
		}
	}

	public partial class Material : Object
	{
		private Dictionary<string, object> m_properties = new Dictionary<string, object>();
		private Dictionary<string, string> m_tags = new Dictionary<string, string>();

		public Material()
			: this(new Shader("Standard"))
		{
		}

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader != null ? shader.name : "";
		}

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			foreach (KeyValuePair<string, object> p in source.m_properties)
			{
				m_properties[p.Key] = p.Value;
			}
			foreach (KeyValuePair<string, string> t in source.m_tags)
			{
				m_tags[t.Key] = t.Value;
			}
		}

		/// <summary>Instantiate(material): a copy with its own properties.</summary>
		internal override Object CloneObject()
		{
			Material copy = (Material)base.CloneObject();
			copy.m_properties = new Dictionary<string, object>(m_properties);
			copy.m_tags = new Dictionary<string, string>(m_tags);
			return copy;
		}

		public Shader shader { get; set; }

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public Vector2 mainTextureOffset
		{
			get { return Get("_MainTex_ST_Offset", Vector2.zero); }
			set { m_properties["_MainTex_ST_Offset"] = value; }
		}

		private T Get<T>(string key, T fallback)
		{
			object value;
			return m_properties.TryGetValue(key, out value) && value is T ? (T)value : fallback;
		}

		public bool HasProperty(string name) { return m_properties.ContainsKey(name); }

		public void SetTexture(string name, Texture value) { m_properties[name] = value; }
		public Texture GetTexture(string name) { return Get<Texture>(name, null); }
		public void SetFloat(string name, float value) { m_properties[name] = value; }
		public float GetFloat(string name) { return Get(name, 0f); }
		public void SetFloat(int nameID, float value) { SetFloat(Shader.NameOfID(nameID), value); }
		public void SetInt(string name, int value) { m_properties[name] = (float)value; }
		public void SetInt(int nameID, int value) { SetInt(Shader.NameOfID(nameID), value); }
		public int GetInt(string name) { return (int)Get(name, 0f); }
		public void SetColor(string name, Color value) { m_properties[name] = value; }
		public Color GetColor(string name) { return Get(name, name == "_Color" ? Color.white : Color.clear); }
		public void SetVector(string name, Vector4 value) { m_properties[name] = value; }
		public Vector4 GetVector(string name) { return Get(name, new Vector4()); }
		public void SetMatrix(string name, Matrix4x4 value) { m_properties[name] = value; }
		public Matrix4x4 GetMatrix(string name) { return Get(name, Matrix4x4.identity); }

		public string GetTag(string tag, bool searchFallbacks)
		{
			return GetTag(tag, searchFallbacks, "");
		}

		public string GetTag(string tag, bool searchFallbacks, string defaultValue)
		{
			string value;
			return m_tags.TryGetValue(tag, out value) ? value : defaultValue;
		}

		/// <summary>No GPU: nothing to activate.</summary>
		public bool SetPass(int pass)
		{
			return true;
		}
	}
}
