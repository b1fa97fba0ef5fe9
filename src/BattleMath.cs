/*
 * Battle arithmetic for a Unity game, kept in static methods and three static flags. Damage rolls
 * evasion, then builds attack from base stats, weapon and skill bonuses, defense-based variance,
 * element and job multipliers, criticals and damage cuts; it leaves the critical and element flags
 * for callers to read through the properties afterwards. Skill and special data are read slot by
 * slot up to Skill.PARAM_MAX: each slot has a case, a pattern (2 = fixed value, 1 = percent, 0 =
 * fixed addition) and a number. Status effects go from BadStatus, GoodStatus, StatusUpChange or
 * StatusDownChange into ChangeStatus, then StatusChangeOne, GetValue and CheckMaxMin, and finally
 * into Status.SetStatusChangeAdd.
 */
using System;
using UnityEngine;

public class BattleMath : MonoBehaviour {
	/// <summary>
	/// Set by CriticalMath and cleared at the start of each Damage call, so after a call it
	/// describes only that hit.
	/// </summary>
	static private bool	m_Critical = false;
	/// <summary>
	/// Cleared by Damage and AttributeMath; AttributeMath sets it when the attacker's element bonus
	/// is above zero.
	/// </summary>
	static private bool	m_Attr = false;
	/// <summary>
	/// Cleared by Damage and AttributeMath2; AttributeMath2 sets it only when its accumulated
	/// adjustment is above zero.
	/// </summary>
	static private bool	m_Attr2 = false;

	public BattleMath()
	{
	}

	static public bool Critical
	{
		get { return m_Critical; }
	}

	static public bool Attr
	{
		get { return m_Attr; }
	}

	static public bool Attr2
	{
		get { return m_Attr2; }
	}

