using UnityEngine;

/// <summary>
/// 実行時に決まる値。エンジンの値はメインスレッドでしか読めないので、Init で読んで覚えておき、
/// 別スレッド（マスタの展開など）からはこちらを読む。
/// </summary>
public static class RuntimeInfo
{
	private static string m_assetBundlePath;
	private static string m_temporaryCachePath;

	/// <summary>
	/// メインスレッドで呼ぶ。何度呼んでもよい。
	/// </summary>
	public static void Init()
	{
		m_assetBundlePath = Application.persistentDataPath;
		m_temporaryCachePath = Application.temporaryCachePath;
	}

	/// <summary>
	/// ダウンロードしたアセットを保存する場所。Init 前は null。
	/// </summary>
	public static string AssetBundlePath
	{
		get { return m_assetBundlePath; }
	}

	/// <summary>
	/// 一時ファイル（展開したオンデマンドアセットなど）の場所。Init 前は null。
	/// </summary>
	public static string TemporaryCachePath
	{
		get { return m_temporaryCachePath; }
	}
}
