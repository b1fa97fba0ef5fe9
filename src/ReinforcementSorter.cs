/*
 * Sorts a copy of a Reinforcement array by the selected field and direction, and provides labels
 * for both. Each comparison formats every element into a padded string key, leading with the sort
 * field and followed by tie-breakers, then compares the strings. Zero padding keeps string order
 * equal to numeric order for non-negative values that fit their width. Sort captures the server
 * time once, so every date key uses the same instant.
 */
using System;
using Belrador.System.Exception;
using Belrador.System;

public class ReinforcementSorter : SorterBase<Reinforcement>
{
    /// <summary>
    /// These int values are stored by ReinforcementSortField and read back through TargetField.
    /// </summary>
    public enum Field : int
    {
        Rarity      = 1,
        Date        = 2,
        Level       = 3,
        HP          = 4,
        Attack      = 5,
        Job         = 6,
        ElementType = 7,
    }
    
    private DateTime m_now;
    
    public override string SortFieldString
    {
        get{
            switch( (Field)TargetField ){
            case Field.Rarity:      return "レア度";
            case Field.Date:        return "プレイ順";
            case Field.Level:       return "レベル";
            case Field.HP:          return "HP";
            case Field.Attack:      return "攻撃力";
            case Field.Job:         return "職業";
            case Field.ElementType: return "属性";
            // An unknown field throws instead of returning a label.
            default:    throw new ApplicationError("未定義のソート対象フィールド：" + TargetField);
            }
        }
    }
    
    public override string SortDirString
    {
        get{
            switch( (Sorter.Direction)SortDirection ){
            case Sorter.Direction.ASC:  return "昇順";
            case Sorter.Direction.DESC: return "降順";
            default:             throw new ApplicationError("未定義のソート方向：" + SortDirection);
            }
        }
    }
        
    public override Reinforcement[] Sort(Reinforcement[] original)
    {
        // Sort captures the time once, so elapsed times stay consistent for every comparison in
        // this sort.
        m_now = ServerDate.Now;
        
        // The input array is left untouched. An empty input yields an empty result.
        Reinforcement[] result = new Reinforcement[original.Length];
        Array.Copy(original, result, original.Length);
        
        Comparison<Reinforcement> compareFunc = null;
        switch( (Field)TargetField ){
        case Field.Rarity:      compareFunc = new Comparison<Reinforcement>(CompareByRarity);      break;
        case Field.Date:        compareFunc = new Comparison<Reinforcement>(CompareByDate);        break;
        case Field.Level:       compareFunc = new Comparison<Reinforcement>(CompareByLevel);       break;
        case Field.HP:          compareFunc = new Comparison<Reinforcement>(CompareByHp);          break;
        case Field.Attack:      compareFunc = new Comparison<Reinforcement>(CompareByAttack);      break;
        case Field.Job:         compareFunc = new Comparison<Reinforcement>(CompareByJob);         break;
        case Field.ElementType: compareFunc = new Comparison<Reinforcement>(CompareByElement);     break;
        default:    throw new ApplicationError("未定義のソートフィールド：" + TargetField);
        }
        
        if(SortDirection == (int)Sorter.Direction.DESC) {
            // Descending negates the whole comparison, so the tie-breakers reverse too. For
            // example, among equal keys the higher user id comes first.
            Array.Sort(result, (a, b) => { return compareFunc(a, b) * -1; });
        } else {
            Array.Sort(result, compareFunc);
        }
        
        return result;
    }
    
    private int CompareByRarity(Reinforcement a, Reinforcement b)
    {
        // For example, rarity 5 gives "05" and rarity 12 gives "12", so 5 sorts before 12 instead
        // of after it. Job and element follow, then the unit code right-aligned in 14 characters,
        // then level and user id.
        var keyA = string.Format("{0:00}_{1:00}_{2:0}_{3,14}_{4:0000}_{5:0000000000}",
                                 a.MstUnit.Rarity, a.MstUnit.Job, a.MstUnit.ElementType, a.MstUnitCode, a.UnitLv, a.UserId);
        var keyB = string.Format("{0:00}_{1:00}_{2:0}_{3,14}_{4:0000}_{5:0000000000}",
                                 b.MstUnit.Rarity, b.MstUnit.Job, b.MstUnit.ElementType, b.MstUnitCode, b.UnitLv, b.UserId);
        return keyA.CompareTo(keyB);
    }
    
