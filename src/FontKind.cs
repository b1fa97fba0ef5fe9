/*
 * Filters text down to the characters listed in a text asset that StartFontKindDataLoad loads.
 * Before loading, or when the asset is missing, FontKindCheck returns its input unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 外字チェック。フォントにある文字の一覧を読み込み、一覧に無い文字を入力から取り除く。
/// 一覧はテキストアセット Config/FontKind（使える文字を並べたもの、改行は無視）。
/// 一覧が無いときはどの文字も通す。
/// </summary>
public class FontKind
{
	private const string FONT_KIND_PATH = "Config/FontKind";

	private HashSet<char> m_usableChars;

	/// <summary>
	/// 文字一覧を読み込む。FontKindCheck より前に呼ぶ。
	/// </summary>
	public void StartFontKindDataLoad()
	{
		var asset = Resources.Load<TextAsset>(FONT_KIND_PATH);
		if (asset == null)
		{
			m_usableChars = null;
			return;
		}
		m_usableChars = new HashSet<char>(asset.text);
		m_usableChars.Remove('\r');
		m_usableChars.Remove('\n');
	}

	/// <summary>
	/// 一覧に無い文字を取り除いた文字列
	/// </summary>
	public string FontKindCheck(string source)
	{
		if (m_usableChars == null || string.IsNullOrEmpty(source))
		{
			return source;
		}
		var builder = new System.Text.StringBuilder(source.Length);
		// Chars are checked one UTF-16 unit at a time, so a character stored as a surrogate pair
		// survives only if both halves are in the list.
		foreach (char c in source)
		{
			if (m_usableChars.Contains(c))
			{
				builder.Append(c);
			}
		}
		return builder.ToString();
	}
}
