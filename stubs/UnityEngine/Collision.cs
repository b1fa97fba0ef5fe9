// Stand-in for Unity's Collision: what OnCollision* receives, the collider that was hit (no physics makes one here).
namespace UnityEngine
{
	public class Collision
	{
		public Collision(Collider collider)
		{
			this.collider = collider;
		}

		public Collider collider { get; private set; }

		public GameObject gameObject
		{
			get { return collider != null ? collider.gameObject : null; }
		}
	}
}
