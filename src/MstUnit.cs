/*
 * Maps one row of the SQLite master table mst_unit to a read-only unit definition, and offers
 * static helpers to create, drop, import and query that table. The static constructor declares the
 * 26 columns once. ImportTable flattens each unit into values in that same column order.
 * QueryToMstUnit rebuilds a unit from a row by column name, grouping the four attack and two
 * defense skill codes into their code objects. The four bundle columns go to the
 * UnityAssetBundleBase base, and bundle_name is the key for fetching face icons, images, UI
 * prefabs and battle text through PersistentAssetLoader. Growth and job masters are looked up by
 * code on first access and cached.
 */
using System;
using System.Collections.Generic;
using Belrador.System.Exception;
using UnityEngine;
using System.Linq;

// master "mst_unit"
public class MstUnit : UnityAssetBundleBase, INamable, IIconSource, IIconTexture
{
    #region tables

    /// <summary>
    /// Table name used for the schema and, through m_table.TableName, by FindByBundleName.
    /// </summary>
    const string TableName = "mst_unit";
    public static readonly string PluralName = "MstUnits";

    /// <summary>
    /// Shared table helper for every MstUnit; it is assigned once in the static constructor, which
    /// the runtime runs before any static member here is first used.
    /// </summary>
    protected static readonly SQLiteTableUtil<MstUnit> m_table;

