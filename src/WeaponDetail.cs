/*
 * Popup that shows one weapon's details: a rarity badge per element, illustration, element level,
 * level against max, attack, skill, name, cost, weapon type and rebirth level. Setting WeaponData
 * only marks the view dirty, and the next Update draws it once. Because drawing is deferred, a
 * ButtonDisp set in the same frame is still honored when m_HideButtonObj is hidden. The
 * enhancement buttons hide the back-button objects before leaving for WeaponStrange or
 * WeaponPieceStrange with the weapon, and the piece path restores them when the weapon is already
 * at max level.
 */
using UnityEngine;
using Belrador.System.Exception;

public class WeaponDetail : BelradorUIPopup
{
	/// <summary>
	/// One sprite array per element, where index i is the badge for rarity i+1; only the array
	/// matching the weapon's element shows a badge.
	/// </summary>
	[SerializeField]
	UISprite[] m_badgeFire;
	[SerializeField]
	UISprite[] m_badgeWater;
	[SerializeField]
	UISprite[] m_badgeThunder;
	[SerializeField]
	UISprite[] m_badgeNone;

	//武器イラスト
	[SerializeField]
	private UITexture m_weaponIllust;

	//武器名
	[SerializeField]
	private UILabel m_name;
	[SerializeField]
	private GameObject m_ElementNone;
	//属性画像(炎)
	[SerializeField]
	private GameObject m_elementFire;
	//属性画像(水)
	[SerializeField]
	private GameObject m_elementWater;
	//属性画像(雷)
	[SerializeField]
	private GameObject m_elementThunder;

	//属性レベル(炎)
	[SerializeField]
	private UILabel m_elementFireNumber;
	//属性レベル(水)
	[SerializeField]
	private UILabel m_elementWaterNumber;
	//属性レベル(雷)
	[SerializeField]
	private UILabel m_elementThunderNumber;

	//武器レベル
	[SerializeField]
	private UILabel m_level;
	//武器コスト
	[SerializeField]
	private UILabel m_cost;
	//武器攻撃力
	[SerializeField]
	private UILabel m_attack;

	//スキル名
	[SerializeField]
	private UILabel m_skillName;
	//スキル説明文
	[SerializeField]
	private UILabel m_skillDescription;

	[SerializeField]
	private UISprite m_locked;
	[SerializeField]
	private UISprite m_unlocked;

    //武器タイプ名
    [SerializeField]
    private UILabel m_WeaponType;

    [SerializeField]
    private UILabel m_WeaponRebirth;

	[SerializeField]
	private GameObject[] m_ButtonObj;
	[SerializeField]
	private GameObject[] m_HideButtonObj;

	/// <summary>
	/// Dirty flag set by WeaponData and cleared in Update after drawing.
	/// </summary>
	private bool m_invalidate = false;

	private bool m_ButtonDisp = false;

	public bool ButtonDisp { set {  m_ButtonDisp = value;    } }

	protected override void Awake()
	{
		base.Awake();
	}

	void Start()
	{
		SoundManager.Instance.PlaySE("SE_004");
	}

	void Update ()
	{
		if (m_invalidate)
		{
			DrawWeaponDetail ();
			m_invalidate = false;
		}
	}

	private Weapon m_weapon;
	public Weapon WeaponData
	{
		get
		{
			return m_weapon;
		}
		set
		{
			m_weapon = value;
			m_invalidate = true;
		}
	}

	//
	//武器詳細データを表示する
	//
	public void DrawWeaponDetail ()
	{
		// Element codes are 0 none, 1 fire, 2 water and 3 thunder, as in DispElementLevel. Calling
		// SetBadge for all four codes hides every array that does not match.
		SetBadge(m_badgeFire, 1, m_weapon.ElementType, m_weapon.Rarity);
		SetBadge(m_badgeWater, 2, m_weapon.ElementType, m_weapon.Rarity);
		SetBadge(m_badgeThunder, 3, m_weapon.ElementType, m_weapon.Rarity);
		SetBadge(m_badgeNone, 0, m_weapon.ElementType, m_weapon.Rarity);

		//武器画像表示
		m_weaponIllust.mainTexture = m_weapon.MstItem.Image;

        //属性をレベルを表示
        DispElementLevel(m_weapon.ElementType, m_weapon.ElementLevel);

		//武器レベル表示
		m_level.text = string.Format ("{0}/{1}", m_weapon.Level, m_weapon.MaxLevel);

		//攻撃力表示
		m_attack.text = m_weapon.Attack.ToString();

		//スキル情報をセット
		MstSkill skillInfo ;
		// A missing or empty skill code falls back to MstSkill.NULL instead of a lookup.
		if (m_weapon.Skill == null || m_weapon.Skill == string.Empty)
		{
			skillInfo = MstSkill.NULL;
		}
		else
		{
			skillInfo = MstSkill.FindByCode(m_weapon.Skill);
		}
		//名称とデスクリプション
		m_skillName.text		= skillInfo.Name;
		m_skillDescription.text = skillInfo.Description;

        //名前表示
        m_name.text = m_weapon.MstItem.Name;

		if (!m_ButtonDisp)
		{
			foreach (GameObject obj in m_HideButtonObj)
			{
				obj.SetActive(false);
			}
        }

        m_cost.text = m_weapon.Cost.ToString();

        m_WeaponType.text = MstJob.FindById(m_weapon.MstItem.WeaponType).Name;
        m_WeaponRebirth.text = m_weapon.RebirthLevel.ToString();
	}
	
