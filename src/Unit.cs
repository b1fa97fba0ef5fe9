/*
 * Unit models one game unit: its names, code, skill codes, stats, attribute, lock and party flags,
 * and an optional equipped Weapon. Instances are built from bare stats, copied from another unit,
 * built from full fields, or filled in place from a server UnitInfo through Apply. The MstUnit
 * master record is looked up from Code on first read and then cached; icon, job, retire and
 * level-growth values all read through it. SetParam turns the stored Parameter, Attribute,
 * EntrySkill and Weapon into the battle Status in NowStatus, so it must run after those are set.
 */
using System;
using UnityEngine;

public class Unit : IEnhanceable,IIconSource,IIconTexture,ISortable
{
	private string m_FirstName;

	private string m_LastName;

	private string m_LoadName;

	private string m_Code;

	private string m_AICode;

	private EntrySkill m_EntrySkill;

	private Parameter m_Parameter;

	private AttributeData m_Attribute;

	private int m_ID;

	private bool m_Locked;

	private int m_LevelMax;

	private int m_ExtLevelCount;

	private DateTime m_createdAt;

	private MstUnit m_mstUnit;

	private Status m_NowStatus;

	private bool m_Leader;

	private bool m_Helper;

	private bool m_Friend;

	private Weapon m_weapon ;

	private string m_placementCode;

	private int m_exp;

	private int m_partyIndex;

	private int m_orderInParty;

	/// <summary>
	/// Shared placeholder unit with "????" names, empty codes and zeroed stats. It is built through
	/// the placementCode constructor, so its ID is -1. Because one static instance is shared, any
	/// setter called on it changes it for every caller.
	/// </summary>
	public readonly static Unit NULL_UNIT = new Unit("????", "????", string.Empty, string.Empty, string.Empty, string.Empty, new EntrySkill(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty), new Parameter(0, 0, 0, 0, 0, 0f, 0f,null,0,null,0f), new AttributeData(0, 0, 0, 0, 0, 0, 0), 0, false, 0, 0);

	public bool Leader
	{
		get
		{
			return this.m_Leader;
		}
		set
		{
			this.m_Leader = value;
		}
	}

	public bool Helper
	{
		get
		{
			return this.m_Helper;
		}
		set
		{
			this.m_Helper = value;
		}
	}

	public bool Friend
	{
		get
		{
			return this.m_Friend;
		}
		set
		{
			this.m_Friend = value;
		}
	}

	public EntrySkill EntrySkill
	{
		get
		{
			return this.m_EntrySkill;
		}
	}

	/// <summary>
	/// Level, Attack, Hp and Cost all read through this virtual property, so a subclass that
	/// overrides it changes all four.
	/// </summary>
	public virtual Parameter Parameter
	{
		get
		{
			return this.m_Parameter;
		}
	}

	public AttributeData Attribute
	{
		get
		{
			return this.m_Attribute;
		}
	}

	public Status NowStatus
	{
		get
		{
			return this.m_NowStatus;
		}
		set
		{
			this.m_NowStatus = value;
		}
	}

	public string FirstName
	{
		get
		{
			return this.m_FirstName;
		}
	}

	public string LastName
	{
		get
		{
			return this.m_LastName;
		}
	}

	public string LoadName
	{
		get
		{
			return this.m_LoadName;
		}
	}

	public virtual string Code
	{
		get
		{
			return this.m_Code;
		}
	}

	public string placementCode
	{
		get
		{
			return this.m_placementCode;
		}
	}

	public string WeaponCode
	{
		get
		{
			return (this.m_weapon != null)? this.m_weapon.Code : null;
		}
	}

	public string AICode
	{
		get
		{
			return this.m_AICode;
		}
	}

	public virtual int ID
	{
		get
		{
			return this.m_ID;
		}
		set
		{
			this.m_ID = value;
		}
	}

	public bool Locked
	{
		get
		{
			return this.m_Locked;
		}
		set
		{
			this.m_Locked = value;
		}
	}

	public int LevelMax
	{
		get
		{
			return this.m_LevelMax;
		}
		set
		{
			this.m_LevelMax = value;
		}
	}