    static MstUnit()
    {
        // The list declares 26 columns, with code as the only one marked primary key. Its order
        // must line up with the value array built in ImportTable, while QueryToMstUnit reads by
        // column name and does not depend on it.
        List<SQLiteTableUtil<MstUnit>.ColumnInfo> cols = new List<SQLiteTableUtil<MstUnit>.ColumnInfo>();
        cols.Add(new SQLiteTableUtil<MstUnit>.ColumnInfo { Name = "code", ColumnType = SQLiteTableUtil<MstUnit>.ColType.Text, IsPrimaryKey = true });
        cols.Add(new SQLiteTableUtil<MstUnit>.ColumnInfo { Name = "first_name", ColumnType = SQLiteTableUtil<MstUnit>.ColType.Text });
        cols.Add(new SQLiteTableUtil<MstUnit>.ColumnInfo { Name = "last_name", ColumnType = SQLiteTableUtil<MstUnit>.ColType.Text });
        cols.Add(new SQLiteTableUtil<MstUnit>.ColumnInfo { Name = "eponym", ColumnType = SQLiteTableUtil<MstUnit>.ColType.Text });
        cols.Add(new SQLiteTableUtil<MstUnit>.ColumnInfo { Name = "profile", ColumnType = SQLiteTableUtil<MstUnit>.ColType.Text });
        cols.Add(new SQLiteTableUtil<MstUnit>.ColumnInfo { Name = "bundle_category", ColumnType = SQLiteTableUtil<MstUnit>.ColType.Integer });
        cols.Add(new SQLiteTableUtil<MstUnit>.ColumnInfo { Name = "bundle_name", ColumnType = SQLiteTableUtil<MstUnit>.ColType.Text });
        cols.Add(new SQLiteTableUtil<MstUnit>.ColumnInfo { Name = "bundle_version", ColumnType = SQLiteTableUtil<MstUnit>.ColType.Integer });
        cols.Add(new SQLiteTableUtil<MstUnit>.ColumnInfo { Name = "bundle_url", ColumnType = SQLiteTableUtil<MstUnit>.ColType.Text });
        cols.Add(new SQLiteTableUtil<MstUnit>.ColumnInfo { Name = "mst_job_code", ColumnType = SQLiteTableUtil<MstUnit>.ColType.Text });
        cols.Add(new SQLiteTableUtil<MstUnit>.ColumnInfo { Name = "battle_ai_code", ColumnType = SQLiteTableUtil<MstUnit>.ColType.Text });
        cols.Add(new SQLiteTableUtil<MstUnit>.ColumnInfo { Name = "rarity", ColumnType = SQLiteTableUtil<MstUnit>.ColType.Integer });
        cols.Add(new SQLiteTableUtil<MstUnit>.ColumnInfo { Name = "sp_gauge", ColumnType = SQLiteTableUtil<MstUnit>.ColType.Integer });
        cols.Add(new SQLiteTableUtil<MstUnit>.ColumnInfo { Name = "retire_exp", ColumnType = SQLiteTableUtil<MstUnit>.ColType.Integer });
        cols.Add(new SQLiteTableUtil<MstUnit>.ColumnInfo { Name = "retire_gold", ColumnType = SQLiteTableUtil<MstUnit>.ColType.Integer });
        cols.Add(new SQLiteTableUtil<MstUnit>.ColumnInfo { Name = "cost", ColumnType = SQLiteTableUtil<MstUnit>.ColType.Integer });
        cols.Add(new SQLiteTableUtil<MstUnit>.ColumnInfo { Name = "element_type", ColumnType = SQLiteTableUtil<MstUnit>.ColType.Integer });
        cols.Add(new SQLiteTableUtil<MstUnit>.ColumnInfo { Name = "hp", ColumnType = SQLiteTableUtil<MstUnit>.ColType.Integer });
        cols.Add(new SQLiteTableUtil<MstUnit>.ColumnInfo { Name = "attack", ColumnType = SQLiteTableUtil<MstUnit>.ColType.Integer });
        // The four attack skill columns and two defense skill columns are stored flat and
        // regrouped into AttackSkillCodes and DefenseSkillCodes when a row is read.
        cols.Add(new SQLiteTableUtil<MstUnit>.ColumnInfo { Name = "attack_skill_code_default", ColumnType = SQLiteTableUtil<MstUnit>.ColType.Text });
        cols.Add(new SQLiteTableUtil<MstUnit>.ColumnInfo { Name = "attack_skill_code_combo", ColumnType = SQLiteTableUtil<MstUnit>.ColType.Text });
        cols.Add(new SQLiteTableUtil<MstUnit>.ColumnInfo { Name = "attack_skill_code_run", ColumnType = SQLiteTableUtil<MstUnit>.ColType.Text });
        cols.Add(new SQLiteTableUtil<MstUnit>.ColumnInfo { Name = "attack_skill_code_big_attack", ColumnType = SQLiteTableUtil<MstUnit>.ColType.Text });
        cols.Add(new SQLiteTableUtil<MstUnit>.ColumnInfo { Name = "defense_skill_code_default", ColumnType = SQLiteTableUtil<MstUnit>.ColType.Text });
        cols.Add(new SQLiteTableUtil<MstUnit>.ColumnInfo { Name = "defense_skill_code_cure", ColumnType = SQLiteTableUtil<MstUnit>.ColType.Text });
        cols.Add(new SQLiteTableUtil<MstUnit>.ColumnInfo { Name = "mst_growth_code", ColumnType = SQLiteTableUtil<MstUnit>.ColType.Text });

        m_table = new SQLiteTableUtil<MstUnit>(TableName, cols, null);
    }

    #endregion

    #region column accessors

    string code;
    public string Code { get { return code; } }

    string first_name;
    public string FirstName { get { return first_name; } }

    string last_name;
    public string LastName { get { return last_name; } }

    string eponym;
    public string Eponym { get { return eponym; } }

    string profile;
    public string Profile { get { return profile; } }

    string mst_job_code;
    public string MstJobCode { get { return mst_job_code; } }

    string battle_ai_code;
    public string BattleAICode { get { return battle_ai_code; } }

    int rarity;
    /// <summary>
    /// Rarity, RetireExp, Cost and ElementType are virtual. ImportTable reads these properties
    /// rather than the fields, so an override in a subclass changes the values written to the
    /// table.
    /// </summary>
    public virtual int Rarity { get { return rarity; } }

