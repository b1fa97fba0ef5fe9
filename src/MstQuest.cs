/*
 * Maps rows of the mst_quest SQLite table to read-only quest master records and runs the static
 * queries over that table. ImportTable flattens each record into an object array in column-list
 * order, and ToMstQuest rebuilds a record by passing the columns to the constructor in the same
 * order, so the column list, the import array and the constructor arguments must change together.
 * While WithPrefetch runs, FindByCode reads a shared static dictionary instead of the database;
 * FindUnavailableQuests runs its loop inside WithPrefetch. The short-story properties resolve
 * their codes lazily and cache the result on each instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Questのマスタ情報を保持するC#クラス
/// </summary>
public class MstQuest
{
	public static readonly string PluralName = "MstQuests";

	// クリア条件
	public enum ClearCondition
	{
		/// <summary>
		/// These integers are the values stored in the clear_condition_type column.
		/// ClearConditionString casts the stored int to this enum, so any number outside 1 to 10
		/// falls through to its default branch.
		/// </summary>
		defeat_all = 1,                 // 敵全滅
		defeat_fixed = 2,               // 敵N体撃破
		reach_point = 3,                // 目標地点到達（？）
		gimmick_broke = 4,              // ギミックを破壊
		gimmick_start = 5,              // ギミック起動
		reach_goal = 6,					// ゴールまでたどり着け！
		time_atack = 7,					// タイムアタック
		time_defense = 8,				// 防衛戦：一定時間戦い抜け！
		boss_defense = 9,               // 防衛戦：ボスを倒せ！
		defeat_fixed_defense = 10,      // 防衛戦：N体撃破
	}

	/// <summary>
	/// Arguments are positional and follow the column list below; ToMstQuest depends on this order.
	/// The two abbreviated parameters af_ui_ss and af_bt_ss fill after_ui_short_story_code and
	/// after_battle_short_story_code.
	/// </summary>
	public MstQuest(
		string code,
		string name,
		int quest_type,
		string bind_quest_code,
		string require_quest_code,
		string mode_name,
		int mode_order,
		string base_stage_code,
		string ui_short_story_code,
		string battle_short_story_code,
		int chapter,
		int section,
		int sub_section,
		string chapter_name,
		string section_name,
		string sub_section_name,
		bool boss,
		string description,
		int time_limit,
		int clear_condition_type,
		double clear_condition_value,
		int user_exp,
		int unit_exp,
		int gold,
		int cost,
		int raid_rescue_cost,
		int first_clear_crystal,
		double sole_reward_rate,
		int sole_reward_type,
		int sole_reward_num,
		string sole_reward_code,
		string af_ui_ss,
		string af_bt_ss,
		bool oparts,
		int event_point
	)
	{
		this.code = code;
		this.name = name;
		this.quest_type = quest_type;
		this.bind_quest_code = bind_quest_code;
		this.require_quest_code = require_quest_code;
		this.mode_name = mode_name;
		this.mode_order = mode_order;
		this.base_stage_code = base_stage_code;
		this.ui_short_story_code = ui_short_story_code;
		this.battle_short_story_code = battle_short_story_code;
		this.chapter = chapter;
		this.section = section;
		this.sub_section = sub_section;
		this.chapter_name = chapter_name;
		this.section_name = section_name;
		this.sub_section_name = sub_section_name;
		this.boss = boss;
		this.description = description;
		this.time_limit = time_limit;
		this.clear_condition_type = clear_condition_type;
		this.clear_condition_value = clear_condition_value;
		this.user_exp = user_exp;
		this.unit_exp = unit_exp;
		this.gold = gold;
		this.cost = cost;
		this.raid_rescue_cost = raid_rescue_cost;
		this.first_clear_crystal = first_clear_crystal;
		this.sole_reward_rate = sole_reward_rate;
		this.sole_reward_type = sole_reward_type;
		this.sole_reward_num = sole_reward_num;
		this.sole_reward_code = sole_reward_code;
		// The abbreviated parameters are the only ones whose names differ from the fields they
		// fill.
		this.after_ui_short_story_code = af_ui_ss;
		this.after_battle_short_story_code = af_bt_ss;
		this.oparts = oparts;
		this.event_point = event_point;
	}

	// Acessors
	public string Code { get { return code; } }
	public string Name { get { return name; } }
	public int QuestType { get { return quest_type; } }
	public string BindQuestCode { get { return bind_quest_code; } }
	public string RequireQuestCode { get { return require_quest_code; } }
	public int TimeLimit { get { return time_limit; } }
	public string ModeName { get { return mode_name; } }
	public int ModeOrder { get { return mode_order; } }
	public int Chapter { get { return chapter; } }
	public int Section { get { return section; } }
	public int SubSection { get { return sub_section; } }
	public string ChapterName { get { return chapter_name; } }
	public string SectionName { get { return section_name; } }
	public string SubSectionName { get { return sub_section_name; } }
	public bool Boss { get { return boss; } }
	public string Description { get { return description; } }
	public int ClearConditionType { get { return clear_condition_type; } }
	/// <summary>
	/// Maps the stored integer to display text through the enum. For example, a stored 9 casts to
	/// boss_defense and returns its defense text. An unmapped value such as 0 or 11 logs an error
	/// and returns null, so callers must handle null.
	/// </summary>
	public string ClearConditionString
	{
		get {
			switch ((ClearCondition)clear_condition_type)
			{
			case ClearCondition.defeat_all:
				return "敵全滅";

			case ClearCondition.defeat_fixed:
				return "敵一定数撃破";

			case ClearCondition.reach_point:
				return "目標地点到達";

			case ClearCondition.gimmick_broke:
				return "マップギミックを破壊";

			case ClearCondition.gimmick_start:
				return "マップギミックを発動";

			case ClearCondition.reach_goal:
				return "ゴールまでたどり着け";

			case ClearCondition.time_atack:
				return "一定時間戦い抜け！";

			case ClearCondition.time_defense:
				return "防衛戦：一定時間守り抜け！";

			case ClearCondition.boss_defense:
				return "防衛戦：ボスを倒せ！";

			case ClearCondition.defeat_fixed_defense:
				return "防衛戦：敵一定数撃破！";

			// A cast to an enum does not check the value, so out-of-range integers reach this
			// branch rather than throwing.
			default:
				Debug.LogError("不明なクリア条件: " + clear_condition_type);
				return null;
			}
		}
	}
	public double ClearConditionValue { get { return clear_condition_value; } }
	public int UserExp { get { return user_exp; } }
	public int UnitExp { get { return unit_exp; } }
	public int Gold { get { return gold; } }
	public int Cost { get { return cost; } }
	public int RaidRescueCost { get { return raid_rescue_cost; } }
	public int FirstClearCrystal { get { return first_clear_crystal; } }

	/// <summary>
	/// These four values are still filled by the constructor and still written by ImportTable, even
	/// though they are marked obsolete.
	/// </summary>
	[Obsolete("This property will be removed in the future")]
	public double SoleRewardRate { get { return sole_reward_rate; } }
	[Obsolete("This property will be removed in the future")]
	public int SoleRewardType { get { return sole_reward_type; } }
	[Obsolete("This property will be removed in the future")]
	public int SoleRewardNum { get { return sole_reward_num; } }
	[Obsolete("This property will be removed in the future")]
	public string SoleRewardCode { get { return sole_reward_code; } }

	public string BaseStageCode { get { return base_stage_code; } }

	public bool Oparts { get { return oparts; } }

	public int EventPoint { get { return event_point; } }

	public string UIShortStoryCode { get { return ui_short_story_code; } }
	public string BattleShortStoryCode { get { return battle_short_story_code; } }

	public string AfterUIShortStoryCode { get { return after_ui_short_story_code; } }
	public string AfterBattleShortStoryCode { get { return after_battle_short_story_code; } }

	/// <summary>
	/// A quest counts as original when it has no bind code, either null or the empty string, so
	/// both forms give the same result.
	/// </summary>
	public bool Original
	{
		get {
			return bind_quest_code == null || bind_quest_code == string.Empty;
		}
	}

	/// <summary>
	/// The lookup runs on first access and its result is kept on this instance. If FindByCode
	/// returns null, nothing is cached, and the query runs again on every later access. The other
	/// three story properties below follow the same pattern.
	/// </summary>
	public MstShortStory UiShortStory
	{
		get {
			if (m_uiShortStory == null)
			{
				m_uiShortStory = MstShortStory.FindByCode(ui_short_story_code);
			}
			return m_uiShortStory;
		}
	}
	public MstShortStory BattleShortStory
	{
		get	{
			if (m_battleShortStory == null)
			{
				m_battleShortStory = MstShortStory.FindByCode(battle_short_story_code);
			}
			return m_battleShortStory;
		}
	}
	public MstShortStory AfterUiShortStory
	{
		get {
			if (m_AfteruiShortStory == null)
			{
				m_AfteruiShortStory = MstShortStory.FindByCode(after_ui_short_story_code);
			}
			return m_AfteruiShortStory;
		}
	}
	public MstShortStory AfterBattleShortStory
	{
		get	{
			if (m_AfterbattleShortStory == null)
			{
				m_AfterbattleShortStory = MstShortStory.FindByCode(after_battle_short_story_code);
			}
			return m_AfterbattleShortStory;
		}
	}

	//=========================================================================
	// DB関係の定義たち
	//=========================================================================

	private static SQLiteTableUtil<MstQuest> m_table = new SQLiteTableUtil<MstQuest>
	(
		"mst_quest", new List<SQLiteTableUtil<MstQuest>.ColumnInfo>
		{
			new SQLiteTableUtil<MstQuest>.ColumnInfo {	
				// code is the primary key, so each code appears only once in the table.
				// WithPrefetch depends on this when it adds every row to a dictionary keyed by
				// code.
				Name = "code",
				ColumnType = SQLiteTableUtil<MstQuest>.ColType.Text,
				IsPrimaryKey = true
			},
			new SQLiteTableUtil<MstQuest>.ColumnInfo {	
				Name = "name",
				ColumnType = SQLiteTableUtil<MstQuest>.ColType.Text
			},
			new SQLiteTableUtil<MstQuest>.ColumnInfo {	
				Name = "quest_type",
				ColumnType = SQLiteTableUtil<MstQuest>.ColType.Integer
			},
			new SQLiteTableUtil<MstQuest>.ColumnInfo {	
				Name = "bind_quest_code",
				ColumnType = SQLiteTableUtil<MstQuest>.ColType.Text
			},
			new SQLiteTableUtil<MstQuest>.ColumnInfo {	
				Name = "require_quest_code",
				ColumnType = SQLiteTableUtil<MstQuest>.ColType.Text
			},
			new SQLiteTableUtil<MstQuest>.ColumnInfo {	
				Name = "mode_name",
				ColumnType = SQLiteTableUtil<MstQuest>.ColType.Text
			},
			new SQLiteTableUtil<MstQuest>.ColumnInfo {	
				Name = "mode_order",
				ColumnType = SQLiteTableUtil<MstQuest>.ColType.Integer
			},
			new SQLiteTableUtil<MstQuest>.ColumnInfo {	
				Name = "base_stage_code",
				ColumnType = SQLiteTableUtil<MstQuest>.ColType.Text
			},
			new SQLiteTableUtil<MstQuest>.ColumnInfo {	
				Name = "ui_short_story_code",
				ColumnType = SQLiteTableUtil<MstQuest>.ColType.Text
			},
			new SQLiteTableUtil<MstQuest>.ColumnInfo {	
				Name = "battle_short_story_code",
				ColumnType = SQLiteTableUtil<MstQuest>.ColType.Text
			},
			new SQLiteTableUtil<MstQuest>.ColumnInfo {	
				Name = "chapter",
				ColumnType = SQLiteTableUtil<MstQuest>.ColType.Integer
			},
			new SQLiteTableUtil<MstQuest>.ColumnInfo {	
				Name = "section",
				ColumnType = SQLiteTableUtil<MstQuest>.ColType.Integer
			},
			new SQLiteTableUtil<MstQuest>.ColumnInfo {	
				Name = "sub_section",
				ColumnType = SQLiteTableUtil<MstQuest>.ColType.Integer
			},
			new SQLiteTableUtil<MstQuest>.ColumnInfo {	
				Name = "chapter_name",
				ColumnType = SQLiteTableUtil<MstQuest>.ColType.Text
			},
			new SQLiteTableUtil<MstQuest>.ColumnInfo {	
				Name = "section_name",
				ColumnType = SQLiteTableUtil<MstQuest>.ColType.Text
			},
			new SQLiteTableUtil<MstQuest>.ColumnInfo {	
				Name = "sub_section_name",
				ColumnType = SQLiteTableUtil<MstQuest>.ColType.Text
			},
			new SQLiteTableUtil<MstQuest>.ColumnInfo {	
				Name = "boss",
				ColumnType = SQLiteTableUtil<MstQuest>.ColType.Integer
			},
			new SQLiteTableUtil<MstQuest>.ColumnInfo {	
				Name = "description",
				ColumnType = SQLiteTableUtil<MstQuest>.ColType.Text
			},
			new SQLiteTableUtil<MstQuest>.ColumnInfo {	
				Name = "time_limit",
				ColumnType = SQLiteTableUtil<MstQuest>.ColType.Integer
			},
			new SQLiteTableUtil<MstQuest>.ColumnInfo {	
				Name = "clear_condition_type",
				ColumnType = SQLiteTableUtil<MstQuest>.ColType.Integer
			},
			new SQLiteTableUtil<MstQuest>.ColumnInfo {	
				Name = "clear_condition_value",
				ColumnType = SQLiteTableUtil<MstQuest>.ColType.Double
			},
			new SQLiteTableUtil<MstQuest>.ColumnInfo {	
				Name = "user_exp",
				ColumnType = SQLiteTableUtil<MstQuest>.ColType.Integer
			},
			new SQLiteTableUtil<MstQuest>.ColumnInfo {	
				Name = "unit_exp",
				ColumnType = SQLiteTableUtil<MstQuest>.ColType.Integer
			},
			new SQLiteTableUtil<MstQuest>.ColumnInfo {	
				Name = "gold",
				ColumnType = SQLiteTableUtil<MstQuest>.ColType.Integer
			},
			new SQLiteTableUtil<MstQuest>.ColumnInfo {	
				Name = "cost",
				ColumnType = SQLiteTableUtil<MstQuest>.ColType.Integer
			},
			new SQLiteTableUtil<MstQuest>.ColumnInfo {	
				Name = "raid_rescue_cost",
				ColumnType = SQLiteTableUtil<MstQuest>.ColType.Integer
			},
			new SQLiteTableUtil<MstQuest>.ColumnInfo {	
				Name = "first_clear_crystal",
				ColumnType = SQLiteTableUtil<MstQuest>.ColType.Integer
			},
			new SQLiteTableUtil<MstQuest>.ColumnInfo {	
				Name = "sole_reward_rate",
				ColumnType = SQLiteTableUtil<MstQuest>.ColType.Double
			},
			new SQLiteTableUtil<MstQuest>.ColumnInfo {	
				Name = "sole_reward_type",
				ColumnType = SQLiteTableUtil<MstQuest>.ColType.Integer
			},
			new SQLiteTableUtil<MstQuest>.ColumnInfo {	
				Name = "sole_reward_num",
				ColumnType = SQLiteTableUtil<MstQuest>.ColType.Integer
			},
			new SQLiteTableUtil<MstQuest>.ColumnInfo {	
				Name = "sole_reward_code",
				ColumnType = SQLiteTableUtil<MstQuest>.ColType.Text
			},
			new SQLiteTableUtil<MstQuest>.ColumnInfo {	
				Name = "after_ui_short_story_code",
				ColumnType = SQLiteTableUtil<MstQuest>.ColType.Text
			},
			new SQLiteTableUtil<MstQuest>.ColumnInfo {	
				Name = "after_battle_short_story_code",
				ColumnType = SQLiteTableUtil<MstQuest>.ColType.Text
			},
			new SQLiteTableUtil<MstQuest>.ColumnInfo {	
				Name = "oparts",
				ColumnType = SQLiteTableUtil<MstQuest>.ColType.Integer
			},
			new SQLiteTableUtil<MstQuest>.ColumnInfo {
				Name = "event_point",
				ColumnType = SQLiteTableUtil<MstQuest>.ColType.Integer
			}
		},
		null
	);

	/// <summary>
	/// Builds the table from the column list above. Import requires the table to exist, so call
	/// this first.
	/// </summary>
	public static void CreateTable()
	{
		m_table.CreateTable();
	}

	/// <summary>
	/// Drops the whole mst_quest table. Any cached MstShortStory instances or prefetch data already
	/// held stay in memory.
	/// </summary>
	public static void DropTable()
	{
		m_table.DropTable();
	}

	/// <summary>
	/// The column values must be given in the same order as the column list of the table. The
	/// booleans are stored as integers, and the doubles are passed as invariant-culture text.
	/// </summary>
	public static void ImportTable(
		MstQuest[] masterData,
		System.Action<float> progressFunc
	)
	{
		// The row projection below must match the column list entry by entry. Adding a column
		// means changing that list, this array, the constructor and ToMstQuest together.
		m_table.ImportTable(
			masterData,
			(mst) =>
			{
				// Boss and Oparts pass through BoolToInt because their columns are Integer.
				// ToMstQuest reads them back with GetBoolean.
				return new object[]
				{
					mst.Code,
					mst.Name,
					mst.QuestType,
					mst.BindQuestCode,
					mst.RequireQuestCode,
					mst.ModeName,
					mst.ModeOrder,
					mst.BaseStageCode,
					mst.UIShortStoryCode,
					mst.BattleShortStoryCode,
					mst.Chapter,
					mst.Section,
					mst.SubSection,
					mst.ChapterName,
					mst.SectionName,
					mst.SubSectionName,
					SQLiteTableUtil<MstQuest>.BoolToInt(mst.Boss),
					mst.Description,
					mst.TimeLimit,
					mst.ClearConditionType,
					mst.ClearConditionValue.ToString(System.Globalization.CultureInfo.InvariantCulture),
					mst.UserExp,
					mst.UnitExp,
					mst.Gold,
					mst.Cost,
					mst.RaidRescueCost,
					mst.FirstClearCrystal,
					mst.SoleRewardRate.ToString(System.Globalization.CultureInfo.InvariantCulture),
					mst.SoleRewardType,
					mst.SoleRewardNum,
					mst.SoleRewardCode,
					mst.AfterUIShortStoryCode,
					mst.AfterBattleShortStoryCode,
					SQLiteTableUtil<MstQuest>.BoolToInt(mst.Oparts),
					mst.EventPoint
				};
			},
			progressFunc,
			false
		);
	}

	/// <summary>
	/// Reads each column by name and passes the values positionally to the constructor. A column
	/// skipped or swapped here shifts every later argument, and same-typed neighbours such as
	/// chapter and section would swap without any type error.
	/// </summary>
	private static MstQuest ToMstQuest(SQLiteQuery qr)
	{
		return new MstQuest
		(
			SQLiteTableUtil<MstQuest>.GetString(qr,  "code"),
			SQLiteTableUtil<MstQuest>.GetString(qr,  "name"),
			SQLiteTableUtil<MstQuest>.GetInteger(qr, "quest_type"),
			SQLiteTableUtil<MstQuest>.GetString(qr,  "bind_quest_code"),
			SQLiteTableUtil<MstQuest>.GetString(qr,  "require_quest_code"),
			SQLiteTableUtil<MstQuest>.GetString(qr,  "mode_name"),
			SQLiteTableUtil<MstQuest>.GetInteger(qr, "mode_order"),
			SQLiteTableUtil<MstQuest>.GetString(qr,  "base_stage_code"),
			SQLiteTableUtil<MstQuest>.GetString(qr,  "ui_short_story_code"),
			SQLiteTableUtil<MstQuest>.GetString(qr,  "battle_short_story_code"),
			SQLiteTableUtil<MstQuest>.GetInteger(qr, "chapter"),
			SQLiteTableUtil<MstQuest>.GetInteger(qr, "section"),
			SQLiteTableUtil<MstQuest>.GetInteger(qr, "sub_section"),
			SQLiteTableUtil<MstQuest>.GetString(qr,  "chapter_name"),
			SQLiteTableUtil<MstQuest>.GetString(qr,  "section_name"),
			SQLiteTableUtil<MstQuest>.GetString(qr,  "sub_section_name"),
			SQLiteTableUtil<MstQuest>.GetBoolean(qr, "boss"),
			SQLiteTableUtil<MstQuest>.GetString(qr,  "description"),
			SQLiteTableUtil<MstQuest>.GetInteger(qr, "time_limit"),
			SQLiteTableUtil<MstQuest>.GetInteger(qr, "clear_condition_type"),
			SQLiteTableUtil<MstQuest>.GetDouble(qr,  "clear_condition_value"),
			SQLiteTableUtil<MstQuest>.GetInteger(qr, "user_exp"),
			SQLiteTableUtil<MstQuest>.GetInteger(qr, "unit_exp"),
			SQLiteTableUtil<MstQuest>.GetInteger(qr, "gold"),
			SQLiteTableUtil<MstQuest>.GetInteger(qr, "cost"),
			SQLiteTableUtil<MstQuest>.GetInteger(qr, "raid_rescue_cost"),
			SQLiteTableUtil<MstQuest>.GetInteger(qr, "first_clear_crystal"),
			SQLiteTableUtil<MstQuest>.GetDouble(qr,  "sole_reward_rate"),
			SQLiteTableUtil<MstQuest>.GetInteger(qr, "sole_reward_type"),
			SQLiteTableUtil<MstQuest>.GetInteger(qr, "sole_reward_num"),
			SQLiteTableUtil<MstQuest>.GetString(qr,  "sole_reward_code"),
			SQLiteTableUtil<MstQuest>.GetString(qr,  "after_ui_short_story_code"),
			SQLiteTableUtil<MstQuest>.GetString(qr,  "after_battle_short_story_code"),
			SQLiteTableUtil<MstQuest>.GetBoolean(qr, "oparts"),
			SQLiteTableUtil<MstQuest>.GetInteger(qr, "event_point")
		);
	}

	/// <summary>
	/// While a prefetch is active, this method answers from the dictionary and never queries the
	/// table. A code that is absent there returns null, even if the row exists. A null code in that
	/// state makes the dictionary lookup throw ArgumentNullException.
	/// </summary>
	public static MstQuest FindByCode(string code)
	{
		// The timing is logged only on the database path. The prefetch branch returns before the
		// log call.
		float sec1 = Time.realtimeSinceStartup;
		if (m_prefetch != null)
		{
			if (m_prefetch.ContainsKey(code) == true)
			{
				return m_prefetch[code];
			}
			else
			{
				return null;
			}
		}

		// The first row of the result is taken. Because code is the primary key, at most one row
		// can match.
		MstQuest ret = m_table.FindByCode(code, ToMstQuest)[0];
		Debug.Log("FindByCode code: {0}, time: {1}".FormatWith(code, Time.realtimeSinceStartup - sec1));
		return ret;
	}

	public static MstQuest[] FindAll()
	{
		return m_table.All(ToMstQuest);
	}

	/// <summary>
	/// Loads every row into the shared dictionary, runs the procedure, and then always resets the
	/// dictionary to null, even if the procedure throws. A nested call reloads the dictionary and
	/// nulls it when it finishes. After the inner call returns, the rest of the outer procedure
	/// therefore runs with FindByCode going to the database again.
	/// </summary>
	public static void WithPrefetch(System.Action procedure)
	{
		try
		{
			if (m_prefetch == null)
			{
				m_prefetch = new Dictionary<string, MstQuest>();
			}
			else
			{
				// Clearing before reloading keeps rows from an earlier load from lingering.
				// Dictionary.Add would also throw on any code added twice.
				m_prefetch.Clear();
			}
			var all = FindAll();
			foreach (var mstquest in all)
			{
				m_prefetch.Add(mstquest.Code, mstquest);
			}
			procedure();
		}
		finally
		{
			m_prefetch = null;
		}
	}

	/// <summary>
	/// Returns the distinct chapter and section pairs covered by the given quest codes, sorted by
	/// chapter and then section. For example, three codes where two lie in chapter 1 section 2 and
	/// one in chapter 1 section 3 produce two entries.
	/// </summary>
	public static QuestSection[] FindAvailableSections(
		string[] questCodes)
	{
		// The codes are inlined as SQL string literals, not bound, which is why the parameter
		// argument is null. Each code is wrapped in single quotes with any inner quote doubled, so
		// a'b becomes 'a''b'. A null code becomes the empty literal ''.
		var ret = SQLiteUtil.Find<QuestSection>(
			@"SELECT distinct
				    chapter,
				    chapter_name,
				    section,
				    section_name
				FROM  {0}
				WHERE code IN ({1})
				ORDER BY chapter, section".FormatWith(
					m_table.TableName,
					string.Join(",", questCodes.Convert((q) => "'{0}'".FormatWith((q ?? string.Empty).Replace("'", "''"))))),
			null,
			(qr) =>	new QuestSection(
				chapter: SQLiteTableUtil<MstQuest>.GetInteger(qr, "chapter"),
				chapterName: SQLiteTableUtil<MstQuest>.GetString(qr, "chapter_name"),
				section: SQLiteTableUtil<MstQuest>.GetInteger(qr,  "section"),
				sectionName: SQLiteTableUtil<MstQuest>.GetString(qr, "section_name")
			)
		);
		return ret.ToArray();
	}

	/// <summary>
	/// For each group the enumerator yields, finds the quests in the same chapter and section whose
	/// codes are not in that group. Each result carries only its code, with the other constructor
	/// values fixed at 0 and false.
	/// </summary>
	public static Quest[] FindUnavailableQuests(Quest[] openedQuests)
	{
		var unavailableQuests = new List<Quest>();
		var sec1 = Time.realtimeSinceStartup;
		// The loop runs inside WithPrefetch, so any FindByCode call made while it runs reads the
		// dictionary instead of querying.
		WithPrefetch(() =>
		{
			foreach (var openedQuest in QuestExtensions.SectionEnumerator(openedQuests))
			{
				// Chapter and section come from the first element of each group. The group is
				// therefore taken to be non-empty and to share one chapter and section.
				var chap = openedQuest[0].mstQuest.Chapter;
				var section = openedQuest[0].mstQuest.Section;
				var codes = Array.ConvertAll(openedQuest, q => q.MstQuestCode);
				// Chapter and section are bound to the ? placeholders, while the group's own codes
				// are inlined with the same quote doubling used elsewhere. Results are sorted by
				// chapter, section and sub_section.
				var seleced = SQLiteUtil.Find<Quest>(
					@"SELECT *
					FROM  {0}
					WHERE
					    chapter = ? AND
					    section = ? AND
					    code NOT IN ({1})
					ORDER BY chapter, section, sub_section".FormatWith(
						m_table.TableName,
						string.Join(",", codes.Convert((q) => "'{0}'".FormatWith((q ?? string.Empty).Replace("'", "''"))))),
					new object[]
					{
						chap,
						section
					},
					(qr) => new Quest(SQLiteTableUtil<MstQuest>.GetString(qr, "code"), 0, false, false, false));
				// Results from each group are appended in enumeration order, so the final array
				// follows the order the groups were yielded in.
				if (seleced != null)
				{
					unavailableQuests.AddRange(seleced.ToArray());
				}
			}
		});
		DebugCommon.Trace("##### FindUnavailable time: {0}".FormatWith(Time.realtimeSinceStartup - sec1));
		return unavailableQuests.ToArray();
	}

	/// <summary>
	/// Returns the quests that share a bind_quest_code with any opened quest but are not opened
	/// themselves. Under SQL's IN rules, an opened quest whose bind_quest_code is NULL matches no
	/// rows through the subquery.
	/// </summary>
	public static Quest[] FindUnavailableEventQuests(Quest[] openedQuests)
	{
		var codes = Array.ConvertAll(openedQuests, q => q.MstQuestCode);
		// The same inlined code list is used in both the subquery and the outer NOT IN, so both
		// see the same set of codes.
		var selected = SQLiteUtil.Find<Quest>(@"SELECT
				  *
				FROM
				  mst_quest
				WHERE
				  bind_quest_code IN (
				    SELECT distinct
				      bind_quest_code
				    FROM
				      {0}
				    WHERE
				      code IN ({1})
				  ) AND
				  code NOT IN ({1})".FormatWith(
					m_table.TableName,
					string.Join(",", codes.Convert((q) => "'{0}'".FormatWith((q ?? string.Empty).Replace("'", "''"))))),
			null,
			(qr) => new Quest(SQLiteTableUtil<MstQuest>.GetString(qr, "code"), 0, false, false, false));
		return selected.ToArray();
	}

	/// <summary>
	/// Returns the distinct name and bind_quest_code pairs of the opened quests. Two opened quests
	/// with equal name and bind code give a single entry, and the result has no ORDER BY.
	/// </summary>
	public static QuestSubSection[] FindAvailableEventSubSections(Quest[] openedQuests)
	{
		var codes = Array.ConvertAll(openedQuests, q => q.MstQuestCode);
		var selected = SQLiteUtil.Find<QuestSubSection>(
			@"SELECT DISTINCT
				    name,
				    bind_quest_code
				FROM
				    {0}
				WHERE
				  code IN ({1})".FormatWith(
					m_table.TableName,
					string.Join(",", codes.Convert((q) => "'{0}'".FormatWith((q ?? string.Empty).Replace("'", "''"))))),
			null,
			(qr) =>	new QuestSubSection(
				name: SQLiteTableUtil<MstQuest>.GetString(qr, "name"),
				bindQuestCode: SQLiteTableUtil<MstQuest>.GetString(qr, "bind_quest_code")
			)
		);
		return selected.ToArray();
	}

	//=========================================================================
	// DBに保存されているクエストデータのキャッシュ
	// （マスタデータの整合性が守られている前提のキャッシュです）
	//=========================================================================

	private static Dictionary<string /*mstquest_code*/, MstQuest> m_prefetch;
	/// <summary>
	/// These four per-instance caches are filled on first access by the story properties above.
	/// They are not shared between instances, even when two instances hold the same code.
	/// </summary>
	private MstShortStory m_uiShortStory;
	private MstShortStory m_battleShortStory;
	private MstShortStory m_AfteruiShortStory;
	private MstShortStory m_AfterbattleShortStory;

	// member variables
	private string code;
	private string name;
	private int quest_type;
	private string mode_name;
	private int mode_order;
	private string description;
	private int cost;
	private int raid_rescue_cost;
	private string base_stage_code;
	private string ui_short_story_code;
	private string battle_short_story_code;
	private int chapter;
	private int section;
	private int sub_section;
	private string chapter_name;
	private string section_name;
	private string sub_section_name;
	private bool boss;
	private string bind_quest_code;
	private string require_quest_code;
	private int time_limit;
	private int clear_condition_type;
	private double clear_condition_value;
	private int user_exp;
	private int unit_exp;
	private int gold;
	private int first_clear_crystal;
	private double sole_reward_rate;
	private int sole_reward_type;
	private int sole_reward_num;
	private string sole_reward_code;
	private string after_ui_short_story_code;
	private string after_battle_short_story_code;
	private bool oparts;
	private int event_point;
}
