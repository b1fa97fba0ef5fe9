/*
 * Builds the battle setup from one of two sources and passes it to BattleData: the server response
 * that starts or resets a quest, or a saved snapshot of a battle that was interrupted. On the
 * start path, LoardData runs the private loaders over the response and hands the results to
 * BattleData.SetSData. On the restart path, RestartLoardData rebuilds units from BattleSaveData,
 * reuses the saved stage and battle info, and calls BattleData.RestartSetData. Both paths first
 * set the shared BattleData.Restart flag. Player-side units on the start path are taken from the
 * passed Party objects and overwritten in place, so those parties must already hold every member
 * the response names.
 */
using UnityEngine;
using Belrador.System.API;
using Belrador.System.API.Common;

/// <summary>
/// All members shown are static, so the loaders are called on the type and no component instance is
/// needed.
/// </summary>
public class BattleDataLoader : MonoBehaviour
{
	//パーティユニットの初期地点
	private static readonly Vector3[] PartyUnitPostion = new Vector3[ 3 ] { 
			new Vector3( 1.7F, 0.0F, -1.3F ), 
			new Vector3( -0.75F, 0.0F, -5.0F ), 
			new Vector3( -2.7F, 0.0F, 0.5F ) };
	//ヘルプユニットの初期地点
	private static readonly Vector3 HelperUnitPostion = new Vector3( -4.7F, 0.0F, -2.7F );

	#region Start
	/// <summary>
	/// Entry point for a fresh quest start. BattleInfo is built before the units because its assist
	/// stat bonuses are measured against the unmodified members of assistparty.
	/// </summary>
	public static void LoardData( Party party, Party assistparty, QuestStartResponse response )
	{
		QuestStartResponse.ResponseData data = response.Data;
		// Marks the battle as a new start, the opposite of the true value set by RestartLoardData.
		BattleData.Restart = false;

		BattleInfo battleInfo = LoadBattelInfo( data, assistparty );								//戦闘した情報
		Unit[] battlePartyMembers = LoadBattlePartyUnitData( party, data );					//プレイヤーが選択したユニット
		Unit reinforcementUnit = LoadBattleReinforcementUnitData( data );						//応援ユニット
		Unit[] assitPartyMembers = LoadBattleAssistPartyUnitData( assistparty, data );		//助太刀ユニット
		Unit[] battleEnemies = LoadBattleEnemyData( data );									//敵ユニット
		Stage stage = LoadBattleStageData( data );											//ステージ情報
		Princess princess = data.Princess;													//お姫様

		BattleData.SetSData(
				stage,
				battlePartyMembers,
				reinforcementUnit,
				assitPartyMembers,
				battleEnemies,
				princess,
				battleInfo );
	}

	/// <summary>
	/// Same steps as the quest-start overload, except that IsSandTime ends up true.
	/// </summary>
	public static void LoardData( Party party, Party assistparty, QuestsResetResponse response )
	{
		QuestsResetResponse.ResponseData data = response.Data;
		BattleData.Restart = false;

		BattleInfo battleInfo = LoadBattelInfo( data, assistparty );								//戦闘した情報
		Unit[] battlePartyMembers = LoadBattlePartyUnitData( party, data );					//プレイヤーが選択したユニット
		Unit reinforcementUnit = LoadBattleReinforcementUnitData( data );						//応援ユニット
		Unit[] assitPartyMembers = LoadBattleAssistPartyUnitData( assistparty, data );		//助太刀ユニット
		Unit[] battleEnemies = LoadBattleEnemyData( data );									//敵ユニット
		Stage stage = LoadBattleStageData( data );											//ステージ情報
		Princess princess = data.Princess;													//お姫様
		// Must come after LoadBattelInfo, which always initialises IsSandTime to false.
		battleInfo.IsSandTime = true;

		BattleData.SetSData(
				stage,
				battlePartyMembers,
				reinforcementUnit,
				assitPartyMembers,
				battleEnemies,
				princess,
				battleInfo );
	}

