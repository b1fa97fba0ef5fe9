/*
 * Keeps one list of every local table: masters, period masters, mst_content and downloaded_asset,
 * in that order. The list is built when the lazily created Instance is first used, and
 * CreateAllTables and DropAllTables walk it in the same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// ローカルDBのテーブルをまとめて作成・削除する。
/// マスタ、期間マスタ、コンテンツ一覧 (mst_content、contents.csv から作る)、
/// ダウンロード済みアセットの記録 (DownloadedAsset) のテーブル。
/// </summary>
public class LocalTableManager
{
	private static LocalTableManager m_instance;

	public static LocalTableManager Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = new LocalTableManager();
			}
			return m_instance;
		}
	}

	private MasterTable[] m_tables;

	private LocalTableManager()
	{
		var tables = new List<MasterTable>();
		tables.AddRange(MasterManager.Tables);
		tables.AddRange(PeriodMasterManager.Tables);
		tables.Add(new MasterTable("mst_content", MstContent.CreateTable, MstContent.DropTable));
		tables.Add(new MasterTable("downloaded_asset", CreateDownloadedAssetTable, DropDownloadedAssetTable));
		m_tables = tables.ToArray();
	}

	/// <summary>
	/// DownloadedAsset はテーブル名を読まれた時に自分でテーブルを作る。
	/// </summary>
	private static void CreateDownloadedAssetTable()
	{
		// Apart from logging, this method's only effect is reading DownloadedAsset.TableName
		// inside the trace message.
		DebugCommon.Trace("table: " + DownloadedAsset.TableName);
	}

	/// <summary>
	/// 記録を消すと、次のダウンロードで全コンテンツが新しいものになる。
	/// </summary>
	private static void DropDownloadedAssetTable()
	{
		// IF EXISTS keeps the drop from failing when the table was never created.
		SQLiteUtil.Execute(string.Format("DROP TABLE IF EXISTS {0};", DownloadedAsset.TableName));
	}

	/// <summary>
	/// 全テーブルを作る。あるテーブルはそのまま (CREATE TABLE IF NOT EXISTS)。
	/// </summary>
	public void CreateAllTables()
	{
		foreach (var table in m_tables)
		{
			table.Create();
		}
	}

	/// <summary>
	/// 全テーブルを削除する。
	/// </summary>
	public void DropAllTables()
	{
		foreach (var table in m_tables)
		{
			table.Drop();
		}
	}
}
