// Stand-in for Unity's Collision: what OnCollision* receives, the collider that was hit (no physics makes one here).
namespace UnityEngine
{
	public class Collision
	{
		public Collider collider { get; private set; }

		public GameObject gameObject
		{
			get { return collider != null ? collider.gameObject : null; }
		}
	}
}
