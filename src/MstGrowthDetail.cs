/*
 * Holds one row of the growth-detail master: for a growth code and a level, the experience at
 * which that level starts (require_exp) and the span of experience to the next level (next_exp). A
 * static SQLiteTableUtil, built in the static constructor, backs creating, dropping and
 * bulk-importing the table and looking rows up by growth code. FindByUserExp runs the level range
 * test in SQL against the 'user' rows. The FindByExp extension runs the same test in memory on an
 * array already loaded, and falls back to the array's last element when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

/// <summary>
/// 成長詳細マスタ
/// </summary>
public class MstGrowthDetail
{
	public static readonly string PluralName = "MstGrowthDetails"; // ライブラリDict

	private string mst_growth_code;
	private int lv;
	private int require_exp;
	private int next_exp;

	public MstGrowthDetail (string mst_growth_code, int lv, int require_exp, int next_exp)
	{
		this.mst_growth_code = mst_growth_code;
		this.lv = lv;
		this.require_exp = require_exp;
		this.next_exp = next_exp;
	}

	#region static

	/// <summary>
	/// Shared by every static method; it is assigned once in the static constructor, which the
	/// runtime runs before any static member is first used.
	/// </summary>
	private static SQLiteTableUtil<MstGrowthDetail> m_table;
	
	static MstGrowthDetail()
	{
		var TableName = "mst_growth_details";

		var columns = new List<SQLiteTableUtil<MstGrowthDetail>.ColumnInfo>{
			new SQLiteTableUtil<MstGrowthDetail>.ColumnInfo{
				Name = "mst_growth_code", ColumnType = SQLiteTableUtil<MstGrowthDetail>.ColType.Text, IsPrimaryKey = true
			},
			new SQLiteTableUtil<MstGrowthDetail>.ColumnInfo{
				Name = "lv", ColumnType = SQLiteTableUtil<MstGrowthDetail>.ColType.Integer, IsPrimaryKey=true
			},
			new SQLiteTableUtil<MstGrowthDetail>.ColumnInfo{
				Name = "require_exp", ColumnType = SQLiteTableUtil<MstGrowthDetail>.ColType.Integer
			},
			new SQLiteTableUtil<MstGrowthDetail>.ColumnInfo{
				Name = "next_exp", ColumnType = SQLiteTableUtil<MstGrowthDetail>.ColType.Integer
			},
		};

		m_table = new SQLiteTableUtil<MstGrowthDetail>(TableName, columns);
	}
	#endregion

	/// <summary>
	/// 成長コード取得
	/// </summary>
	/// <value>The mst growth code.</value>
	public string MstGrowthCode {
		get { return this.mst_growth_code; }
	}

	/// <summary>
	/// レベル取得
	/// </summary>
	/// <value>The lv.</value>
	public int Lv {
		get { return this.lv; }
	}

	/// <summary>
	/// 必要経験値取得
	/// </summary>
	/// <value>The require exp.</value>
	public int RequireExp {
		get { return this.require_exp; }
	}

	/// <summary>
	/// 次のレベルまでの必要経験値を取得
	/// </summary>
	/// <value>The next exp.</value>
	public int NextExp {
		get { return this.next_exp; }
	}

	public override string ToString()
	{
		return string.Format("[MstGrowthDetail: mst_growth_code={0}, lv={1}, require_exp={2}, next_exp={3}]", 
				mst_growth_code, lv, require_exp, next_exp);
	}


	/// <summary>
	/// テーブルを新規に作成する
	/// </summary>
	public static void CreateTable()
	{
		m_table.CreateTable();
	}

	/// <summary>
	/// テーブルを削除する
	/// </summary>
	public static void DropTable()
	{
		m_table.DropTable();
	}

	/// <summary>
	/// テーブルをマスタから作成する
	/// </summary>
	/// <param name="masterData">Master data.</param>
	/// <param name="progressFunc">Progress func.</param>
	public static void ImportTable(MstGrowthDetail[] masterData, Action<float> progressFunc)
	{
        Debug.Log("MstGrowthDetail[] length : " + masterData.Length);

		// Values are listed in the same order as the column list in the static constructor.
		m_table.ImportTable(masterData, mst =>
			new object[] {
				mst.MstGrowthCode, 
				mst.Lv, 
				mst.RequireExp, 
				mst.NextExp
			},
			progressFunc
		);
	}

	public static MstGrowthDetail[] FindByCode(string code)
	{
		// Returns every level row stored under the given growth code, each rebuilt from the
		// mst_growth_code, lv, require_exp and next_exp columns.
		return m_table.FindByCode(code, "mst_growth_code", qr =>
			                          new MstGrowthDetail(
				SQLiteTableUtil<MstGrowthDetail>.GetString(qr, "mst_growth_code"),
				SQLiteTableUtil<MstGrowthDetail>.GetInteger(qr, "lv"),
				SQLiteTableUtil<MstGrowthDetail>.GetInteger(qr, "require_exp"),
				SQLiteTableUtil<MstGrowthDetail>.GetInteger(qr, "next_exp"))
		);
	}
	
	public static MstGrowthDetail FindByUserExp(int exp)
	{
		// Selects the 'user' row where require_exp <= exp < require_exp + next_exp. With rows (lv
		// 1, 0, 100) and (lv 2, 100, 150), exp 100 fails lv 1 because 100 > 100 is false, and it
		// matches lv 2 because 100 < 250.
		var userArray = SQLiteUtil.Find(
			string.Format ("select *\n\t\t\t\tfrom {0}\n\t\t\t\twhere mst_growth_code = 'user'\n\t\t\t\t  and require_exp <= ?\n\t\t\t\t\t  and (require_exp + next_exp) > ?", m_table.TableName),
			new object[]{ exp, exp },
		qr => new MstGrowthDetail (
                SQLiteTableUtil<MstGrowthDetail>.GetString(qr, "mst_growth_code"),
                SQLiteTableUtil<MstGrowthDetail>.GetInteger(qr, "lv"),
				SQLiteTableUtil<MstGrowthDetail>.GetInteger(qr, "require_exp"),
				SQLiteTableUtil<MstGrowthDetail>.GetInteger(qr, "next_exp")
			)
		).ToArray<MstGrowthDetail>();
				
		// Takes the first matching row; if no row covers exp the array is empty and this index
		// throws IndexOutOfRangeException.
		return userArray[0];
	}
}

internal static class MstGrowthDetailExtensions
{
	public static MstGrowthDetail FindByExp(this MstGrowthDetail[] details, int exp)
	{
		// Uses the same half-open range as FindByUserExp, so exp 120 against levels starting at 0
		// (span 100) and at 100 (span 150) picks the second. Array.Find returns null when no
		// element matches.
		var result = Array.Find(details, d => 
             d.RequireExp <= exp && exp < d.RequireExp + d.NextExp);
		// A null result also occurs when exp is below the first row's require_exp, and that case
		// falls back to the last element as well. An empty array makes the index -1 and throws.
		if (result == null) {
			// expが最終状態を超えている場合は最終状態とする
			result = details[details.Length - 1];
		}
		return result;
    }
}