	/// <summary>
	/// Fills a new BattleInfo from the response. EnemyInfoData and DefeatedEnemies are sized to
	/// data.Enemies and follow its index order, so enemy slot i matches the enemy unit and stage
	/// entry at index i. Both Time and BattleTime start at the quest time limit. RaidBattleInfo is
	/// set only when HasRaidInfo is true; otherwise it is left unassigned.
	/// </summary>
	private static BattleInfo LoadBattelInfo( QuestStartResponse.ResponseData data, Party assistparty )
	{
		BattleInfo info = new BattleInfo();
		info.ID = data.BattleHistoryId;
		info.Time = data.MstQuest.TimeLimit;
		info.BattleTime = data.MstQuest.TimeLimit;
		info.CourseTime = 0.0f;
		info.ClearType = data.MstQuest.ClearConditionType;
		info.ClearValue = ( float )data.MstQuest.ClearConditionValue;
		info.QuestType = data.MstQuest.QuestType;
		info.QuestCode = data.MstQuestCode;
		info.ClearLabel = data.MstQuest.ClearConditionString;
		info.EnemyInfoData = new BattleInfo.EnemyInfo[data.Enemies.Length];
		for( int i = 0; i < data.Enemies.Length; ++i )
		{
			info.EnemyInfoData[i] = new BattleInfo.EnemyInfo();
			info.EnemyInfoData[i].PlacementCode = data.Enemies[i].PlacementCode;
			info.EnemyInfoData[i].DropItem.DropType = data.Enemies[i].Drops.DropType;
			info.EnemyInfoData[i].DropItem.DropStatusItem = data.Enemies[i].Drops.DropStatusItem;
			info.EnemyInfoData[i].DropItem.DropGold = data.Enemies[i].Drops.DropGold;
			info.EnemyInfoData[i].Appearance.Appearance_pattern = data.Enemies[i].Appearance_pattern;
			info.EnemyInfoData[i].Appearance.Appearance_pattern_parameter = data.Enemies[i].Appearance_pattern_parameter;
		}
		// Joins the quest name and mode name with one space, for example "Forest" and "Hard" give
		// "Forest Hard".
		info.QuestName = string.Format( "{0} {1}", data.MstQuest.Name, data.MstQuest.ModeName );
		info.BattleShortStoryCode = data.MstQuest.BattleShortStoryCode;
		info.ShortStoryCode = data.MstQuest.UIShortStoryCode;
		info.AfterBattleShortStoryCode = data.MstQuest.AfterBattleShortStoryCode;
		info.AfterShortStoryCode = data.MstQuest.AfterUIShortStoryCode;
		info.HelperUserID = data.Reinforcement.UserId;
		info.HelperUserName = data.Reinforcement.UserName;
		info.HelperUserLV = data.Reinforcement.UserLv;
		info.BlessGauge = 0.0f;
		info.DefeatedEnemies = new string[data.Enemies.Length];
		info.IsSandTime = false;
		info.IsContinue = false;
		info.Played = data.QusetFlags.Played;
		info.Cleared = data.QusetFlags.Cleared;
		info.BattleSkill = new BattleSkill();
		// A null AssistPartyMembers gives three zero-length bonus arrays, so the loop below is
		// skipped.
		info.MainHpBonus = new int[data.AssistPartyMembers?.Length ?? 0];
		info.MainAtkBonus = new int[data.AssistPartyMembers?.Length ?? 0];
		info.MainDefBonus = new int[data.AssistPartyMembers?.Length ?? 0];
		// Each bonus is the server value minus the local Party member's value, found by the same
		// Id. For example, a server Hp of 1200 against a local Hp of 1000 gives a MainHpBonus of
		// 200. Defense is read from member.Parameter.Defense, while Hp and Attack come straight
		// from the member.
		for( int i = 0; i < info.MainHpBonus.Length; ++i )
		{
			UnitInfo assistInfo = data.AssistPartyMembers[i].Unit;
			Unit member = assistparty.GetMemberById( assistInfo.Id );
			info.MainHpBonus[i] = assistInfo.Hp - member.Hp;
			info.MainAtkBonus[i] = assistInfo.Attack - member.Attack;
			info.MainDefBonus[i] = assistInfo.Defense - member.Parameter.Defense;
		}
		if( data.HasRaidInfo )
		{
			info.RaidBattleInfo = new RaidBattleShortInfo()
			{
				MstQuestCode = data.Raid.MstQuestCode,
				MstEnemyCode = data.Raid.MstEnemyCode,
				MstEventCode = data.Raid.MstEventCode,
				BossLv = data.Raid.BossLv,
				RemainHp = data.Raid.RemainHp,
				LimitTime = data.Raid.LimitTime,
				RescueStatus = data.Raid.RescueStatus,
				BossPlacementCode = data.Raid.BossPlacementCode
			};
		}
		return info;
	}

