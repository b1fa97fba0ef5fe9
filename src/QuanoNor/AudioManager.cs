/*
 * Derives a 0–1 mouth-open value for lip sync from an AudioSource's output. The constructor starts
 * playback. Each Update samples the current output level into a three-slot ring buffer and stores
 * the clamped average of the buffer, which getLipSyncValue returns.
 */
using UnityEngine;

namespace QuanoNor
{
	public class AudioManager{

		private AudioSource audio;

		private const int MIC_FRAME_NUM = 3;
		private float[] volumes;
		private int volIterator;

		private float lipSyncValue;

		public AudioManager(AudioSource asVoice)
		{
			this.audio = asVoice;
			this.volumes = new float[MIC_FRAME_NUM];
			this.audio.Play ();
		}

		public void Update()
		{
			calcLipSyncValue ();
		}

		private void calcLipSyncValue()
		{
			//再生中の音声から口パクを計算
			float volume = getCurrentVolume (this.audio);

			// The slot index wraps to 0 after 2, so the average covers the last three samples.
			// Until three Updates have run, the unfilled slots still count as zero.
			volumes [volIterator] = volume;
			volIterator++;
			if (volIterator >= MIC_FRAME_NUM)
			{
				volIterator = 0;
			}

			float sum = 0;
			foreach(float cache in volumes) 
			{
				sum += cache;
			}
			sum = sum / MIC_FRAME_NUM;
			this.lipSyncValue = sum;
			if (sum > 1.0f) 
			{
				this.lipSyncValue = 1.0f;
			}
			else if (sum < 0)
			{
				this.lipSyncValue = 0;
			}
		}

		private float getCurrentVolume(AudioSource a)
		{
			int SIZE = 256;
			float[] spectrum = new float[SIZE];
			float volume = 0;

			// This reads channel 0's latest 256 output samples; their mean absolute amplitude
			// serves as the volume.
			a.GetOutputData(spectrum, 0);
			foreach(float cache in spectrum)
			{
				volume += Mathf.Abs(cache);
			}
			return volume / (float)SIZE;
		}

		/// <summary>
		/// LipSyncValue（口パク用）の値を取得
		/// </summary>
		/// <returns>0.0fから1.0fの値（0で口を閉じる、1で口を開ける）</returns>
		public float getLipSyncValue()
		{
			return this.lipSyncValue;
		}

		/// <summary>
		/// AudioSourceとの紐付けを解除
		/// </summary>
		public void releaseAudioSource()
		{
			this.audio = null;
		}
	}
}
