using System;
using System.Collections.Generic;
using System.Data;
using Belrador.System;
using UnityEngine;
#if UNITY_EDITOR
#endif

public class MstEnemy : UnityAssetBundleBase, IIconSource, IIconTexture
{
	public static readonly string PluralName = "MstEnemies";

	private string code;
	private string name;
	private int family;
	private int species;
	private int enemy_type;
	private int element_type;
	private string battle_ai_code;
	private string mst_skill_code;
	private AttackSkillCodes attack_skill_codes;
	private DefenseSkillCodes defense_skill_codes;
	private string effect_job_codes;
	private int effect_element;
	private string effect_status_ailments;
	private double parameter_correction;

	public MstEnemy(string code, 
		string name, 
		int bundle_category, 
		string bundle_name, 
		int bundle_version, 
		string bundle_url, 
		int family, 
		int species, 
		int enemy_type, 
		int element_type, 
		string battle_ai_code, 
		string mst_skill_code, 
		AttackSkillCodes attack_skill_codes, 
		DefenseSkillCodes defense_skill_codes, 
		string effect_job_codes, 
		int effect_element, 
		string effect_status_ailments, 
		double parameter_correction
		)
		: base(bundle_category, bundle_name, bundle_version, bundle_url)
	{
		this.code = code;
		this.name = name;
		this.family = family;
		this.species = species;
		this.enemy_type = enemy_type;
		this.element_type = element_type;
		this.battle_ai_code = battle_ai_code;
		this.mst_skill_code = mst_skill_code;
		this.attack_skill_codes = attack_skill_codes;
		this.defense_skill_codes = defense_skill_codes;
		this.effect_job_codes = effect_job_codes;
		this.effect_element = effect_element;
		this.effect_status_ailments = effect_status_ailments;
		this.parameter_correction = parameter_correction;
	}

	public string Code
	{
		get
		{
			return code;
		}
	}

	public string Name
	{
		get
		{
			return name;
		}
	}

	public int Family
	{
		get
		{
			return family;
		}
	}

	public int Species
	{
		get
		{
			return species;
		}
	}

	public int EnemyType
	{
		get
		{
			return enemy_type;
		}
	}

	public int ElementType
	{
		get
		{
			return element_type;
		}
	}

	public string BattleAiCode
	{
		get
		{
			return battle_ai_code;
		}
	}

	public string MstSkillCode
	{
		get
		{
			return mst_skill_code;
		}
	}

	public AttackSkillCodes AttackSkillCodes
	{
		get
		{
			return attack_skill_codes;
		}
	}

	public DefenseSkillCodes DefenseSkillCodes
	{
		get
		{
			return defense_skill_codes;
		}
	}

	public string Effect_job_codes
	{
		get
		{
			return effect_job_codes;
		}
	}

	public int Effect_element
	{
		get
		{
			return effect_element;
		}
	}

	public string Effect_status_ailments
	{
		get
		{
			return effect_status_ailments;
		}
	}

	public double Parameter_correction
	{
		get
		{
			return parameter_correction;
		}
	}

	public string FamilyName
	{
		get
		{
			switch ((DefineList.ENEMY_KIND_LIST)family)
			{
			case DefineList.ENEMY_KIND_LIST.Slime:
				return "Slime";
			case DefineList.ENEMY_KIND_LIST.Undead:
				return "Undead";
			case DefineList.ENEMY_KIND_LIST.DemiHuman:
				return "DemiHuman";
			case DefineList.ENEMY_KIND_LIST.Beast:
				return "Beast";
			case DefineList.ENEMY_KIND_LIST.Dragon:
				return "Dragon";
			case DefineList.ENEMY_KIND_LIST.MagicWeapon:
				return "MagicWeapon";
			case DefineList.ENEMY_KIND_LIST.Elemental:
				return "Elemental";
			case DefineList.ENEMY_KIND_LIST.Human:
				return "Human";
			case DefineList.ENEMY_KIND_LIST.Weapon:
				return "Weapon";
			case DefineList.ENEMY_KIND_LIST.Plant:
				return "Plant";
			}
			throw new NotSupportedException();
		}
	}

