/*
 * Runs OnMovieFinished when skip is pressed, and destroys every object in m_relatedObjects when
 * this component is destroyed.
 */
using UnityEngine;

public class MovieMain : MonoBehaviour
{
	[SerializeField] private GameObject[] m_relatedObjects;
	[SerializeField] private UIButton m_skipButton;

	void Awake()
	{
	}
	public System.Action OnMovieFinished { get; set; }

	void OnDestroy()
	{
		if (m_relatedObjects == null) return;

		foreach (var obj in m_relatedObjects)
		{
			Destroy(obj);
		}
	}

	public void OnSkip()
	{
		if (OnMovieFinished != null) OnMovieFinished();
	}
}