    int sp_gauge;
    public int SpGauge { get { return sp_gauge; } }

    int retire_exp;
    public virtual int RetireExp { get { return retire_exp; } }

    int retire_gold;
    public int RetireGold { get { return retire_gold; } }

    int cost;
    public virtual int Cost { get { return cost; } }

    int element_type;
    public virtual int ElementType { get { return element_type; } }

    int hp;
    public int Hp { get { return hp; } }

    int attack;
    public int Attack { get { return attack; } }

    AttackSkillCodes attack_skill_codes;
    public AttackSkillCodes AttackSkillCodes { get { return attack_skill_codes; } }

    DefenseSkillCodes defense_skill_codes;
    public DefenseSkillCodes DefenseSkillCodes { get { return defense_skill_codes; } }

    string mst_growth_code;
    public string MstGrowthCode { get { return mst_growth_code; } }

    #endregion

    #region constructors

    /// <summary>
    /// Leaves every field at its default and runs the protected parameterless base constructor, so
    /// the bundle fields are also 0 or null.
    /// </summary>
    public MstUnit()
    {

    }

    /// <summary>
    /// Passes the four bundle values to the base constructor and stores the rest as given; nothing
    /// is validated, so a null code is kept until a lookup uses it.
    /// </summary>
    public MstUnit(
            String code,
            String first_name,
            String last_name,
            String eponym,
            String profile,

            int bundle_category,
            String bundle_name,
            int bundle_version,
            String bundle_url,

            string mst_job_code,
            string battle_ai_code,
            Int32 rarity,
            Int32 sp_gauge,
            Int32 retire_exp,
            Int32 retire_gold,
            Int32 cost,
            Int32 element_type,
            Int32 hp,
            Int32 attack,
            AttackSkillCodes attack_skill_codes,
            DefenseSkillCodes defense_skill_codes,
            string mst_growth_code)
        : base(bundle_category, bundle_name, bundle_version, bundle_url)
        {
            this.code = code;
            this.first_name = first_name;
            this.last_name = last_name;
            this.eponym = eponym;
            this.profile = profile;
            this.mst_job_code = mst_job_code;
            this.battle_ai_code = battle_ai_code;
            this.rarity = rarity;
            this.sp_gauge = sp_gauge;
            this.retire_exp = retire_exp;
            this.retire_gold = retire_gold;
            this.cost = cost;
            this.element_type = element_type;
            this.hp = hp;
            this.attack = attack;
            this.attack_skill_codes = attack_skill_codes;
            this.defense_skill_codes = defense_skill_codes;
            this.mst_growth_code = mst_growth_code;
        }

    #endregion

    MstGrowth m_mstGrowth;
    public MstGrowth MstGrowth
    {
        get
        {
            // Caches the growth master on first access; a null result is not cached, so a code
            // with no match is looked up again on every read.
            if (m_mstGrowth == null)
            {
                m_mstGrowth = MstGrowth.FindByCode(mst_growth_code);
            }
            return m_mstGrowth;
        }
    }

    MstJob mJob;
    public MstJob MstJob
    {
        get
        {
            if (mJob == null)
            {
                // Same caching as MstGrowth, keyed by MstJobCode; the Job property reads MstJob.Id
                // through this property.
                mJob = MstJob.FindByCode(MstJobCode);
            }
            return mJob;
        }
    }

    /// <summary>
    /// Joins the names with "=", so first name A and last name B give "A=B".
    /// </summary>
    public string FullName { get { return String.Format("{0}={1}", this.FirstName, this.LastName); } }

    public GameObject GetUICharacterPrefab()
    {
        // This method and the FaceIcon, Image and BattleText getters each call
        // PersistentAssetLoader with the base class's bundle_name on every use; nothing is cached
        // here.
        var prefab = PersistentAssetLoader.GetUICharacter(this.bundle_name);
        return prefab;
    }

