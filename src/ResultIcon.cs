/*
 * Fills one drop slot on the result screen. SetData stores a Drop, and OnCreateIcon must run after
 * it, because it reads that Drop's reward_type to choose an icon texture and count for the
 * serialized ItemIcon. eDropType mirrors Reward.Types so each branch can compare directly against
 * the integer reward_type. Weapon drops take another path: they spawn a new level-display icon as
 * a child, destroy the serialized icon and return early.
 */
using UnityEngine;
using Belrador.System.API.Common.Rewards;

/// <summary>
/// リザルト画面生成時のIconの中身を作成するクラス
/// </summary>
public class ResultIcon : MonoBehaviour
{
    /// <summary>
    /// ドロップの種類（reward_type の値。Reward.Types と同じ番号）
    /// </summary>
    public enum eDropType
    {
        /// <summary>
        /// Each member takes its number from Reward.Types, so casting it to int gives the same
        /// value that reward_type carries.
        /// </summary>
        GOLD = Reward.Types.Gold,                           // ゴールド
        ITEM = Reward.Types.NormalItem,                     // 汎用アイテム
        ELEMENT = Reward.Types.Element,                     // 属性水晶
        WEAPON = Reward.Types.Weapon,                       // 武器
        TREASURE_AUXILIARY = Reward.Types.Ooparts,          // 宝箱（オーパーツ）
        TREASURE_EMBLEM = Reward.Types.Accessory,           // 宝箱（姫アクセサリ）
        TREASURE_UNIT = Reward.Types.Unit,                  // 宝箱（ユニット）
        EVOLVE = Reward.Types.EvolveMaterial,               // 進化素材
        EVENT_POINT = Reward.Types.EventPoint,              // イベントポイント
    }

    /// <summary>
    /// アイテムのIcon
    /// </summary>
    [SerializeField]
    private ItemIcon m_ItemIcon;

    /// <summary>
    /// 個数用のＵＩラベル
    /// </summary>
    [SerializeField]
    private UILabel m_Label;

    /// <summary>
    /// アイテムのデータ
    /// </summary>
    private Drop m_Dorp;

    /// <summary>
    /// アイテムのデータをセット
    /// </summary>
    /// <param name='dorp'>
    /// アイテムの情報
    /// </param>
    public void SetData(Drop dorp)
    {
        // Only stores the reference and draws nothing, so OnCreateIcon must be called afterwards
        // to build the icon from it.
        m_Dorp = dorp;
    }

    /// <summary>
    /// アイテムのIconを生成する
    /// </summary>
    public void OnCreateIcon()
    {
        // アイテム画像の取得
        Texture tex = null;
        
        m_ItemIcon.gameObject.SetActive(true);

        // is_send_box == true:宝箱から取得
        if (m_Dorp.is_send_box == true)
        {
            // The count label is switched on only for drops sent to the box; for other drops it
            // keeps whatever active state it already had.
            m_Label.gameObject.SetActive(true);
        }

        // Each branch compares the int value of one eDropType member with reward_type. A type that
        // matches no branch leaves tex null, and that null is then assigned to the icon.
        if ((int)eDropType.GOLD == m_Dorp.reward_type)
        {
            // ゴールド
            tex = OtherItem.Gold.IconTexture;
            // Gold, element crystals and event points show num on the icon; general items and
            // evolve materials do not.
            m_ItemIcon.SetNumber(m_Dorp.num);
        }
        else if ((int)eDropType.ITEM == m_Dorp.reward_type)
        {
            // 汎用アイテム
            tex = MstItem.FindByCode(m_Dorp.code).IconTexture;
        }
        else if ((int)eDropType.ELEMENT == m_Dorp.reward_type)
        {
            // 属性水晶
            if (MASTER_DATA.STR_ELEMENT_VALUE.FIRE == m_Dorp.code)
            {
                // 炎
                tex = OtherItem.ElementFire.IconTexture;
            }
            else if (MASTER_DATA.STR_ELEMENT_VALUE.WATER == m_Dorp.code)
            {
                // 水
                tex = OtherItem.ElementWater.IconTexture;
            }
            else if (MASTER_DATA.STR_ELEMENT_VALUE.THUNDER == m_Dorp.code)
            {
                // 雷
                tex = OtherItem.ElementThunder.IconTexture;
            }
            else if (MASTER_DATA.STR_ELEMENT_VALUE.LIGHT == m_Dorp.code)
            {
                // 光
                tex = OtherItem.ElementLight.IconTexture;
            }
            else if (MASTER_DATA.STR_ELEMENT_VALUE.DARK == m_Dorp.code)
            {
                // 闇
                tex = OtherItem.ElementDark.IconTexture;
            }
            // Runs even when code matched none of the five elements, so tex stays null but the
            // count is still shown.
            m_ItemIcon.SetNumber(m_Dorp.num);
        }
        else if ((int)eDropType.WEAPON == m_Dorp.reward_type)
        {
            // 武器
            MstItem mt = MstItem.FindByCode(m_Dorp.code);
            // Builds a Weapon from the master-data code and element type so CreateInstance can
            // render it with level display.
            Weapon weapon = new Weapon(mt.Code, mt.ElementType);

            GameObject Gobj = ItemIcon.CreateInstance(weapon, gameObject, IconBase.DISP_TYPE.LV);
            // The new icon is parented here with zero local position and unit scale so it sits
            // where the destroyed icon was.
            Gobj.transform.parent = gameObject.transform;
            Gobj.transform.localPosition = Vector3.zero;
            Gobj.transform.localScale = Vector3.one;
            Gobj.GetComponent<ItemIcon>().DisableTouch = true;
            // The serialized icon is removed and the method returns, so the texture and touch
            // settings at the end are skipped.
            Destroy(m_ItemIcon.gameObject);
            return;
        }
        else if ((int)eDropType.TREASURE_AUXILIARY == m_Dorp.reward_type)
        {
            //オーパーツ
            Debug.LogError("ドロップ宝箱（オーパーツ）");
        }
        else if ((int)eDropType.TREASURE_EMBLEM == m_Dorp.reward_type)
        {
            //姫アクセサリ
            Debug.LogError("ドロップ宝箱（姫アクセサリ）");
        }
        else if ((int)eDropType.TREASURE_UNIT == m_Dorp.reward_type)
        {
            //ユニット
            Debug.LogError("ドロップ宝箱（ユニット）");
        }
        else if ((int)eDropType.EVOLVE == m_Dorp.reward_type)
        {
            // 進化素材
            tex = MstEvolveMaterial.FindByCode(m_Dorp.code).IconTexture;
        }
        else if ((int)eDropType.EVENT_POINT == m_Dorp.reward_type)
        {
            // イベントポイント
            tex = OtherItem.EventPoint.IconTexture;
            m_ItemIcon.SetNumber(m_Dorp.num);
        }

        // Every branch except weapon reaches this line. The treasure-box types only log an error,
        // so they arrive here with tex null.
        m_ItemIcon.IconTexture = tex;
        // Result icons are display-only, so touch is disabled here, as it is on the weapon icon.
        m_ItemIcon.DisableTouch = true;
    }
}