	/// <summary>
	/// Slots are chosen by PartyOrder minus one, not by response order. A member with PartyOrder 2
	/// lands in units[1]. An order above the member count throws IndexOutOfRangeException, and two
	/// members with the same order leave one slot null. Each Unit is the Party's own object,
	/// changed by Override, so the caller's Party sees the new stats.
	/// </summary>
	private static Unit[] LoadBattlePartyUnitData( Party party, QuestStartResponse.ResponseData data )
	{
		Unit[] units = new Unit[data.PartyMembers.Length];
		for( int i = 0; i < data.PartyMembers.Length; ++i )
		{
			UnitInfo member = data.PartyMembers[i].Unit;
			int order = data.PartyMembers[i].PartyOrder - 1;
			EntrySkill entrySkill = new EntrySkill(
					member.MstUnit.AttackSkillCodes.Default, member.MstUnit.AttackSkillCodes.Combo, member.MstUnit.AttackSkillCodes.Run,
					member.MstUnit.DefenseSkillCodes.Default, member.MstUnit.DefenseSkillCodes.Cure,
					member.JobSkillCode, member.LeaderSkillCode, member.MstUnit.AttackSkillCodes.Big_special );
			Parameter param = new Parameter(
					member.Lv, member.MstUnit.Cost, member.Attack, member.Defense,
					member.Hp, ( float )member.Speed,
					( float )member.MstUnit.SpGauge, null, 0, null, 0.0f );
			// The numbers 8, 10 and 1 sit where the enemy loader passes Family, Species and
			// EnemyType. Every player-side unit in this class gets these same constants.
			AttributeData attribute = new AttributeData(
					member.MstUnit.MstJob.Id, 8, 10, member.MstUnit.Rarity, member.MstUnit.ElementType,
					member.ElementLv, 1 );
			// A null party throws only once a member is read, so a response with no party members
			// never reaches this check.
			if( null != party )
			{
				units[order] = party.GetMemberById( member.Id );
				units[order].Override(
						member.MstUnit.FirstName, member.MstUnit.LastName, member.MstUnit.BundleName, member.MstUnitCode,
						member.MstUnit.BattleAICode, entrySkill, attribute, param );
			}
			else
			{
				throw new Belrador.System.Exception.ApplicationError( "クエスト開始に必要なパーティ情報がnullです。" );
			}
			// The unit's current Weapon is replaced only when the response names a weapon item
			// code; otherwise the existing Weapon is kept.
			if( null != member.WeaponInfo.MstItemCode )
			{
				units[order].Weapon = member.WeaponInfo.ToWeapon();
			}
			// Only PartyOrder 1 sets Leader; no other member has the flag cleared here.
			if( 1 == data.PartyMembers[i].PartyOrder )
			{
				units[order].Leader = true;
			}
			Debug.Log( string.Format( "*** units[{0}] = {1}", order, units[order] ) );
		}

		return units;
	}

	/// <summary>
	/// The reinforcement is built as a new Unit rather than taken from a Party. It is always
	/// flagged Helper, and its Friend flag comes from the response. The weapon item code goes to
	/// the constructor, and a Weapon object is also attached when that code is non-null.
	/// </summary>
	private static Unit LoadBattleReinforcementUnitData( QuestStartResponse.ResponseData data )
	{
		Reinforcement rein = data.Reinforcement;
		EntrySkill entrySkill = new EntrySkill(
				rein.MstUnit.AttackSkillCodes.Default, rein.MstUnit.AttackSkillCodes.Combo, rein.MstUnit.AttackSkillCodes.Run,
				rein.MstUnit.DefenseSkillCodes.Default, rein.MstUnit.DefenseSkillCodes.Cure,
				rein.JobSkillCode, rein.LeaderSkillCode, rein.MstUnit.AttackSkillCodes.Big_special );
		Parameter param = new Parameter(
				rein.UnitLv, rein.MstUnit.Cost, rein.Attack, rein.Defense,
				rein.Hp, ( float )rein.Speed,
				( float )rein.MstUnit.SpGauge, null, 0, null, 0.0f );
		AttributeData attribute = new AttributeData(
				rein.MstUnit.MstJob.Id, 8, 10, rein.MstUnit.Rarity, rein.MstUnit.ElementType,
				rein.ElementLv, 1 );
		Unit unit = new Unit(
				rein.MstUnit.FirstName, rein.MstUnit.LastName, rein.MstUnit.BundleName, rein.MstUnitCode,
				rein.WeaponInfo.MstItemCode, rein.MstUnit.BattleAICode,
				entrySkill, param, attribute,
				rein.UnitId, false, -1, -1 );
		if( null != rein.WeaponInfo.MstItemCode )
		{
			unit.Weapon = rein.WeaponInfo.ToWeapon();
		}
		unit.Helper = true;
		unit.Friend = rein.Friend;
		Debug.Log( string.Format( "*** reinforcement unit = {0}", unit ) );

		return unit;
	}

