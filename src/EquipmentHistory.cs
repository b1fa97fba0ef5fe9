/*
 * Keeps the set of item codes ever equipped as one comma-joined string in AppConfig. Every read
 * splits that string into a new HashSet, and every add writes the whole set back, so nothing is
 * cached between calls.
 */
using System.Collections.Generic;
using Belrador.System;

/// <summary>
/// 姫さまに着せたことのあるアイテムの記録（端末に保存）。
/// 所持アイテムにまだ着せたことのないものがあれば「新着」とする。
/// </summary>
public static class EquipmentHistory
{
	private static readonly AppConfig<string> m_equipped = new AppConfig<string>(
		"EquipmentHistory.Equipped", string.Empty, "着用したアイテム"
	);

	private static HashSet<string> Load()
	{
		var codes = new HashSet<string>();
		// Empty pieces are skipped: an empty stored value gives an empty set, and "a,,b" gives {a,
		// b}.
		foreach ( var code in m_equipped.Value.Split( ',' ) )
		{
			if ( code.Length > 0 )
			{
				codes.Add( code );
			}
		}
		return codes;
	}

	private static void Save( HashSet<string> codes )
	{
		// The HashSet does not keep order, and the string is only ever read back as a set.
		m_equipped.Value = string.Join( ",", codes );
	}

	/// <summary>
	/// 記録されているアイテムの数
	/// </summary>
	public static int Count
	{
		get { return Load().Count; }
	}

	public static void AddEquipped( string mstItemCode )
	{
		AddEquipped( new string[] { mstItemCode } );
	}

	public static void AddEquipped( string[] mstItemCodes )
	{
		var codes = Load();
		foreach ( var code in mstItemCodes )
		{
			if ( !string.IsNullOrEmpty( code ) )
			{
				codes.Add( code );
			}
		}
		Save( codes );
	}

	/// <summary>
	/// まだ着せたことのないアイテムが含まれているか
	/// </summary>
	public static bool HasNewItem( string[] mstItemCodes )
	{
		var codes = Load();
		foreach ( var code in mstItemCodes )
		{
			// Null or empty codes never count as new.
			if ( !string.IsNullOrEmpty( code ) && !codes.Contains( code ) )
			{
				return true;
			}
		}
		return false;
	}
}
