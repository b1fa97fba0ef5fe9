using System;
using UnityEngine;

/// <summary>
/// 武器セットクラス.
/// </summary>
public class Weapon : IEnhanceable,IIconSource,IIconTexture,ISortable
{
	/// <summary>
	/// The m_id.
	/// </summary>
	private int m_id;
	/// <summary>
	/// The m_ unit name.
	/// </summary>
	private string m_Name;
	/// <summary>
	/// The m_ load name.
	/// </summary>
	private string m_LoadName;
	/// <summary>
	/// The m_ code.
	/// </summary>
	private string m_Code;
	/// <summary>
	/// The m_ element.
	/// </summary>
	private int m_Element;
	/// <summary>
	/// The m_ element lv.
	/// </summary>
	private int m_ElementLevel;
	/// <summary>
	/// The m_ level.
	/// </summary>
	private int m_Level;
	/// <summary>
	/// The m_ attack.
	/// </summary>
	private int m_Attack;
	/// <summary>
	/// The m_ skill.
	/// </summary>
	private string m_Skill;
	/// <summary>
	/// The m_ cost.
	/// </summary>
	private int m_Cost;
	/// <summary>
	/// The m_ unit identifier.
	/// </summary>
	private int m_UnitId;
	/// <summary>
	/// The m_ equip_ unit identifier.
	/// </summary>
	private int m_EquipUnitId;
	private int m_Exp;
	/// <summary>
	/// The m_ max lv.
	/// </summary>
	private int m_MaxLevel;
	/// <summary>
	/// The m_ rebirth lv.
	/// </summary>
	private int m_RebirthLevel;
	// obain date
	private DateTime m_takenAt;
	/// <summary>
	/// Filled from m_Code on first use and then cached. Rarity, icon, element type and sell values
	/// all depend on it.
	/// </summary>
	private MstItem m_mstItem;

	/// <summary>
	/// Lightweight weapon with only code and element and level 1. Other stats stay zero or null.
	/// </summary>
	public Weapon(string code, int element) {
		this.m_Code = code;
		this.m_Element = element;
		m_Level = 1;
	}

	/// <summary>
	/// The obtained date and exp are not parameters here, so they keep their defaults until set.
	/// </summary>
	public Weapon(int id, string name, string loadname, string code, int element, int elementlv, int lv, int atk, string sk, int cost, int unitId, int equip_unitId, int maxlv, int rebirthlv)
	{
		this.m_id = id;
		this.m_Name = name;
		this.m_LoadName = loadname;
		this.m_Code = code;
		this.m_Element = element;
		this.m_ElementLevel = elementlv;
		this.m_Level = lv;
		this.m_Attack = atk;
		this.m_Skill = sk;
		this.m_UnitId = unitId;
		this.m_EquipUnitId = equip_unitId;
		this.m_Cost = cost;
		this.m_MaxLevel = maxlv;
		this.m_RebirthLevel = rebirthlv;
	}

	/// <summary>
	/// Copies every stored field except the cached master, which is looked up again on first use.
	/// </summary>
	public Weapon(Weapon w) {
		this.m_id = w.ID;
		this.m_Name = w.Name;
		this.m_LoadName = w.LoadName;
		this.m_Code = w.Code;
		this.m_Element = w.Element;
		this.m_ElementLevel = w.ElementLevel;
		this.m_Level = w.Level;
		this.m_Attack = w.Attack;
		this.m_Skill = w.Skill;
		this.m_Cost = w.Cost;
		this.m_UnitId = w.UnitId;
		this.m_EquipUnitId = w.EquipUnitId;
		this.m_Exp = w.Exp;
		this.m_MaxLevel = w.MaxLevel;
		this.m_RebirthLevel = w.RebirthLevel;
		this.m_takenAt = w.TakenAt;
	}

	public virtual int ID {
		get{
			return m_id;
		}
	}

	/// <summary>
	/// Gets the name.
	/// </summary>
	/// <value>The name.</value>
	public string Name
	{
		get
		{
			return this.m_Name;
		}
	}

	/// <summary>
	/// ロード用名称取得.
	/// </summary>
	/// <value>The name of the load.</value>
	public string LoadName
	{
		get
		{
			return this.m_LoadName;
		}
	}

	public virtual string Code {
		get{
			return m_Code;
		}
	}

	public int Element
	{
		get
		{
			return this.m_Element;
		}
	}

	public int ElementLevel
	{
		get
		{
			return this.m_ElementLevel;
		}
	}

	public virtual int Level {
		get{
			return m_Level;
		}
	}

	public virtual int Attack {
		get{
			return m_Attack;
		}
	}

	public string Skill
	{
		get
		{
			return this.m_Skill;
		}
	}

	public int Cost
	{
		get
		{
			return this.m_Cost;
		}
	}

	public int UnitId {
		get{
			return this.m_UnitId;
		}
	}

	public int EquipUnitId {
		get{
			return this.m_EquipUnitId;
		}
	}

	public int Exp
	{
		get
		{
			return this.m_Exp;
		}
		set
		{
			this.m_Exp = value;
		}
	}

	public int MaxLevel {
		get{
			return this.m_MaxLevel;
		}
	}

	public int RebirthLevel
	{
		get
		{
			return this.m_RebirthLevel;
		}
	}

	public virtual DateTime TakenAt {
		get {
			return m_takenAt;
		}
		set {
			 m_takenAt = value;
		}
	}

	public virtual MstItem MstItem
	{
		get
		{
			if ( m_mstItem == null )
			{
				m_mstItem = MstItem.FindByCode(m_Code);
			}
			return m_mstItem;
		}
	}

	public LevelCalc GetLevelCalc()
	{
		return new LevelCalc( MstItem.MstGrowthCode, this.Exp );
	}

	/// <summary>
	/// Same formula as for units, using the item master's base and the rarity rate. For example,
	/// level 3 with a base of 50 and a rate of 10 gives 50 + 2 × 10 = 70.
	/// </summary>
	public int RetireGold {
		get {
			return MstItem.RetireGold + (this.Level - 1) * RarityInfo.FindByValue(Rarity).RetireGoldRate;
		}
	}

	public override string ToString ()
	{
		return string.Format ("[Weapon: m_id={0}, m_Name={1}, m_LoadName={2}, m_Code={3}, m_ElementLevel={4}, m_Level={5}, m_Attack={6}, m_Skill={7}, m_mstItem={8}, rarity={9}, m_Cost={10}, m_UnitId={11}, m_EquipUnitId={12}]", m_id, m_Name, m_LoadName, m_Code, m_ElementLevel, m_Level, m_Attack, m_Skill, m_mstItem, Rarity, m_Cost, m_UnitId, m_EquipUnitId);
	}

	/* IIconSource */
	
	public int ElementType {
		// Comes from the item master, while Element comes from the stored field. The two values
		// can differ.
		get{
			return MstItem.ElementType;
		}
	}
	
	//Textureの実体
	public Texture IconTexture {
		get {
			return MstItem.IconTexture;
		}
	}
	
	//アイテムレアリティ
	public int Rarity {
		get {
			return MstItem.Rarity;
		}
	}
	
	public int Job {
		get {
			return MstItem.WeaponType;
		}
	}

	/* IEnhanceable */
	public bool IsProtected {
		get{
			return false;
		}
	}
	
	/// <summary>
	/// Weapons add no HP, so this is fixed at 0.
	/// </summary>
	public int Hp{
		get{ return 0; }

	}

	public int RetireExp {
		get {
			return MstItem.RetireExp;
		}
	}

}
