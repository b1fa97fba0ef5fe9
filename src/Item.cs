using System;
using UnityEngine;

/// <summary>
/// 所持アイテム1つ。サーバのアイテムID とアイテムマスタのコードを持ち、マスタ（MstItem）を
/// 引いてアイコンに描かれる。オーパーツはスキルコードも持つ。
/// </summary>
public class Item : IIconSource, IIconTexture
{
	/// <summary>
	/// アイテムの種類（ItemType）。The first five carry the same numbers as MstItem.Type; EVOLUTION
	/// marks an evolution material shown as an item, whose icon shows its "+" label.
	/// </summary>
	public enum TYPE
	{
		ITEM = (int)global::MstItem.Type.Item,
		OOPARTS = (int)global::MstItem.Type.Ooparts,
		WEAPON = (int)global::MstItem.Type.Weapon,
		ACCESSORY = (int)global::MstItem.Type.Accessory,
		PRINCESS_PARTS = (int)global::MstItem.Type.PrincessParts,
		EVOLUTION = 6,
	}

	/// <summary>
	/// 空の枠。Slots hold this shared instance instead of null and are compared with it by
	/// reference; its Id is -1 and it has no master code.
	/// </summary>
	public static readonly Item NULL_ITEM = new Item { Id = -1 };

	private int m_id;

	private string m_mstItemCode;

	private int m_itemType;

	private int m_lv;

	private string m_mstSkillCode;

	private string m_mstSkillCode2;

	/// <summary>
	/// Looked up by MstItemCode on first read and then cached; derived classes may set their own
	/// master here (AccessoryCategory does).
	/// </summary>
	protected MstItem m_mstItem;

	private MstSkill m_mstSkill;

	private MstSkill m_mstSkill2;

	public Item()
	{
	}

	/// <summary>
	/// サーバのアイテムID
	/// </summary>
	public int Id
	{
		get { return m_id; }
		set { m_id = value; }
	}

	/// <summary>
	/// アイテムマスタのコード。Setting it drops the cached master.
	/// </summary>
	public string MstItemCode
	{
		get { return m_mstItemCode; }
		set
		{
			m_mstItemCode = value;
			m_mstItem = null;
		}
	}

	/// <summary>
	/// アイテムの種類（TYPE の値）。Only what the creator set; 0 when nobody set it.
	/// </summary>
	public int ItemType
	{
		get { return m_itemType; }
		set { m_itemType = value; }
	}

	public int Lv
	{
		get { return m_lv; }
		set { m_lv = value; }
	}

	/// <summary>
	/// オーパーツの効果スキルのコード。Setting it drops the cached skill.
	/// </summary>
	public string MstSkillCode
	{
		get { return m_mstSkillCode; }
		set
		{
			m_mstSkillCode = value;
			m_mstSkill = null;
		}
	}

	/// <summary>
	/// オーパーツのサポート効果スキルのコード。null when the ooparts has none.
	/// </summary>
	public string MstSkillCode2
	{
		get { return m_mstSkillCode2; }
		set
		{
			m_mstSkillCode2 = value;
			m_mstSkill2 = null;
		}
	}

	public MstItem MstItem
	{
		get
		{
			if (m_mstItem == null)
			{
				m_mstItem = global::MstItem.FindByCode(m_mstItemCode);
			}
			return m_mstItem;
		}
	}

	/// <summary>
	/// 効果スキルのマスタ。null without a skill code.
	/// </summary>
	public MstSkill MstSkill
	{
		get
		{
			if (m_mstSkill == null && m_mstSkillCode != null)
			{
				m_mstSkill = global::MstSkill.FindByCode(m_mstSkillCode);
			}
			return m_mstSkill;
		}
	}

	/// <summary>
	/// サポート効果スキルのマスタ。null without a second skill code.
	/// </summary>
	public MstSkill MstSkill2
	{
		get
		{
			if (m_mstSkill2 == null && m_mstSkillCode2 != null)
			{
				m_mstSkill2 = global::MstSkill.FindByCode(m_mstSkillCode2);
			}
			return m_mstSkill2;
		}
	}

	/// <summary>
	/// 別のアイテムかどうか。Two items are the same when their Id and master code are; for example
	/// NULL_ITEM and a copy of it with Id -1 and no code count as equal.
	/// </summary>
	public bool NotEqual(Item other)
	{
		if (other == null)
		{
			return true;
		}
		return m_id != other.m_id || m_mstItemCode != other.m_mstItemCode;
	}

	/* IIconTexture */

	public Texture IconTexture
	{
		get { return MstItem.IconTexture; }
	}

	/* IIconSource */

	public int ElementType
	{
		get { return MstItem.ElementType; }
	}

	public int Rarity
	{
		get { return MstItem.Rarity; }
	}

	public int Level
	{
		get { return m_lv; }
	}

	public int Job
	{
		get { return MstItem.Job; }
	}

	public int Attack
	{
		get { return 0; }
	}

	public int Hp
	{
		get { return 0; }
	}

	public int Cost
	{
		get { return MstItem.Cost; }
	}

	public bool IsProtected
	{
		get { return false; }
	}

	public override string ToString()
	{
		return string.Format("[Item: id={0}, mst_item_code={1}, item_type={2}, lv={3}, mst_skill_code={4}, mst_skill_code2={5}]", m_id, m_mstItemCode, m_itemType, m_lv, m_mstSkillCode, m_mstSkillCode2);
	}
}
