/*
 * Fills one prize row from a BoxContent.GachaList by choosing name text and icon from Prize_type,
 * then writes the counter "(Num/Max)". Item, weapon, special mix, unit and evolve material types
 * look up master data by Prize_code. Gold and crystal put Num into the name text, and type 3 maps
 * five element codes to fixed names and icons. Type 5 only logs an error. Any unmatched type or
 * element code leaves the name text null, while the counter is still written.
 */
using System.Linq;

using UnityEngine;
using Belrador.System.API;

public class BoxGachaList : MonoBehaviour
{
	[SerializeField]
	private UILabel m_NameText = null;
	[SerializeField]
	private UILabel m_Number = null;
	[SerializeField]
	private GameObject m_Icon;

	public void SetData(BoxContent.GachaList list)
	{
		string text = null;

		int prizeType = list.Prize_type;
        int num = list.Num;
        string code = list.Prize_code;

        if (prizeType == 1) {
            //ゴールド
            text = string.Format ("{0}ゴールド", num);

            var itemIcon = ItemIcon.CreateItemIcon (m_Icon);
            itemIcon.IconTexture = OtherItem.Gold.IconTexture;
            itemIcon.DisableTouch = true;
        } else if (prizeType == 2) {
            //アイテム
            var item = MstItem.FindByCode(code);
            text = string.Format ("{0}", item.Name);

            var itemIcon = ItemIcon.CreateItemIcon (m_Icon);
            itemIcon.IconTexture = item.IconTexture;
            itemIcon.DisableTouch = true;
        } else if (prizeType == 3) {
            //属性玉
            var itemIcon = ItemIcon.CreateItemIcon (m_Icon);
            itemIcon.DisableTouch = true;

            // Codes are matched as exact lowercase strings; any other code leaves both the text
            // and the icon texture unset.
            if ("fire" == code) {
                text = "火のかけら";
                itemIcon.IconTexture = OtherItem.ElementFire.IconTexture;
            } else if ("water" == code) {
                text = "水のかけら";
                itemIcon.IconTexture = OtherItem.ElementWater.IconTexture;
            } else if ("thunder" == code) {
                text = "雷のかけら";
                itemIcon.IconTexture = OtherItem.ElementThunder.IconTexture;
            } else if ("light" == code) {
                text = "光のかけら";
                itemIcon.IconTexture = OtherItem.ElementLight.IconTexture;
            } else if ("dark" == code) {
                text = "闇のかけら";
                itemIcon.IconTexture = OtherItem.ElementDark.IconTexture;
            }
        } else if (prizeType == 4) {
            //武器
            var item = MstItem.FindByCode(code);
            text = string.Format ("{0}", item.Name);

            // Builds a display-only weapon from the master code and element so the icon can show
            // its level.
            var weapon = new Weapon(item.Code, item.ElementType);

            var instance = ItemIcon.CreateInstance(weapon, m_Icon, IconBase.DISP_TYPE.LV);
            // Reparents under the icon slot and resets local position and scale so the icon sits
            // at the slot's origin at unit size.
            instance.transform.parent = m_Icon.transform;
            instance.transform.localPosition = Vector3.zero;
            instance.transform.localScale = Vector3.one;
        } else if (prizeType == 5) {
            //オーパーツ
            Debug.LogError ("ガチャ（オーパーツ）");
        } else if (prizeType == 6) {
            //スペシャルミックス
            var item = MstItem.FindByCode(code);
            text = string.Format ("{0}", item.Name);

            var itemIcon = ItemIcon.CreateItemIcon (m_Icon);
            itemIcon.IconTexture = item.IconTexture;
            itemIcon.DisableTouch = true;
        } else if (prizeType == 7) {
            //ユニット
            var mstUnit = MstUnit.FindByCode(code);
            text = string.Format ("{0}", mstUnit.FullName);

            // Builds a display-only unit from master code, element and rarity for the icon.
            var unit = new Unit(0, mstUnit.Code, mstUnit.ElementType, mstUnit.Rarity, 1);
            // The icon is created against the row object and then moved under the icon slot below.
            var instance = UnitIcon.CreateInstance(unit, null, gameObject, IconBase.DISP_TYPE.LV);
            instance.transform.parent = m_Icon.transform;
            instance.transform.localPosition = Vector3.zero;
            instance.transform.localScale = Vector3.one;
        } else if (prizeType == 8) {
            //クリスタル
            text = string.Format ("{0}クリスタル", num);

            var itemIcon = ItemIcon.CreateItemIcon (m_Icon);
            itemIcon.IconTexture = OtherItem.Crystal.IconTexture;
            itemIcon.DisableTouch = true;

        } else if (prizeType == 9) {
            //覚醒素材
            var evo = MstEvolveMaterial.FindByCode(code);
            text = evo.Name;

            var itemIcon = ItemIcon.CreateItemIcon(m_Icon);
            itemIcon.IconTexture = evo.IconTexture;
            itemIcon.DisableTouch = true;
        }

        m_NameText.text = text;
        // Example: Num 2 and Max 3 give "(2/3)".
        m_Number.text = string.Format ("({0}/{1})", list.Num, list.Max);
	}
}
