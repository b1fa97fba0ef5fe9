// Stand-in for Unity's ParticleSystem: play state and settings kept as set; no particles are made.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public ParticleSystem()
		{
			playbackSpeed = 1f;
			startSize = 1f;
		}

		public bool isPlaying { get; private set; }

		public float playbackSpeed { get; set; }

		public float startSize { get; set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Pause()
		{
			isPlaying = false;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		/// <summary>Removes the particles alive (there are none).</summary>
		public void Clear()
		{
		}
	}
}