	public int ExtLevelCount
	{
		get
		{
			return this.m_ExtLevelCount;
		}
		set
		{
			this.m_ExtLevelCount = value;
		}
	}

	public virtual DateTime CreatedAt {
		get {
			return m_createdAt;
		}
		set{
			m_createdAt = value;
		}
	}

	/// <summary>
	/// Looked up by Code on first read and then kept. If FindByCode returns null, the lookup runs
	/// again on the next read. Neither Override nor Apply clears the cached value, so after a
	/// change of Code this still returns the record for the earlier code if it was already read.
	/// </summary>
	public virtual MstUnit MstUnit {
		get{
			if( m_mstUnit == null ){
				m_mstUnit = MstUnit.FindByCode(Code);
			}
			return m_mstUnit;
		}
	}

	public Weapon Weapon
	{
		get
		{
			return this.m_weapon;
		}
		set
		{
			this.m_weapon = value;
		}
	}

	public int Exp
	{
		get
		{
			return m_exp;
		}
		set
		{
			m_exp = value;
		}
	}

	public int PartyIndex
	{
		get
		{
			return m_partyIndex;
		}
		set
		{
			m_partyIndex = value;
		}
	}

	public int OrderInParty
	{
		get
		{
			return m_orderInParty;
		}
		set
		{
			m_orderInParty = value;
		}
	}

	[Obsolete("Use MstUnit.FaceIcon")]
	public Texture FaceIcon
	{
		get
		{
			return MstUnit.FaceIcon;
		}
	}

	/// <summary>
	/// Sets only ID, code, level, rarity and element, with element level 1. Names, skills and
	/// NowStatus stay null, so SetParam needs NowStatus assigned first.
	/// </summary>
	public Unit(int id, string code, int element, int rare, int lv = 1)
	{
		this.m_ID = id;
		this.m_Code = code;
		this.m_Parameter = new Parameter(lv, 0, 0, 0, 0, 0f, 0f, null, 0, null, 0f);
		this.m_Attribute = new AttributeData(0, 0, 0, rare, element, 1, 0);
	}

	/// <summary>
	/// Same as the constructor above, but also places atk and hp into the third and fifth Parameter
	/// arguments, which Attack and Hp read back.
	/// </summary>
	public Unit(int id, string code, int element, int rare, int lv, int atk, int hp)
	{
		this.m_ID = id;
		this.m_Code = code;
		this.m_Parameter = new Parameter(lv, 0, atk, 0, hp, 0f, 0f, null, 0, null, 0f);
		this.m_Attribute = new AttributeData(0, 0, 0, rare, element, 1, 0);
	}

	/// <summary>
	/// EntrySkill, Parameter and Attribute are rebuilt through their copy constructors, and
	/// NowStatus starts fresh. placementCode and the cached MstUnit are never copied; the copy
	/// looks the master record up again from Code.
	/// </summary>
	public Unit(Unit unit, bool copyDetail = false)
	{
		this.m_FirstName = unit.m_FirstName;
		this.m_LastName = unit.m_LastName;
		this.m_LoadName = unit.m_LoadName;
		this.m_Code = unit.m_Code;
		this.m_AICode = unit.m_AICode;
		this.m_Locked = unit.Locked;
		this.m_LevelMax = unit.LevelMax;
		this.m_ExtLevelCount = unit.ExtLevelCount;
		this.m_EntrySkill = new EntrySkill(unit.EntrySkill);
		this.m_Parameter = new Parameter(unit.Parameter);
		this.m_Attribute = new AttributeData(unit.Attribute);
		this.m_NowStatus = new Status();
		// With copyDetail false, the copy gets ID 0 and Friend false. Leader, Helper, weapon, exp,
		// party fields and CreatedAt keep their defaults.
		if (copyDetail) {
			this.m_Friend = unit.Friend;
			this.m_ID = unit.ID;
			this.m_createdAt = unit.CreatedAt;
			this.m_Leader = unit.Leader;
			this.m_Helper = unit.Helper;
			if (unit.Weapon != null) {
				// The weapon is rebuilt through Weapon's copy constructor rather than shared with
				// the source unit.
				this.m_weapon = new Weapon (unit.Weapon);
			}
			this.m_exp = unit.Exp;
			this.m_partyIndex = unit.PartyIndex;
			this.m_orderInParty = unit.OrderInParty;
		} else {
			this.m_Friend = false;
			this.m_ID = 0;
		}
	}

