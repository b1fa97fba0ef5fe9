using System;
using UnityEngine;

/// <summary>
/// ガチャ1つ。ガチャマスタを包み、バナーと説明画像を出す。
/// </summary>
public class Gacha
{
	private MstGacha m_mstGacha;

	public Gacha(MstGacha mstGacha)
	{
		this.m_mstGacha = mstGacha;
	}

	public MstGacha MstGacha
	{
		get { return m_mstGacha; }
	}

	/// <summary>
	/// このガチャのバナー。A new instance each call, whose Banner opens this gacha when clicked.
	/// </summary>
	public GameObject GetBanner()
	{
		GameObject banner = PersistentAssetLoader.GetGachaBanner(m_mstGacha.Code);
		banner.GetComponent<Banner>().GachaCode = m_mstGacha.Code;
		return banner;
	}

	/// <summary>
	/// このガチャの説明画像。A new instance each call.
	/// </summary>
	public GameObject GetTextImage()
	{
		return PersistentAssetLoader.GetGachaText(m_mstGacha.Code);
	}

	/// <summary>
	/// ガチャ一覧のバナー。One banner per gacha, in the order given.
	/// </summary>
	public static GameObject[] GetBanners(MstGacha[] mstGachas)
	{
		return Array.ConvertAll(mstGachas, mst => new Gacha(mst).GetBanner());
	}

	public override string ToString()
	{
		return string.Format("[Gacha: mstGacha={0}]", m_mstGacha);
	}
}
