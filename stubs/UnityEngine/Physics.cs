// Stand-in for the Unity engine (UnityEngine): physics without a simulation - rigidbodies and
// colliders hold their values; collisions happen only when the host sends the messages.
namespace UnityEngine
{
	public class PhysicMaterial : Object { }

	public sealed class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public bool isKinematic;

		public void AddForce(Vector3 force) { }
		public void AddExplosionForce(float force, Vector3 position, float radius) { }
		public void MovePosition(Vector3 position) { transform.position = position; }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public PhysicMaterial material;
	}
	public sealed class CapsuleCollider : Collider { public Vector3 center; public float radius = 0.5f, height = 2f; public int direction = 1; }
	public sealed class MeshCollider : Collider { public bool convex; }

	/// <summary>What OnCollisionEnter gets; the host builds one for the collider that hit.</summary>
	public class Collision
	{
		public Collider collider { get; }
		public Collision(Collider collider) { this.collider = collider; }
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, float distance, int layerMask) { return false; }
	}
}