    private int CompareByDate(Reinforcement a, Reinforcement b)
    {
        // A smaller elapsed time means a more recent action, so ascending order puts the most
        // recent first. Nineteen digits is the width of the largest long, so any non-negative tick
        // count keeps numeric order.
        var spanA = a.GetElapsedTimeAtLastAction(m_now).Ticks;
        var spanB = b.GetElapsedTimeAtLastAction(m_now).Ticks;
        
        var keyA = string.Format("{0:0000000000000000000}_{1:0000000000}", spanA, a.UserId);
        var keyB = string.Format("{0:0000000000000000000}_{1:0000000000}", spanB, b.UserId);
        return keyA.CompareTo(keyB);
    }
    
    private int CompareByLevel(Reinforcement a, Reinforcement b)
    {
        // Level leads, and job, element, code, level and user id break ties.
        var keyA = string.Format("{0:0000}_{1:00}_{2:0}_{3,14}_{4:0000}_{5:0000000000}",
                                 a.UnitLv, a.MstUnit.Job, a.MstUnit.ElementType, a.MstUnitCode, a.UnitLv, a.UserId);
        var keyB = string.Format("{0:0000}_{1:00}_{2:0}_{3,14}_{4:0000}_{5:0000000000}",
                                 b.UnitLv, b.MstUnit.Job, b.MstUnit.ElementType, b.MstUnitCode, b.UnitLv, b.UserId);
        return keyA.CompareTo(keyB);
    }
    
    private int CompareByHp(Reinforcement a, Reinforcement b)
    {
        // Seven digits keep numeric order for values up to 9,999,999.
        var keyA = string.Format("{0:0000000}_{1:00}_{2:0}_{3,14}_{4:0000}_{5:0000000000}",
                                 a.Hp, a.MstUnit.Job, a.MstUnit.ElementType, a.MstUnitCode, a.UnitLv, a.UserId);
        var keyB = string.Format("{0:0000000}_{1:00}_{2:0}_{3,14}_{4:0000}_{5:0000000000}",
                                 b.Hp, b.MstUnit.Job, b.MstUnit.ElementType, b.MstUnitCode, b.UnitLv, b.UserId);
        return keyA.CompareTo(keyB);
    }
    
    private int CompareByAttack(Reinforcement a, Reinforcement b)
    {
        // Attack uses the same seven-digit width and tie-breakers as HP.
        var keyA = string.Format("{0:0000000}_{1:00}_{2:0}_{3,14}_{4:0000}_{5:0000000000}",
                                 a.Attack, a.MstUnit.Job, a.MstUnit.ElementType, a.MstUnitCode, a.UnitLv, a.UserId);
        var keyB = string.Format("{0:0000000}_{1:00}_{2:0}_{3,14}_{4:0000}_{5:0000000000}",
                                 b.Attack, b.MstUnit.Job, b.MstUnit.ElementType, b.MstUnitCode, b.UnitLv, b.UserId);
        return keyA.CompareTo(keyB);
    }
    
    private int CompareByJob(Reinforcement a, Reinforcement b)
    {
        // This key omits rarity and leads with job, then element.
        var keyA = string.Format("{0:00}_{1:0}_{2,14}_{3:0000}_{4:0000000000}",
                                 a.MstUnit.Job, a.MstUnit.ElementType, a.MstUnitCode, a.UnitLv, a.UserId);
        var keyB = string.Format("{0:00}_{1:0}_{2,14}_{3:0000}_{4:0000000000}",
                                 b.MstUnit.Job, b.MstUnit.ElementType, b.MstUnitCode, b.UnitLv, b.UserId);
        return keyA.CompareTo(keyB);
    }
    
    private int CompareByElement(Reinforcement a, Reinforcement b)
    {
        // Element leads here, padded to two digits, with job second.
        var keyA = string.Format("{0:00}_{1:00}_{2,14}_{3:0000}_{4:0000000000}",
                                 a.MstUnit.ElementType, a.MstUnit.Job, a.MstUnitCode, a.UnitLv, a.UserId);
        var keyB = string.Format("{0:00}_{1:00}_{2,14}_{3:0000}_{4:0000000000}",
                                 b.MstUnit.ElementType, b.MstUnit.Job, b.MstUnitCode, b.UnitLv, b.UserId);
        return keyA.CompareTo(keyB);
    }
}