	/// <summary>
	/// Chains to the id constructor with id -1, so units built this way carry -1 as their ID and
	/// are told apart by placementCode. Left out, locked is false and levelMax and extLevelCount
	/// are 0.
	/// </summary>
	public Unit(string first, string last, string loadname, string code, string eq, string ai, EntrySkill entry, Parameter para, AttributeData attr, string placementCode, bool locked = false, int levelMax = 0, int extLevelCount = 0) : this(first, last, loadname, code, eq, ai, entry, para, attr, -1, locked, levelMax, extLevelCount)
	{
		this.m_placementCode = placementCode;
		return;
	}

	/// <summary>
	/// Left out, levelMax and extLevelCount are 0.
	/// </summary>
	public Unit(string first, string last, string loadname, string code, string eq, string ai, EntrySkill entry, Parameter para, AttributeData attr, int id, bool locked, int levelMax = 0, int extLevelCount = 0)
	{
		// entry, para and attr are stored as given, not copied, so the caller's objects are shared
		// with this unit. placementCode, weapon and exp keep their defaults.
		this.m_FirstName = first;
		this.m_LastName = last;
		this.m_LoadName = loadname;
		this.m_Code = code;
		this.m_AICode = ai;
		this.m_EntrySkill = entry;
		this.m_Parameter = para;
		this.m_Attribute = attr;
		this.m_ID = id;
		this.m_NowStatus = new Status();
		this.m_Friend = false;
		this.m_Locked = locked;
		this.m_LevelMax = levelMax;
		this.m_ExtLevelCount = extLevelCount;
		return;
	}

	public string GetName()
	{
		// Joins the two names with " = ", e.g. first "Ann", last "Lee" gives "Ann = Lee".
		return string.Format("{0} = {1}", this.m_FirstName, this.m_LastName);
	}