	/// <summary>
	/// Returns null, not an empty array, when the response has no assist members. In that case
	/// LoadBattelInfo has already produced zero-length bonus arrays. Slot placement, the null-party
	/// exception and the weapon handling match LoadBattlePartyUnitData. No Leader flag is set for
	/// assist members.
	/// </summary>
	private static Unit[] LoadBattleAssistPartyUnitData( Party party, QuestStartResponse.ResponseData data )
	{
		if( null == data.AssistPartyMembers )
		{
			return null;
		}

		Unit[] units = new Unit[data.AssistPartyMembers.Length];
		for( int i = 0; i < data.AssistPartyMembers.Length; ++i )
		{
			UnitInfo member = data.AssistPartyMembers[i].Unit;
			int order = data.AssistPartyMembers[i].PartyOrder - 1;
			EntrySkill entrySkill = new EntrySkill(
					member.MstUnit.AttackSkillCodes.Default, member.MstUnit.AttackSkillCodes.Combo, member.MstUnit.AttackSkillCodes.Run,
					member.MstUnit.DefenseSkillCodes.Default, member.MstUnit.DefenseSkillCodes.Cure,
					member.JobSkillCode, member.LeaderSkillCode, member.MstUnit.AttackSkillCodes.Big_special );
			Parameter param = new Parameter(
					member.Lv, member.MstUnit.Cost, member.Attack, member.Defense,
					member.Hp, ( float )member.Speed,
					( float )member.MstUnit.SpGauge, null, 0, null, 0.0f );
			AttributeData attribute = new AttributeData(
					member.MstUnit.MstJob.Id, 8, 10, member.MstUnit.Rarity, member.MstUnit.ElementType,
					member.ElementLv, 1 );
			if( null != party )
			{
				units[order] = party.GetMemberById( member.Id );
				units[order].Override(
						member.MstUnit.FirstName, member.MstUnit.LastName, member.MstUnit.BundleName, member.MstUnitCode,
						member.MstUnit.BattleAICode, entrySkill, attribute, param );
			}
			else
			{
				throw new Belrador.System.Exception.ApplicationError( "クエスト開始に必要なパーティ情報がnullです。" );
			}
			if( null != member.WeaponInfo.MstItemCode )
			{
				units[order].Weapon = member.WeaponInfo.ToWeapon();
			}
			Debug.Log( string.Format( "*** units[{0}] = {1}", order, units[order] ) );
		}

		return units;
	}