	/// <summary>
	/// Returns the multiplier that Damage applies. The chance comes from the skill's first CRITICAL
	/// slot: pattern 2 replaces the unit's chance, pattern 1 scales it by (1 + para%), and pattern
	/// 0 adds to it. For example, Critical 10 with a pattern 1 para of 50 gives 10 × 1.5 = 15. With
	/// no CRITICAL slot the chance stays 0, and a roll of at least 0 can never be below it.
	/// </summary>
	static private float CriticalMath( Unit p1 , Skill sk)
	{
		float CriticalRatio	= 0f;

		for( int i = 0 ; i < Skill.PARAM_MAX ; i++ )
		{
			if( sk.GetParamCase( i ) == Skill.PLUS_VALUE.CRITICAL)
			{
				float para = sk.GetParam( i );

				if( sk.GetParamPatten( i ) == 2 )
				{
					CriticalRatio = para;
				}
				else if( sk.GetParamPatten( i ) == 1 )
				{
					CriticalRatio = p1.NowStatus.Critical * ( (para*0.01f) + 1f );
				}
				else if( sk.GetParamPatten( i ) == 0 )
				{
					CriticalRatio = p1.NowStatus.Critical + para;
				}
				// Only the first matching slot counts; later CRITICAL slots are ignored.
				break;
			}
		}

		// クリティカル計算
		float hit = UnityEngine.Random.Range( 0f , 100f );
		// The roll is a float from 0 to 100, so a chance of 30 succeeds about 30% of the time, and
		// a chance of 100 or more nearly always succeeds.
		if( CriticalRatio > hit )
		{
			float damegeup	= 0f;

			for( int i = 0 ; i < Skill.PARAM_MAX ; i++ )
			{
				if( sk.GetParamCase( i ) == Skill.PLUS_VALUE.CRITICAL_DAMAGE )
				{
					float para = sk.GetParam( i );
					
					if( sk.GetParamPatten( i ) == 2 )
					{
						damegeup = para;
					}
					else if( sk.GetParamPatten( i ) == 1 )
					{
						// Pattern 1 scales the unit's critical multiplier. For example,
						// CriticalDamage 1.5 with para 20 gives 1.5 × 1.2 = 1.8.
						damegeup = p1.NowStatus.CriticalDamage * ( (para*0.01f) + 1f );
					}
					else if( sk.GetParamPatten( i ) == 0 )
					{
						// Pattern 0 adds to CriticalDamage.
						damegeup = p1.NowStatus.CriticalDamage + para;
					}
					break;
				}
			}

			// A critical returns the multiplier taken from the CRITICAL_DAMAGE slot. A miss
			// returns 1 so that Damage's multiplication leaves the value unchanged.
			m_Critical	= true;
			return damegeup;
		}

		m_Critical	= false;
		return 1f;
	}
	/*******************************************************/
	// スペシャル条件チェック
	static public bool SpecialCheck( Special sp , Unit p2 )
	{
		// A special id with no data gives null here, which means no bonus.
		if( sp == null )
		{
			return false;
		}

		//--------------開始時間------------------------
		if( ( sp.StartTime != null ) && ( sp.StartTime != string.Empty ) )
		{
			// A positive comparison result rejects the special. Zero or below lets the checks
			// continue.
			if( ( DateUtil.GetDateTimeCompare( sp.StartTime ) ) <= 0 )
			{
			}
			else
			{
				return	false;
			}
		}
		//---------------------------------------

		//----------------------------------------------
		bool	spBonus	= false;

		// ユニット属性チェック
		if( 0 < sp.TargetKind )
		{
			if( sp.TargetKind == p2.Attribute.Kind )
			{
				spBonus	= true;
			}
			else
			{
				spBonus	= false;
			}
		}
		
		// ユニット種族チェック
		if( 0 < sp.TargetRace )
		{
			if( sp.TargetRace == p2.Attribute.Race )
			{
				spBonus	= true;
			}
			else
			{
				spBonus	= false;
			}
		}

		// ステータスチェック
		if( 0 < sp.TargetState )
		{
			bool hit	= false;

			// Values above 100 select the good state at TargetState − 100 (105 checks good state
			// 5). Values from 1 to 100 select a bad state directly.
			if( 100 < sp.TargetState )
			{
				if( p2.NowStatus.GetGoodState( sp.TargetState - 100 ) )
				{
					hit	= true;
				}
			}
			else
			{
				if( p2.NowStatus.GetBadState( sp.TargetState ) )
				{
					hit	= true;
				}
			}

			spBonus	= hit;
		}
		
		// 昼夜チェック
		if( 0 < sp.TargetStage )
		{
			// Compared with the current stage's time type, which is looked up through BattleData
			// on every call.
			if( sp.TargetStage == BattleData.GetStageData().TimeType )
			{
				spBonus	= true;
			}
			else
			{
				spBonus	= false;
			}
		}

		// 対象キャラチェック
		if( sp.TargetUnit != null && sp.TargetUnit != String.Empty )
		{
			if( sp.TargetUnit == p2.Code )
			{
				spBonus	= true;
			}
			else
			{
				spBonus	= false;
			}
		}

		// クエストチェック
		if( sp.TargetQuset != null )
		{
			// A match sets true and stops the loop. Otherwise the last element leaves false. An
			// empty list leaves the result from the earlier checks unchanged.
			foreach(string st in sp.TargetQuset)
			{
				if( st == BattleData.GetBattleInfo().QuestCode)
				{
					spBonus	= true;
					break;
				}
				else
				{
					spBonus	= false;
				}
			}
		}

		// エレメントチェック
		if( 0 < sp.TargetElement )
		{
			if( sp.TargetElement == p2.Attribute.Element )
			{
				spBonus	= true;
			}
			else
			{
				spBonus	= false;
			}
		}

		return	spBonus;
	}
	/*******************************************************/
	// ダメージ計算
	static public int Damage( Unit p1 , Unit p2 , Skill p1sk )
	{
		float atk1 = 0;
		float atk2 = 0;
		float damege = 0;
		bool		spBonus = false;
		bool		spBonus2 = false;
		// The flags are reset before the evasion roll, so a miss leaves all three false.
		m_Attr	= false;
		m_Attr2	= false;
		m_Critical 	= false;
		Special spData = null;
		Special spData2 = null;

		// 回避計算---
		int hit = (int)UnityEngine.Random.Range( 0 , 100 );
		// The integer roll is 0–99. The attacker hits when the roll is at most BlindPara −
		// WindPara. For example, 95 − 10 = 85 misses on 86–99, a 14% chance. A miss returns −1,
		// which callers can tell apart from zero damage.
		if( hit > (p1.NowStatus.BlindPara - p2.NowStatus.WindPara) )
		{
			return	-1;
		}
		//-----------

		// 特殊技
		spData	= BattleData.GetSpecialData( p1sk.Specially );
		// The skill's own special condition is judged against the defender. Its ATK_UP and DAMEGE
		// slots are applied later, only when this is true.
		spBonus	= SpecialCheck( spData , p2 );

		// 攻撃力
		atk1 = p1.NowStatus.Attack;

		// 武器が装備されている場合 *********************
		if( p1.WeaponCode != null )
		{
			// 装備している武器
			Weapon weapon	= p1.Weapon;

			// スキル
			Skill sk		= p1.NowStatus.WeaponSkill;

			// Weapon attack joins atk1 before any percent bonus, so percent ATK_UP bonuses scale
			// from base plus weapon.
			atk1 += weapon.Attack;

			// 攻撃力変化値計算------
			if( sk != null )
			{

				// 特殊技
				spData2	= BattleData.GetSpecialData( sk.Specially );
				// The weapon skill's special is evaluated once. Its bonus slots apply only when
				// its condition on the defender holds.
				spBonus2	= SpecialCheck( spData2 , p2 );

				for( int i = 0 ; i < Skill.PARAM_MAX ; i++ )
				{
					if( spBonus2 )
					{
						if( spData2.GetParamCase( i ) == Skill.PLUS_VALUE.ATK_UP )
						{
							// 固定の数値
							if( spData2.GetParamPatten( i ) == 2)
							{
								// Pattern 2 replaces atk2. A later block (the skill's own slots,
								// then the skill special) can overwrite or add to what this block
								// produced.
								atk2 = spData2.GetParam( i );
							}
							// パーセント
							else if( spData2.GetParamPatten( i ) == 1)
							{
								// Percent bonuses are taken from atk1, not from atk1 + atk2. For
								// example, atk1 200 with param 25 adds 50.
								atk2	+= atk1 * ( spData2.GetParam( i ) * 0.01f );
							}
							// 固定の数値加算
							else if( spData2.GetParamPatten( i ) == 0)
							{
								atk2	+= spData2.GetParam( i );
							}
							break;
						}
					}
				}
				
			}
			//---------
		}
		//***************************

		// 攻撃力変化値計算------
		for( int i = 0 ; i < Skill.PARAM_MAX ; i++ )
		{
			// The skill's own ATK_UP slot always applies, with no special condition.
			if( p1sk.GetParamCase( i ) == Skill.PLUS_VALUE.ATK_UP )
			{
				// 固定の数値
				if( p1sk.GetParamPatten( i ) == 2)
				{
					atk2 = p1sk.GetParam( i );
				}
				// パーセント
				else if( p1sk.GetParamPatten( i ) == 1)
				{
					atk2	+= atk1 * ( p1sk.GetParam( i ) * 0.01f );
				}
				// 固定の数値加算
				else if( p1sk.GetParamPatten( i ) == 0)
				{
					atk2	+= p1sk.GetParam( i );
				}
				break;
			}
		}
		//---------

		// 特殊ボーナス
		if( spBonus )
		{
			for( int i = 0 ; i < Skill.PARAM_MAX ; i++ )
			{
				// The skill special's ATK_UP is applied last of the three, so its pattern 2
				// discards the weapon and skill bonuses.
				if( spData.GetParamCase( i ) == Skill.PLUS_VALUE.ATK_UP )
				{
					// 固定の数値
					if( spData.GetParamPatten( i ) == 2)
					{
						atk2 = spData.GetParam( i );
					}
					// パーセント
					else if( spData.GetParamPatten( i ) == 1)
					{
						atk2	+= atk1 * ( spData.GetParam( i ) * 0.01f );
					}
					// 固定の数値加算
					else if( spData.GetParamPatten( i ) == 0)
					{
						atk2	+= spData.GetParam( i );
					}
					break;
				}
			}
		}

		// 固定ダメージ部分
		damege = ( atk1 + atk2 ) * 0.1f;

		// ランダムダメージ部分
		float max = 0f;
		float min = 0f;
		// The defense-to-attack ratio sets the variance band. With total attack 300 and defense 60
		// the ratio is 0.2, giving a lower bound of 0.7 and an upper bound of 0.9. With defense
		// 300 the ratio is 1, and the floors give 0.3 to 0.5.
		min = p2.NowStatus.Defense / (atk1+atk2);

		// Despite the names, max holds the lower bound and min the upper bound; Random.Range takes
		// them in that order below.
		max = 0.9f - min;
		if( 0.3f > max )
		{
			max = 0.3f;
		}

		min = 1.1f - min;
		if( 0.5f > min )
		{
			min = 0.5f;
		}

		// 誤差発生
		damege *= UnityEngine.Random.Range( max , min );

		// 属性ダメージボーナス
		if( p1.NowStatus.Type == Status.TYPE.PLAYER )
		{
			// The element bonus multiplier is applied only when the attacker is a player unit.
			float plus	= AttributeMath( p1 , p2 );

			damege	*= plus;
		}
		
		// 属性攻撃半減ダメージ
		if( p2.NowStatus.Type == Status.TYPE.PLAYER )
		{
			// The element reduction multiplier is applied only when the defender is a player unit.
			float plus	= AttributeMath2( p1 , p2 );

			damege	*= plus;
		}
		
		// ダメージが負の場合は0～4のランダム値
		if( 0.0f > damege )
		{
			damege 	= 0.0f;
			// A negative value is replaced by a random integer from 0 to 4, because the integer
			// Range excludes 5.
			damege	= UnityEngine.Random.Range( 0 , 5 );
		}

		// クリティカルダメージ
		damege *= CriticalMath( p1 , p1sk );

		// JOB補正
		if( p2.NowStatus.Type == Status.TYPE.ENEMY && p2.Parameter.JobMold != null )
		{
			// JobMold and JobMoldParam are read as parallel arrays. The first job matching the
			// attacker's job multiplies the damage, and the loop stops there.
			for( int i = 0 ; i < p2.Parameter.JobMold.Length ; i++ )
			{
				if( p1.Attribute.Job == p2.Parameter.JobMold[i] )
				{
					damege	*= p2.Parameter.JobMoldParam[i];
					break;
				}
			}
		}

		// ダメージ補正部分------
		for( int i = 0 ; i < Skill.PARAM_MAX ; i++ )
		{
			if( p1sk.GetParamCase( i ) == Skill.PLUS_VALUE.DAMEGE )
			{
				// 固定の数値
				if( p1sk.GetParamPatten( i ) == 2)
				{
					// Pattern 2 replaces the whole damage computed so far, discarding variance,
					// element, critical and job effects.
					damege = p1sk.GetParam( i );
				}
				// パーセント
				else if( p1sk.GetParamPatten( i ) == 1)
				{
					// Pattern 1 is a percent change. Param 20 gives × 1.2, and −50 gives × 0.5.
					float para = ( 100 + p1sk.GetParam( i ) ) * 0.01f;

					damege *= para;
				}
				// 固定の数値加算
				else if( p1sk.GetParamPatten( i ) == 0)
				{
					damege += p1sk.GetParam( i );
				}
				break;
			}
		}
		//---------

		// 必殺技ダメージ補正部分------
		if( p1sk.SkillType == Skill.SEARCH_TYPE.SPECIAL )
		{
			// Only skills of type SPECIAL receive the unit's special-damage multiplier.
			damege *= p1.NowStatus.SpDamage;
		}
		//---------

		// 特殊技ボーナスダメージ補正部分------
		if( spBonus )
		{
			// The skill special's DAMEGE slot is applied after the special-skill multiplier, so
			// its pattern 2 fixes the final value before cuts.
			for( int i = 0 ; i < Skill.PARAM_MAX ; i++ )
			{
				if( spData.GetParamCase( i ) == Skill.PLUS_VALUE.DAMEGE )
				{
					// 固定の数値
					if( spData.GetParamPatten( i ) == 2)
					{
						damege = spData.GetParam( i );
					}
					// パーセント
					else if( spData.GetParamPatten( i ) == 1)
					{
						float para = ( 100 + spData.GetParam( i ) ) * 0.01f;
						
						damege *= para;
					}
					// 固定の数値加算
					else if( spData.GetParamPatten( i ) == 0)
					{
						damege += spData.GetParam( i );
					}
					break;
				}
			}
		}
		//---------

		// 武器スキル特殊技ボーナスダメージ補正部分------
		if( spBonus2 )
		{
			// The weapon skill special's DAMEGE slot comes last of the damage adjustments and can
			// override the skill special's result.
			for( int i = 0 ; i < Skill.PARAM_MAX ; i++ )
			{
				if( spData2.GetParamCase( i ) == Skill.PLUS_VALUE.DAMEGE )
				{
					// 固定の数値
					if( spData2.GetParamPatten( i ) == 2)
					{
						damege = spData2.GetParam( i );
					}
					// パーセント
					else if( spData2.GetParamPatten( i ) == 1)
					{
						float para = ( 100 + spData2.GetParam( i ) ) * 0.01f;
						
						damege *= para;
					}
					// 固定の数値加算
					else if( spData2.GetParamPatten( i ) == 0)
					{
						damege += spData2.GetParam( i );
					}
					break;
				}
			}
		}
		//---------

		if(	( p1.NowStatus.GetGoodState(7) == false ) && ( 0 < p1.NowStatus.RevengeTatalHp ) )
		{
			// Stored revenge HP is added once to this hit and then cleared, so it is consumed.
			// This is skipped while good state 7 is active.
			damege	+= p1.NowStatus.RevengeTatalHp;
			p1.NowStatus.RevengeTatalHp	= 0;
		}

		// ガードダメージカット部分------
		float damegeCut	= 0f;
		
		// Only a guarding defender contributes. Its guard skill's first GARD_DAMAGE_CUT slot sets
		// the cut: pattern 2 replaces it, pattern 1 scales the value already held, and pattern 0
		// adds.
		if( p2.NowStatus.Gard )
		{
			for( int i  = 0 ; i < Skill.PARAM_MAX ; i++ )
			{
				if( p2.NowStatus.GardSkill.GetParamCase( i ) == Skill.PLUS_VALUE.GARD_DAMEGE_CUT )
				{
					// 固定の数値
					if( p2.NowStatus.GardSkill.GetParamPatten( i ) == 2)
					{
						damegeCut = p2.NowStatus.GardSkill.GetParam( i );
					}
					// パーセント
					else if( p2.NowStatus.GardSkill.GetParamPatten( i ) == 1)
					{
						damegeCut	*= ( p2.NowStatus.GardSkill.GetParam( i ) * 0.01f ) + 1f;
					}
					// 固定の数値加算
					else if( p2.NowStatus.GardSkill.GetParamPatten( i ) == 0)
					{
						damegeCut	+= p2.NowStatus.GardSkill.GetParam( i );
					}
					break;
				}
			}
		}
		
		if( 0 < damegeCut )
		{
			// The cut is capped at 100 percent, so it can remove all damage but never turn it
			// negative. For example, 30 gives × 0.7.
			if( 100 < damegeCut )
			{
				damegeCut	= 100f;
			}
			damege	*= (1f - ( damegeCut * 0.01f ));
		}
		//---------

		// 永久ダメージカット部分------
		damegeCut	= p2.NowStatus.DamageCut;
		
		// The permanent cut applies after the guard cut and multiplies with it. Guard 30 and
		// permanent 20 give × 0.7 × 0.8 = 0.56.
		if( 0 < damegeCut )
		{
			if( 100 < damegeCut )
			{
				damegeCut	= 100f;
			}
			damege	*= (1f - ( damegeCut * 0.01f ));
		}
		//---------

		return	(int)damege;
	}
	/*******************************************************/
	static public int Healing( Unit p1 , Unit p2 , Skill p1sk )
	{
		// There is no break, so every HEALING slot is processed in order. Patterns 2 and 1 replace
		// heal, and pattern 0 adds to it. For example, a 10% slot on a max HP of 500 gives 50, and
		// a later pattern 0 slot of 20 makes it 70.
		float per		= 0f;
		int heal		= 0;

		for( int i = 0 ; i < Skill.PARAM_MAX ; i++ )
		{
			if( p1sk.GetParamCase( i ) == Skill.PLUS_VALUE.HEALING )
			{
				// 固定の数値
				if( p1sk.GetParamPatten( i ) == 2 )
				{
					heal = (int)p1sk.GetParam( i );
				}
				// パーセント
				else if( p1sk.GetParamPatten( i ) == 1 )
				{
					per = p1sk.GetParam( i ) * 0.01f;
					// The percent is taken from the target's max HP and truncated to an int.
					heal = (int)( p2.NowStatus.MaxHitPoint * per );
				}
				// 固定の数値加算
				else if( p1sk.GetParamPatten( i ) == 0)
				{
					heal += (int)p1sk.GetParam( i );
				}
			}
		}

		return	heal;
	}
	/*******************************************************/
	static public float GetNowHpPercent( Unit p )
	{
		// Zero max HP returns 0 rather than dividing. Otherwise the result is a fraction, not a
		// percent: 30 of 120 gives 0.25.
		if( p.NowStatus.MaxHitPoint == 0 )
		{
			return 0f;
		}

		float max	= p.NowStatus.MaxHitPoint;
		float now	= p.NowStatus.HitPoint;
		return	now / max;
	}
	/*******************************************************/
	static public int SetHitPoint( Unit p , int d )
	{
		// すでに死んでいるので回復不能
		if( p.NowStatus.GetBadState(Status.BAD.DEAD) )
		{
			// Dead units take neither damage nor healing, and report 0 applied.
			return 0;
		}

		//----------------------------------
		//--- バリア所持しているので計算する
		//----------------------------------

		// バリアがはっていあり、ダメージの場合
		if( p.NowStatus.GetGoodState( Status.GOOD.BARRIER ) && ( d < 0 ) )
		{
			// バリアに当たった分
			int damage	= d + p.NowStatus.BarrierPower;

			// A negative d is damage. For d −50 against barrier 30, the sum is −20: the barrier
			// breaks and −20 reaches HP. For d −20 against barrier 30, the sum is 10: the barrier
			// drops to 10 and HP is untouched.
			if( damage < 0 )
			{
				p.NowStatus.BarrierPower	= 0;
				d	= damage;
			}
			else
			{
				p.NowStatus.BarrierPower	+= d;
				d	= 0;
			}
		}
		//----------------------------------

		p.NowStatus.HitPoint	+= d;
		
		// HP is clamped to 0..MaxHitPoint. The returned d is the amount after barrier absorption
		// and before this clamp.
		if( 0 > p.NowStatus.HitPoint )
		{
			p.NowStatus.HitPoint	= 0;
		}
		else if( p.NowStatus.MaxHitPoint < p.NowStatus.HitPoint )
		{
			p.NowStatus.HitPoint	= p.NowStatus.MaxHitPoint;
		}

		//------------
		return	d;
	}
	/*******************************************************/
	static public void SetHpMax( Unit p )
	{
		// Restores HP to the current maximum, ignoring dead state and barrier.
		p.NowStatus.HitPoint	= p.NowStatus.MaxHitPoint;
	}
	/*******************************************************/
	// gauge計算
	static public void SpecialSkillGaugeAdd( Unit unit , float num )
	{
		// 敵はストック溜めない
		if( unit.Helper && !unit.Friend ) 
		{
			// Units that are Helper but not Friend never gain gauge.
			return;
		}
		
		unit.NowStatus.SpGauge += num;
		
		// At the stock limit of 3, added gauge is discarded and the gauge is held at 0.
		if( 3 <= unit.NowStatus.SpStock )
		{
			unit.NowStatus.SpGauge	= 0;
			return;
		}
		
		if( 100f < unit.NowStatus.SpGauge )
		{
			// Each full 100 becomes one stock. For example, 90 + 130 = 220 gives 2 stocks and 20
			// left. Exactly 100 is not converted because the test is strict. The count is
			// subtracted even when SpecialSkillStockAdd caps the stock at 3.
			int stockCnt	= (int)(unit.NowStatus.SpGauge / 100f);
			SpecialSkillStockAdd( unit , stockCnt );
			unit.NowStatus.SpGauge	-= stockCnt * 100f;
		}
		else
		{
			if( 0f > unit.NowStatus.SpGauge )
			{
				// Negative additions can drain the gauge but never push it below 0.
				unit.NowStatus.SpGauge	= 0;
			}
		}
	}
	
