// Stand-in for UnityEngine rendering objects (Unity engine): Camera, Renderer and its kinds, MeshFilter, Mesh, TextMesh,
// Font (+ CharacterInfo), CameraClearFlags. Nothing is drawn headless; they keep their state, and Camera does the
// plain screen/world conversions. Blank placeholders: `new Font()` / `new Font(name)` (no glyphs), `new Mesh()`.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		SolidColor = 2,
		Color = 2,
		Depth = 3,
		Nothing = 4,
	}

	public partial class Camera : Behaviour
	{
		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public RenderTexture targetTexture { get; set; }

		/// <summary>Normalized viewport rect on the screen.</summary>
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		/// <summary>The enabled camera tagged "MainCamera"; headless scenes seldom tag theirs, so failing that the first enabled camera.</summary>
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Camera c in FindObjectsOfType<Camera>())
				{
					if (!c.isActiveAndEnabled)
					{
						continue;
					}
					if (c.CompareTag("MainCamera"))
					{
						return c;
					}
					if (first == null)
					{
						first = c;
					}
				}
				return first;
			}
		}

		public Rect pixelRect
		{
			get
			{
				float w = targetTexture != null ? targetTexture.width : Screen.width;
				float h = targetTexture != null ? targetTexture.height : Screen.height;
				return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h);
			}
		}

		public int pixelWidth { get { return (int)pixelRect.width; } }
		public int pixelHeight { get { return (int)pixelRect.height; } }
		public float aspect { get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; } }

		/// <summary>Half extents of the view at distance z in front of the camera.</summary>
		private Vector2 HalfExtents(float z)
		{
			float halfH = orthographic ? orthographicSize : Math.Abs(z) * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(halfH * aspect, halfH);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector2 half = HalfExtents(position.z);
			Vector3 local = new Vector3((position.x * 2f - 1f) * half.x, (position.y * 2f - 1f) * half.y, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 half = HalfExtents(local.z);
			return new Vector3(half.x != 0f ? (local.x / half.x + 1f) * 0.5f : 0.5f, half.y != 0f ? (local.y / half.y + 1f) * 0.5f : 0.5f, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(ScreenToViewportPoint(position));
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return ViewportToScreenPoint(WorldToViewportPoint(position));
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, farClipPlane));
			return new Ray(near, far - near);
		}

	}

	public partial class Renderer : Component
	{
		private Material[] m_materials = new Material[0];

		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";

		public Material sharedMaterial
		{
			get { return m_materials.Length > 0 ? m_materials[0] : null; }
			set
			{
				if (m_materials.Length == 0)
				{
					m_materials = new Material[1];
				}
				m_materials[0] = value;
			}
		}

		/// <summary>As in Unity, a copy of the array (assigning an element of it changes nothing).</summary>
		public Material[] sharedMaterials
		{
			get { return (Material[])m_materials.Clone(); }
			set { m_materials = value != null ? (Material[])value.Clone() : new Material[0]; }
		}

		public Material material
		{
			get { return sharedMaterial; }
			set { sharedMaterial = value; }
		}

		public Material[] materials
		{
			get { return sharedMaterials; }
			set { sharedMaterials = value; }
		}
	}

	public partial class MeshRenderer : Renderer
	{
	}

	public partial class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
	}

	public partial class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public partial class MeshFilter : Component
	{
		private Mesh m_mesh;

		public Mesh sharedMesh
		{
			get { return m_mesh; }
			set { m_mesh = value; }
		}

		/// <summary>This object's own copy of the shared mesh, made on first use.</summary>
		public Mesh mesh
		{
			get
			{
				if (m_mesh != null && !m_mesh.m_isInstance)
				{
					m_mesh = new Mesh(m_mesh);
				}
				else if (m_mesh == null)
				{
					m_mesh = new Mesh();
					m_mesh.m_isInstance = true;
				}
				return m_mesh;
			}
			set { m_mesh = value; }
		}
	}

	public partial class Mesh : Object
	{
		internal bool m_isInstance;

		public Mesh()
		{
		}

		internal Mesh(Mesh source)
		{
			name = source.name + " Instance";
			vertices = (Vector3[])source.vertices.Clone();
			normals = (Vector3[])source.normals.Clone();
			uv = (Vector2[])source.uv.Clone();
			colors = (Color[])source.colors.Clone();
			triangles = (int[])source.triangles.Clone();
			bounds = source.bounds;
			m_isInstance = true;
		}

		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public int[] triangles { get; set; } = new int[0];
		public Bounds bounds { get; set; }

		public void Clear()
		{
			vertices = new Vector3[0];
			normals = new Vector3[0];
			uv = new Vector2[0];
			colors = new Color[0];
			triangles = new int[0];
			bounds = new Bounds();
		}

		/// <summary>Flat normals from the triangles, averaged per vertex.</summary>
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[vertices.Length];
			for (int t = 0; t + 2 < triangles.Length; t += 3)
			{
				int a = triangles[t], b = triangles[t + 1], c = triangles[t + 2];
				Vector3 face = Vector3.Cross(vertices[b] - vertices[a], vertices[c] - vertices[a]);
				n[a] += face;
				n[b] += face;
				n[c] += face;
			}
			for (int i = 0; i < n.Length; i++)
			{
				n[i] = n[i].normalized;
			}
			normals = n;
		}

		public void RecalculateBounds()
		{
			if (vertices.Length == 0)
			{
				bounds = new Bounds();
				return;
			}
			Bounds b = new Bounds(vertices[0], Vector3.zero);
			foreach (Vector3 v in vertices)
			{
				b.Encapsulate(v);
			}
			bounds = b;
		}
	}

	public enum TextAnchor
	{
		UpperLeft = 0,
		UpperCenter = 1,
		UpperRight = 2,
		MiddleLeft = 3,
		MiddleCenter = 4,
		MiddleRight = 5,
		LowerLeft = 6,
		LowerCenter = 7,
		LowerRight = 8,
	}

	public enum FontStyle
	{
		Normal = 0,
		Bold = 1,
		Italic = 2,
		BoldAndItalic = 3,
	}

	public partial class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Font font { get; set; }
		public int fontSize { get; set; }
		public float characterSize { get; set; } = 1f;
		public bool richText { get; set; } = true;
		public Color color { get; set; } = Color.white;
		public FontStyle fontStyle { get; set; }
	}

	public partial struct CharacterInfo
	{
		public int index;
		public int size;
		public FontStyle style;
		public bool flipped;
		public Rect uv;
		public Rect vert;
		public float width;
		public int advance;
	}

	public partial class Font : Object
	{
		public Font()
		{
			material = new Material(new Shader("UI/Default Font"));
		}

		public Font(string name)
			: this()
		{
			this.name = name;
		}

		public Material material { get; set; }

		/// <summary>No glyph atlas exists headless; nothing to render.</summary>
		public void RequestCharactersInTexture(string characters, int size)
		{
		}

		public void RequestCharactersInTexture(string characters)
		{
		}

		/// <summary>No glyphs headless: false, with an empty character.</summary>
		public bool GetCharacterInfo(char ch, out CharacterInfo info, int size)
		{
			info = new CharacterInfo { index = ch, size = size };
			return false;
		}

		public bool GetCharacterInfo(char ch, out CharacterInfo info)
		{
			return GetCharacterInfo(ch, out info, 0);
		}

	}
}