	public override string ToString()
	{
		return string.Format("[MstEnemy: code={0}, name={1}, family={2}, species={3}, enemy_type={4}, element_type={5}, battle_ai_code={6}, mst_skill_code={7}, attack_skill_codes={8}, defense_skill_codes={9}, effect_job_codes={10}, effect_element={11}, effect_status_ailments={12}, parameter_correction={13}]", code, name, family, species, enemy_type, element_type, battle_ai_code, mst_skill_code, attack_skill_codes, defense_skill_codes, effect_job_codes, effect_element, effect_status_ailments, parameter_correction);
	}

	public int Rarity
	{
		get { throw new NotImplementedException(); }
	}

	public int Level
	{
		get { return 0; }
	}

	public virtual int Job
	{
		get { throw new NotImplementedException(); }
		set { throw new NotImplementedException(); }
	}

	public bool IsProtected
	{
		get { throw new NotImplementedException(); }
	}

	public UnityEngine.Texture IconTexture
	{
		get { return PersistentAssetLoader.GetEnemyIcon(code); }
	}

	public int Attack
	{
		get { throw new NotImplementedException(); }
	}

	public int Hp
	{
		get { throw new NotImplementedException(); }
	}

	public int Cost
	{
		get { throw new NotImplementedException(); }
	}
	#region SQLite master table

	public static void CreateTable()
	{
		m_table.CreateTable();
	}
	
	public static void DropTable()
	{
		m_table.DropTable();
	}

	public static void ImportTable(MstEnemy[] masterData, Action<float> progressFunc)
	{
		m_table.ImportTable(masterData, mst => new object[] { mst.Code, mst.Name, mst.BundleCategory, mst.BundleName, mst.BundleVersion, mst.BundleUrl,
			mst.Family, mst.Species, mst.EnemyType, mst.ElementType, mst.BattleAiCode, mst.MstSkillCode, 
			mst.AttackSkillCodes.Default, mst.AttackSkillCodes.Combo, mst.AttackSkillCodes.Run, mst.AttackSkillCodes.Big_special,
			mst.DefenseSkillCodes.Default, mst.DefenseSkillCodes.Cure, mst.effect_job_codes, mst.effect_element, mst.effect_status_ailments, mst.parameter_correction}, progressFunc, false);
	}

	public static MstEnemy FindByCode(string code)
	{
		return m_table.FindByCode(code, qr => new MstEnemy(qr.GetString("code"), qr.GetString("name"),
			qr.GetInteger("bundle_category"), qr.GetString("bundle_name"), qr.GetInteger("bundle_version"), qr.GetString("bundle_url"),
			qr.GetInteger("family"), qr.GetInteger("species"), qr.GetInteger("enemy_type"), qr.GetInteger("element_type"),
			SQLiteTableUtil<MstEnemy>.GetString(qr, "battle_ai_code"), SQLiteTableUtil<MstEnemy>.GetString(qr, "mst_skill_code"),
			new AttackSkillCodes(SQLiteTableUtil<MstEnemy>.GetString(qr, "attack_skill_code_default"), SQLiteTableUtil<MstEnemy>.GetString(qr, "attack_skill_code_combo"), SQLiteTableUtil<MstEnemy>.GetString(qr, "attack_skill_code_run"), SQLiteTableUtil<MstEnemy>.GetString(qr, "attack_skill_code_big_attack")),
			new DefenseSkillCodes(SQLiteTableUtil<MstEnemy>.GetString(qr, "defense_skill_code_default"), SQLiteTableUtil<MstEnemy>.GetString(qr, "defense_skill_code_cure")),
			SQLiteTableUtil<MstEnemy>.GetString(qr, "effect_job_codes"), SQLiteTableUtil<MstEnemy>.GetInteger(qr, "effect_element"), SQLiteTableUtil<MstEnemy>.GetString(qr, "effect_status_ailments"), SQLiteTableUtil<MstEnemy>.GetDouble(qr, "parameter_correction"))
		)[0];
	}

