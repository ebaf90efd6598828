// Stand-in for UnityEngine physics (Unity engine): Collider kinds keep their settings; there is no physics scene
// headless, so Physics.Raycast reports no hit.
using System;

namespace UnityEngine
{
	public partial struct RaycastHit
	{
		public Collider collider { get; set; }

		public Transform transform
		{
			get { return collider != null ? collider.transform : null; }
		}
	}

	public partial class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public partial class MeshCollider : Collider
	{
		public bool convex { get; set; }
		public Mesh sharedMesh { get; set; }
	}

	public partial class Collider2D : Behaviour
	{
		public Vector2 offset { get; set; }
	}

	public partial class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
	}

	public static partial class Physics
	{
		/// <summary>No physics scene headless: never a hit.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			return false;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			return false;
		}
	}
}