	/// <summary>
	/// Enemy units keep response order, matching EnemyInfoData and the stage's enemy codes. Level,
	/// cost and SP gauge are passed as zero, the leader skill as an empty string, and the weapon
	/// code as null.
	/// </summary>
	private static Unit[] LoadBattleEnemyData( QuestStartResponse.ResponseData data )
	{
		Unit[] units = new Unit[data.Enemies.Length];
		for( int i = 0; i < units.Length; ++i )
		{
			QuestStartResponse.ResponseData.Enemy enemy = data.Enemies[i];
			EntrySkill entrySkill = new EntrySkill(
					enemy.MstEnemy.AttackSkillCodes.Default, enemy.MstEnemy.AttackSkillCodes.Combo, enemy.MstEnemy.AttackSkillCodes.Run,
					enemy.MstEnemy.DefenseSkillCodes.Default, enemy.MstEnemy.DefenseSkillCodes.Cure,
					enemy.MstEnemy.MstSkillCode, string.Empty, enemy.MstEnemy.AttackSkillCodes.Big_special );
			Parameter param = new Parameter(
					0, 0, enemy.EnemyParameters.Attack, enemy.EnemyParameters.Defense,
					enemy.EnemyParameters.Hp, ( float )enemy.EnemyParameters.Speed, 0.0f,
					enemy.MstEnemy.Effect_job_codes, enemy.MstEnemy.Effect_element,
					enemy.MstEnemy.Effect_status_ailments, ( float )enemy.MstEnemy.Parameter_correction );
			AttributeData attribute = new AttributeData(
					-1, enemy.MstEnemy.Family, enemy.MstEnemy.Species, -1, enemy.MstEnemy.ElementType,
					1, enemy.MstEnemy.EnemyType );
			units[i] = new Unit(
					enemy.MstEnemy.Name, string.Empty, enemy.MstEnemy.BundleName, enemy.MstEnemyCode,
					null, enemy.MstEnemy.BattleAiCode,
					entrySkill, param, attribute, enemy.PlacementCode, false, -1, -1 );
			// This vector drops Y and is used only for the log line. The spawn positions, with Y
			// included, are built in LoadBattleStageData.
			Vector3 position = new Vector3( enemy.X, 0.0F, enemy.Z );
			Debug.Log( string.Format( "*** enemies[{0}]({1}:{2}) = {3}", i, position, enemy.Y, units[i] ) );
		}

		return units;
	}

	/// <summary>
	/// Enemy codes and positions are built in the same order as data.Enemies. The stage name,
	/// bundle, timeline and weather come from MstStage.FindByCode, and every stage gets the same
	/// static party and helper start positions.
	/// </summary>
	private static Stage LoadBattleStageData( QuestStartResponse.ResponseData data )
	{
		QuestStartResponse.ResponseData.Enemy[] enemies = data.Enemies;
		string[] enemyCodes = new string[enemies.Length];
		Vector3[] enemyPositions = new Vector3[enemies.Length];
		for( int i = 0; i < enemies.Length; ++i )
		{
			enemyCodes[i] = enemies[i].MstEnemyCode;
			enemyPositions[i] = new Vector3( enemies[i].X, enemies[i].Y, enemies[i].Z );
		}
		MstStage mstStage = MstStage.FindByCode( data.MstStageCode );
		Stage stage = new Stage(
				mstStage.Name, mstStage.BundleName, mstStage.Code, mstStage.TimelineType, mstStage.Weather_type,
				enemyCodes, enemyPositions, PartyUnitPostion, HelperUnitPostion, 0.0f );
		Debug.Log( string.Format( "*** stage: {0}", stage ) );

		return stage;
	}
	#endregion

	#region Restart
	/// <summary>
	/// Restores an interrupted battle. The stage and battle info are taken straight from the save.
	/// The princess comes from the current user in DataManager, not from the save. Only the
	/// pre-battle story codes are cleared; AfterBattleShortStoryCode and AfterShortStoryCode keep
	/// their saved values.
	/// </summary>
	public static void RestartLoardData(BattleSaveData data)
	{
		// Read by BattleData to tell a resumed battle from a fresh start.
		BattleData.Restart = true;

		Unit[] battlePartyMembers = RestartLoadBattlePartyUnitData( data );				//プレイヤーが選択したユニット
		Unit reinforcementUnit = RestartLoadBattleReinforcementUnitData( data );			//応援ユニット
		Unit[] assitPartyMembers = RestartLoadBattleAssistPartyUnitData( data );			//助太刀ユニット
		Unit[] battleEnemies = RestartLoadBattleEnemyData( data );						//敵ユニット
		Stage stage = data.StageData;						//ステージ情報
		Princess princess = DataManager.Instance.User.Princess;			//お姫様
		BattleInfo battleInfo = data.InfoData;					//戦闘した情報
		battleInfo.BattleShortStoryCode = null;								//途中で終了しているのでストーリーは流さない
		battleInfo.ShortStoryCode = null;

		BattleData.RestartSetData(
				stage,
				battlePartyMembers,
				reinforcementUnit,
				assitPartyMembers,
				battleEnemies,
				princess,
				battleInfo );
	}

