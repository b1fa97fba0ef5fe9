/*
 * Rebuilds local SQLite tables from unzipped master rows. LoadAll walks a table list and, for each
 * table, calls its drop and create delegates and then Import. Import reads the live column list
 * from the database and inserts every row in one transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// ローカルDBの1テーブル。作成・削除はそのテーブルを持つクラス (Mst* など) に任せ、
/// 解凍したマスタの行 (カラム名 → 値) の書き込みをする。
/// </summary>
public class MasterTable
{
	private string m_name;
	private Action m_create;
	private Action m_drop;

	/// <param name="name">テーブル名 (zip のエントリ名 "name.json" の name)</param>
	/// <param name="create">テーブルを作る処理 (例: MstUnit.CreateTable)</param>
	/// <param name="drop">テーブルを削除する処理 (例: MstUnit.DropTable)</param>
	public MasterTable(string name, Action create, Action drop)
	{
		m_name = name;
		m_create = create;
		m_drop = drop;
	}

	public string Name { get { return m_name; } }

	public void Create()
	{
		m_create();
	}

	public void Drop()
	{
		m_drop();
	}

	/// <summary>
	/// 行をテーブルに書き込む。カラムはテーブルの定義 (PRAGMA table_info) のもので、
	/// 行に無いカラムは NULL、テーブルに無いキーは無視する。全行を1つのトランザクションで書く。
	/// </summary>
	public void Import(List<Dictionary<string, object>> rows)
	{
		// Reads the columns of the table as it was created, so Create must run before Import; row
		// keys are matched against these names only.
		var columns = SQLiteUtil.Find(string.Format("PRAGMA table_info({0})", m_name), null,
			qr => SQLiteTableUtil<MasterTable>.GetString(qr, "name")).ToArray();
		// For columns code and name this builds "INSERT OR REPLACE INTO mst_unit (code,name)
		// VALUES (?,?);". A later row with the same primary key replaces an earlier one.
		var sql = string.Format("INSERT OR REPLACE INTO {0} ({1}) VALUES ({2});",
			m_name,
			string.Join(",", columns),
			string.Join(",", columns.Select(c => "?").ToArray()));

		SQLiteUtil.OpenDB(db =>
		{
			SQLiteUtil.Execute(db, "BEGIN TRANSACTION");
			try
			{
				foreach (var row in rows)
				{
					var args = columns.Select(c =>
					{
						object value;
						return row.TryGetValue(c, out value) ? value : null;
					}).ToArray();
					SQLiteUtil.Execute(db, sql, args);
				}
				SQLiteUtil.Execute(db, "COMMIT TRANSACTION");
			}
			catch
			{
				// Undoes every row written in this call and rethrows, so the table is left as
				// Create made it.
				SQLiteUtil.Execute(db, "ROLLBACK");
				throw;
			}
		});
	}

	/// <summary>
	/// tables を作り直し、解凍したマスタに入っているテーブルの行を書き込む。
	/// 入っていないテーブルは空のまま。tables に無いテーブルのエントリは無視する。
	/// 1テーブル終わるごとに progressFunc(title, 済んだ割合 0〜1) を呼ぶ。
	/// </summary>
	public static void LoadAll(MasterTable[] tables, MasterUnzippedData unzipped, string title, Action<string, float> progressFunc)
	{
		// Only warns; such entries are never imported.
		foreach (var name in unzipped.TableNames)
		{
			if (!tables.Any(t => t.Name == name))
			{
				Debug.LogWarning("*** master: no such table here, ignored: " + name);
			}
		}

		for (var i = 0; i < tables.Length; ++i)
		{
			var table = tables[i];
			// If any later step throws, the loop stops there and the tables after this one are not
			// rebuilt.
			table.Drop();
			table.Create();
			var rows = unzipped.GetRows(table.Name);
			if (rows != null)
			{
				DebugCommon.Trace(string.Format("*** import {0}: {1} rows", table.Name, rows.Count));
				table.Import(rows);
			}
			if (progressFunc != null)
			{
				// With 17 tables the first call passes 1/17 ≈ 0.059 and the last passes 1.0; an
				// empty list never calls it.
				progressFunc(title, (float)(i + 1) / tables.Length);
			}
		}
	}
}
