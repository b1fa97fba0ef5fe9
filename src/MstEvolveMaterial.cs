/*
 * Represents one evolve-material master row and stores it in a local SQLite table through a static
 * SQLiteTableUtil created in the static constructor, with three text columns keyed by code.
 * ImportTable writes rows, and FindAll and FindByCode read them back through ToMstEvolveMaterial.
 * The icon interface members return fixed zero or false stats. IconTexture and Image load assets
 * from PersistentAssetLoader by Code.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 進化素材マスタ
/// </summary>
public class MstEvolveMaterial: INamable, IIconSource, IIconTexture
{
    public static readonly string PluralName = "MstEvolveMaterials";

    private string code;
    private string name;
    private string description;

    public MstEvolveMaterial(string code, string name, string description)
    {
        this.code = code;
        this.name = name;
        this.description = description;
    }

    #region definition of database.
    private static SQLiteTableUtil<MstEvolveMaterial> m_table;

    /// <summary>
    /// ImportTable must list its values in the same order as these columns: code, name, then
    /// description.
    /// </summary>
    static MstEvolveMaterial()
    {
        var tableName = "mst_evolve_materials";
        var columnInfos = new List<SQLiteTableUtil<MstEvolveMaterial>.ColumnInfo>();
        columnInfos.Add(new SQLiteTableUtil<MstEvolveMaterial>.ColumnInfo{
            Name = "code",
            ColumnType = SQLiteTableUtil<MstEvolveMaterial>.ColType.Text,
            IsPrimaryKey = true,
        });
        columnInfos.Add(new SQLiteTableUtil<MstEvolveMaterial>.ColumnInfo{
            Name = "name",
            ColumnType = SQLiteTableUtil<MstEvolveMaterial>.ColType.Text,
        });
        columnInfos.Add(new SQLiteTableUtil<MstEvolveMaterial>.ColumnInfo
        {
            Name = "description",
            ColumnType = SQLiteTableUtil<MstEvolveMaterial>.ColType.Text,
        });
        m_table = new SQLiteTableUtil<MstEvolveMaterial>(tableName, columnInfos);
    }
    #endregion


    #region properties.

    /// <summary>
    /// コード。
    /// </summary>
    public string Code
    {
        get
        {
            return code;
        }

        // Setting Code also changes which assets IconTexture and Image return, because both look
        // up by Code on every read.
        set
        {
            code = value;
        }
    }

    /// <summary>
    /// 名前。
    /// </summary>
    public string Name
    {
        get
        {
            return name;
        }

        set
        {
            name = value;
        }
    }

    /// <summary>
    /// 説明文。
    /// </summary>
    public string Description
    {
        get
        {
            return description;
        }

        set
        {
            description = value;
        }
    }
    #endregion


    public override string ToString()
    {
        return string.Format("[MstEvolveMaterial: code={0}, name={1}, description={2}]", code, name, description);
    }


    #region static methods.

    /// <summary>
    /// テーブルを作成します。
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
    /// テーブルにインポートします。
    /// </summary>
    /// <param name="masterData">Master data.</param>
    public static void ImportTable(MstEvolveMaterial[] masterData, Action<float> progressFunc)
    {
        // Values follow the column order from the static constructor. The progress callback goes
        // to the helper unchanged.
        m_table.ImportTable(masterData,
            mst => new object[] {
                mst.Code,
                mst.Name,
                mst.Description,
            }, progressFunc);
    }

    public static MstEvolveMaterial[] FindAll()
    {
        // Reads the whole table into an array, one instance per row.
        return m_table.All(qr => ToMstEvolveMaterial(qr));
    }

    /// <summary>
    /// パラメータを指定して進化素材マスターデータを取得。
    /// </summary>
    /// <param name="code">code.</param>
    public static MstEvolveMaterial FindByCode(string code)
    {
		// Takes the first result for the code, so a match is expected to exist. No column name is
		// passed here, unlike MstEvent.FindByCode.
		return m_table.FindByCode(code, qr => ToMstEvolveMaterial(qr))[0];
    }

    #region private methods.

    /// <summary>
    /// Reads code, name and description by column name from the current query row.
    /// </summary>
    private static MstEvolveMaterial ToMstEvolveMaterial(SQLiteQuery qr)
    {
        return new MstEvolveMaterial(
            SQLiteTableUtil<MstEvolveMaterial>.GetString(qr, "code"),
            SQLiteTableUtil<MstEvolveMaterial>.GetString(qr, "name"),
            SQLiteTableUtil<MstEvolveMaterial>.GetString(qr, "description"));
    }
    #endregion
    #endregion

    #region Implementation of IIconSource
    /// <summary>
    /// Evolve materials carry no element, rarity, level, job or combat values, so each numeric
    /// IIconSource member returns 0 and IsProtected returns false.
    /// </summary>
    public int ElementType
    {
        get
        {
            return 0;
        }
    }

    public int Rarity
    {
        get
        {
            return 0;
        }
    }

    public int Level
    {
        get
        {
            return 0;
        }
    }

    public int Job
    {
        get
        {
            return 0;
        }
    }

    public bool IsProtected
    {
        get
        {
            return false;
        }
    }

    public int Attack
    {
        get
        {
            return 0;
        }
    }

    public int Hp
    {
        get
        {
            return 0;
        }
    }

    public int Cost
    {
        get
        {
            return 0;
        }
    }

    /// <summary>
    /// Fetched from the loader on each access; this object keeps no texture field, and the lookup
    /// key is Code alone.
    /// </summary>
    public UnityEngine.Texture IconTexture
    {
        get
        {
            return PersistentAssetLoader.GetEvolveMaterialIcon(Code);
        }
    }

    public UnityEngine.Texture Image
    {
        get
        {
            return PersistentAssetLoader.GetEvolveMaterialImage(Code);
        }
    }
    #endregion IIconSource implementation
}