	/// <summary>
	/// Saved slot i stays slot i, and null saved slots stay null in the result. EntrySkill needs at
	/// least eight entries, read in the same order the start path passes skills: default, combo,
	/// run, defense default, cure, job, leader and big special.
	/// </summary>
	private static Unit[] RestartLoadBattlePartyUnitData( BattleSaveData data )
	{
		Unit[] units = new Unit[data.PartyUnitData.Length];
		for( int i = 0; i < data.PartyUnitData.Length; ++i )
		{
			if( null == data.PartyUnitData[i] )
			{
				continue;
			}

			BattleSaveData.UnitData member = data.PartyUnitData[i];
			EntrySkill entrySkill = new EntrySkill(
					member.EntrySkill[0], member.EntrySkill[1], member.EntrySkill[2],
					member.EntrySkill[3], member.EntrySkill[4],
					member.EntrySkill[5], member.EntrySkill[6], member.EntrySkill[7] );
			// The saved move speed is halved before it goes into Parameter, for example 4.0
			// becomes 2.0.
			Parameter param = new Parameter(
					member.Level, member.Cost, member.Attack, member.Defense,
					member.MaxHitPoint, member.MoveSpeed * 0.5f,
					member.SpGauge, null, 0, null, 0.0f );
			AttributeData attribute = new AttributeData(
					member.Job, 8, 10, member.RareRank, member.Element,
					member.ElementLevel, 1 );
			// Unlike the start path, which passes -1, -1, this call passes the saved LevelMax as
			// the last argument.
			units[i] = new Unit(
					member.FirstName, member.LastName, member.LoadName, member.Code, 
					null, member.AICode,
					entrySkill, param, attribute,
					member.ID, false, member.LevelMax );
			if( null != member.Weapon_Data )
			{
				BattleSaveData.UnitData.WeaponData weaponData = member.Weapon_Data;
				units[i].Weapon = new Weapon(
						weaponData.Id, null, null, weaponData.Code,
						weaponData.Element, weaponData.ElementLevel, weaponData.Level,
						weaponData.Attack, weaponData.Skill, 0, 0, 0, 0, 0 );
			}
			units[i].Helper = member.Helper;
			units[i].Friend = member.Friend;
			units[i].Leader = member.Leader;
			// The saved status is restored first and then its facing is forced to LEFT, so
			// player-side units always resume facing left.
			units[i].NowStatus = member.NowStatus;
			units[i].NowStatus.Look = Status.LOOK.LEFT;
			units[i].Exp = member.Exp;
			Debug.Log( $"*** restart party unit = {units[i].GetName()}" );
		}

		return units;
	}

	/// <summary>
	/// HelperUnitData is dereferenced without a null check, so a save must always contain it.
	/// Unlike party members, Exp is not restored here, and the Unit constructor gets no LevelMax.
	/// </summary>
	private static Unit RestartLoadBattleReinforcementUnitData( BattleSaveData data )
	{
		BattleSaveData.UnitData rein = data.HelperUnitData;
		EntrySkill entrySkill = new EntrySkill(
				rein.EntrySkill[0], rein.EntrySkill[1], rein.EntrySkill[2],
				rein.EntrySkill[3], rein.EntrySkill[4],
				rein.EntrySkill[5], rein.EntrySkill[6], rein.EntrySkill[7] );
		Parameter param = new Parameter(
				rein.Level, rein.Cost, rein.Attack, rein.Defense,
				rein.MaxHitPoint, rein.MoveSpeed * 0.5f,
				rein.SpGauge, null, 0, null, 0.0f );
		AttributeData attribute = new AttributeData(
				rein.Job, 8, 10, rein.RareRank, rein.Element,
				rein.ElementLevel, 1 );
		Unit unit = new Unit(
				rein.FirstName, rein.LastName, rein.LoadName, rein.Code,
				null, rein.AICode,
				entrySkill, param, attribute,
				rein.ID, false );
		if( null != rein.Weapon_Data )
		{
			BattleSaveData.UnitData.WeaponData weaponData = rein.Weapon_Data;
			unit.Weapon = new Weapon(
					weaponData.Id, null, null, weaponData.Code,
					weaponData.Element, weaponData.ElementLevel, weaponData.Level,
					weaponData.Attack, weaponData.Skill, 0, 0, 0, 0, 0 );
		}
		unit.Helper = rein.Helper;
		unit.Friend = rein.Friend;
		unit.Leader = rein.Leader;
		unit.NowStatus = rein.NowStatus;
		unit.NowStatus.Look = Status.LOOK.LEFT;
		Debug.Log( $"*** restart reinforcement unit = {unit.GetName()}" );

		return unit;
	}

