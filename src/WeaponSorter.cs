/*
 * Sorts weapons by a chosen field and direction, and supplies display labels for both. Sort copies
 * the input into a new array, picks a comparison for TargetField, and negates it when
 * SortDirection is 2. Each comparison builds a formatted string key per weapon and compares the
 * strings. Zero-padded numbers therefore keep numeric order as long as they fit their width.
 */
using System;
using Belrador.System.Exception;

public class WeaponSorter : SorterBase<Weapon>
{
	/// <summary>
	/// Values start at 1 and run up to ExtLevel = 8. They travel as plain ints through TargetField
	/// and WeaponSortField.
	/// </summary>
	public enum Field
	{
		Rarity = 1,
		Date,
		Cost,
		Level,
		Attack,
		ElementType,
        Type,
        ExtLevel,
	}

	public override string SortFieldString
	{
		get
		{
			// A field value with no case here throws ApplicationError instead of returning a
			// label.
			switch ((WeaponSorter.Field)TargetField)
			{
			case WeaponSorter.Field.Rarity:
				return "レア度";
			case WeaponSorter.Field.Date:
				return "入手順";
			case WeaponSorter.Field.Level:
				return "レベル";
			case WeaponSorter.Field.Attack:
				return "攻撃力";
			case WeaponSorter.Field.ElementType:
				return "属性";
            case WeaponSorter.Field.Type:
                return "種類";
            case WeaponSorter.Field.ExtLevel:
                return "限界突破";
			default:
				throw new ApplicationError("未定義のソート対象フィールド：" + TargetField);
			}
		}
	}

	public override string SortDirString
	{
		get
		{
			switch ((Sorter.Direction)SortDirection)
			{
			case Sorter.Direction.ASC:
				return "昇順";
			case Sorter.Direction.DESC:
				return "降順";
			default:
				throw new ApplicationError("未定義のソート方向：" + SortDirection);
			}
		}
	}

	public override Weapon[] Sort(Weapon[] original)
	{
		Weapon[] result = new Weapon[original.Length];
		// The new array shares the weapon objects but leaves the caller's array order untouched.
		Array.Copy(original, result, original.Length);

		Comparison<Weapon> compareFunc = null;
		switch ((WeaponSorter.Field)TargetField)
		{
		case WeaponSorter.Field.Rarity:
			compareFunc = CompareByRarity;
			break;
		case WeaponSorter.Field.Date:
			compareFunc = CompareByDate;
			break;
		case WeaponSorter.Field.Level:
			compareFunc = CompareByLevel;
			break;
		case WeaponSorter.Field.Attack:
			compareFunc = CompareByAttack;
			break;
		case WeaponSorter.Field.ElementType:
			compareFunc = CompareByElement;
			break;
        case WeaponSorter.Field.Type:
            compareFunc = CompareByType;
            break;
        case WeaponSorter.Field.ExtLevel:
                compareFunc = CompareByExtLevel;
                break;
        default:
			throw new ApplicationError("未定義のソートフィールド：" + TargetField);
		}

		// Descending order negates each comparison, so a result of 1 becomes -1.
		if (SortDirection == 2)
		{
			Array.Sort(result, (Weapon a, Weapon b) =>
			{
				return compareFunc(a, b) * -1;
			});
		}
		else
		{
			Array.Sort(result, compareFunc);
		}

		return result;
	}

	/// <summary>
	/// Key layout: rarity and job in two digits, element type right-aligned in 20 characters, then
	/// code, level in four digits and ID in ten. Rarity 3 against 12 gives "03" against "12", so 3
	/// sorts first. The ID comes last, so it separates weapons that match on every other field.
	/// </summary>
	private int CompareByRarity(Weapon a, Weapon b)
	{
        //レアリティ、クラス、属性、ＩＤでソート
        string key_a = string.Format("{0:00}_{1:00}_{2,20}_{3:00}_{4:0000}_{5:0000000000}", a.MstItem.Rarity, a.MstItem.Job, a.MstItem.ElementType, a.Code, a.Level, a.ID);
        string key_b = string.Format("{0:00}_{1:00}_{2,20}_{3:00}_{4:0000}_{5:0000000000}", b.MstItem.Rarity, b.MstItem.Job, b.MstItem.ElementType, b.Code, b.Level, b.ID);

        return key_a.CompareTo(key_b);
	}