	/// <summary>
	/// ステータスの設定.
	/// </summary>
	/// <param name="type">ユニット種類.</param>
	public void SetParam(int type)
	{
		// DataInit runs first so that every field not set below starts from Status's own reset
		// values. HitPoint starts equal to MaxHitPoint, and the int type is cast straight to
		// Status.TYPE.
		this.m_NowStatus.DataInit();
		this.m_NowStatus.Attack = this.m_Parameter.Attack;
		this.m_NowStatus.Defense = this.m_Parameter.Defense;
		this.m_NowStatus.HitPoint = this.m_Parameter.MaxHitPoint;
		this.m_NowStatus.MaxHitPoint = this.m_Parameter.MaxHitPoint;
		this.m_NowStatus.MoveSpeed = this.m_Parameter.MoveSpeed;
		this.m_NowStatus.ActionSpeed = 1f;
		this.m_NowStatus.Type = (Status.TYPE)type;
		this.m_NowStatus.SpGaugecharge = this.m_Parameter.SpGauge;
		this.m_NowStatus.Resistance = 0f;
		// Units whose attribute Kind is 9 get a resistance of 99999 in place of 0.
		if (this.m_Attribute.Kind == 9) {
			this.m_NowStatus.Resistance = 99999f;
		}
		this.m_NowStatus.DamageCut = 0f;
		this.m_NowStatus.SpDamage = 1f;
		this.m_NowStatus.Critical = 0f;
		this.m_NowStatus.CriticalDamage = 1f;
		this.m_NowStatus.RegenHp =0;
		this.m_NowStatus.PoizonHp = 0;
		this.m_NowStatus.HeatHp = 0;
		this.m_NowStatus.CurseHp = 0;
		this.m_NowStatus.BlindPara = 100f;
		// Skill slots 0 to 7 of EntrySkill map in order to attack, combo, run attack, guard, heal,
		// special, leader and big special. This matches the argument order Apply uses when it
		// builds the EntrySkill.
		this.m_NowStatus.AttackSkill = BattleData.GetSkillData(this.m_EntrySkill.GetEntrySkill(0));
		this.m_NowStatus.ComboSkill = BattleData.GetSkillData(this.m_EntrySkill.GetEntrySkill(1));
		this.m_NowStatus.RunAttackSkill = BattleData.GetSkillData(this.m_EntrySkill.GetEntrySkill(2));
		this.m_NowStatus.GardSkill = BattleData.GetSkillData(this.m_EntrySkill.GetEntrySkill(3));
		this.m_NowStatus.HealSkill = BattleData.GetSkillData(this.m_EntrySkill.GetEntrySkill(4));
		this.m_NowStatus.SpecialSkill = BattleData.GetSkillData(this.m_EntrySkill.GetEntrySkill(5));
		this.m_NowStatus.LeaderSkill = BattleData.GetSkillData(this.m_EntrySkill.GetEntrySkill(6));
		this.m_NowStatus.BigSpecialSkill = BattleData.GetSkillData(this.m_EntrySkill.GetEntrySkill(7));
		// Each skill that resolves to data is tagged with its slot number, so later code can tell
		// which slot a shared SkillData came from. A null lookup is left null.
		if (this.m_NowStatus.AttackSkill != null) {
			this.m_NowStatus.AttackSkill.SkillType = 0;
		}
		if (this.m_NowStatus.ComboSkill != null) {
			this.m_NowStatus.ComboSkill.SkillType = 1;
		}
		if (this.m_NowStatus.RunAttackSkill != null) {
			this.m_NowStatus.RunAttackSkill.SkillType = 2;
		}
		if (this.m_NowStatus.GardSkill != null) {
			this.m_NowStatus.GardSkill.SkillType = 3;
		}
		if (this.m_NowStatus.HealSkill != null) {
			this.m_NowStatus.HealSkill.SkillType = 4;
		}
		if (this.m_NowStatus.SpecialSkill != null) {
			this.m_NowStatus.SpecialSkill.SkillType = 5;
		}
		if (this.m_NowStatus.LeaderSkill != null) {
			this.m_NowStatus.LeaderSkill.SkillType = 6;
		}
		if (this.m_NowStatus.BigSpecialSkill != null) {
			this.m_NowStatus.BigSpecialSkill.SkillType = 7;
		}
		// The unit's element level is added first, then the weapon's. Both pass through
		// AddElementLevel, so an equipped weapon adds to the unit's element rather than replacing
		// it. With no weapon, WeaponSkill keeps whatever DataInit left.
		this.m_NowStatus.AddElementLevel(this.m_Attribute.Element, this.m_Attribute.ElementLevel);
		Weapon w = this.m_weapon;
		if (w != null) {
			this.m_NowStatus.WeaponSkill = BattleData.GetSkillData (w.Skill);
			this.m_NowStatus.AddElementLevel(w.Element, w.ElementLevel);
		}
	}

	/// <summary>
	/// Replaces identity, skills, attribute and parameters in place. ID, lock, weapon, exp, party
	/// fields and the current NowStatus are kept.
	/// </summary>
	public void Override( string firstName, string lastName, string loadName, string code, string aiCode, 
		EntrySkill entrySkill, AttributeData attribute, Parameter parameter )
	{
		this.m_FirstName = firstName;
		this.m_LastName = lastName;
		this.m_LoadName = loadName;
		this.m_Code = code;
		this.m_AICode = aiCode;
		this.m_EntrySkill = entrySkill;
		this.m_Attribute = attribute;
		this.m_Parameter = parameter;
	}

	public LevelCalc GetLevelCalc()
	{
		// The growth curve comes from the master record and progress comes from Exp, so the result
		// follows Exp rather than Parameter.Level.
		return new LevelCalc( MstUnit.MstGrowthCode, this.Exp );
	}

	public int RetireGold {
		get {
			// Base gold plus a rarity-based rate for each level above 1. For example, base 100 at
			// level 5 with rate 20 gives 100 + 4 × 20 = 180; level 1 yields the base alone.
			return MstUnit.RetireGold + (this.Level - 1) * RarityInfo.FindByValue(Rarity).RetireGoldRate;
		}
	}

