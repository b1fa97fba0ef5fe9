/*
 * Keeps the list of period-limited master tables and a lazily made single instance. Load passes
 * that whole list, the unzipped data, a fixed progress title and the caller's progress callback to
 * MasterTable.LoadAll, which does the table work. Tables is static, so it can be read without
 * Instance.
 */
using System;

/// <summary>
/// 期間マスタ (/api/period_masters.mpac、開催期間や販売期間のあるもの) をローカルDBに格納する。
/// </summary>
public class PeriodMasterManager
{
	private static PeriodMasterManager m_instance;

	public static PeriodMasterManager Instance
	{
		get
		{
			// Made on first access; later reads return that same object.
			if (m_instance == null)
			{
				m_instance = new PeriodMasterManager();
			}
			return m_instance;
		}
	}

	/// <summary>
	/// 期間マスタが持つテーブル。zip のエントリ "テーブル名.json" がそれぞれに入る。
	/// </summary>
	public static readonly MasterTable[] Tables = new MasterTable[] {
		new MasterTable("mst_events", MstEvent.CreateTable, MstEvent.DropTable),
		new MasterTable("mst_quest_event_terms", MstQuestEventTerm.CreateTable, MstQuestEventTerm.DropTable),
		new MasterTable("mst_quest_campaigns", MstQuestCampaign.CreateTable, MstQuestCampaign.DropTable),
		new MasterTable("mst_gachas", MstGacha.CreateTable, MstGacha.DropTable),
		new MasterTable("mst_gacha_campaigns", MstGachaCampaign.CreateTable, MstGachaCampaign.DropTable),
		new MasterTable("mst_shops", MstShop.CreateTable, MstShop.DropTable),
	};

	/// <summary>
	/// Private, so Instance is the only way to get one.
	/// </summary>
	private PeriodMasterManager()
	{
	}

	/// <summary>
	/// 解凍した期間マスタでテーブルを作り直す。progressFunc(表示タイトル, 進捗 0〜1) はテーブルごとに呼ぶ。
	/// 呼び出し元 (Server.PeriodMaster) は別スレッドから呼ぶ。
	/// </summary>
	public void Load(MasterUnzippedData unzipped, Action<string, float> progressFunc)
	{
		MasterTable.LoadAll(Tables, unzipped, "期間限定データ更新中", progressFunc);
	}
}