	// gauge計算
	static public void SpecialSkillStockAdd( Unit unit , int num )
	{
		// Stock is clamped to 0..3. Negative num removes stock.
		unit.NowStatus.SpStock	+= num;
		
		if( 3 < unit.NowStatus.SpStock )
		{
			unit.NowStatus.SpStock = 3;
		}
		else
		{
			if( 0 > unit.NowStatus.SpStock )
			{
				unit.NowStatus.SpStock = 0;
			}
		}
	}
	
	/// <summary>
	/// Returns 1 plus a bonus. Each attacker element level above 0 at indices 1–5 adds level × 0.05
	/// × the target's ElementMoldParam when the target has a level in the element that index is set
	/// against here: 1 on 3, 2 on 1, 3 on 2, 4 on 5, 5 on 4. Indices 4 and 5 add half that rate
	/// against 1, 2 or 3 instead. Index 0 never contributes. For example, level 4 at index 2
	/// against a target with level on 1 and a param of 1.5 gives 1 + 0.3 = 1.3.
	/// </summary>
	static private float AttributeMath( Unit p1 , Unit p2 )
	{
		m_Attr	= false;

		int status	= 0;

		float damege	= 0f;

		float plus		= p2.Parameter.ElementMoldParam;

		for( int i = 0 ; i < 6 ; i++ )
		{
			status		= p1.NowStatus.GetElementLevel( i ) ;

			if( status > 0 )
			{
				if( i == 1 )
				{
					if( 0 < p2.NowStatus.GetElementLevel( 3 ) )
					{
						damege	+= status * ( 0.05f * plus );
					}
				}
				else if( i == 2 )
				{
					if( 0 < p2.NowStatus.GetElementLevel( 1 ) )
					{
						damege	+= status * ( 0.05f * plus );
					}
				}
				else if( i == 3 )
				{
					if( 0 < p2.NowStatus.GetElementLevel( 2 ) )
					{
						damege	+= status * ( 0.05f * plus );
					}
				}
				else if( i == 4 )
				{
					if( 0 < p2.NowStatus.GetElementLevel( 5 ) )
					{
						damege	+= status * ( 0.05f * plus );
					}
					else if( (0 < p2.NowStatus.GetElementLevel( 1 ))
					 || (0 < p2.NowStatus.GetElementLevel( 2 ))
					 || (0 < p2.NowStatus.GetElementLevel( 3 ))
					 )
					{
						damege	+= status * ( 0.025f * plus );
					}
				}
				else if( i == 5 )
				{
					if( 0 < p2.NowStatus.GetElementLevel( 4 ) )
					{
						damege	+= status * ( 0.05f * plus );
					}
					else if( ( 0 < p2.NowStatus.GetElementLevel( 1 ))
					  || (0 < p2.NowStatus.GetElementLevel( 2 ))
					  || (0 < p2.NowStatus.GetElementLevel( 3 ))
					  )
					{
						damege	+= status * ( 0.025f * plus );
					}
				}
			}
		}

		if( 0f < damege )
		{
			m_Attr	= true;
		}

		damege++;

		return damege;
	}
	
