// Stand-in for Unity's Collision: what OnCollision* receives, the collider that was hit (EnginePhysics makes one for each contact it reports).
namespace UnityEngine
{
	public class Collision
	{
		internal Collision(Collider other)
		{
			collider = other;
		}

		public Collider collider { get; private set; }

		public GameObject gameObject
		{
			get { return collider != null ? collider.gameObject : null; }
		}
	}
}
