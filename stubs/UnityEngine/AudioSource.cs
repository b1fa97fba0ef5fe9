// Stand-in for Unity's AudioSource: the clip and play state, kept as set; there is no audio output, so it plays silence.
using System;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioSource()
		{
			volume = 1f;
		}

		public AudioClip clip { get; set; }

		public float volume { get; set; }

		/// <summary>True from Play (with a clip) until Stop.</summary>
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = clip != null;
		}

		/// <summary>Fills samples with what is being played: silence.</summary>
		public void GetOutputData(float[] samples, int channel)
		{
			Array.Clear(samples, 0, samples.Length);
		}
	}
}
