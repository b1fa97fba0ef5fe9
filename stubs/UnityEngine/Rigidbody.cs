// Stand-in for Unity's Rigidbody and its enums: velocity and settings kept as set; there is no physics step, so nothing moves by itself.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Rigidbody()
		{
			useGravity = true;
		}

		public Vector3 velocity { get; set; }

		public float drag { get; set; }

		public bool useGravity { get; set; }

		public CollisionDetectionMode collisionDetectionMode { get; set; }

		/// <summary>Changes the velocity (mass 1): at once for Impulse and VelocityChange, over one frame's time for Force and Acceleration.</summary>
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (mode == ForceMode.Force || mode == ForceMode.Acceleration)
			{
				force = force * Time.deltaTime;
			}
			velocity = velocity + force;
		}

		/// <summary>Stops the body, as sleeping does.</summary>
		public void Sleep()
		{
			velocity = Vector3.zero;
		}

		/// <summary>Nothing sleeps without physics, so there is nothing to wake.</summary>
		public void WakeUp()
		{
		}
	}

	public enum ForceMode
	{
		Force = 0,
		Impulse = 1,
		Acceleration = 5
	}

	public enum CollisionDetectionMode
	{
		Discrete = 0,
		Continuous = 1
	}
}