	/// <summary>
	/// Overwrites the unit from server data. Names and skill codes come from the embedded master
	/// data, and the job id fills the first attribute argument. OrderInParty, Leader, Helper,
	/// Friend and placementCode are left unchanged.
	/// </summary>
	public void Apply( Belrador.System.API.Common.UnitInfo info  ){
		m_FirstName = info.MstUnit.FirstName;
		m_LastName = info.MstUnit.LastName;
		m_LoadName = info.MstUnit.BundleName;
		m_Code = info.MstUnitCode;
		m_AICode = info.MstUnit.BattleAICode;
		m_ID = info.Id;
		m_Locked = info.Protect;
		m_LevelMax = info.RealMaxLv;
		m_ExtLevelCount = info.ExtLvCount;
		m_EntrySkill = new EntrySkill(	info.MstUnit.AttackSkillCodes.Default,
				info.MstUnit.AttackSkillCodes.Combo,
				info.MstUnit.AttackSkillCodes.Run,
				info.MstUnit.DefenseSkillCodes.Default,
				info.MstUnit.DefenseSkillCodes.Cure,
				info.JobSkillCode,
				info.LeaderSkillCode,
				info.MstUnit.AttackSkillCodes.Big_special);
		m_Parameter = new Parameter(info.Lv, info.MstUnit.Cost, info.Attack, info.Defense, info.Hp, info.Speed, info.MstUnit.SpGauge,null,0,null,0f);
		m_Attribute = new AttributeData(info.MstUnit.MstJob.Id, 8, 10, info.MstUnit.Rarity , info.MstUnit.ElementType, info.ElementLv, 1);
		m_exp = info.Exp;
		m_partyIndex = info.PartyIndex;
		m_createdAt = info.CreatedAt.ToDateTime ();
		// The object casts force a reference comparison against the NULL sentinel. When info
		// carries the sentinel, m_weapon is not cleared; it keeps any weapon set earlier.
		if ((object)Belrador.System.API.Common.WeaponInfo.NULL != (object)info.WeaponInfo) {
			m_weapon = info.WeaponInfo.ToWeapon();
		}
	}

	public override string ToString ()
	{
		return string.Format ("[Unit: m_FirstName={0}, m_LastName={1}, m_LoadName={2}, m_Code={3}, m_AICode={4}, m_EntrySkill={5}, m_Parameter={6}, m_Attribute={7}, m_ID={8}, m_Locked={9}, m_LevelMax={10}, m_ExtLevelCount={11}, m_createdAt={12}, m_mstUnit={13}, m_NowStatus={14}, m_Leader={15}, m_Helper={16}, m_Firend={17}, m_weapon={18}, m_placementCode={19}, m_exp={20}]", m_FirstName, m_LastName, m_LoadName, m_Code, m_AICode, m_EntrySkill, m_Parameter, m_Attribute, m_ID, m_Locked, m_LevelMax, m_ExtLevelCount, m_createdAt, m_mstUnit, m_NowStatus, m_Leader, m_Helper, m_Friend, m_weapon, m_placementCode, m_exp );
	}

	/* IIconSource */

	public virtual int ElementType {
		get{
			// Reads the element from Attribute, not from the master record; Weapon's version reads
			// its master record instead.
			return this.Attribute.Element;
		}
	}
	
	//Textureの実体
	public Texture IconTexture {
		get {
			return MstUnit.FaceIcon;
		}
	}
	
	//レアリティ
	public int Rarity {
		get {
			// Used as the key for the RarityInfo lookup in RetireGold.
			return Attribute.RareRank;
		}
	}
	
	public virtual int Level {
		get{
			return this.Parameter.Level;
		}
	}

	public int Job {
		get {
			// Read from the master record's job, not from the job id stored in Attribute.
			return MstUnit.MstJob.Id;
		}
	}

	/* IEnhanceable */
	public bool IsProtected {
		get {
			// Enhancement protection is the same flag as Locked.
			return Locked;
		}
	}

	public int Attack {
		get {
			return this.Parameter.Attack;
		}
	}

	public int Hp {
		get {
			return this.Parameter.MaxHitPoint;
		}
	}

	public int Cost {
		get {
			return this.Parameter.Cost;
		}
	}

	public int RetireExp {
		get {
			return MstUnit.RetireExp;
		}
	}

}
