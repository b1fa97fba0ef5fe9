/*
 * Describes one evolution recipe: the master code it starts from, the code it becomes, a gold
 * amount, an evolve type, a target type, and up to five material slots, each holding a type, code
 * and count. The static constructor registers the matching columns with a shared SQLiteTableUtil.
 * ImportTable writes instances in that column order, and FindByCode, FindAll and FindByUnitCode
 * read rows back through ToMstEvolveRecipe. GetEvolveMaterials turns the filled slots into
 * EvolveMaterial objects. The enums name the integer values that the fields keep as plain ints.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 進化レシピマスタ
/// </summary>
public class MstEvolveRecipe
{
	#region Enums


	/// <summary>
	/// 進化種別
	/// </summary>
	public enum EvolveTypeEnum {
		//通常進化
		Normal = 1,
		//超進化
		Super = 2
	}


	/// <summary>
	/// 進化対象種別
	/// </summary>
	public enum TargetTypeEnum {
		//ユニット
		Unit = 1,
		//武具
		Weapon = 2,
	}


	/// <summary>
	/// 素材種別
	/// </summary>
	public enum MaterialTypeEnum {
		//進化素材
		EvolveMaterial = 1,
		//強化素材
		EvolveItem = 2,
		//ユニット
		Unit = 3,
		//武具
		Weapon = 4,
	}
    #endregion
    

    public static readonly string PluralName = "MstEvolveRecipes";

    private string code;
	/// <summary>
	/// Holds a value named by EvolveTypeEnum. The class never converts it to the enum.
	/// </summary>
	private int evolve_type;
	/// <summary>
	/// Gold amount stored as an integer column. No range check is made here.
	/// </summary>
	private int gold;
	/// <summary>
	/// Holds a value named by TargetTypeEnum. No query in this class filters on it.
	/// </summary>
	private int target_type;
	/// <summary>
	/// origin_master_code is the column that FindByUnitCode searches. evolved_master_code is stored
	/// and returned but not queried here.
	/// </summary>
	private string origin_master_code;
	private string evolved_master_code;
	/// <summary>
	/// Five flattened material slots, each a type, code and num. A slot counts as empty when its
	/// code is null or empty, and GetEvolveMaterials then skips it whatever its type and num hold.
	/// Type values follow MaterialTypeEnum.
	/// </summary>
	private int material_type1;
	private string material_code1;
	private int material_num1;
	private int material_type2;
	private string material_code2;
	private int material_num2;
	private int material_type3;
	private string material_code3;
	private int material_num3;
	private int material_type4;
	private string material_code4;
	private int material_num4;
	private int material_type5;
	private string material_code5;
	private int material_num5;

	private EvolveMaterial[] m_evolveMaterial;

	/// <summary>
	/// Takes every column in table order, which is the same order ToMstEvolveRecipe passes them in.
	/// </summary>
	public MstEvolveRecipe(
			string code,
			int evolve_type,
			int gold,
			int target_type,
			string origin_master_code,
			string evolved_master_code,
			int material_type1,
			string material_code1,
			int material_num1,
			int material_type2,
			string material_code2,
			int material_num2,
			int material_type3,
			string material_code3,
			int material_num3,
			int material_type4,
			string material_code4,
			int material_num4,
			int material_type5,
			string material_code5,
			int material_num5
		) {
		this.code = code;
		this.evolve_type = evolve_type;
		this.gold = gold;
		this.target_type = target_type;
		this.origin_master_code = origin_master_code;
		this.evolved_master_code = evolved_master_code;
		this.material_type1 = material_type1;
		this.material_code1 = material_code1;
		this.material_num1 = material_num1;
		this.material_type2 = material_type2;
		this.material_code2 = material_code2;
		this.material_num2 = material_num2;
		this.material_type3 = material_type3;
		this.material_code3 = material_code3;
		this.material_num3 = material_num3;
		this.material_type4 = material_type4;
		this.material_code4 = material_code4;
		this.material_num4 = material_num4;
		this.material_type5 = material_type5;
		this.material_code5 = material_code5;
		this.material_num5 = material_num5;
	}

    #region definition of database.
    /// <summary>
    /// A shared helper created once by the static constructor and used by every static method
    /// below.
    /// </summary>
    private static SQLiteTableUtil<MstEvolveRecipe> m_table;
	
	/// <summary>
	/// This column order is also the order ImportTable supplies values and the constructor takes
	/// them. Adding a slot or column means changing this list, the import array, the constructor
	/// and ToMstEvolveRecipe together.
	/// </summary>
	static MstEvolveRecipe() {
		var tableName = "mst_evolve_recipes";
		var columnInfos = new List<SQLiteTableUtil<MstEvolveRecipe>.ColumnInfo>();
		columnInfos.Add(new SQLiteTableUtil<MstEvolveRecipe>.ColumnInfo{
			Name = "code",
			ColumnType = SQLiteTableUtil<MstEvolveRecipe>.ColType.Text,
			IsPrimaryKey = true,
		});
		columnInfos.Add(new SQLiteTableUtil<MstEvolveRecipe>.ColumnInfo{
			Name = "evolve_type",
			ColumnType = SQLiteTableUtil<MstEvolveRecipe>.ColType.Integer,
		});
		columnInfos.Add(new SQLiteTableUtil<MstEvolveRecipe>.ColumnInfo{
			Name = "gold",
			ColumnType = SQLiteTableUtil<MstEvolveRecipe>.ColType.Integer,
		});
		columnInfos.Add(new SQLiteTableUtil<MstEvolveRecipe>.ColumnInfo{
			Name = "target_type",
			ColumnType = SQLiteTableUtil<MstEvolveRecipe>.ColType.Integer,
		});
		columnInfos.Add(new SQLiteTableUtil<MstEvolveRecipe>.ColumnInfo{
			Name = "origin_master_code",
			ColumnType = SQLiteTableUtil<MstEvolveRecipe>.ColType.Text,
		});
		columnInfos.Add(new SQLiteTableUtil<MstEvolveRecipe>.ColumnInfo{
			Name = "evolved_master_code",
			ColumnType = SQLiteTableUtil<MstEvolveRecipe>.ColType.Text,
		});
		// The slot columns repeat as type, code and num for slots 1 through 5.
		columnInfos.Add(new SQLiteTableUtil<MstEvolveRecipe>.ColumnInfo{
			Name = "material_type1",
			ColumnType = SQLiteTableUtil<MstEvolveRecipe>.ColType.Integer,
		});
		columnInfos.Add(new SQLiteTableUtil<MstEvolveRecipe>.ColumnInfo{
			Name = "material_code1",
			ColumnType = SQLiteTableUtil<MstEvolveRecipe>.ColType.Text,
		});
		columnInfos.Add(new SQLiteTableUtil<MstEvolveRecipe>.ColumnInfo{
			Name = "material_num1",
			ColumnType = SQLiteTableUtil<MstEvolveRecipe>.ColType.Integer,
		});
		columnInfos.Add(new SQLiteTableUtil<MstEvolveRecipe>.ColumnInfo{
			Name = "material_type2",
			ColumnType = SQLiteTableUtil<MstEvolveRecipe>.ColType.Integer,
		});
		columnInfos.Add(new SQLiteTableUtil<MstEvolveRecipe>.ColumnInfo{
			Name = "material_code2",
			ColumnType = SQLiteTableUtil<MstEvolveRecipe>.ColType.Text,
		});
		columnInfos.Add(new SQLiteTableUtil<MstEvolveRecipe>.ColumnInfo{
			Name = "material_num2",
			ColumnType = SQLiteTableUtil<MstEvolveRecipe>.ColType.Integer,
		});
		columnInfos.Add(new SQLiteTableUtil<MstEvolveRecipe>.ColumnInfo{
			Name = "material_type3",
			ColumnType = SQLiteTableUtil<MstEvolveRecipe>.ColType.Integer,
		});
		columnInfos.Add(new SQLiteTableUtil<MstEvolveRecipe>.ColumnInfo{
			Name = "material_code3",
			ColumnType = SQLiteTableUtil<MstEvolveRecipe>.ColType.Text,
		});
		columnInfos.Add(new SQLiteTableUtil<MstEvolveRecipe>.ColumnInfo{
			Name = "material_num3",
			ColumnType = SQLiteTableUtil<MstEvolveRecipe>.ColType.Integer,
		});
		columnInfos.Add(new SQLiteTableUtil<MstEvolveRecipe>.ColumnInfo{
			Name = "material_type4",
			ColumnType = SQLiteTableUtil<MstEvolveRecipe>.ColType.Integer,
		});
		columnInfos.Add(new SQLiteTableUtil<MstEvolveRecipe>.ColumnInfo{
			Name = "material_code4",
			ColumnType = SQLiteTableUtil<MstEvolveRecipe>.ColType.Text,
		});
		columnInfos.Add(new SQLiteTableUtil<MstEvolveRecipe>.ColumnInfo{
			Name = "material_num4",
			ColumnType = SQLiteTableUtil<MstEvolveRecipe>.ColType.Integer,
		});
		columnInfos.Add(new SQLiteTableUtil<MstEvolveRecipe>.ColumnInfo{
			Name = "material_type5",
			ColumnType = SQLiteTableUtil<MstEvolveRecipe>.ColType.Integer,
		});
		columnInfos.Add(new SQLiteTableUtil<MstEvolveRecipe>.ColumnInfo{
			Name = "material_code5",
			ColumnType = SQLiteTableUtil<MstEvolveRecipe>.ColType.Text,
		});
		columnInfos.Add(new SQLiteTableUtil<MstEvolveRecipe>.ColumnInfo{
			Name = "material_num5",
			ColumnType = SQLiteTableUtil<MstEvolveRecipe>.ColType.Integer,
		});
		m_table = new SQLiteTableUtil<MstEvolveRecipe>(tableName, columnInfos);
	}

    #endregion


    #region properties.

    /// <summary>
    /// Every property has a public setter, so a loaded recipe can be changed in memory. The setters
    /// only assign fields and touch no table.
    /// </summary>
    public string Code
    {
        set { code = value; }
        get { return code; }
    }

    public int EvolveType
    {
        set { evolve_type = value; }
        get { return evolve_type; }
    }

    public int Gold
    {
        set { gold = value; }
        get { return gold; }
    }

    public int TargetType
    {
        set { target_type = value; }
        get { return target_type; }
    }

    public string OriginMasterCode
    {
        set { origin_master_code = value; }
        get { return origin_master_code; }
    }

    public string EvolvedMasterCode
    {
        set { evolved_master_code = value; }
        get { return evolved_master_code; }
    }

    /// <summary>
    /// The material properties map one to one onto the slot fields that GetEvolveMaterials reads.
    /// Setting a MaterialCodeN to null or empty removes that slot from its result.
    /// </summary>
    public int MaterialType1
    {
        set { material_type1 = value; }
        get { return material_type1; }
    }

    public string MaterialCode1
    {
        set { material_code1 = value; }
        get { return material_code1; }
    }

    public int MaterialNum1
    {
        set { material_num1 = value; }
        get { return material_num1; }
    }

    public int MaterialType2
    {
        set { material_type2 = value; }
        get { return material_type2; }
    }

    public string MaterialCode2
    {
        set { material_code2 = value; }
        get { return material_code2; }
    }

    public int MaterialNum2
    {
        set { material_num2 = value; }
        get { return material_num2; }
    }

    public int MaterialType3
    {
        set { material_type3 = value; }
        get { return material_type3; }
    }

    public string MaterialCode3
    {
        set { material_code3 = value; }
        get { return material_code3; }
    }

    public int MaterialNum3
    {
        set { material_num3 = value; }
        get { return material_num3; }
    }

    public int MaterialType4
    {
        set { material_type4 = value; }
        get { return material_type4; }
    }

    public string MaterialCode4
    {
        set { material_code4 = value; }
        get { return material_code4; }
    }

    public int MaterialNum4
    {
        set { material_num4 = value; }
        get { return material_num4; }
    }

    public int MaterialType5
    {
        set { material_type5 = value; }
        get { return material_type5; }
    }

    public string MaterialCode5
    {
        set { material_code5 = value; }
        get { return material_code5; }
    }

    public int MaterialNum5
    {
        set { material_num5 = value; }
        get { return material_num5; }
    }
    #endregion


    #region public methods.
	
    /// <summary>
    /// Collects the filled slots in order 1 to 5 as code and num pairs. For example, if slots 1 and
    /// 3 are filled and slots 2, 4 and 5 are empty, the result has two entries, slot 1 then slot 3,
    /// so array positions do not match slot numbers. MaterialTypeN is not passed to EvolveMaterial,
    /// and num is copied as stored. With no filled slot the result is an empty array, not null.
    /// </summary>
    public EvolveMaterial[] GetEvolveMaterials()
    { 
        var evolveMaterials = new List<EvolveMaterial>();
        // １素材目が存在するならば、進化素材として登録
        if( !String.IsNullOrEmpty(material_code1) ) {
            // An empty slot 1 does not stop slots 2 to 5 from being read; each slot is tested on
            // its own.
            evolveMaterials.Add( new EvolveMaterial( material_code1, material_num1) );
        }
        if( !String.IsNullOrEmpty(material_code2) ) {
            evolveMaterials.Add( new EvolveMaterial( material_code2, material_num2) );
        }
        if( !String.IsNullOrEmpty(material_code3) ) {
            evolveMaterials.Add( new EvolveMaterial( material_code3, material_num3) );
        }
        if( !String.IsNullOrEmpty(material_code4) ) {
            evolveMaterials.Add( new EvolveMaterial( material_code4, material_num4) );
        }
        if( !String.IsNullOrEmpty(material_code5) ) {
            evolveMaterials.Add( new EvolveMaterial( material_code5, material_num5) );
        }

        return evolveMaterials.ToArray();
    }
	#endregion

	/// <summary>
	/// Lists all 21 fields in declaration order.
	/// </summary>
	public override string ToString()
	{
		return string.Format("[MstEvolveRecipr: code={0}, evolve_type={1}, gold={2}, target_type={3}, origin_master_code={4}, evolved_master_code={5}, material_type1={6}, material_code1={7}, material_num1={8}, material_type2={9}, material_code2={10}, material_num2={11}, material_type3={12}, material_code3={13}, material_num3={14}, material_type4={15}, material_code4={16}, material_num4={17}, material_type5={18}, material_code5={19}, material_num5={20}]", code, evolve_type, gold, target_type, origin_master_code, evolved_master_code, material_type1, material_code1, material_num1, material_type2, material_code2, material_num2, material_type3, material_code3, material_num3, material_type4, material_code4, material_num4, material_type5, material_code5, material_num5);
	}
	/// <summary>
	/// CreateTable and DropTable pass straight through to the shared helper.
	/// </summary>
	public static void CreateTable()
	{
		m_table.CreateTable();
	}
	public static void DropTable()
	{
		m_table.DropTable();
	}
	/// <summary>
	/// Values follow the column order from the static constructor. The progress callback goes to
	/// the helper unchanged.
	/// </summary>
	public static void ImportTable(MstEvolveRecipe[] masterData, Action<float> progressFunc)
	{
		m_table.ImportTable(masterData, mst => new object[] { mst.Code, mst.EvolveType, mst.Gold, mst.TargetType, mst.OriginMasterCode, mst.EvolvedMasterCode, mst.MaterialType1, mst.MaterialCode1, mst.MaterialNum1, mst.MaterialType2, mst.MaterialCode2, mst.MaterialNum2, mst.MaterialType3, mst.MaterialCode3, mst.MaterialNum3, mst.MaterialType4, mst.MaterialCode4, mst.MaterialNum4, mst.MaterialType5, mst.MaterialCode5, mst.MaterialNum5 }, progressFunc);
	}
	public static MstEvolveRecipe FindByCode(string code)
	{
		// Returns the first match for the code, so one is expected to exist.
		return m_table.FindByCode(code, qr => ToMstEvolveRecipe(qr))[0];
	}
	/// <summary>
	/// Reads every row of the table into an array via ToMstEvolveRecipe.
	/// </summary>
	public static MstEvolveRecipe[] FindAll()
	{
		return m_table.All(qr => ToMstEvolveRecipe(qr));
	}

    /// <summary>
    /// Looks up the recipe whose origin_master_code equals the given code. It returns null when
    /// none matches and that recipe when exactly one does. When two or more match, it throws
    /// ApplicationError with a message saying multiple evolve recipes matched. The query filters on
    /// no other column, so rows of any target_type with that origin code count toward the match.
    /// </summary>
    public static MstEvolveRecipe FindByUnitCode(string originUnitCode)
    {
        // The code is bound as a query parameter. string.Format inserts only the table name.
        var mstEvolveRecipeList = SQLiteUtil.Find(string.Format("select * from {0} where origin_master_code = ?", m_table.TableName), new object[] { originUnitCode }, qr => ToMstEvolveRecipe(qr));
        var mstEvolveRecipeArray = mstEvolveRecipeList.ToArray();

        if( mstEvolveRecipeArray.Length > 1 )
        {
            throw new Belrador.System.Exception.ApplicationError("進化レシピが複数マッチしました");
        }
        // Finding no recipe for the origin code is a normal outcome that yields null, so callers
        // must handle null.
        if (mstEvolveRecipeArray.Length == 0)
        {
            return null;
        }
        return mstEvolveRecipeArray[0];
    }

    #region private methods.

    /// <summary>
    /// Reads each column by name from the current row and passes the values to the constructor in
    /// declaration order.
    /// </summary>
    private static MstEvolveRecipe ToMstEvolveRecipe(SQLiteQuery qr)
    {
        return new MstEvolveRecipe(
            SQLiteTableUtil<MstEvolveRecipe>.GetString(qr, "code"),
            SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "evolve_type"),
            SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "gold"),
            SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "target_type"),
            SQLiteTableUtil<MstEvolveRecipe>.GetString(qr, "origin_master_code"),
            SQLiteTableUtil<MstEvolveRecipe>.GetString(qr, "evolved_master_code"),
            SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "material_type1"),
            SQLiteTableUtil<MstEvolveRecipe>.GetString(qr, "material_code1"),
            SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "material_num1"),
            SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "material_type2"),
            SQLiteTableUtil<MstEvolveRecipe>.GetString(qr, "material_code2"),
            SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "material_num2"),
            SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "material_type3"),
            SQLiteTableUtil<MstEvolveRecipe>.GetString(qr, "material_code3"),
            SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "material_num3"),
            SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "material_type4"),
            SQLiteTableUtil<MstEvolveRecipe>.GetString(qr, "material_code4"),
            SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "material_num4"),
            SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "material_type5"),
            SQLiteTableUtil<MstEvolveRecipe>.GetString(qr, "material_code5"),
            SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "material_num5"));
    }
    #endregion
}