	/// <summary>
	/// Returns 1 minus a reduction. When the defender's element level is above 0 and the attacker's
	/// element is the one paired against the defender's element (1 by 3, 2 by 1, 3 by 2, 4 by 5, 5
	/// by 4), it subtracts level × 0.01. For example, level 20 gives 0.8.
	/// </summary>
	static private float AttributeMath2( Unit p1 , Unit p2 )
	{
		m_Attr2	= false;

		int status	= 0;

		float damege	= 0f;

		float plus		= 1f;

		status		= p2.Attribute.ElementLevel ;

		if( status > 0 )
		{
			if( p2.Attribute.Element == 1 )
			{
				if( p1.Attribute.Element == 3 )
				{
					damege	-= status * ( 0.01f * plus );
				}
			}
			else if( p2.Attribute.Element == 2 )
			{
				if( p1.Attribute.Element == 1 )
				{
					damege	-= status * ( 0.01f * plus );
				}
			}
			else if( p2.Attribute.Element == 3 )
			{
				if( p1.Attribute.Element == 2 )
				{
					damege	-= status * ( 0.01f * plus );
				}
			}
			else if( p2.Attribute.Element == 4 )
			{
				if( p1.Attribute.Element == 5 )
				{
					damege	-= status * ( 0.01f * plus );
				}
			}
			else if( p2.Attribute.Element == 5 )
			{
				if( p1.Attribute.Element == 4 )
				{
					damege	-= status * ( 0.01f * plus );
				}
			}
		}

		if( 0f < damege )
		{
			m_Attr2	= true;
		}

		damege++;
		
		return damege;
	}

