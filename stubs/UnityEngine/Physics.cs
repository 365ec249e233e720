// Stand-in for the Unity engine's physics: colliders hold their shapes; no ray hits anything.
namespace UnityEngine
{
	public abstract class Collider : Component
	{
		public bool enabled { get; set; } = true;

		internal virtual Vector3 localCenter { get { return Vector3.zero; } }
		internal virtual Vector3 localSize { get { return Vector3.zero; } }

		public Bounds bounds
		{
			get { return new Bounds(transform.TransformPoint(localCenter), Vector3.Scale(localSize, transform.lossyScale)); }
		}
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		internal override Vector3 localCenter { get { return center; } }
		internal override Vector3 localSize { get { return size; } }
	}

	public sealed class SphereCollider : Collider
	{
		public float radius { get; set; } = 0.5f;

		internal override Vector3 localSize { get { return Vector3.one * radius * 2; } }
	}

	public sealed class CapsuleCollider : Collider
	{
		public float radius { get; set; } = 0.5f;

		internal override Vector3 localSize { get { return Vector3.one * radius * 2; } }
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			// Always a miss in this stub, unlike Unity, which casts the ray against the scene's
			// colliders.
			return false;
		}

		public static RaycastHit[] RaycastAll(Ray ray)
		{
			return new RaycastHit[0];
		}

		/// <summary>
		/// Does nothing in this stub; Unity stops the two colliders from colliding.
		/// </summary>
		public static void IgnoreCollision(Collider collider1, Collider collider2)
		{
		}
	}
}