    public Texture FaceIcon
    {
        get
        {
            return PersistentAssetLoader.GetFaceIcon(this.bundle_name);
        }
    }

    public Texture Image
    {
        get
        {
            var image = PersistentAssetLoader.GetCharacterImage(this.bundle_name);
            return image;
        }
    }

    public string BattleText
    {
        get
        {
            var text = PersistentAssetLoader.GetBattleText(this.bundle_name);
            return text;
        }
    }

    string GetJobDirectory()
    {
        // Maps the six known job codes to three-letter directory names. Any other code, including
        // null, reaches the default and throws InvalidMasterSettingError with the code appended to
        // the message.
        switch (MstJobCode)
        {
            case "JOB_FIGHTER":
                return "FIG";
            case "JOB_ARCHER":
                return "ARC";
            case "JOB_KNIGHT":
                return "KNI";
            case "JOB_MAGICIAN":
                return "MAG";
            case "JOB_CLERIC":
                return "CLE";
            case "JOB_MARCIAL_ARTIST":
                return "MAR";
            default:
                throw new InvalidMasterSettingError("未定義のジョブ種別:" + MstJobCode);
        }
    }

    public override string ToString()
    {
        return String.Format("[MstUnit: code={0}, first_name={1}, last_name={2}, mst_job_code={3}, battle_ai_code={4}, rarity={5}, retire_exp={6}, cost={7}, element_type={8}, attack_skill_codes={9}, defense_skill_code={10}]", code, first_name, last_name, mst_job_code, battle_ai_code, rarity, retire_exp, cost, element_type, attack_skill_codes, defense_skill_codes);
    }


    #region IIconSource

    public int Level
    {
        get
        {
            // A master unit carries no level of its own, so the icon level is fixed at 0.
            return 0;
        }
    }

    public virtual int Job
    {
        get
        {
            // Resolves the job master through the cached MstJob property and returns its Id.
            return MstJob.Id;
        }
    }

    public bool IsProtected
    {
        get
        {
            return false;
        }
    }

    public Texture IconTexture
    {
        get
        {
            // Icon textures come from FaceIcon, so they are loaded by bundle_name on each read.
            return FaceIcon;
        }
    }

    public string Name
    {
        get
        {
            // The name reported to callers is FullName, in the "first=last" form.
            return FullName;
        }
    }

    #endregion

    #region static methods proxy to SQLiteTableUtil<>

    public static void CreateTable()
    {
        // Creating and dropping delegate to the shared table helper, using the schema built in the
        // static constructor.
        m_table.CreateTable();
    }

    public static void DropTable()
    {
        m_table.DropTable();
    }

    /// <summary>
    /// masterData をもとに、テーブルをクリアしてからデータを格納する。
    /// </summary>

    public static void ImportTable(MstUnit[] masterData, Action<float> progressFunc)
    {
        // The converter flattens a unit into 26 values in column order, spreading the attack and
        // defense skill codes into their own columns. progressFunc is handed through unchanged to
        // the helper.
        m_table.ImportTable(masterData, delegate(MstUnit mst)
        {
            return new object[]
            { 
                mst.Code,
                mst.FirstName,
                mst.LastName,
                mst.Eponym,
                mst.Profile,
                mst.BundleCategory,
                mst.BundleName,
                mst.BundleVersion,
                mst.BundleUrl,
                mst.MstJobCode,
                mst.BattleAICode,
                mst.Rarity,
                mst.SpGauge,
                mst.RetireExp,
                mst.RetireGold,
                mst.Cost,
                mst.ElementType,
                mst.Hp,
                mst.Attack,
                mst.AttackSkillCodes.Default,
                mst.AttackSkillCodes.Combo,
                mst.AttackSkillCodes.Run,
                mst.AttackSkillCodes.Big_special,
                mst.DefenseSkillCodes.Default,
                mst.DefenseSkillCodes.Cure,
                mst.MstGrowthCode
            };
        }, progressFunc, false);
    }

