/*
 * Sorts Unit arrays by one selected field and direction, and supplies Japanese labels for both.
 * Sort copies the input, picks a comparison for TargetField and sorts the copy, negating the
 * comparison when SortDirection is 2. Each comparison builds a composite string key per unit and
 * compares the keys with string.CompareTo. Numeric fields are zero-padded so string order follows
 * numeric order, and secondary fields ending in ID break ties.
 */
using System;

public class UnitSorter : SorterBase<Unit>
{
	/// <summary>
	/// Values run from Rarity = 1 to ExtLevelCount = 10 and are matched against the int
	/// TargetField. A value of 0 or any unlisted value throws ApplicationError here and in Sort.
	/// </summary>
	public enum Field
	{
		Rarity = 1,
		Date,
		Cost,
		Level,
		HP,
		Attack,
		Job,
		ElementType,
		Party,
		ExtLevelCount,
	}

	public UnitSorter() : base()
	{
	}

	public override string SortFieldString
	{
		get
		{
			switch ((Field)TargetField)
			{
				case Field.Rarity:
					return "レア度";
				case Field.Date:
					return "入手順";
				case Field.Cost:
					return "コスト";
				case Field.Level:
					return "レベル";
				case Field.HP:
					return "HP";
				case Field.Attack:
					return "攻撃力";
				case Field.Job:
					return "職業";
				case Field.ElementType:
					return "属性";
				case Field.Party:
					return "編成順";
				case Field.ExtLevelCount:
					return "限突";
				default:
					throw new Belrador.System.Exception.ApplicationError("未定義のソート対象フィールド：" + this.TargetField);
			}
		}
	}

	public override string SortDirString
	{
		get
		{
			switch ((Sorter.Direction)this.SortDirection)
			{
				case Sorter.Direction.ASC:
					return "昇順";
				case Sorter.Direction.DESC:
					return "降順";
				default:
					throw new Belrador.System.Exception.ApplicationError("未定義のソート方向：" + this.SortDirection);
			}
		}
	}

    public override Unit[] Sort(Unit[] original)
	{
		// Sorts a copy, so the caller's array order is unchanged; the Unit objects themselves are
		// shared.
		var items = new Unit[original.Length];
		Array.Copy(original, items, original.Length);
		
		Comparison<Unit> compareFunc = null;
		
		switch ((Field)this.TargetField)
		{
			case Field.Rarity:
				compareFunc = this.CompareByRarity;
				break;
			case Field.Date:
				compareFunc = this.CompareByDate;
				break;
			case Field.Cost:
				compareFunc = this.CompareByCost;
				break;
			case Field.Level:
				compareFunc = this.CompareByLevel;
				break;
			case Field.HP:
				compareFunc = this.CompareByHp;
				break;
			case Field.Attack:
				compareFunc = this.CompareByAttack;
				break;
			case Field.Job:
				compareFunc = this.CompareByJob;
				break;
			case Field.ElementType:
				compareFunc = this.CompareByElement;
				break;
			case Field.Party:
				compareFunc = this.CompareByParty;
				break;
			case Field.ExtLevelCount:
				compareFunc = this.CompareByExtLevel;
				break;
			default:
				throw new Belrador.System.Exception.ApplicationError("未定義のソートフィールド：" + this.TargetField);
		}
		
		// A value of 2 reverses each comparison, so the tie-break fields also descend; any other
		// value sorts ascending.
		if (this.SortDirection == 2)
		{
			Array.Sort(items, (a, b) => compareFunc(a, b) * -1);
		}
		else
		{
			Array.Sort(items, compareFunc);
		}	
		return items;
	}

	private int CompareByRarity(Unit a, Unit b)
	{
		// The key order is rarity, job, code, element, level, then ID. Padding matters: rarity 3
		// becomes 03 and sorts before 10, whereas unpadded 3 would sort after 10. Code is
		// right-aligned to 14 characters with leading spaces.
		var aStr = string.Format("{0:00}_{1:00}_{2,14}_{3:00}_{4:0000}_{5:0000000000}", a.MstUnit.Rarity, a.MstUnit.Job, a.Code, a.MstUnit.ElementType, a.Level, a.ID);
		var bStr = string.Format("{0:00}_{1:00}_{2,14}_{3:00}_{4:0000}_{5:0000000000}", b.MstUnit.Rarity, b.MstUnit.Job, b.Code, b.MstUnit.ElementType, b.Level, b.ID);
		return aStr.CompareTo(bStr);
	}

	private int CompareByDate(Unit a, Unit b)
	{
		// yyyyMMddHHmmss text sorts in time order, and the ID separates units created in the same
		// second.
		var aStr = string.Format("{0}_{1:0000000000}", a.CreatedAt.ToString("yyyyMMddHHmmss"), a.ID);
		var bStr = string.Format("{0}_{1:0000000000}", b.CreatedAt.ToString("yyyyMMddHHmmss"), b.ID);
		return aStr.CompareTo(bStr);
	}

