/*
 * Typewriter effect that reveals StoryText lines one character at a time on a label. Start types
 * the first line; each finished line advances the index and shows the next prompt, and ShowNext
 * types the line at the current index.
 */
using UnityEngine;
using System.Collections;

public class ShortStoryTextAnimation : MonoBehaviour
{
	public StoryText m_text;
	public float m_speed = 0.1f;
	public float m_delayForNext = 1.0f;
	public UILabel m_nextLabel;
	
	private UILabel m_label;
	private Coroutine m_typing;
	private int m_currentSerifIndex = 0;
	
	void Start () {
		NGUITools.SetActive(m_nextLabel.gameObject, false);
		m_label = GetComponent<UILabel>();
		
		// The index moves only in this callback, once the line and its delay are done.
		m_typing = StartCoroutine(DisplayText(m_currentSerifIndex, delegate() {
			Debug.Log("Finished!");
			++m_currentSerifIndex;
			NGUITools.SetActive(m_nextLabel.gameObject, true);
		}));
	}
	
	public void ShowNext()
	{
		if (m_currentSerifIndex >= m_text.Serif.Count)
		{
			return;
		}
		
		Debug.Log("ShowNext: " + m_currentSerifIndex);
		NGUITools.SetActive(m_nextLabel.gameObject, false);
		
		// Stopping the running coroutine keeps two lines from typing at once; since the index has
		// not moved yet, calling ShowNext mid-line retypes the same line.
		if (m_typing != null)
		{
			StopCoroutine(m_typing);
		}
		m_typing = StartCoroutine(DisplayText(m_currentSerifIndex, delegate() {
			
			++m_currentSerifIndex;
			NGUITools.SetActive(m_nextLabel.gameObject, true);
		}));
	}
	
	private IEnumerator DisplayText(int serifIndex, System.Action callback)
	{
		// Waits one frame before typing begins.
		yield return null;
		
		int textPos = 1;
		string serif = m_text.Serif[serifIndex];
		
		// For "abc" the label shows "a", "ab", "abc", m_speed apart; an empty line skips straight
		// to the delay.
		while (textPos <= serif.Length)
		{
			m_label.text = serif.Substring(0, textPos);
			Debug.Log(m_label.text);
			++textPos;
			
			yield return new WaitForSeconds(m_speed);
		}
		
		yield return new WaitForSeconds(m_delayForNext);
		
		callback();
	}
}
