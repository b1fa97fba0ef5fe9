/*
 * Snapshot of a cooperating player's unit, filled once through the public constructor and read
 * through properties. Several properties are virtual, with setters that throw
 * NotImplementedException, so only a subclass that overrides them can accept writes; ElementLv,
 * PartyIndex and PartyOrder are freely settable. Master data for the unit and its two skills is
 * looked up lazily and cached in private fields. ToUnit combines that master data with this
 * snapshot's stats to build a battle Unit.
 */
using System;
using UnityEngine;
using Belrador.System.API.Common;

/**
 * 協力者ユニット
 *
 */
public class Reinforcement : ISortable
{
	/// <summary>
	/// Leaves every field at its default for subclasses, so the skill properties fall back to
	/// MstSkill.NULL and WeaponInfo falls back to WeaponInfo.NULL.
	/// </summary>
	protected Reinforcement() { }

	/// <summary>
	/// Stores each argument in its matching field without validation or conversion.
	/// </summary>
	public Reinforcement( int hp,
						  int unit_id,
						  int attack,
						  int defense,
						  double speed,
						  int unit_lv,
						  int ext_lv_count,
						  int real_max_lv,
						  string mst_unit_code,
						  string job_skill_code,
						  string leader_skill_code,
						  int user_id,
						  int user_lv,
						  string user_name,
						  string comment,
						  bool friend,
						  int friendpoint,
						  string last_action_at,
						  WeaponInfo weapon,
						  int element_lv,
						  int party_index,
						  int party_order )
	{
		this.hp = hp;
		this.unit_id = unit_id;
		this.attack = attack;
		this.defense = defense;
		this.speed = speed;
		this.unit_lv = unit_lv;
		this.ext_lv_count = ext_lv_count;
		this.real_max_lv = real_max_lv;
		this.mst_unit_code = mst_unit_code;
		this.job_skill_code = job_skill_code;
		this.leader_skill_code = leader_skill_code;
		this.user_id = user_id;
		this.user_lv = user_lv;
		this.user_name = user_name;
		this.comment = comment;
		this.friend = friend;
		this.friendpoint = friendpoint;
		this.last_action_at = last_action_at;
		this.weapon = weapon;
		this.element_lv = element_lv;
		this.party_index = party_index;
		this.party_order = party_order;
	}

	private int hp;

	private int unit_id;

	private int attack;

	private int defense;

	private double speed;

	private int unit_lv;

	private int ext_lv_count;

	private int real_max_lv;

	private int element_lv;

	private int party_index;

	private int party_order;

	private string mst_unit_code;

	private string job_skill_code;

	private string leader_skill_code;

	private int user_id;

	private int user_lv;

	private string user_name;

	private string comment;

	private bool friend;

	private int friendpoint;

	private string last_action_at;

	private WeaponInfo weapon;

	/**
	 * 協力者のHP
	 *
	 * @return　HP
	 * @exception NotImplementedException　派生クラスで代入をサポートするまで。
	 */
	public virtual int Hp
	{
		get
		{
			return hp;
		}

		// Writing throws unless a subclass overrides the property; the same holds for Attack,
		// UnitLv, MstUnitCode, UserId, LastActionAt and MstUnit.
		set
		{
			throw new System.NotImplementedException();
		}
	}

	/**
	 * UnitID
	 *
	 * @return	UnitId
	 */
	public int UnitId
	{
		get
		{
			return unit_id;
		}
	}

	/**
	 * 協力者の攻撃力
	 *
	 * @return　攻撃力
	 * @exception NotImplementedException　派生クラスで代入をサポートするまで。
	 */
	public virtual int Attack
	{
		get
		{
			return attack;
		}

		set
		{
			throw new System.NotImplementedException();
		}
	}

	/**
	 * 協力者の防御力
	 *
	 * @return　防御力
	 */
	public int Defense
	{
		get
		{
			return defense;
		}
	}

	/**
	 * 協力者の速さ
	 *
	 * @return　速さ
	 */
	public double Speed
	{
		get
		{
			return speed;
		}
	}

	/**
	 * ユニットのレベル
	 *
	 * @return　レベル
	 * @exception NotImplementedException　派生クラスで代入をサポートするまで。
	 */
	public virtual int UnitLv
	{
		get
		{
			return unit_lv;
		}

		set
		{
			throw new System.NotImplementedException();
		}
	}

	/**
	 * 進化回数
	 *
	 * @return　進化回数
	 */
	public int ExtLvCount
	{
		get
		{
			return ext_lv_count;
		}
	}

	/**
	 * ユニットの最大レベル
	 *
	 * @return　最大レベル
	 */
	public int UnitLvMax
	{
		get
		{
			// Returns real_max_lv from the constructor, not a master-data value.
			return real_max_lv;
		}
	}

