/*
 * Keeps one opened asset bundle per file path in a static dictionary. CreateFromFile returns the
 * cached bundle for a path it has already opened, and UnloadAll releases every cached bundle and
 * empties the dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 読み込んだアセットバンドルをファイルごとに1つだけ持つ。同じファイルを二度開かないよう、
/// 2回目からは読み込み済みのものを返す。UnloadAll でまとめて解放する。
/// </summary>
public static class AssetBundleManager
{
	private static Dictionary<string, AssetBundle> s_bundles = new Dictionary<string, AssetBundle>();

	/// <summary>
	/// ファイルからアセットバンドルを開く。開けなければ null（読み込み済みの一覧には入れない）。
	/// </summary>
	public static AssetBundle CreateFromFile(string path)
	{
		AssetBundle bundle;
		// A cached entry that compares equal to null counts as absent, so the file is opened again
		// and the entry is replaced.
		if (s_bundles.TryGetValue(path, out bundle) && bundle != null)
		{
			return bundle;
		}
		bundle = AssetBundle.CreateFromFile(path);
		if (bundle != null)
		{
			s_bundles[path] = bundle;
		}
		return bundle;
	}

	/// <summary>
	/// 読み込み済みのアセットバンドルをすべて解放する（読み出したアセットは残す）
	/// </summary>
	public static void UnloadAll()
	{
		foreach (var bundle in s_bundles.Values)
		{
			if (bundle != null)
			{
				bundle.Unload(false);
			}
		}
		s_bundles.Clear();
	}
}
