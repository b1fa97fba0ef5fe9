/*
 * Plays a scripted scene line by line from m_serifData: each line pauses the motion, shows the
 * speaker and text, sets the princess's motion and emotion, and plays any voice. When a line's
 * callback fires, a non-last line releases the pause, while the last line, a skip, or an index
 * past the end calls MovieMain's OnMovieFinished.
 */
using UnityEngine;

public class MovieController : Motion
{
	[SerializeField] private SerifFrame m_serifFrame;
	[SerializeField] private Live2DModel m_princess;
	[SerializeField] private SerifData[] m_serifData;

	private EmotionController m_emotion;
	private MovieMain m_movieMain;
	private int m_serifIndex;

	#region Unity lifecycle methods

	protected override void Awake()
	{
		base.Awake();
		m_movieMain = gameObject.GetComponentInParent<MovieMain>();
		if (m_princess != null)
		{
			// Fetched only when a princess is assigned; TextMotion uses it under the same
			// condition.
			m_emotion = m_princess.gameObject.GetComponent<EmotionController>();
		}
		m_serifFrame.SetSkipFunc(EndTextMotion);
		this.m_serifIndex = 0;
	}

    #endregion

    private void OnNext()
	{
		PauseRelese();
	}

	public void StartTextMotion()
	{
		m_serifIndex = 0;
		TextMotion(m_serifIndex);
	}

	public void NextTextMotion()
	{
		m_serifIndex++;
		TextMotion(m_serifIndex);
	}

	public void EndTextMotion()
	{
		if (m_movieMain.OnMovieFinished != null)
		{
			m_movieMain.OnMovieFinished();
		}
	}
	private void TextMotion(int index)
	{
		Pause();

		// 登録されてなかったら閉じる
		if (m_serifData.Length <= index)
		{
			EndTextMotion();
			return;
		}

		SerifData serifData = m_serifData[index];

		// Example: with 3 lines, index 2 gives 2 + 1 = 3, which is at least 3, so the callback
		// ends the movie instead of resuming.
		bool isLast = (m_serifData.Length <= (index + 1));
		m_serifFrame.PutSerif(serifData.Name, serifData.Word, () => {
			if (!isLast)
			{
				OnNext();
			}
			else
			{
				EndTextMotion();
			}
		});
		
		if (m_princess != null)
		{
			// The motion is replayed only when it differs, so consecutive lines with the same
			// motion do not restart it.
			if (m_princess.CurrentMotionIndex != (int)serifData.Motion)
			{
				m_princess.PlayMotion((int)serifData.Motion, false);
			}
			m_emotion.EmotionType = serifData.Emotion;
		}

		if (!string.IsNullOrEmpty(serifData.Voice))
		{
			SoundManager.Instance.PlayVoice(serifData.Voice);
		}
	}
}