	//
	//戻るボタン
	//

	public void OnBackButton()
	{
        CommonUIMain.Instance.ExecuteBack();
    }
	
	private void SetBadge(UISprite[] sprites, int targetElementType, int elementType, int rareRank)
	{
		// For example, element 2 with rarity 3 turns on only m_badgeWater[2]. A rarity below 1 or
		// beyond the array length turns on none.
		if (targetElementType != elementType)
		{
			for (int i = 0; i < sprites.Length; ++i)
			{
				NGUITools.SetActive(sprites[i].gameObject, false);
			}

			return;
		}

		for (int i = 0; i < sprites.Length; ++i)
		{
			DebugCommon.Trace(sprites[i].gameObject.name + " : " + (rareRank == (i + 1)));
			NGUITools.SetActive(sprites[i].gameObject, rareRank == (i + 1));
		}
	}

    //属性を表示
    private void DispElementLevel(int elementType, int num)
    {
		// Only the matching element object is activated. Any code other than 0 to 3 throws
		// ApplicationError, which stops the remaining drawing.
		if (m_weapon.ElementType == 0)
		{
			m_ElementNone.SetActive(true);
		}
        //炎だったら
        else if (m_weapon.ElementType == 1)
        {
            //疑似炎を表示
            m_elementFire.SetActive(true);
            //レベルを表示
            m_elementFireNumber.text = num.ToString();
        }
        //水だったら
        else if (m_weapon.ElementType == 2)
        {
            //疑似水を表示
            m_elementWater.SetActive(true);
            //レベルを表示
            m_elementWaterNumber.text = num.ToString();
        }
        //雷だったら
        else if (m_weapon.ElementType == 3)
        {
            //疑似雷を表示
            m_elementThunder.SetActive(true);
            //レベルを表示
            m_elementThunderNumber.text = num.ToString();
        }
        else
        {
			throw new ApplicationError("未定義の属性:" + m_weapon.ElementType);
		}
    }

	private void ShowBackButton()
	{
		// Re-shows the back-button objects, then reapplies the ButtonDisp rule to m_HideButtonObj.
		foreach (GameObject obj in m_ButtonObj)
		{
			obj.SetActive(true);
		}

		if (!m_ButtonDisp)
		{
			foreach (GameObject obj in m_HideButtonObj)
			{
				obj.SetActive(false);
			}
		}
	}

	private void HideBackButton()
	{
		foreach (GameObject obj in m_ButtonObj)
		{
			obj.SetActive(false);
		}
	}

	public void OnWeaponLock()
	{
	}

	public void OnWeaponUnLock()
	{
	}
	
	//
	//カケラ強化ボタン押下
	//
	public void OnPieceStrange()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02);

		HideBackButton();

		// A weapon at max level cannot take piece enhancement. In that case no scene change
		// happens, and the dialog's close callback brings the buttons back.
		if (m_weapon.Level >= m_weapon.MaxLevel)
		{
			OkDialog.Open(gameObject, "かけら強化", "レベルが上限の武器には"+ '\n' + "かけら強化は出来ません。", delegate
			{
				ShowBackButton();
			});
		}
		else
		{
			// The back stack is reset before moving on, and the weapon is passed along to the next
			// scene.
			CommonUIMain.Instance.InitBackButtonStack();
			CommonUIMain.GotoNextScene("WeaponPieceStrange", true, m_weapon);
		}
	}
	

	//
	//武器強化ボタン押下
	//
	public void OnWeaponStrange()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02);

		HideBackButton();
		
		CommonUIMain.Instance.InitBackButtonStack();
		CommonUIMain.GotoNextScene("WeaponStrange", true, m_weapon);
	}


}