	/**
	 * ユニットコード
	 *
	 * @return  ユニットコード
	 * @exception NotImplementedException　派生クラスで代入をサポートするまで。
	 */
	public virtual string MstUnitCode
	{
		get
		{
			return mst_unit_code;
		}

		set
		{
			throw new System.NotImplementedException();
		}
	}

	/**
	 * ジョブスキルコード
	 *
	 * @return  ジョブスキルコード
	 */
	public string JobSkillCode
	{
		get
		{
			return job_skill_code;
		}
	}

	/**
	 * リーダースキルコード
	 *
	 * @return  リーダースキルコード
	 */
	public string LeaderSkillCode
	{
		get
		{
			return leader_skill_code;
		}
	}

	/**
	 * UserID
	 *
	 * @return  UserID
	 * @exception NotImplementedException　派生クラスで代入をサポートするまで。
	 */
	public virtual int UserId
	{
		get
		{
			return user_id;
		}

		set
		{
			throw new System.NotImplementedException();
		}
	}

	/**
	 * UserLv
	 *
	 * @return  UserLv
	 */
	public int UserLv
	{
		get
		{
			return user_lv;
		}
	}

	/**
	 * ユーザー名
	 *
	 * @return　ユーザー名
	 */
	public string UserName
	{
		get
		{
			return user_name;
		}
	}

	/**
	 * コメント
	 *
	 * @return　コメント
	 */
	public string Comment
	{
		get
		{
			return comment;
		}
	}

	/**
	 * 一緒に冒険中がユーザーがフレンド登録しているか
	 *
	 * @return　一緒に冒険中がユーザーがフレンド登録しているか
	 */
	public bool Friend
	{
		get
		{
			return friend;
		}
	}

	/**
	 * 一緒に冒険中がユーザーのフレンドポイント
	 *
	 * @return　一緒に冒険中がユーザーのフレンドポイント
	 */
	public int FriendPoint
	{
		get
		{
			return friendpoint;
		}

	}

	/**
	 * 最後のゲーム内行動日時
	 *
	 * @return　最後のゲーム内行動日時
	 * @exception NotImplementedException　派生クラスで代入をサポートするまで。
	 */
	public virtual string LastActionAt
	{
		get
		{
			return last_action_at;
		}

		set
		{
			throw new System.NotImplementedException();
		}
	}

	/**
	* 最終行動時からの経過時間
	* @return 経過時間
	*/
	public TimeSpan GetElapsedTimeAtLastAction( DateTime now )
	{
		// Reads through the virtual LastActionAt, so a subclass override changes the base time;
		// the result is positive when now is later than the last action.
		return now - this.LastActionAt.ToDateTime();
	}

	/**
	 * 武器
	 *
	 * @return　武器情報
	 */
	public WeaponInfo WeaponInfo
	{
		get
		{
			// Substitutes WeaponInfo.NULL for a missing weapon, so callers such as ToUnit can read
			// MstItemCode without a null check.
			if (weapon == null)
			{
				return WeaponInfo.NULL;
			}
			return weapon;
		}
	}

	/**
	 * 属性レベル
	 *
	 * @return　属性レベル
	 */
	public int ElementLv
	{
		get
		{
			return element_lv;
		}

		// Unlike the virtual properties, this setter and the two below write straight to their
		// fields.
		set
		{
			element_lv = value;
		}
	}

	/**
	 * パーティインデックス
	 *
	 * @return パーティインデックス
	 */
	public int PartyIndex
	{
		get
		{
			return party_index;
		}
		set
		{
			party_index = value;
		}
	}

	/**
	 * パーティ順序
	 *
	 * @return パーティ順序
	 */
	public int PartyOrder
	{
		get
		{
			return party_order;
		}
		set
		{
			party_order = value;
		}
	}

	/**
	 * 顔アイコン
	 *
	 * @return　顔iconItem
	 */
	public UnityEngine.Texture FaceIcon
	{
		get
		{
			// Goes through the virtual MstUnit, so the first icon read may trigger the master
			// lookup.
			return this.MstUnit.FaceIcon;
		}
	}

	// ユニットマスタ
	private MstUnit m_mstUnit = null;

	// リーダースキル
	private MstSkill m_leaderSkill = null;

	// ジョブスキル
	private MstSkill m_jobSkill = null;

	/**
	 * マスター情報からマスター本体を入手する
	 * @return MstUnit 本体
	 */
	public virtual MstUnit MstUnit
	{
		get
		{
			// Looks up by the raw mst_unit_code field, not the virtual MstUnitCode. If the lookup
			// yields null, nothing is cached and the next read looks up again.
			if( m_mstUnit == null )
			{
				m_mstUnit = MstUnit.FindByCode( mst_unit_code );
			}
			return m_mstUnit;
		}

		set
		{
			throw new System.NotImplementedException();
		}
	}

