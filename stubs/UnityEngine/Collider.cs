// Stand-in for Unity's colliders (Collider, BoxCollider, CapsuleCollider, TerrainCollider): shapes kept as set; there is no physics.
namespace UnityEngine
{
	public class Collider : Component
	{
		public Collider()
		{
			enabled = true;
		}

		public bool enabled { get; set; }
	}

	public class BoxCollider : Collider
	{
		public BoxCollider()
		{
			size = Vector3.one;
		}

		public Vector3 center { get; set; }

		public Vector3 size { get; set; }
	}

	public class CapsuleCollider : Collider
	{
		public CapsuleCollider()
		{
			radius = 0.5f;
			height = 2f;
		}

		public float radius { get; set; }

		public float height { get; set; }
	}

	public class TerrainCollider : Collider
	{
	}
}
