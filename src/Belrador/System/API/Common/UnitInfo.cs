/*
 * Unit data as the API returns it, with read-only properties over the JSON fields. The WeaponInfo
 * property replaces a missing weapon with the shared WeaponInfo.NULL, so callers get an object
 * even when nothing is equipped. MstUnit looks up the master by code. ToUnit passes only id, code,
 * protection, maximum level and limit-break count to the Unit constructor, then calls Unit.Apply
 * with this object. UnitInfoExtensions converts a whole array the same way.
 */
namespace Belrador.System.API.Common
{
	/// <summary>
	/// ユニット情報（APIレスポンス）
	/// </summary>
	public class UnitInfo
	{
		public int id;
		public string mst_unit_code;
		public int lv;
		public int exp;
		public int hp;
		public int attack;
		public int defense;
		public float speed;
		public int element_lv;
		public int ext_lv_count;
		public int real_max_lv;
		public string job_skill_code;
		public string leader_skill_code;
		public bool protect;
		public int party_index;
		/// <summary>
		/// 入手日時 (ISO8601)
		/// </summary>
		public string created_at;
		/// <summary>
		/// 装備中の武器。装備していなければ null。
		/// </summary>
		public WeaponInfo weapon;

		public int Id { get { return id; } }
		public string MstUnitCode { get { return mst_unit_code; } }
		public int Lv { get { return lv; } }
		public int Exp { get { return exp; } }
		public int Hp { get { return hp; } }
		public int Attack { get { return attack; } }
		public int Defense { get { return defense; } }
		public float Speed { get { return speed; } }
		public int ElementLv { get { return element_lv; } }
		public int ExtLvCount { get { return ext_lv_count; } }
		public int RealMaxLv { get { return real_max_lv; } }
		public string JobSkillCode { get { return job_skill_code; } }
		public string LeaderSkillCode { get { return leader_skill_code; } }
		public bool Protect { get { return protect; } }
		public int PartyIndex { get { return party_index; } }
		public string CreatedAt { get { return created_at; } }

		/// <summary>
		/// 装備中の武器。装備していなければ WeaponInfo.NULL（null にはならない）。
		/// </summary>
		public WeaponInfo WeaponInfo
		{
			get
			{
				// Returning the one shared instance keeps reference comparisons with
				// WeaponInfo.NULL working.
				if ( weapon == null )
				{
					return WeaponInfo.NULL;
				}
				return weapon;
			}
		}

		/// <summary>
		/// マスタ（グローバルの MstUnit）
		/// </summary>
		public MstUnit MstUnit
		{
			get { return global::MstUnit.FindByCode( mst_unit_code ); }
		}

		/// <summary>
		/// 画面・戦闘用の Unit に変換する。値の写し方は Unit.Apply に任せる。
		/// </summary>
		public Unit ToUnit()
		{
			// Eight constructor arguments are null. Everything other than code, id, protection,
			// maximum level and limit-break count reaches the Unit only through the Apply call
			// that follows, so removing that call leaves those values as the constructor sets
			// them.
			var unit = new Unit( null, null, null, mst_unit_code, null, null, null, null, null, id, protect, real_max_lv, ext_lv_count );
			unit.Apply( this );
			return unit;
		}

		public override string ToString()
		{
			return string.Format( "[UnitInfo: id={0}, mst_unit_code={1}, lv={2}, exp={3}, hp={4}, attack={5}, defense={6}, speed={7}, element_lv={8}, ext_lv_count={9}, real_max_lv={10}, job_skill_code={11}, leader_skill_code={12}, protect={13}, party_index={14}, created_at={15}, weapon={16}]",
				id, mst_unit_code, lv, exp, hp, attack, defense, speed, element_lv, ext_lv_count, real_max_lv, job_skill_code, leader_skill_code, protect, party_index, created_at, weapon );
		}
	}

	/// <summary>
	/// UnitInfo の配列に対する変換
	/// </summary>
	public static class UnitInfoExtensions
	{
		public static Unit[] ToUnits( this UnitInfo[] infos )
		{
			// Each element goes through ToUnit in order, and an empty array gives an empty Unit
			// array.
			return global::System.Array.ConvertAll( infos, info => info.ToUnit() );
		}
	}
}