	/**
	 * 保持しているリーダースキルコードをもとにリーダースキル本体を入手する
	 *
	 * この操作はキャッシュによって処理を軽減する
	 * @return MstSkill 本体
	 */
	public MstSkill LeaderSkill
	{
		get
		{
			if( m_leaderSkill == null )
			{
				// A null or empty code stores MstSkill.NULL in place of a lookup; a non-empty code
				// is looked up and cached.
				if( !string.IsNullOrEmpty( this.leader_skill_code ) )
				{
					m_leaderSkill = MstSkill.FindByCode( this.leader_skill_code );
				}
				else
				{
					// 何も指定されていない場合は、これのためのデータを生成する
					m_leaderSkill = MstSkill.NULL;
				}
			}

			return m_leaderSkill;
		}
	}

	/**
	 * 保持しているジョブスキルコードをもとにジョブスキル本体を入手する
	 *
	 * この操作はキャッシュによって処理を軽減する
	 * @return MstSkill 本体
	 */
	public MstSkill JobSkill
	{
		get
		{
			if( m_jobSkill == null )
			{
				// Same caching rule as LeaderSkill, keyed on job_skill_code.
				if (!string.IsNullOrEmpty( job_skill_code ))
				{
					m_jobSkill = MstSkill.FindByCode( job_skill_code );
				}
				else
				{
					// 何も指定されていない場合は、ないことを表すデータを使う
					m_jobSkill = MstSkill.NULL;
				}
			}

			return m_jobSkill;
		}
	}

	/**
	 * 最終ログイン日
	 *
	 * last_action_at のステータスを参照する
	 *
	 *
	 */
	public DateTime RelativeLoginDate
	{
		get
		{
			// Converts the virtual LastActionAt string through DateUtil.
			return DateUtil.GetDateTime( this.LastActionAt );
		}
	}

	/**
	 * 相対ログイン時刻を取得する
	 *
	 * だいたいの時刻が取れる
	 *
	 */
	public string RelativeLoginDateString
	{
		get
		{
			// Passes the login date to DateUtil along with the Japanese words for before and
			// after.
			return DateUtil.GetRelativeDateString( this.RelativeLoginDate, "前", "後" );
		}
	}

	/// <summary>
	/// Builds a battle Unit. Names, asset bundle, default skill codes, cost, SP gauge, job, rarity
	/// and element type come from the cached MstUnit. Level, stats, element level, max level,
	/// evolution count and the two skill codes come from this snapshot, and unit_id becomes the
	/// unit's data index.
	/// </summary>
	public Unit ToUnit()
	{
		Unit unit;
		int dataIndex = this.unit_id;

		// Speed and the master SP gauge are narrowed to float for Parameter.
		unit = new Unit(
			MstUnit.FirstName,
			MstUnit.LastName,
			MstUnit.BundleUrl,
			MstUnitCode,
			this.WeaponInfo.MstItemCode,
			MstUnit.BattleAICode,
			new EntrySkill(
				MstUnit.AttackSkillCodes.Default,
				MstUnit.AttackSkillCodes.Combo,
				MstUnit.AttackSkillCodes.Run,
				MstUnit.DefenseSkillCodes.Default,
				MstUnit.DefenseSkillCodes.Cure,
				this.job_skill_code,
				this.leader_skill_code,
				MstUnit.AttackSkillCodes.Big_special
			),
			new Parameter( this.unit_lv, MstUnit.Cost, this.attack, this.defense, this.hp, (float)this.speed, (float)MstUnit.SpGauge, null, 0, null, 0f ),
			new AttributeData( MstUnit.MstJob.Id, 8, 10, MstUnit.Rarity, MstUnit.ElementType, this.element_lv, 1 ),
			dataIndex, false, this.real_max_lv, this.ext_lv_count
		);

		// EXP は0にする。
		unit.Exp = 0;

		// 他は移そう
		unit.PartyIndex = this.party_index;
		// Checks the raw field rather than WeaponInfo, so a missing weapon leaves Unit.Weapon
		// unset while the item code above came from WeaponInfo.NULL.
		if (weapon != null)
		{
			unit.Weapon = weapon.ToWeapon();
		}

		//----------------------------------------------------------------------

		return unit;
	}

	public override string ToString()
	{
		// Omits weapon and ext_lv_count from the text.
		return string.Format( "[Reinforcement: hp={0}, unit_id={1}, attack={2}, defense={3}, speed={4}, unit_lv={5}, real_max_lv={6}, element_lv={7}, party_index={8}, party_order={9}, mst_unit_code={10}, job_skill_code={11}, leader_skill_code={12}, user_id={13}, user_lv={14}, user_name={15}, comment={16}, friend={17}, friendpoint={18}, last_action_at={19}]",
							  hp, unit_id, attack, defense, speed, unit_lv, real_max_lv, element_lv, party_index, party_order, mst_unit_code, job_skill_code, leader_skill_code, user_id, user_lv, user_name, comment, friend, friendpoint, last_action_at );
	}
}