	//------------------------------------------
	// スペシャルスキル処理
	//------------------------------------------
	// 状態変化チェック
	static public bool BadStatus( Skill p1 , Unit u1 , Unit u2 )
	{
		// Pattern 0 means the skill carries no status effect.
		if( p1.SupportPattern == 0 )
		{
			return false;
		}

		//------- 状態変化抵抗
		// 発動できたかどうか
		float num	= UnityEngine.Random.Range( 1 , 100 );
		
		// 抵抗値を算出
		float res	= p1.Probability - ( u2.NowStatus.Resistance + u2.Parameter.GetResistance( p1.SupportPattern ) );
		// Effective chance = Probability − (unit resistance + per-pattern resistance), floored at
		// 0. The roll is an integer 1–99. For example, 80 − 30 = 50 succeeds on 1–50.
		if( 0f > res )
		{
			res	= 0f;
		}
		
		
		
		if( res >= num )
		{
			// 成功
			switch( p1.SupportPattern )
			{
				case Status.BAD.POISON:
				case Status.BAD.CURSE:
				case Status.BAD.HEAT:
				case Status.BAD.BLIND:
				case Status.BAD.WIND:
					// パラメータ配列の上から順に、検索しそれに見合った状態変化
					ChangeStatus( p1 , u1 , u2 );
					break;
				
				case Status.BAD.SP_CHARGE_DOWN:
					// パラメータ配列の上から順に、検索しそれに見合った状態変化
					if( u2.NowStatus.GetBadState( Status.BAD.SP_CHARGE_DOWN ) )
					{
						return false;
					}
					ChangeStatus( p1 , u1 , u2 );
					break;

				case Status.BAD.STATUSCHANGE:
					// Applies the first sMax slots in order, where sMax is a random count from 1
					// to PARAM_MAX − 1. The slots are not chosen at random.
					int sMax	= UnityEngine.Random.Range( 1 , Skill.PARAM_MAX );

					for( int i = 0 ; i < sMax ; i++ )
					{
						StatusChangeOne( p1 , u1 , u2 , i );
					}
					// パラメータ配列の上から順に、検索しそれに見合った状態変化
					break;

				case Status.BAD.SEAL:
					// Seal sets both the special and weapon seal states with the skill's duration,
					// before applying the parameter slots.
					u2.NowStatus.SetBadState( Status.BAD.SEAL_SPECIAL , true );
					u2.NowStatus.SetBadStateTime( Status.BAD.SEAL_SPECIAL , p1.Time );
					
					u2.NowStatus.SetBadState( Status.BAD.SEAL_WEAPON , true );
					u2.NowStatus.SetBadStateTime( Status.BAD.SEAL_WEAPON , p1.Time );

					// パラメータ配列の上から順に、検索しそれに見合った状態変化
					ChangeStatus( p1 , u1 , u2 );
					break;
			}
			
			
			// Whatever the case, the skill's own bad state and its timer are set on success,
			// including patterns not listed in the switch.
			u2.NowStatus.SetBadState( p1.SupportPattern , true );
			u2.NowStatus.SetBadStateTime( p1.SupportPattern , p1.Time );
			return true;
		}

		return	false;
	}

	// 状態変化チェック
	static public bool GoodStatus( Skill p1 , Unit u1 , Unit u2 )
	{
		if( p1.SupportPattern == 0 )
		{
			return false;
		}

		// 発動できたかどうか
		float num	= UnityEngine.Random.Range( 1 , 100 );
		
		// 成功かどうか
		if( p1.Probability >= num )
		{
			// 状態変化発生
			u2.NowStatus.SetGoodState( p1.SupportPattern - 100 , true );
			// Good patterns are stored offset by 100, the same encoding SpecialCheck uses. The
			// state is set with no resistance roll.
			u2.NowStatus.SetGoodStateTime( p1.SupportPattern - 100 , p1.Time );

			int stchange	= p1.SupportPattern - 100;
			switch( stchange )
			{
				// 上昇から始めてみる
				case Status.GOOD.POISON_UP:
				case Status.GOOD.HEAT_UP:
				case Status.GOOD.CURSE_UP:
				case Status.GOOD.BLIND_UP:
				case Status.GOOD.HYPNOSIS_UP:
				case Status.GOOD.ATK_UP:
				case Status.GOOD.DEF_UP:
				case Status.GOOD.CRITICAL_UP:
				case Status.GOOD.CRITICAL_DAMAGE_UP:
				case Status.GOOD.BARRIER:
				case Status.GOOD.WIND_UP:
					// パラメータ配列の上から順に、検索しそれに見合った状態変化
					ChangeStatus( p1 , u1 , u2 );
					break;
			}

			if( stchange == Status.GOOD.BARRIER )
			{
				// The barrier number recorded for the status is added to BarrierPower and capped
				// at the BARRIER maximum from BattleData. The recorded number is then reset, so a
				// later barrier adds only its own amount.
				u2.NowStatus.BarrierPower	+= (int)u2.NowStatus.GetStatusNumberValue( Skill.PLUS_VALUE.BARRIER );

				float barrierMax	= BattleData.GetStatusChangeMax( Skill.PLUS_VALUE.BARRIER );
				if( barrierMax < u2.NowStatus.BarrierPower )
				{
					u2.NowStatus.BarrierPower	= (int)barrierMax;
				}

				// 現在のバリア量リセット
				u2.NowStatus.ResetStatusNumber( Skill.PLUS_VALUE.BARRIER );
			}

			return	true;
		}

		return	false;
	}

	// 状態変化一括処理
	static public bool ChangeStatus( Skill p1 , Unit u1 , Unit u2 )
	{
		bool change	= false;

		// Every slot is tried, with no early stop. The result is true if any slot recorded a
		// change.
		for( int i = 0 ; i < Skill.PARAM_MAX ; i++ )
		{
			if( StatusChangeOne( p1 , u1 , u2 , i ) )
			{
				change	= true;
			}
		}

		if( change )
		{
			return true;
		}
		
		return false;
	}

	// 汎用用---------

	// 味方
	static public bool StatusUpChange( Skill p1 , Unit u1 , Unit u2 )
	{
		// 発動できたかどうか
		float num	= UnityEngine.Random.Range( 1 , 100 );
		
		// 成功かどうか
		if( p1.Probability < num )
		{
			return	false;
		}

		// The ally-side roll uses Probability alone, with no resistance, before applying all
		// slots.
		return ChangeStatus( p1 , u1 , u2 );
	}
	
