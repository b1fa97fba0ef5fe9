/*
 * Holds the list of main master tables and rebuilds them all from one unzipped master download.
 * Instance is the entry point, and Load passes the fixed Tables array to MasterTable.LoadAll.
 * LoadAll then drops, recreates and refills each table in array order, and reports progress under
 * a fixed title. Each table's create and drop steps come from its Mst* class, so this file only
 * decides which tables belong to this download.
 */
using System;

/// <summary>
/// マスタ (/api/masters.mpac) をローカルDBに格納する。
/// </summary>
public class MasterManager
{
	private static MasterManager m_instance;

	/// <summary>
	/// Created on the first get and reused after that; nothing here sets it back to null.
	/// </summary>
	public static MasterManager Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = new MasterManager();
			}
			return m_instance;
		}
	}

	/// <summary>
	/// マスタが持つテーブル。zip のエントリ "テーブル名.json" がそれぞれに入る。
	/// </summary>
	public static readonly MasterTable[] Tables = new MasterTable[] {
		new MasterTable("mst_unit", MstUnit.CreateTable, MstUnit.DropTable),
		new MasterTable("mst_item", MstItem.CreateTable, MstItem.DropTable),
		new MasterTable("mst_skills", MstSkill.CreateTable, MstSkill.DropTable),
		new MasterTable("mst_skill_specials", MstSkillSpecial.CreateTable, MstSkillSpecial.DropTable),
		new MasterTable("mst_enemy", MstEnemy.CreateTable, MstEnemy.DropTable),
		new MasterTable("mst_battle_ais", MstBattleAI.CreateTable, MstBattleAI.DropTable),
		new MasterTable("mst_stages", MstStage.CreateTable, MstStage.DropTable),
		new MasterTable("mst_quest", MstQuest.CreateTable, MstQuest.DropTable),
		new MasterTable("mst_short_stories", MstShortStory.CreateTable, MstShortStory.DropTable),
		new MasterTable("mst_growths", MstGrowth.CreateTable, MstGrowth.DropTable),
		new MasterTable("mst_growth_details", MstGrowthDetail.CreateTable, MstGrowthDetail.DropTable),
		new MasterTable("mst_evolve_materials", MstEvolveMaterial.CreateTable, MstEvolveMaterial.DropTable),
		new MasterTable("mst_evolve_recipes", MstEvolveRecipe.CreateTable, MstEvolveRecipe.DropTable),
		new MasterTable("mst_login_bonuses", MstLoginBonus.CreateTable, MstLoginBonus.DropTable),
		new MasterTable("mst_princess", MstPrincess.CreateTable, MstPrincess.DropTable),
		new MasterTable("mst_princess_words", MstPrincessWord.CreateTable, MstPrincessWord.DropTable),
		new MasterTable("mst_princess_word_details", MstPrincessWordDetail.CreateTable, MstPrincessWordDetail.DropTable),
	};

	/// <summary>
	/// Private, so Instance is the only way to obtain one.
	/// </summary>
	private MasterManager()
	{
	}

	/// <summary>
	/// 解凍したマスタでテーブルを作り直す。progressFunc(表示タイトル, 進捗 0〜1) はテーブルごとに呼ぶ。
	/// 呼び出し元 (Server.Master) は別スレッドから呼ぶ。
	/// </summary>
	public void Load(MasterUnzippedData unzipped, Action<string, float> progressFunc)
	{
		// Progress reaches 1 only after the last of the 17 entries in Tables has been rebuilt. A
		// table listed there but absent from the zip is still dropped and recreated empty.
		MasterTable.LoadAll(Tables, unzipped, "マスタデータ更新中", progressFunc);
	}
}
