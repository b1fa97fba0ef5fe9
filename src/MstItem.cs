/*
 * Describes one item master record (an ordinary item, oopart, weapon, accessory or princess part)
 * together with the asset bundle fields passed to UnityAssetBundleBase. A static SQLiteTableUtil,
 * set up in the static constructor, creates, drops and bulk-imports the mst_item table, and
 * ToMstItem maps each row it reads back onto the long constructor. The item_type value decides
 * which PersistentAssetLoader call serves icons and images, and whether the item counts as
 * singular. The usable_item_type value decides what CreateUsableItem builds and whether a target
 * unit is required.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Belrador.System.Exception;

using UnityEngine;

/// <summary>
///        マスターアイテム
/// </summary>
public class MstItem : UnityAssetBundleBase, INamable, IIconSource, IIconTexture
{
    public static readonly string PluralName = "MstItems";                              // ライブラリDict用の複数形表記

    /// <summary>
    /// Shared table helper for every static method, set once in the static constructor.
    /// </summary>
    private static SQLiteTableUtil<MstItem> m_table;
    /// <summary>
    /// These values are compared against the int item_type after casting, so renumbering them
    /// changes which stored rows match each switch case.
    /// </summary>
    public enum Type
    {
        Item = 1,
        Ooparts = 2,
        Weapon    = 3,
        Accessory = 4,
        PrincessParts = 5,
    };

    /// <summary>
    /// Numbering for accessory_type; nothing in this class reads that field through the enum.
    /// </summary>
    public enum AccessoryTypeEnum
    {
        Earring = 1,
        Necklace = 2,
        Hairband = 3,
        Glasses = 4,
        Headband = 5,
        Broach = 6,
    }

	/// <summary>
	/// Numbering for parts_type; like AccessoryTypeEnum, it is not used by the code here.
	/// </summary>
	public enum PartsTypeEnum
	{
		HairStyle = 1,
		Dress = 2,
	}

    /// <summary>
    /// Values 11 to 14 are the limit-break cards. IsRequireTargetUnit groups them with
    /// SkillEvolution, while CreateUsableItem handles only the two AP recovery values.
    /// </summary>
    public enum UsableItemTypeEnum
    {
        ApRecoveryFixed = 1,                // 固定Ap回復
        ApRecoveryRatio = 2,                // 割合回復
        SkillEvolution = 3,                 // スキル進化
        LimitBreakN = 11,                   // レベル上限開放Nカード
        LimitBreakR = 12,                   // レベル上限開放Rカード
        LimitBreakHR = 13,                  // レベル上限開放HRカード
        LimitBreakSR = 14,                  // レベル上限開放SRカード
    }

    private string code;
    private string name;
    private string description;
    private int item_type;
    private int price;
    private bool sellable;
    private bool usable;
    private bool throwable;
    private int accessory_type;
	private int parts_type;
    private int weapon_type;
    private int usable_item_type;
    private int cost;
    private int rarity;
    private int retire_exp;
    private int retire_gold;
    private int element_type;
    private int power;
    private bool oparts_share;
    private string mst_growth_code;
    /// <summary>
    /// This field is filled from and written to the sort_order column, not a column named order.
    /// </summary>
    private int order;
    private string expiration_at;

    /// <summary>
    /// Leaves every field at its default (null strings, zero, false) and passes no bundle arguments
    /// to the base; only subclasses can call it.
    /// </summary>
    protected MstItem()
    {
    }

    /// <summary>
    /// The bundle category, name, version and URL go to the base constructor, and the remaining
    /// arguments are copied into fields.
    /// </summary>
    public MstItem(string code, string name, string description, int item_type, int price, bool sellable,
        bool usable, bool throwable, int accessory_type, int parts_type, int weapon_type, int usable_item_type, int cost, int rarity,
        int retire_exp, int retire_gold, int element_type, int power, bool oparts_share, string mst_growth_code,
        int order,
        int bundle_category,
        String bundle_name,
        int bundle_version,
        String bundle_url
    )
        : base(bundle_category, bundle_name, bundle_version, bundle_url)
    {
        this.code = code;
        this.name = name;
        this.description = description;
        this.item_type = item_type;
        this.price = price;
        this.sellable = sellable;
        this.usable = usable;
        this.throwable = throwable;
        this.accessory_type = accessory_type;
		this.parts_type = parts_type;
        this.weapon_type = weapon_type;
        this.usable_item_type = usable_item_type;
        this.cost = cost;
        this.rarity = rarity;
        this.retire_exp = retire_exp;
        this.retire_gold = retire_gold;
        this.element_type = element_type;
        this.power = power;
        this.oparts_share = oparts_share;
        this.mst_growth_code = mst_growth_code;
        this.order = order;
    }


    #region static methods
    /// <summary>
    /// Matches an http or https URL and captures the text after its last slash, because the greedy
    /// .+ consumes every earlier slash. A URL that ends in a slash, or has no slash after the host,
    /// does not match. As a static field initializer, it is set before the static constructor body
    /// runs.
    /// </summary>
    static System.Text.RegularExpressions.Regex URL_PATTERN = new System.Text.RegularExpressions.Regex(@"https?://.+/([^/]+)$");

    static MstItem()
    {
        var TableName = "mst_item";

        // The column order here sets the order in which ImportTable lists values; the boolean
        // flags sellable, usable, throwable and oparts_share are stored as Integer columns.
        var columns = new List<SQLiteTableUtil<MstItem>.ColumnInfo> {
            new SQLiteTableUtil<MstItem>.ColumnInfo {
                Name = "code", ColumnType = SQLiteTableUtil<MstItem>.ColType.Text, IsPrimaryKey = true
                                     },
            new SQLiteTableUtil<MstItem>.ColumnInfo {
                Name = "name", ColumnType = SQLiteTableUtil<MstItem>.ColType.Text
                    },
            new SQLiteTableUtil<MstItem>.ColumnInfo {
                Name = "description", ColumnType = SQLiteTableUtil<MstItem>.ColType.Text
                },
            new SQLiteTableUtil<MstItem>.ColumnInfo {
                Name = "item_type", ColumnType = SQLiteTableUtil<MstItem>.ColType.Integer
            },
            new SQLiteTableUtil<MstItem>.ColumnInfo {
                Name = "price", ColumnType = SQLiteTableUtil<MstItem>.ColType.Integer
            },
            new SQLiteTableUtil<MstItem>.ColumnInfo {
                Name = "sellable", ColumnType = SQLiteTableUtil<MstItem>.ColType.Integer
            },
            new SQLiteTableUtil<MstItem>.ColumnInfo {
                Name = "usable", ColumnType = SQLiteTableUtil<MstItem>.ColType.Integer
            },
            new SQLiteTableUtil<MstItem>.ColumnInfo {
                Name = "throwable", ColumnType = SQLiteTableUtil<MstItem>.ColType.Integer
            },
            new SQLiteTableUtil<MstItem>.ColumnInfo {
                Name = "accessory_type", ColumnType = SQLiteTableUtil<MstItem>.ColType.Integer
            },
            new SQLiteTableUtil<MstItem>.ColumnInfo {
                Name = "parts_type", ColumnType = SQLiteTableUtil<MstItem>.ColType.Integer
            },
            new SQLiteTableUtil<MstItem>.ColumnInfo {
                Name = "weapon_type", ColumnType = SQLiteTableUtil<MstItem>.ColType.Integer
            },
            new SQLiteTableUtil<MstItem>.ColumnInfo {
                Name = "usable_item_type", ColumnType = SQLiteTableUtil<MstItem>.ColType.Integer
            },
            new SQLiteTableUtil<MstItem>.ColumnInfo {
                Name = "cost", ColumnType = SQLiteTableUtil<MstItem>.ColType.Integer
            },
            new SQLiteTableUtil<MstItem>.ColumnInfo {
                Name = "rarity", ColumnType = SQLiteTableUtil<MstItem>.ColType.Integer
            },
            new SQLiteTableUtil<MstItem>.ColumnInfo {
                Name = "retire_exp", ColumnType = SQLiteTableUtil<MstItem>.ColType.Integer
            },
            new SQLiteTableUtil<MstItem>.ColumnInfo {
                Name = "retire_gold", ColumnType = SQLiteTableUtil<MstItem>.ColType.Integer
            },
            new SQLiteTableUtil<MstItem>.ColumnInfo {
                Name = "element_type", ColumnType = SQLiteTableUtil<MstItem>.ColType.Integer
            },
            new SQLiteTableUtil<MstItem>.ColumnInfo {
                Name = "power", ColumnType = SQLiteTableUtil<MstItem>.ColType.Integer
            },
            new SQLiteTableUtil<MstItem>.ColumnInfo {
                Name = "oparts_share", ColumnType = SQLiteTableUtil<MstItem>.ColType.Integer
            },
            new SQLiteTableUtil<MstItem>.ColumnInfo {
                Name = "mst_growth_code", ColumnType = SQLiteTableUtil<MstItem>.ColType.Text
            },
            new SQLiteTableUtil<MstItem>.ColumnInfo {
                Name = "sort_order", ColumnType = SQLiteTableUtil<MstItem>.ColType.Integer
            },
            new SQLiteTableUtil<MstItem>.ColumnInfo {
                Name = "bundle_category", ColumnType = SQLiteTableUtil<MstItem>.ColType.Integer
            },
            new SQLiteTableUtil<MstItem>.ColumnInfo {
                Name = "bundle_name", ColumnType = SQLiteTableUtil<MstItem>.ColType.Text
            },
            new SQLiteTableUtil<MstItem>.ColumnInfo {
                Name = "bundle_version", ColumnType = SQLiteTableUtil<MstItem>.ColType.Integer
            },
            new SQLiteTableUtil<MstItem>.ColumnInfo {
                Name = "bundle_url", ColumnType = SQLiteTableUtil<MstItem>.ColType.Text
            }
        };

        m_table = new SQLiteTableUtil<MstItem>(TableName, columns);
    }
    #endregion

    #region getter methods

    public string Code
    {
        get { return code; }
    }

    public virtual string Name
    {
        get { return name; }
    }

    public string Description
    {
        get { return description; }
    }

    public int ItemType
    {
        get { return item_type; }
    }

    public int Price
    {
        get { return price; }
    }

    public bool Sellable
    {
        get { return sellable; }
    }

    public bool Usable
    {
        get { return usable; }
    }

    public bool Throwable
    {
        get { return throwable; }
    }

	public int AccessoryType
    {
		get { return this.accessory_type; }
    }

	public int PartsType
	{
		get { return this.parts_type; }
	}

    public int WeaponType
    {
        get { return weapon_type; }
    }

    public int UsableItemType
    {
        get { return usable_item_type; }
    }

    public int Cost
    {
        get { return cost; }
    }

    /// <summary>
    /// Virtual so that subclasses can override it; on this class, assigning a value throws
    /// NotSupportedException.
    /// </summary>
    public virtual int Rarity
    {
        get { return rarity; }
        set { throw new NotSupportedException(); }
    }

    public int RetireExp
    {
        get { return retire_exp; }
    }

    public int RetireGold
    {
        get { return retire_gold; }
    }

    /// <summary>
    /// Follows the same pattern as Rarity: virtual, with a setter that throws on this class.
    /// </summary>
    public virtual int ElementType
    {
        get { return element_type; }
        set { throw new NotSupportedException(); }
    }

    public int Power
    {
        get { return power; }
    }

    public bool OpartsShare
    {
        get { return oparts_share; }
    }

    public string MstGrowthCode
    {
        get { return mst_growth_code; }
    }

    public int Order
    {
        get { return this.order; }
    }

    /// <summary>
    /// Chooses the loader method by item_type. Items, accessories, princess parts and ooparts look
    /// up the icon by item code, while weapons use the asset name that ExtractAssetNameFromUrl cuts
    /// from BundleUrl. Any other item_type throws ApplicationError.
    /// </summary>
    public virtual Texture IconTexture {
        get {
            switch (item_type) {
            case (int)Type.Item:
                return PersistentAssetLoader.GetItemIcon(this.code);
            case (int)Type.Accessory:
                return PersistentAssetLoader.GetAccessoryIcon(this.code);
			case (int)Type.PrincessParts:
				return PersistentAssetLoader.GetDressupPartsIcon(this.code);
            case (int)Type.Ooparts:
                return PersistentAssetLoader.GetOopartsIcon(this.code);
            case (int)Type.Weapon:
                return PersistentAssetLoader.GetWeaponIcon (this.ExtractAssetNameFromUrl(this.BundleUrl));
            default:
                throw new ApplicationError ("サポート対象外のアイテム種別：" + this.item_type);
            }
        }
    }

    /// <summary>
    /// Only items, weapons and ooparts have an image. Accessories, princess parts and unknown types
    /// reach the default branch and throw ApplicationError. Weapons again key on the last segment
    /// of BundleUrl.
    /// </summary>
    public Texture Image {
        get {
            switch (this.item_type) {
            case (int)Type.Item:
                return PersistentAssetLoader.GetItemImage(this.code);
            case (int)Type.Weapon:
                return PersistentAssetLoader.GetWeaponImage(this.ExtractAssetNameFromUrl(this.BundleUrl));
            case (int)Type.Ooparts:
                return PersistentAssetLoader.GetOopartsImage(this.code);
            default:
                throw new ApplicationError ("サポート対象外のアイテム種別：" + this.item_type);
            }
        }
    }

    /// <summary>
    /// The int is cast to UsableItemTypeEnum without a check, so unknown numbers fall to the
    /// default branch. Both AP recovery kinds build an ItemAPRecover from
    /// CommonUIMain.Instance.UserData. Every other type, including skill evolution and the
    /// limit-break cards, throws InvalidOperationException.
    /// </summary>
    public IUsableItem CreateUsableItem()
    {
        switch ((UsableItemTypeEnum)UsableItemType) {
        case UsableItemTypeEnum.ApRecoveryFixed:
        case UsableItemTypeEnum.ApRecoveryRatio:
            return new ItemAPRecover(CommonUIMain.Instance.UserData, this);
        default:
            throw new InvalidOperationException("サポートしていない消費アイテムタイプ:" + UsableItemType);
        }
    }

    #endregion

    /// <summary>
    /// True for ooparts, accessories and princess parts; false for items, weapons and any unlisted
    /// item_type value.
    /// </summary>
    public bool IsSingularItem {
        get {
            Type type = (Type)this.ItemType;
            switch (type)
            {
                case Type.Ooparts:
                case Type.Accessory:
                case Type.PrincessParts:
                    return true;
                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// Returns capture group 1 of URL_PATTERN, which is the final path segment; a URL ending in
    /// "/w_001" yields "w_001". A string that does not match raises ArgumentException, which
    /// surfaces through IconTexture and Image for weapons. A null bundleUrl makes Regex.Match throw
    /// ArgumentNullException.
    /// </summary>
    private string ExtractAssetNameFromUrl (string bundleUrl)
    {
        var match = URL_PATTERN.Match (bundleUrl);
        if (!match.Success) {
            throw new System.ArgumentException ("BundleURLの形式が正しくありません。 url: " + bundleUrl);
        }
        return match.Groups [1].Value;
    }

    public int Level
    {
        get {
            return 0; // mock
        }
    }

    /// <summary>
    /// Reports the weapon_type value; the setter throws NotSupportedException unless a subclass
    /// overrides it.
    /// </summary>
    public virtual int Job
    {
        get {
            return WeaponType;
        }
        set { throw new NotSupportedException(); }
    }

    public bool IsProtected
    {
        get {
            return false; // mock
        }
    }

    public int Attack
    {
        get {
            return 0; // mock
        }
    }

    public int Hp
    {
        get {
            return 0; // mock
        }
    }

    /// <summary>
    /// True for skill evolution and the four limit-break card types; AP recovery types and unknown
    /// values return false.
    /// </summary>
    public bool IsRequireTargetUnit
    {
        get
        {
            switch (usable_item_type)
            {
                case (int)UsableItemTypeEnum.LimitBreakN:
                case (int)UsableItemTypeEnum.LimitBreakR:
                case (int)UsableItemTypeEnum.LimitBreakHR:
                case (int)UsableItemTypeEnum.LimitBreakSR:
                case (int)UsableItemTypeEnum.SkillEvolution:
                    return true;
                default:
                    return false;
            }
        }
    }

    #region table manager methods

    /// <summary>
    /// テーブルを新規に作成する
    /// </summary>
    public static void CreateTable()
    {
        m_table.CreateTable();
    }

    /// <summary>
    /// テーブルを削除する
    /// </summary>
    public static void DropTable()
    {
        m_table.DropTable();
    }

    /// <summary>
    /// テーブルをマスタから作成する
    /// </summary>
    /// <param name="masterData">Master data.</param>
    public static void ImportTable(MstItem[] masterData, Action<float> progressFunc)
    {
        // Values follow the column order of the static constructor. Booleans pass through
        // BoolToInt to fit the Integer columns, and Order is written into sort_order.
        m_table.ImportTable(masterData, mst =>
            new object[] {
                    mst.Code, 
                    mst.Name,
                    mst.Description, 
                    mst.ItemType, 
                    mst.Price, 
                    SQLiteTableUtil<MstItem>.BoolToInt(mst.Sellable), 
                    SQLiteTableUtil<MstItem>.BoolToInt(mst.Usable), 
                    SQLiteTableUtil<MstItem>.BoolToInt(mst.Throwable),
                    mst.AccessoryType,
                    mst.PartsType,
                    mst.WeaponType, 
                    mst.UsableItemType, 
                    mst.Cost, 
                    mst.Rarity, 
                    mst.RetireExp, 
                    mst.RetireGold, 
                    mst.ElementType, 
                    mst.Power, 
                    SQLiteTableUtil<MstItem>.BoolToInt(mst.OpartsShare),
                    mst.MstGrowthCode, 
                    mst.Order,
                    mst.BundleCategory,
                    mst.BundleName,
                    mst.BundleVersion,
                    mst.BundleUrl
            },
            progressFunc
        );
    }

    /// <summary>
    /// Takes the first row returned for the code; when no row matches, the [0] index on the empty
    /// result throws.
    /// </summary>
    public static MstItem FindByCode(string code)
    {
        return m_table.FindByCode(
            code, 
            qr => ToMstItem(qr)
        )[0];
    }
    
    /// <summary>
    /// Reads every column back by name and passes the values to the public constructor in its
    /// parameter order. The booleans come back through GetBoolean, and sort_order becomes Order.
    /// </summary>
    private static MstItem ToMstItem(SQLiteQuery qr)
    {
        var item = new MstItem(
                SQLiteTableUtil<MstItem>.GetString(qr, "code"),
                SQLiteTableUtil<MstItem>.GetString(qr, "name"),
                SQLiteTableUtil<MstItem>.GetString(qr, "description"),
                SQLiteTableUtil<MstItem>.GetInteger(qr, "item_type"),
                SQLiteTableUtil<MstItem>.GetInteger(qr, "price"),
                SQLiteTableUtil<MstItem>.GetBoolean(qr, "sellable"),
                SQLiteTableUtil<MstItem>.GetBoolean(qr, "usable"),
                SQLiteTableUtil<MstItem>.GetBoolean(qr, "throwable"),
                SQLiteTableUtil<MstItem>.GetInteger(qr, "accessory_type"),
                SQLiteTableUtil<MstItem>.GetInteger(qr, "parts_type"),
                SQLiteTableUtil<MstItem>.GetInteger(qr, "weapon_type"),
                SQLiteTableUtil<MstItem>.GetInteger(qr, "usable_item_type"),
                SQLiteTableUtil<MstItem>.GetInteger(qr, "cost"),
                SQLiteTableUtil<MstItem>.GetInteger(qr, "rarity"),
                SQLiteTableUtil<MstItem>.GetInteger(qr, "retire_exp"),
                SQLiteTableUtil<MstItem>.GetInteger(qr, "retire_gold"),
                SQLiteTableUtil<MstItem>.GetInteger(qr, "element_type"),
                SQLiteTableUtil<MstItem>.GetInteger(qr, "power"),
                SQLiteTableUtil<MstItem>.GetBoolean(qr, "oparts_share"),
                SQLiteTableUtil<MstItem>.GetString(qr, "mst_growth_code"),
                SQLiteTableUtil<MstItem>.GetInteger(qr, "sort_order"),
                SQLiteTableUtil<MstItem>.GetInteger(qr, "bundle_category"),
                SQLiteTableUtil<MstItem>.GetString(qr, "bundle_name"),
                SQLiteTableUtil<MstItem>.GetInteger(qr, "bundle_version"),
                SQLiteTableUtil<MstItem>.GetString(qr, "bundle_url")
        );
        return item;
    }
    
    /// <summary>
    /// Builds every row of mst_item through ToMstItem; no ordering is applied here.
    /// </summary>
    public static MstItem[] FindAll()
    {
        return m_table.All(qr => ToMstItem(qr));
    }

    /// <summary>
    /// Filters on item_type 2 (Ooparts) through a bound parameter and orders the rows by
    /// sort_order, so the array comes back in that order.
    /// </summary>
    public static MstItem[] FindAllOoparts()
    {
        return SQLiteUtil.Find(string.Format(
            "SELECT * FROM {0} WHERE item_type = ? ORDER BY sort_order",
            m_table.TableName), new object[] { (int)Type.Ooparts },
            qr => ToMstItem(qr)
            ).ToArray<MstItem>();
    }
    #endregion
}