    /// <summary>
    /// code指定検索
    /// </summary>

    public static MstUnit FindByCode(string code)
    {
        // Returns element 0 of what the table helper finds for code, with each row rebuilt by
        // QueryToMstUnit.
        return m_table.FindByCode(code, QueryToMstUnit)[0];
    }

    // private

    /// <summary>
    /// クエリーをこのクラスへ変換する
    /// </summary>
    /// <param name="qr">クエリー</param>

    static MstUnit QueryToMstUnit(SQLiteQuery qr)
    {
        // Reads columns by name and passes them in the constructor's parameter order; the six
        // skill columns are packed into AttackSkillCodes and DefenseSkillCodes through named
        // arguments.
        return new MstUnit(
            SQLiteTableUtil<MstUnit>.GetString(qr, "code"),
            SQLiteTableUtil<MstUnit>.GetString(qr, "first_name"),
            SQLiteTableUtil<MstUnit>.GetString(qr, "last_name"),
            SQLiteTableUtil<MstUnit>.GetString(qr, "eponym"),
            SQLiteTableUtil<MstUnit>.GetString(qr, "profile"),
            SQLiteTableUtil<MstUnit>.GetInteger(qr, "bundle_category"),
            SQLiteTableUtil<MstUnit>.GetString(qr, "bundle_name"),
            SQLiteTableUtil<MstUnit>.GetInteger(qr, "bundle_version"),
            SQLiteTableUtil<MstUnit>.GetString(qr, "bundle_url"),                
            SQLiteTableUtil<MstUnit>.GetString(qr, "mst_job_code"),
            SQLiteTableUtil<MstUnit>.GetString(qr, "battle_ai_code"),
            SQLiteTableUtil<MstUnit>.GetInteger(qr, "rarity"),
            SQLiteTableUtil<MstUnit>.GetInteger(qr, "sp_gauge"),
            SQLiteTableUtil<MstUnit>.GetInteger(qr, "retire_exp"),
            SQLiteTableUtil<MstUnit>.GetInteger(qr, "retire_gold"),
            SQLiteTableUtil<MstUnit>.GetInteger(qr, "cost"),
            SQLiteTableUtil<MstUnit>.GetInteger(qr, "element_type"),
            SQLiteTableUtil<MstUnit>.GetInteger(qr, "hp"),
            SQLiteTableUtil<MstUnit>.GetInteger(qr, "attack"),
            new AttackSkillCodes(ss_default: SQLiteTableUtil<MstUnit>.GetString(qr, "attack_skill_code_default"),
                                 ss_combo: SQLiteTableUtil<MstUnit>.GetString(qr, "attack_skill_code_combo"),
                                 ss_run: SQLiteTableUtil<MstUnit>.GetString(qr, "attack_skill_code_run"),
                                 ss_big_attack: SQLiteTableUtil<MstUnit>.GetString(qr, "attack_skill_code_big_attack")),
            new DefenseSkillCodes(ss_default: SQLiteTableUtil<MstUnit>.GetString(qr, "defense_skill_code_default"),
                                 ss_cure: SQLiteTableUtil<MstUnit>.GetString(qr, "defense_skill_code_cure")),
            SQLiteTableUtil<MstUnit>.GetString(qr, "mst_growth_code")    
        );
    }

    #region compound query

    public static MstUnit[] FindByBundleName(string bundleName)
    {
        // Binds bundleName to the ? placeholder instead of splicing it into the SQL, and returns
        // every matching unit as an array, which may be empty.
        return SQLiteUtil.Find(
                String.Format("SELECT * FROM {0} WHERE bundle_name = ?", m_table.TableName),
                new object[] { bundleName },
                QueryToMstUnit
                ).ToArray();
    }
    #endregion

    #endregion

    public static MstUnit[] FindAll()
    {
        // Loads every row of mst_unit, each one rebuilt through QueryToMstUnit.
        return m_table.All(QueryToMstUnit);
    }
}