	/// <summary>
	/// TakenAt formatted as yyyyMMddHHmmss makes text order match time order to the second, and
	/// equal times fall back to ID.
	/// </summary>
	private int CompareByDate(Weapon a, Weapon b)
	{
        //入手日、ＩＤでソート
        string key_a = string.Format("{0}_{1:0000000000}", a.TakenAt.ToString("yyyyMMddHHmmss"), a.ID);
        string key_b = string.Format("{0}_{1:0000000000}", b.TakenAt.ToString("yyyyMMddHHmmss"), b.ID);

        return key_a.CompareTo(key_b);
	}

	/// <summary>
	/// Here the code, not the element, fills the 20-character slot. Level 5 becomes "0005", so it
	/// sorts before "0012".
	/// </summary>
	private int CompareByLevel(Weapon a, Weapon b)
	{
        //レベル、クラス、属性、ＩＤでソート
        string key_a = string.Format("{0:0000}_{1:00}_{2,20}_{3:0000000000}", a.Level, a.MstItem.Job, a.Code, a.ID);
        string key_b = string.Format("{0:0000}_{1:00}_{2,20}_{3:0000000000}", b.Level, b.MstItem.Job, b.Code, b.ID);

        return key_a.CompareTo(key_b);
    }

	/// <summary>
	/// Attack is padded to seven digits, so values up to 9,999,999 keep numeric order.
	/// </summary>
	private int CompareByAttack(Weapon a, Weapon b)
	{
        //攻撃力、クラス、属性、ＩＤでソート
        string key_a = string.Format("{0:0000000}_{1:00}_{2,20}_{3:0000000000}", a.Attack, a.MstItem.Job, a.Code, a.ID);
        string key_b = string.Format("{0:0000000}_{1:00}_{2,20}_{3:0000000000}", b.Attack, b.MstItem.Job, b.Code, b.ID);

        return key_a.CompareTo(key_b);
    }

	private int CompareByElement(Weapon a, Weapon b)
	{
        //属性、クラス、属性、ＩＤでソート
        string key_a = string.Format("{0:00}_{1:00}_{2,20}_{3:0000}_{4:0000000000}", a.MstItem.ElementType, a.MstItem.Job, a.Code, a.Level, a.ID);
        string key_b = string.Format("{0:00}_{1:00}_{2,20}_{3:0000}_{4:0000000000}", b.MstItem.ElementType, b.MstItem.Job, b.Code, b.Level, b.ID);

        return key_a.CompareTo(key_b);
	}

    private int CompareByExtLevel(Weapon a, Weapon b)
    {
        //限界レベル、レベル、クラス、ＩＤでソート
        string key_a = string.Format("{0:00}_{1:0000}_{2:00}_{3,20}_{4:0000000000}", a.RebirthLevel, a.Level, a.MstItem.Job, a.Code, a.ID);
        string key_b = string.Format("{0:00}_{1:0000}_{2:00}_{3,20}_{4:0000000000}", b.RebirthLevel, b.Level, b.MstItem.Job, b.Code, b.ID);

        return key_a.CompareTo(key_b);
    }

    /// <summary>
    /// Uses the same fields as the rarity key with job and rarity swapped, so weapons group by job
    /// first.
    /// </summary>
    private int CompareByType(Weapon a, Weapon b)
    {
        //クラス、レアリティ、属性、ＩＤでソート
        string key_a = string.Format("{0:00}_{1:00}_{2,20}_{3:00}_{4:0000}_{5:0000000000}", a.MstItem.Job, a.MstItem.Rarity, a.MstItem.ElementType, a.Code, a.Level, a.ID);
        string key_b = string.Format("{0:00}_{1:00}_{2,20}_{3:00}_{4:0000}_{5:0000000000}", b.MstItem.Job, b.MstItem.Rarity, b.MstItem.ElementType, b.Code, b.Level, b.ID);

        return key_a.CompareTo(key_b);
    }

}
