/*
 * Displays one point-reward tier: the target point text and up to four reward icons at fixed
 * positions, with a received marker and gray-out. Awake captures the label's prefab text as a
 * format string, which the PointRewardEntry setter later fills. The setter reads PointUnit, so
 * PointUnit must be assigned before the entry for the unit to appear.
 */
using UnityEngine;

public class RewardRow : BelradorBehaviour
{
	private const int displayItemSize = 4;

	/// <summary>
	/// One local position per icon slot, 100 units apart; indices 0 to 3 match displayItemSize.
	/// </summary>
	private static readonly Vector3[] iconPos = new Vector3[]
	{
		new Vector3(70, 3, 0),
		new Vector3(170, 3, 0),
		new Vector3(270, 3, 0),
		new Vector3(370, 3, 0)
	};

	[SerializeField]
	[AssertNotNull]
	private UISprite m_getIcon;

	[SerializeField]
	[AssertNotNull]
	private UISprite[] m_grayOut;

	[SerializeField]
	[AssertNotNull]
	private UILabel m_targetPoint;

	private PointRewardEntry m_pointRewardEntry;
	private string m_formatTargetPoint;

	public string PointUnit
	{
		get;
		set;
	}

	public PointRewardEntry PointRewardEntry
	{
		get
		{
			return this.m_pointRewardEntry;
		}
		set
		{
			this.m_pointRewardEntry = value;
			// The get icon is only hidden here, never shown, so for received entries its state
			// comes from the prefab.
			if (!this.m_pointRewardEntry.Received)
			{
                this.m_getIcon.gameObject.SetActive(false);
			}
			// {0} is AchievePoint and {1} is PointUnit; for example, a format of "{0}{1}" with 500
			// and "pt" gives "500pt".
			this.m_targetPoint.text = string.Format(m_formatTargetPoint, this.m_pointRewardEntry.AchievePoint.ToString(), this.PointUnit);
			int num = 0;
			// Handles at most four rewards and stops early at the array's length; an entry with
			// six rewards shows only the first four.
			while (num < 4)
			{
				if (this.m_pointRewardEntry.PointRewards.Length == num)
				{
					break;
				}
				this.SetItemIcon(num);
                if (this.m_pointRewardEntry.Received)
                {
                    this.m_grayOut[num].gameObject.SetActive(true);
                }
				num++;
			}
		}
	}

	protected override void Awake()
	{
		base.Awake();
		this.m_formatTargetPoint = this.m_targetPoint.text;
	}

	private void SetItemIcon(int index)
	{
		if (index >= 4)
		{
			return;
		}
		int rewardType = this.m_pointRewardEntry.PointRewards[index].RewardType;
		// Types 1 to 3 and 8 to 11 get an item icon with a count, types 5 and 6 one without a
		// count, type 4 a weapon icon and type 7 a unit icon; any other type adds nothing.
		switch (rewardType)
		{
		case 1:
		case 2:
		case 3:
		case 8:
		case 9:
		case 10:
		case 11:
			this.CreateItemIcon(index, true);
			break;
		case 4:
			this.CreateWeaponIcon(index);
			break;
		case 5:
		case 6:
			this.CreateItemIcon(index, false);
			break;
		case 7:
			this.CreateUnitIcon(index);
			break;
		}
	}

	private void CreateWeaponIcon(int index)
	{
        MstItem item = MstItem.FindByCode(this.m_pointRewardEntry.PointRewards[index].RewardCode);
        Weapon weapon = new Weapon(item.Code, item.ElementType);
        // Weapon and unit icons are parented to the row, have touch disabled, and are placed at
        // the slot position with unit scale.
        GameObject icon_object = ItemIcon.CreateInstance(weapon, base.gameObject, IconBase.DISP_TYPE.LV);
		icon_object.transform.parent = this.transform;
		ItemIcon icon = icon_object.GetComponent<ItemIcon>();
		icon.DisableTouch = true;
		icon_object.transform.localPosition = RewardRow.iconPos[index];
		icon_object.transform.localScale = Vector3.one;
	}

	private void CreateUnitIcon(int index)
	{
		MstUnit a_data = MstUnit.FindByCode(this.m_pointRewardEntry.PointRewards[index].RewardCode);
		Unit unit = new Unit(0, a_data.Code, a_data.ElementType, a_data.Rarity, 1);
		GameObject obj = UnitIcon.CreateInstance(unit, null, base.gameObject, IconBase.DISP_TYPE.LV);
		obj.transform.parent = this.transform;
		UnitIcon component = obj.GetComponent<UnitIcon>();
		component.DisableTouch = true;
		obj.transform.localPosition = RewardRow.iconPos[index];
		obj.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// The texture comes from the reward item built from the type and code; the count is set only
	/// when setNum is true.
	/// </summary>
	private void CreateItemIcon(int index, bool setNum = true)
	{
		ItemIcon itemIcon = ItemIcon.CreateItemIcon(base.transform.gameObject);
        itemIcon.IconTexture = Reward.CreateRewardItem(
                this.m_pointRewardEntry.PointRewards[index].RewardType,
                this.m_pointRewardEntry.PointRewards[index].RewardCode).IconTexture;
		itemIcon.DisableTouch = true;
		if (setNum)
		{
			itemIcon.SetNumber(this.m_pointRewardEntry.PointRewards[index].RewardNum);
		}
		GameObject gameObject = itemIcon.gameObject;
		gameObject.transform.localPosition = RewardRow.iconPos[index];
	}
}