	// 敵
	static public bool StatusDownChange( Skill p1 , Unit u1 , Unit u2 )
	{
		// 抵抗値を算出
		float res	= p1.Probability - ( u2.NowStatus.Resistance + u2.Parameter.StatusResistance );
		// The enemy side uses the unit's general StatusResistance rather than the per-pattern
		// resistance that BadStatus uses.
		if( 0f > res )
		{
			res	= 0f;
		}

		// 発動できたかどうか
		float num	= UnityEngine.Random.Range( 1 , 100 );

		// 成功かどうか
		if( res < num )
		{
			return	false;
		}

		return ChangeStatus( p1 , u1 , u2 );
	}

	// ステータス上昇、下降発動
	static bool StatusChangeOne( Skill p1 , Unit u1 , Unit u2 , int no )
	{
		bool add		= false;
		// Slot values are stored as percent numbers; valuePer is the fraction, so 25 becomes 0.25.
		float valuePer	= p1.GetParam( no ) * 0.01f;
		float value		= 0f;
		// Limits come per case from BattleData. For stat cases they are ratios that are multiplied
		// by the unit's base value before clamping.
		float max		= BattleData.GetStatusChangeMax( p1.GetParamCase( no ) );
		float min		= BattleData.GetStatusChangeMin( p1.GetParamCase( no ) );
		switch( p1.GetParamCase( no ) )
		{
			case Skill.PLUS_VALUE.HP:
				value	= GetValue( p1.GetParamPatten( no ) , p1.GetParam( no ) , u2.Parameter.MaxHitPoint , u2.Parameter.MaxHitPoint );
				// For example, base HP 1000 and a max ratio of 1.5 give an absolute ceiling of
				// 1500 for MaxHitPoint after the change.
				max	*= u2.Parameter.MaxHitPoint;
				min	*= u2.Parameter.MaxHitPoint;
				value	= CheckMaxMin( u2.NowStatus.MaxHitPoint , max , min , value );
				if( value == 0f )
				{
					// A change clamped to zero records nothing, and ChangeStatus does not count
					// this slot.
					return	false;
				}
				break;
		
			case Skill.PLUS_VALUE.ATK_UP:
				value	= GetValue( p1.GetParamPatten( no ) , p1.GetParam( no ) , u2.Parameter.Attack , u2.Parameter.Attack );
				max	*= u2.Parameter.Attack;
				min	*= u2.Parameter.Attack;
				// For example, base Attack 100, current 130 and max ratio 1.5 give a cap of 150. A
				// +30 percent value of 30 is clamped to 20.
				value	= CheckMaxMin( u2.NowStatus.Attack , max , min , value );
				if( value == 0f )
				{
					return	false;
				}
				break;
		
			case Skill.PLUS_VALUE.DEF_UP:
				value	= GetValue( p1.GetParamPatten( no ) , p1.GetParam( no ) , u2.Parameter.Defense , u2.Parameter.Defense );
				max	*= u2.Parameter.Defense;
				min	*= u2.Parameter.Defense;
				value	= CheckMaxMin( u2.NowStatus.Defense , max , min , value );
				if( value == 0f )
				{
					return	false;
				}
				break;
		
			case Skill.PLUS_VALUE.MOVE_SPEED_UP:
				value	= GetValue( p1.GetParamPatten( no ) , p1.GetParam( no ) , u2.Parameter.MoveSpeed , u2.Parameter.MoveSpeed );
				max	*= u2.Parameter.MoveSpeed;
				min	*= u2.Parameter.MoveSpeed;
				value	= CheckMaxMin( u2.NowStatus.MoveSpeed , max , min , value );
				if( value == 0f )
				{
					return	false;
				}
				break;
		
			case Skill.PLUS_VALUE.ACT_SPEED_UP:
				if( p1.GetParamPatten( no ) == 2 )
				{
					// Pattern 2 reads the param as a target multiplier, so 1.2 becomes a change of
					// 0.2. Patterns 1 and 0 both use the percent fraction.
					value	= p1.GetParam( no ) - 1;
				}
				else if( p1.GetParamPatten( no ) == 1 )
				{
					value	= valuePer;
				}
				else if( p1.GetParamPatten( no ) == 0 )
				{
					// 固定の数値加算
					value	= valuePer;
				}
				value	= CheckMaxMin( u2.NowStatus.ActionSpeed , max , min , value );
				if( value == 0f )
				{
					return	false;
				}
				break;
		
			case Skill.PLUS_VALUE.GAUGE_DOWN:
				// The value stays 0 and is passed on to SetStatusChangeAdd unclamped.
				break;

			case Skill.PLUS_VALUE.RESISTANCE:
				value	= GetValue( p1.GetParamPatten( no ) , p1.GetParam( no ) , u2.NowStatus.Resistance , u2.NowStatus.Resistance );
				value	= CheckMaxMin( u2.NowStatus.Resistance , max , min , value );
				if( value == 0f )
				{
					return	false;
				}
				break;

			case Skill.PLUS_VALUE.UNIT_SIZE:
				// The sign is chosen at random, with 50% shrink and 50% grow, by the same
				// fraction.
				int unitChange	= UnityEngine.Random.Range( 0 , 100 );
				if( unitChange < 50 )
				{
					value	= - valuePer;
				}
				else
				{
					value	= valuePer;
				}
				value	= CheckMaxMin( u2.NowStatus.UnitSize , max , min , value );
				if( value == 0f )
				{
					return	false;
				}

				// ユニットサイズ上昇処理
				float atk	= ( u2.NowStatus.Attack * ( 1f + value ) ) - u2.NowStatus.Attack;
				max	*= u2.Parameter.Attack;
				min	*= u2.Parameter.Attack;
				atk	= CheckMaxMin( u2.NowStatus.Attack , max , min , atk );
				if( atk != 0f )
				{
					u2.NowStatus.SetStatusChangeAdd( p1.SupportPattern , Skill.PLUS_VALUE.ATK_UP , p1.Time , atk );
				}
				break;

			case Skill.PLUS_VALUE.DAMAGE_CUT:
				value	= GetValue( p1.GetParamPatten( no ) , p1.GetParam( no ) , u2.NowStatus.DamageCut , u2.NowStatus.DamageCut );
				value	= CheckMaxMin( u2.NowStatus.DamageCut , max , min , value );
				if( value == 0f )
				{
					return	false;
				}
				break;

			case Skill.PLUS_VALUE.SP_CHARGE:
				// Non-friend helpers are skipped, matching SpecialSkillGaugeAdd.
				if( u2.Helper && (!u2.Friend ) )
				{
					return false;
				}

				if( p1.GetParamPatten( no ) == 2 )
				{
					// 固定値
					u2.NowStatus.SpGauge	= p1.GetParam( no );
				}
				else if( p1.GetParamPatten( no ) == 1 )
				{
					// ％
					BattleMath.SpecialSkillGaugeAdd( u2 , u2.NowStatus.SpGauge * valuePer);
				}
				else if( p1.GetParamPatten( no ) == 0 )
				{
					// 固定の数値加算
					BattleMath.SpecialSkillGaugeAdd( u2 , p1.GetParam( no ));
				}
				// The gauge is changed at once and nothing is recorded, so ChangeStatus does not
				// count this slot.
				return false;

			case Skill.PLUS_VALUE.S_SPEED_SPEED_UP:
				value	= GetValue( p1.GetParamPatten( no ) , p1.GetParam( no ) , u2.NowStatus.SpGaugecharge , u2.NowStatus.SpGaugecharge );
				max	*= u2.NowStatus.SpGaugecharge;
				min	*= u2.NowStatus.SpGaugecharge;
				value	= CheckMaxMin( u2.NowStatus.SpGaugecharge , max , min , value );
				if( value == 0f )
				{
					return	false;
				}
				break;

			case Skill.PLUS_VALUE.S_DAMAGE_UP:
				if( p1.GetParamPatten( no ) == 2 )
				{
					// Pattern 2 yields the change that lands exactly on the param. For example,
					// SpDamage 1.2 with param 1.5 gives 0.3.
					value	= p1.GetParam( no ) - u2.NowStatus.SpDamage;
				}
				else if( p1.GetParamPatten( no ) == 1 )
				{
					value	= valuePer;
				}
				else if( p1.GetParamPatten( no ) == 0 )
				{
					// 固定の数値加算
					value	= valuePer;
				}
				value	= CheckMaxMin( u2.NowStatus.SpDamage , max , min , value );
				if( value == 0f )
				{
					return	false;
				}
				break;

			case Skill.PLUS_VALUE.CRITICAL:
				if( p1.GetParamPatten( no ) == 2 )
				{
					value	= p1.GetParam( no ) - u2.NowStatus.Critical;
				}
				else if( p1.GetParamPatten( no ) == 1 )
				{
					// Critical works in percent points, so the raw param is used. CRITICAL_DAMAGE
					// below uses the fraction instead.
					value	= p1.GetParam( no );
				}
				else if( p1.GetParamPatten( no ) == 0 )
				{
					// 固定の数値加算
					value	= p1.GetParam( no );
				}
				value	= CheckMaxMin( u2.NowStatus.Critical , max , min , value );
				if( value == 0f )
				{
					return	false;
				}
				break;

			case Skill.PLUS_VALUE.CRITICAL_DAMAGE:
				if( p1.GetParamPatten( no ) == 2 )
				{
					value	= p1.GetParam( no ) - u2.NowStatus.CriticalDamage;
				}
				else if( p1.GetParamPatten( no ) == 1 )
				{
					value	= valuePer;
				}
				else if( p1.GetParamPatten( no ) == 0 )
				{
					// 固定の数値加算
					value	= valuePer;
				}
				value	= CheckMaxMin( u2.NowStatus.CriticalDamage , max , min , value );
				if( value == 0f )
				{
					return	false;
				}
				break;

			case Skill.PLUS_VALUE.FIX_PARA:
				// No limits are applied here; only a zero value is rejected.
				value	= valuePer;

				if( value == 0f )
				{
					return	false;
				}
				break;

			// 魔法剣士処理
			case Skill.PLUS_VALUE.MAGIC_ATK_UP:
				value	= GetValue( p1.GetParamPatten( no ) , p1.GetParam( no ) , u2.Parameter.Attack , u2.Parameter.Attack );
				max	*= u2.Parameter.Attack;
				min	*= u2.Parameter.Attack;
				value	= CheckMaxMin( u2.NowStatus.Attack , max , min , value );

				if( value == 0f )
				{
					return	false;
				}
				break;
			
			case Skill.PLUS_VALUE.POISON_ADD:
				// Percent patterns are based on max HP rather than the current poison value. The
				// attacker's poison bonus is added when an attacker is supplied.
				value	= GetValue( p1.GetParamPatten( no ) , p1.GetParam( no ) , u2.NowStatus.PoizonHp , u2.NowStatus.MaxHitPoint );
				if( u1 != null )
				{
					value	+= u1.NowStatus.PoizonDamageUp;
				}
				max	= u2.NowStatus.MaxHitPoint * max;
				min	= u2.NowStatus.MaxHitPoint * min;
				value	= CheckMaxMin( u2.NowStatus.PoizonHp , max , min , value );

				if( value == 0f )
				{
					return	false;
				}
				break;

			case Skill.PLUS_VALUE.HEAT_ADD:
				value	= GetValue( p1.GetParamPatten( no ) , p1.GetParam( no ) , u2.NowStatus.HeatHp , u2.NowStatus.MaxHitPoint );
				if( u1 != null )
				{
					value	+= u1.NowStatus.HeatDamageUp;
				}
				max	= u2.NowStatus.MaxHitPoint * max;
				min	= u2.NowStatus.MaxHitPoint * min;
				value	= CheckMaxMin( u2.NowStatus.HeatHp , max , min , value );

				if( value == 0f )
				{
					return	false;
				}
				break;

			case Skill.PLUS_VALUE.CURSE_ADD:
				value	= GetValue( p1.GetParamPatten( no ) , p1.GetParam( no ) , u2.NowStatus.CurseHp , u2.NowStatus.MaxHitPoint );
				if( u1 != null )
				{
					value	+= u1.NowStatus.CurseDamageUp;
				}
				max	= u2.NowStatus.MaxHitPoint * max;
				min	= u2.NowStatus.MaxHitPoint * min;
				value	= CheckMaxMin( u2.NowStatus.CurseHp , max , min , value );

				if( value == 0f )
				{
					return	false;
				}
				break;

			case Skill.PLUS_VALUE.BLIND_PERA:
				value	= GetValue( p1.GetParamPatten( no ) , p1.GetParam( no ) , u2.NowStatus.BlindPara , u2.NowStatus.BlindPara );
				value	= CheckMaxMin( u2.NowStatus.BlindPara , max , min , value );

				if( value == 0f )
				{
					return	false;
				}
				break;
							
			case Skill.PLUS_VALUE.REGEN_ADD:
				value	= GetValue( p1.GetParamPatten( no ) , p1.GetParam( no ) , u2.NowStatus.RegenHp , u2.NowStatus.MaxHitPoint );
				max	= u2.NowStatus.MaxHitPoint * max;
				min	= u2.NowStatus.MaxHitPoint * min;
				value	= CheckMaxMin( u2.NowStatus.RegenHp , max , min , value );

				if( value == 0f )
				{
					return	false;
				}
				break;
								
			case Skill.PLUS_VALUE.HOLY_WATER_ADD:
				value	= GetValue( p1.GetParamPatten( no ) , p1.GetParam( no ) , u2.NowStatus.HolyHp , u2.NowStatus.MaxHitPoint );
				max	= u2.NowStatus.MaxHitPoint * max;
				min	= u2.NowStatus.MaxHitPoint * min;
				value	= CheckMaxMin( u2.NowStatus.HolyHp , max , min , value );

				if( value == 0f )
				{
					return	false;
				}
				break;
												
			case Skill.PLUS_VALUE.HAPPINESS_ADD:
				value	= GetValue( p1.GetParamPatten( no ) , p1.GetParam( no ) , u2.NowStatus.HappinessHp , u2.NowStatus.MaxHitPoint );
				max	= u2.NowStatus.MaxHitPoint * max;
				min	= u2.NowStatus.MaxHitPoint * min;
				value	= CheckMaxMin( u2.NowStatus.HappinessHp , max , min , value );

				if( value == 0f )
				{
					return	false;
				}
				break;
	
			case Skill.PLUS_VALUE.RIES_ADD:
				// The fraction is used for every pattern, without GetValue.
				value	= CheckMaxMin( u2.NowStatus.RiesHp , max , min , valuePer );
				if( value == 0f )
				{
					return	false;
				}
				break;
				
			case Skill.PLUS_VALUE.GAIN_ADD:
				value	= CheckMaxMin( u2.NowStatus.GainSp , max , min , p1.GetParam( no ) );
				if( value == 0f )
				{
					return	false;
				}
				break;

			case Skill.PLUS_VALUE.BARRIER:
				// The raw param is recorded unclamped here. GoodStatus caps BarrierPower
				// afterwards.
				value	= p1.GetParam( no );

				if( value == 0f )
				{
					return	false;
				}
				break;

			case Skill.PLUS_VALUE.WIND_PERA:
				value	= GetValue( p1.GetParamPatten( no ) , p1.GetParam( no ) , u2.NowStatus.WindPara , u2.NowStatus.WindPara );
				value	= CheckMaxMin( u2.NowStatus.WindPara , max , min , value );

				if( value == 0f )
				{
					return	false;
				}
				break;

			case Skill.PLUS_VALUE.POISON_UP:
				value	= GetValue( p1.GetParamPatten( no ) , p1.GetParam( no ) , u2.NowStatus.PoizonDamageUp , u2.NowStatus.MaxHitPoint );

				max	= u2.NowStatus.MaxHitPoint * max;
				min	= u2.NowStatus.MaxHitPoint * min;

				value	= CheckMaxMin( u2.NowStatus.PoizonDamageUp , max , min , value );

				if( value == 0f )
				{
					return	false;
				}
				break;

			case Skill.PLUS_VALUE.HEAT_UP:
				value	= GetValue( p1.GetParamPatten( no ) , p1.GetParam( no ) , u2.NowStatus.HeatDamageUp , u2.NowStatus.MaxHitPoint );

				max	= u2.NowStatus.MaxHitPoint * max;
				min	= u2.NowStatus.MaxHitPoint * min;

				value	= CheckMaxMin( u2.NowStatus.HeatDamageUp , max , min , value );

				if( value == 0f )
				{
					return	false;
				}
				break;

			case Skill.PLUS_VALUE.CURSE_UP:
				value	= GetValue( p1.GetParamPatten( no ) , p1.GetParam( no ) , u2.NowStatus.CurseDamageUp , u2.NowStatus.MaxHitPoint );

				max	= u2.NowStatus.MaxHitPoint * max;
				min	= u2.NowStatus.MaxHitPoint * min;

				value	= CheckMaxMin( u2.NowStatus.CurseDamageUp , max , min , value );

				if( value == 0f )
				{
					return	false;
				}
				break;

			case Skill.PLUS_VALUE.FIRE_ADD:
				// Element boosts apply only to units of the matching element.
				if( u2.Attribute.Element != 1 )
				{
					return	false;
				}
			
				value	= CheckMaxMin( u2.NowStatus.GetElementLevel( 1 ) , max , min , p1.GetParam( no ) );

				if( value == 0f )
				{
					return	false;
				}
				break;

			case Skill.PLUS_VALUE.WATER_ADD:
				if( u2.Attribute.Element != 2 )
				{
					return	false;
				}
			
				value	= CheckMaxMin( u2.NowStatus.GetElementLevel( 2 ) , max , min , p1.GetParam( no ) );

				if( value == 0f )
				{
					return	false;
				}
				break;
				
			case Skill.PLUS_VALUE.EARTH_ADD:
				if( u2.Attribute.Element != 3 )
				{
					return	false;
				}
			
				value	= CheckMaxMin( u2.NowStatus.GetElementLevel( 3 ) , max , min , p1.GetParam( no ) );

				if( value == 0f )
				{
					return	false;
				}
				break;

			case Skill.PLUS_VALUE.FIRE_WATER_ADD:
				// This case checks MstUnit.ElementType rather than Attribute.Element.
				if( u2.MstUnit.ElementType != 4 )
				{
					return	false;
				}
			
				value	= CheckMaxMin( u2.NowStatus.GetElementLevel( 4 ) , max , min , p1.GetParam( no ) );

				if( value == 0f )
				{
					return	false;
				}
				break;

			case Skill.PLUS_VALUE.LIGHT_DARK_ADD:
				if( u2.Attribute.Element != 5 )
				{
					return	false;
				}

				value	= CheckMaxMin( u2.NowStatus.GetElementLevel( 5 ) , max , min , p1.GetParam( no ) );

				if( value == 0f )
				{
					return	false;
				}
				break;
			case Skill.PLUS_VALUE.ELEMENT_ADD:
				// 属性にはすべて適応する

				for( int element = 0 ; element < 6 ; element ++ )
				{
					// Indices 4 and 5 are skipped. A zero level at any of indices 0–3 stops the
					// loop with false, even after earlier indices were recorded.
					if( element == 4 )
					{
						continue;
					}
					if( element == 5 )
					{
						continue;
					}
				
					if( u2.NowStatus.GetElementLevel( element ) == 0 )
					{
						return	false;
					}

					value	= CheckMaxMin( u2.NowStatus.GetElementLevel( element ) , max , min , p1.GetParam( no ) );

					if( value == 0f )
					{
						return	false;
					}

					// Each index is recorded under FIRE_ADD plus the index, which relies on
					// consecutive case values.
					if( u2.NowStatus.SetStatusChangeAdd( p1.SupportPattern , Skill.PLUS_VALUE.FIRE_ADD + element , p1.Time , value ) )
					{
						add	= true;
					}
				}

				// This case reports false even when entries were recorded, so ChangeStatus does
				// not count it.
				return false;

			default: // 該当なしの場合は無視
				// Unlisted cases are ignored and report no change.
				return false;
		}
		
		// The entry is keyed by the skill's SupportPattern and lasts for the skill's Time.
		if( u2.NowStatus.SetStatusChangeAdd( p1.SupportPattern , p1.GetParamCase( no ) , p1.Time , value ) )
		{
			add	= true;
		}

		return	add;
	}