	private int CompareByCost(Unit a, Unit b)
	{
		// Cost is padded to three digits, then followed by job, code, level and ID.
		var aStr = string.Format("{0:000}_{1:00}_{2,14}_{3:0000}_{4:0000000000}", a.MstUnit.Cost, a.MstUnit.Job, a.Code, a.Level, a.ID);
		var bStr = string.Format("{0:000}_{1:00}_{2,14}_{3:0000}_{4:0000000000}", b.MstUnit.Cost, b.MstUnit.Job, b.Code, b.Level, b.ID);
		return aStr.CompareTo(bStr);
	}

	private int CompareByLevel(Unit a, Unit b)
	{
		// Level is padded to four digits, e.g. 7 as 0007, then followed by job, code and ID.
		var aStr = string.Format("{0:0000}_{1:00}_{2,14}_{3:0000000000}", a.Level, a.MstUnit.Job, a.Code, a.ID);
		var bStr = string.Format("{0:0000}_{1:00}_{2,14}_{3:0000000000}", b.Level, b.MstUnit.Job, b.Code, b.ID);
		return aStr.CompareTo(bStr);
	}

	private int CompareByHp(Unit a, Unit b)
	{
		// HP and attack keys pad to seven digits, e.g. 1520 as 0001520.
		var aStr = string.Format("{0:0000000}_{1:00}_{2,14}_{3:0000000000}", a.Parameter.MaxHitPoint, a.MstUnit.Job, a.Code, a.ID);
		var bStr = string.Format("{0:0000000}_{1:00}_{2,14}_{3:0000000000}", b.Parameter.MaxHitPoint, b.MstUnit.Job, b.Code, b.ID);
		return aStr.CompareTo(bStr);
	}

	private int CompareByAttack(Unit a, Unit b)
	{
		var aStr = string.Format("{0:0000000}_{1:00}_{2,14}_{3:0000000000}", a.Parameter.Attack, a.MstUnit.Job, a.Code, a.ID);
		var bStr = string.Format("{0:0000000}_{1:00}_{2,14}_{3:0000000000}", b.Parameter.Attack, b.MstUnit.Job, b.Code, b.ID);
		return aStr.CompareTo(bStr);
	}

	private int CompareByJob(Unit a, Unit b)
	{
		// Job comes first, then code, level and ID.
		var aStr = string.Format("{0:00}_{1,14}_{2:0000}_{3:0000000000}", a.MstUnit.Job, a.Code, a.Level, a.ID);
		var bStr = string.Format("{0:00}_{1,14}_{2:0000}_{3:0000000000}", b.MstUnit.Job, b.Code, b.Level, b.ID);
		return aStr.CompareTo(bStr);
	}

	private int CompareByElement(Unit a, Unit b)
	{
		// Element comes first, then job, code, level and ID.
		var aStr = string.Format("{0:00}_{1:00}_{2,14}_{3:0000}_{4:0000000000}", a.MstUnit.ElementType, a.MstUnit.Job, a.Code, a.Level, a.ID);
		var bStr = string.Format("{0:00}_{1:00}_{2,14}_{3:0000}_{4:0000000000}", b.MstUnit.ElementType, b.MstUnit.Job, b.Code, b.Level, b.ID);
		return aStr.CompareTo(bStr);
	}

	private int CompareByParty(Unit a, Unit b)
	{
		// Party index and order are not padded, and values of 0 or less become 9. So a unit
		// outside a party, e.g. index 0, sorts after units in parties 1 to 8: 2_3_... comes before
		// 9_9_....
		var aStr = string.Format("{0}_{1}_{2:0000000000}",
			a.PartyIndex <= 0 ? 9 : a.PartyIndex,
			a.OrderInParty <= 0 ? 9 : a.OrderInParty,
			a.ID);
		var bStr = string.Format("{0}_{1}_{2:0000000000}",
			b.PartyIndex <= 0 ? 9 : b.PartyIndex,
			b.OrderInParty <= 0 ? 9 : b.OrderInParty,
			b.ID);
		return aStr.CompareTo(bStr);
	}

	private int CompareByExtLevel(Unit a, Unit b)
	{
		// Limit-break count comes first, then level, job, code and ID.
		var aStr = string.Format("{0:00}_{1:0000}_{2:00}_{3,14}_{4:0000000000}", a.ExtLevelCount, a.Level, a.MstUnit.Job, a.Code, a.ID);
		var bStr = string.Format("{0:00}_{1:0000}_{2:00}_{3,14}_{4:0000000000}", b.ExtLevelCount, b.Level, b.MstUnit.Job, b.Code, b.ID);
		return aStr.CompareTo(bStr);
	}
}
