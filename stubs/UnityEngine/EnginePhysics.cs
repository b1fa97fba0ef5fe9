// Stand-in for Unity's physics step, contacts only (nothing is moved): once a frame the enabled colliders of active objects are overlapped as world boxes (a terrain as the ground below its height), and pairs with a Rigidbody on one side get OnTriggerEnter / OnTriggerStay / OnTriggerExit with the other Collider when one is a trigger, else OnCollisionEnter / OnCollisionStay / OnCollisionExit with a Collision.
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class EnginePhysics
	{
		// the pairs that overlapped in the last step
		static HashSet<(Collider, Collider)> s_touching = new HashSet<(Collider, Collider)>();

		internal static void Step()
		{
			List<Collider> colliders = new List<Collider>();
			List<Box> bounds = new List<Box>();
			List<Rigidbody> bodies = new List<Rigidbody>();
			foreach (GameObject go in EngineWorld.AllObjects)
			{
				if (go.m_destroyed || !go.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in go.m_components)
				{
					Collider collider = c as Collider;
					Box b;
					if (collider != null && !collider.m_destroyed && collider.enabled && WorldBounds(collider, out b))
					{
						colliders.Add(collider);
						bounds.Add(b);
						bodies.Add(collider.GetComponentInParent<Rigidbody>());
					}
				}
			}
			HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i];
					Collider b = colliders[j];
					// a body's own colliders never touch each other
					if ((bodies[i] != null || bodies[j] != null) && bodies[i] != bodies[j] && bounds[i].Intersects(bounds[j]))
					{
						touching.Add(a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a));
					}
				}
			}
			HashSet<(Collider, Collider)> last = s_touching;
			s_touching = touching;
			foreach ((Collider a, Collider b) in last)
			{
				// a destroyed side gets no message, and none names it
				if (!touching.Contains((a, b)) && !a.m_destroyed && !b.m_destroyed)
				{
					Send(a, b, "Exit");
				}
			}
			foreach ((Collider a, Collider b) in touching)
			{
				Send(a, b, last.Contains((a, b)) ? "Stay" : "Enter");
			}
		}

		struct Box
		{
			public Vector3 min;
			public Vector3 max;

			public bool Intersects(Box o)
			{
				return min.x <= o.max.x && o.min.x <= max.x && min.y <= o.max.y && o.min.y <= max.y && min.z <= o.max.z && o.min.z <= max.z;
			}
		}

		static void Send(Collider a, Collider b, string phase)
		{
			bool trigger = a.isTrigger || b.isTrigger;
			if (!a.m_destroyed)
			{
				EngineWorld.SendMessage(a.gameObject, (trigger ? "OnTrigger" : "OnCollision") + phase, trigger ? (object)b : new Collision(b), true, SendMessageOptions.DontRequireReceiver);
			}
			if (!b.m_destroyed)
			{
				EngineWorld.SendMessage(b.gameObject, (trigger ? "OnTrigger" : "OnCollision") + phase, trigger ? (object)a : new Collision(a), true, SendMessageOptions.DontRequireReceiver);
			}
		}

		// the axis-aligned world box of the shape: its centre through the transform, its extents scaled; a terrain is flat ground at its height
		static bool WorldBounds(Collider collider, out Box bounds)
		{
			Vector3 center;
			Vector3 size;
			BoxCollider box = collider as BoxCollider;
			CapsuleCollider capsule = collider as CapsuleCollider;
			if (box != null)
			{
				center = box.center;
				size = box.size;
			}
			else if (capsule != null)
			{
				center = capsule.center;
				size = new Vector3(capsule.radius * 2f, Mathf.Max(capsule.height, capsule.radius * 2f), capsule.radius * 2f);
			}
			else if (collider is TerrainCollider)
			{
				bounds = new Box { min = Vector3.one * float.MinValue, max = new Vector3(float.MaxValue, collider.transform.position.y, float.MaxValue) };
				return true;
			}
			else
			{
				bounds = new Box();
				return false;
			}
			Vector3 scale = collider.transform.lossyScale;
			Vector3 c = collider.transform.TransformPoint(center);
			Vector3 half = new Vector3(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y), Mathf.Abs(size.z * scale.z)) * 0.5f;
			bounds = new Box { min = c - half, max = c + half };
			return true;
		}
	}
}
