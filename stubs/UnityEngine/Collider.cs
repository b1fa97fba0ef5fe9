// Stand-in for Unity's colliders (Collider, BoxCollider, CapsuleCollider, TerrainCollider): shapes kept as set (fields, so prefab descriptions fill them); EnginePhysics overlaps them for the trigger messages.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool isTrigger;

		public Collider()
		{
			enabled = true;
		}

		public bool enabled { get; set; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;

		public Vector3 size = Vector3.one;
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;

		public float radius = 0.5f;

		public float height = 2f;
	}

	public class TerrainCollider : Collider
	{
	}
}