	//------------

	// ステータス上昇、下降制限チェック
	static float CheckMaxMin( float st , float max , float min , float num )
	{
		// Returns a clamped delta, not a new value, so that st + num stays within min..max. For
		// example, st 130, max 150 and num 30 give 20; st 50, min 40 and num −20 give −10. If st
		// is already above max, the delta becomes negative and pulls st back to max.
		float base_st	= st + num;
		if( max < base_st )
		{
			num	= max - st;
		}
		else if( min > base_st )
		{
			num	= min - st;
		}
		return	num;
	}

	// ステータス上昇、下降制限チェック
	static float GetValue( int pat , float param , float st , float st2 )
	{
		// Pattern 2 gives the delta that reaches param, pattern 1 gives a percent of st2, and
		// pattern 0 gives param itself. Any other pattern gives 0, which callers treat as no
		// change. st2 lets the percent base differ from the current value; for example, poison
		// uses max HP, so 10% of 800 gives 80.
		float value	= 0f;

		if( pat == 2 )
		{
			// 固定の数値
			value	= param - st;
		}
		else if( pat == 1 )
		{
			// パーセント
			value	= st2 * ( param * 0.01f );
		}
		else if( pat == 0 )
		{
			// 固定の数値加算
			value	= param;
		}
		return	value;
	}

}
