/*
 * Models one login bonus master row: its position num, name, code, bonus kind (daily or cycle) and
 * the reward it grants. A static SQLiteTableUtil, set up in the static constructor, creates, drops
 * and imports the mst_login_bonuses table. FindByCode fetches one row, and FindAllBonus fetches
 * every row of one bonus type, ordered by num. ToRewardItem passes the reward type and code to
 * Reward.CreateRewardItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// ログインボーナスマスタ
/// </summary>
public class MstLoginBonus
{
	public static readonly string PluralName = "MstLoginBonuses"; // ライブラリDict

	/// <summary>
	/// These values are matched against the int bonus_type column; FindAllBonus takes the raw int
	/// rather than this enum.
	/// </summary>
	public enum BonusTypeEnum
	{
		// データベースの仕様書に定義されている一覧
		Daily = 1,			// 毎日
		Cycle = 2			// サイクル
	}

	private int num;
	private string name;
	private string code;
	private int bonus_type;
	private int reward_type;
	private string reward_code;
	private int reward_num;

	public MstLoginBonus (int num, string name, string code, int bonus_type, int reward_type, string reward_code, int reward_num)
	{
		this.num = num;
		this.name = name;
		this.code = code;
		this.bonus_type = bonus_type;
		this.reward_type = reward_type;
		this.reward_code = reward_code;
		this.reward_num = reward_num;
	}

	#region static

	private static SQLiteTableUtil<MstLoginBonus> m_table;
	
	static MstLoginBonus()
	{
		var TableName = "mst_login_bonuses";

		// code is the only primary key column and comes first. ImportTable follows this order by
		// listing Code before Num, even though the constructor takes num first.
		var columns = new List<SQLiteTableUtil<MstLoginBonus>.ColumnInfo>{
			new SQLiteTableUtil<MstLoginBonus>.ColumnInfo{
				Name = "code", ColumnType = SQLiteTableUtil<MstLoginBonus>.ColType.Text, IsPrimaryKey = true
			},
			new SQLiteTableUtil<MstLoginBonus>.ColumnInfo{
			         	Name = "num", ColumnType = SQLiteTableUtil<MstLoginBonus>.ColType.Integer
			 },
			new SQLiteTableUtil<MstLoginBonus>.ColumnInfo{
				Name = "name", ColumnType = SQLiteTableUtil<MstLoginBonus>.ColType.Text
			},
			new SQLiteTableUtil<MstLoginBonus>.ColumnInfo{
				Name = "bonus_type", ColumnType = SQLiteTableUtil<MstLoginBonus>.ColType.Integer
			},
			new SQLiteTableUtil<MstLoginBonus>.ColumnInfo{
				Name = "reward_type", ColumnType = SQLiteTableUtil<MstLoginBonus>.ColType.Integer
			},
			new SQLiteTableUtil<MstLoginBonus>.ColumnInfo{
				Name = "reward_code", ColumnType = SQLiteTableUtil<MstLoginBonus>.ColType.Text
			},
			new SQLiteTableUtil<MstLoginBonus>.ColumnInfo{
				Name = "reward_num", ColumnType = SQLiteTableUtil<MstLoginBonus>.ColType.Integer
			},
		};

		m_table = new SQLiteTableUtil<MstLoginBonus>(TableName, columns);
	}
	#endregion

	public int Num {
		get { return this.num; }
	}

	public string Name {
		get { return this.name; }
	}

	public string Code {
		get { return this.code; }
	}

	public int BonusType {
		get { return this.bonus_type; }
	}

	public int RewardType {
		get { return this.reward_type; }
	}

	public string RewardCode {
		get { return this.reward_code; }
	}

	public int RewardNum {
		get { return this.reward_num; }
	}

	/// <summary>
	/// マスターデータの情報をもとに、報酬情報を作成する
	/// </summary>
	/// <returns>The reward item.</returns>
	public Reward.RewardItem ToRewardItem()
	{
		// Only RewardType and RewardCode are passed; RewardNum is not given to CreateRewardItem.
		return Reward.CreateRewardItem(this.RewardType, this.RewardCode);
	}

	public override string ToString()
	{
		return string.Format("[MstLoginBonus: num={0}, name={1}, code={2}, bonus_type={3}, reward_type={4}, reward_code={5}, reward_num={6}]", 
				num, name, code, bonus_type, reward_type, reward_code, reward_num);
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
	public static void ImportTable(MstLoginBonus[] masterData, Action<float> progressFunc)
	{
		// The value order mirrors the column list: code, num, name, bonus_type, reward_type,
		// reward_code, reward_num.
		m_table.ImportTable(masterData, mst =>
			new object[] {
				mst.Code, 
				mst.Num, 
				mst.Name,
				mst.BonusType,
				mst.RewardType, 
				mst.RewardCode,
				mst.RewardNum
			},
			progressFunc
		);
	}

	public static MstLoginBonus FindByCode(string code) {
		// Takes the first row returned for the code; with no match, the [0] index throws on the
		// empty result. The code column is read first and placed third in the constructor call, to
		// match the constructor's parameter order.
		return m_table.FindByCode(
			code, 
			qr => {
				var cd = SQLiteTableUtil<MstLoginBonus>.GetString (qr, "code");
				return new MstLoginBonus(
					SQLiteTableUtil<MstLoginBonus>.GetInteger (qr, "num"),
					SQLiteTableUtil<MstLoginBonus>.GetString (qr, "name"),
					cd,
					SQLiteTableUtil<MstLoginBonus>.GetInteger (qr, "bonus_type"),
					SQLiteTableUtil<MstLoginBonus>.GetInteger (qr, "reward_type"),
					SQLiteTableUtil<MstLoginBonus>.GetString (qr, "reward_code"),
					SQLiteTableUtil<MstLoginBonus>.GetInteger (qr, "reward_num"));
			}
		)[0];
	}

	/// <summary>
	/// ボーナスによって値が異なるため、表示の際には、この値を使用し、順序を整えること
	/// </summary>
	/// <returns>The all bonus.</returns>
	/// <param name="bonusType">Bonus type.</param>
	public static MstLoginBonus[] FindAllBonus(int bonusType)
	{
		// The bonus type is bound as a parameter and the rows come back ordered by num, which
		// gives the sequence the summary above asks display code to use. An unknown type yields an
		// empty array.
		return SQLiteUtil.Find(
			string.Format ("select * from {0} where bonus_type = ? order by num", m_table.TableName),
			new object[]{ bonusType },
			qr => {
				var cd = SQLiteTableUtil<MstLoginBonus>.GetString(qr, "code");
				return new MstLoginBonus(
					SQLiteTableUtil<MstLoginBonus>.GetInteger(qr, "num"),
					SQLiteTableUtil<MstLoginBonus>.GetString (qr, "name"),
					cd,
					SQLiteTableUtil<MstLoginBonus>.GetInteger(qr, "bonus_type"),
					SQLiteTableUtil<MstLoginBonus>.GetInteger(qr, "reward_type"),
					SQLiteTableUtil<MstLoginBonus>.GetString(qr, "reward_code"),
					SQLiteTableUtil<MstLoginBonus>.GetInteger(qr, "reward_num"));
			}
			).ToArray<MstLoginBonus>();
	}
}