	/// <summary>
	/// Built the same way as RestartLoadBattlePartyUnitData. It always returns an array sized to
	/// the saved assist data, whereas the start path returns null when there are no assist members.
	/// </summary>
	private static Unit[] RestartLoadBattleAssistPartyUnitData( BattleSaveData data )
	{
		Unit[] units = new Unit[data.AssistPartyUnitData.Length];
		for( int i = 0; i < data.AssistPartyUnitData.Length; ++i )
		{
			if( null == data.AssistPartyUnitData[i] )
			{
				continue;
			}

			BattleSaveData.UnitData member = data.AssistPartyUnitData[i];
			EntrySkill entrySkill = new EntrySkill(
					member.EntrySkill[0], member.EntrySkill[1], member.EntrySkill[2],
					member.EntrySkill[3], member.EntrySkill[4],
					member.EntrySkill[5], member.EntrySkill[6], member.EntrySkill[7] );
			Parameter param = new Parameter(
					member.Level, member.Cost, member.Attack, member.Defense,
					member.MaxHitPoint, member.MoveSpeed * 0.5f,
					member.SpGauge, null, 0, null, 0.0f );
			AttributeData attribute = new AttributeData(
					member.Job, 8, 10, member.RareRank, member.Element,
					member.ElementLevel, 1 );
			units[i] = new Unit(
					member.FirstName, member.LastName, member.LoadName, member.Code, 
					null, member.AICode,
					entrySkill, param, attribute,
					member.ID, false, member.LevelMax );
			if( null != member.Weapon_Data )
			{
				BattleSaveData.UnitData.WeaponData weaponData = member.Weapon_Data;
				units[i].Weapon = new Weapon(
						weaponData.Id, null, null, weaponData.Code,
						weaponData.Element, weaponData.ElementLevel, weaponData.Level,
						weaponData.Attack, weaponData.Skill, 0, 0, 0, 0, 0 );
			}
			units[i].Helper = member.Helper;
			units[i].Friend = member.Friend;
			units[i].Leader = member.Leader;
			units[i].NowStatus = member.NowStatus;
			units[i].NowStatus.Look = Status.LOOK.LEFT;
			units[i].Exp = member.Exp;
			Debug.Log( $"*** restart party unit = {units[i].GetName()}" );
		}

		return units;
	}

	/// <summary>
	/// Null saved slots are skipped and stay null, so surviving enemies keep their original
	/// indexes.
	/// </summary>
	private static Unit[] RestartLoadBattleEnemyData( BattleSaveData data )
	{
		Unit[] units = new Unit[data.EnemyUnitData.Length];
		for( int i = 0; i < units.Length; ++i )
		{
			BattleSaveData.UnitData member = data.EnemyUnitData[i];
			if( null == member )
			{
				continue;
			}
			EntrySkill entrySkill = new EntrySkill(
					member.EntrySkill[0], member.EntrySkill[1], member.EntrySkill[2],
					member.EntrySkill[3], member.EntrySkill[4],
					member.EntrySkill[5], member.EntrySkill[6], member.EntrySkill[7] );
			// Unlike the player-side loaders, the saved job, element and status resistances are
			// restored here, along with Kind, Race and Type in the attribute data.
			Parameter param = new Parameter(
					member.Level, member.Cost, member.Attack, member.Defense,
					member.MaxHitPoint, member.MoveSpeed * 0.5f, member.SpGauge,
					member.JobMold, member.JobMoldParam, member.ElementMoldParam,
					member.Resistance, member.ResistanceParam, member.StatusResistance );
			AttributeData attribute = new AttributeData(
					member.Job, member.Kind, member.Race, member.RareRank, member.Element,
					member.ElementLevel, member.Type );
			units[i] = new Unit(
					member.FirstName, member.LastName, member.LoadName, member.Code, 
					null, member.AICode,
					entrySkill, param, attribute, member.placementCode );
			units[i].NowStatus = member.NowStatus;
			// Enemies resume facing RIGHT, opposite to the player side.
			units[i].NowStatus.Look = Status.LOOK.RIGHT;
			Debug.Log( $"*** enemies[{i}] = {units[i].GetName()}" );
		}

		return units;
	}
	#endregion

}