	static MstEnemy()
	{
		m_table = new SQLiteTableUtil<MstEnemy>(
			tableName: "mst_enemy",
			cols: new List<SQLiteTableUtil<MstEnemy>.ColumnInfo>() {
				new SQLiteTableUtil<MstEnemy>.ColumnInfo{Name="code", ColumnType = SQLiteTableUtil<MstEnemy>.ColType.Text, IsPrimaryKey = true},
				new SQLiteTableUtil<MstEnemy>.ColumnInfo{Name="name", ColumnType = SQLiteTableUtil<MstEnemy>.ColType.Text },
				new SQLiteTableUtil<MstEnemy>.ColumnInfo{Name="bundle_category", ColumnType = SQLiteTableUtil<MstEnemy>.ColType.Integer },
				new SQLiteTableUtil<MstEnemy>.ColumnInfo{Name="bundle_name", ColumnType = SQLiteTableUtil<MstEnemy>.ColType.Text },
				new SQLiteTableUtil<MstEnemy>.ColumnInfo{Name="bundle_version", ColumnType = SQLiteTableUtil<MstEnemy>.ColType.Integer },
				new SQLiteTableUtil<MstEnemy>.ColumnInfo{Name="bundle_url", ColumnType = SQLiteTableUtil<MstEnemy>.ColType.Text },
				new SQLiteTableUtil<MstEnemy>.ColumnInfo{Name="family", ColumnType = SQLiteTableUtil<MstEnemy>.ColType.Integer },
				new SQLiteTableUtil<MstEnemy>.ColumnInfo{Name="species", ColumnType = SQLiteTableUtil<MstEnemy>.ColType.Integer },
				new SQLiteTableUtil<MstEnemy>.ColumnInfo{Name="enemy_type", ColumnType = SQLiteTableUtil<MstEnemy>.ColType.Integer },
				new SQLiteTableUtil<MstEnemy>.ColumnInfo{Name="element_type", ColumnType = SQLiteTableUtil<MstEnemy>.ColType.Integer },
				new SQLiteTableUtil<MstEnemy>.ColumnInfo{Name="battle_ai_code", ColumnType = SQLiteTableUtil<MstEnemy>.ColType.Text },
				new SQLiteTableUtil<MstEnemy>.ColumnInfo{Name="mst_skill_code", ColumnType = SQLiteTableUtil<MstEnemy>.ColType.Text },
				new SQLiteTableUtil<MstEnemy>.ColumnInfo{Name="attack_skill_code_default", ColumnType = SQLiteTableUtil<MstEnemy>.ColType.Text },
				new SQLiteTableUtil<MstEnemy>.ColumnInfo{Name="attack_skill_code_combo", ColumnType = SQLiteTableUtil<MstEnemy>.ColType.Text },
				new SQLiteTableUtil<MstEnemy>.ColumnInfo{Name="attack_skill_code_run", ColumnType = SQLiteTableUtil<MstEnemy>.ColType.Text },
				new SQLiteTableUtil<MstEnemy>.ColumnInfo{Name="attack_skill_code_big_attack", ColumnType = SQLiteTableUtil<MstEnemy>.ColType.Text },
				new SQLiteTableUtil<MstEnemy>.ColumnInfo{Name="defense_skill_code_default", ColumnType = SQLiteTableUtil<MstEnemy>.ColType.Text },
				new SQLiteTableUtil<MstEnemy>.ColumnInfo{Name="defense_skill_code_cure", ColumnType = SQLiteTableUtil<MstEnemy>.ColType.Text },
				new SQLiteTableUtil<MstEnemy>.ColumnInfo{Name="effect_job_codes", ColumnType = SQLiteTableUtil<MstEnemy>.ColType.Text },
				new SQLiteTableUtil<MstEnemy>.ColumnInfo{Name="effect_element", ColumnType = SQLiteTableUtil<MstEnemy>.ColType.Integer },
				new SQLiteTableUtil<MstEnemy>.ColumnInfo{Name="effect_status_ailments", ColumnType = SQLiteTableUtil<MstEnemy>.ColType.Text },
				new SQLiteTableUtil<MstEnemy>.ColumnInfo{Name="parameter_correction", ColumnType = SQLiteTableUtil<MstEnemy>.ColType.Double }
			}
			 );
	}

	private static SQLiteTableUtil<MstEnemy> m_table;
	#endregion
}
