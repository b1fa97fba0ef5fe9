/*
 * Plays the serialized effect name, SE_02 unless set, through the shared SoundManager on click or
 * PlaySE.
 */
using UnityEngine;

/// <summary>
/// ボタンなどに付ける効果音。クリックされると（または PlaySE で）設定した効果音を鳴らす。
/// ダイアログはこれが付いているボタンでは標準の効果音を鳴らさない。
/// </summary>
public class SoundEffect : MonoBehaviour
{
	[SerializeField]
	private string m_seName = SoundManager.SE_02;

	public void PlaySE()
	{
		SoundManager.Instance.PlaySE(m_seName);
	}

	void OnClick()
	{
		PlaySE();
	}
}
