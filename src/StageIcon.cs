using UnityEngine;

/// <summary>
/// ステージのアイコン。時間帯（Stage.TYPE：1 朝 2 昼 3 夕方 4 夜）と天候の印を出す。
/// </summary>
public class StageIcon : MonoBehaviour
{
	/// <summary>
	/// 時間帯の印。Entry i is shown for time type i + 1; type 0 (none) shows none.
	/// </summary>
	[SerializeField]
	private GameObject[] m_timeIcons;

	/// <summary>
	/// 天候の印。Entry i is shown for weather type i + 1; type 0 (none) shows none.
	/// </summary>
	[SerializeField]
	private GameObject[] m_weatherIcons;

	/// <summary>
	/// ステージのアイコンを出す
	/// </summary>
	public void DispIcon(string code, int timeType, int weatherType)
	{
		ShowOne(m_timeIcons, timeType);
		ShowOne(m_weatherIcons, weatherType);
	}

	/// <summary>
	/// 置き場所 parent の下にアイコンを置いて出す。Without a time and weather, neither mark shows.
	/// </summary>
	public void DispIcon(GameObject parent, string code, int timeType = 0, int weatherType = 0)
	{
		if (null != parent)
		{
			transform.parent = parent.transform;
			transform.localScale = Vector3.one;
			transform.localPosition = Vector3.zero;
		}
		DispIcon(code, timeType, weatherType);
	}

	private static void ShowOne(GameObject[] icons, int type)
	{
		if (icons == null)
		{
			return;
		}
		for (int i = 0; i < icons.Length; i++)
		{
			icons[i].SetActive(i + 1 == type);
		}
	}
}
