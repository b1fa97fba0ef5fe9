using System;
using UnityEngine;

/// <summary>
/// 一覧の1行（アイテムボックス・アイテムショップ・メッセージボックス）。アイコン・名前・説明・
/// 個数または値段と、決定ボタンを出す。ボタンを押すと OnSubmit にこの行を渡す。
/// </summary>
public class ItemFrameController : MonoBehaviour
{
	/// <summary>
	/// 行の種類。ItemBox shows the count, ItemShop the price and the sold-out mark, MessageBox
	/// neither.
	/// </summary>
	public enum FrameTypeEnum
	{
		ItemBox,
		ItemShop,
		MessageBox,
	}

	[SerializeField]
	private ItemIcon m_icon;

	[SerializeField]
	private UILabel m_nameLabel;

	[SerializeField]
	private UILabel m_descriptionLabel;

	[SerializeField]
	private UILabel m_countLabel;

	[SerializeField]
	private UILabel m_priceLabel;

	[SerializeField]
	private UIButton m_submitButton;

	[SerializeField]
	private UILabel m_submitButtonLabel;

	[SerializeField]
	private GameObject m_soldOut;

	[SerializeField]
	private GameObject m_grayout;

	private IListItem m_item;

	private FrameTypeEnum m_frameType = FrameTypeEnum.ItemBox;

	private bool m_isGrayout;

	private string m_submitButtonText;

	/// <summary>
	/// The row is redrawn in the next Update after a change, once for any number of changes.
	/// </summary>
	private bool m_invalidate;

	void Awake()
	{
		EventDelegate.Set(m_submitButton.onClick, OnSubmitClick);
	}

	void Update()
	{
		if (m_invalidate)
		{
			m_invalidate = false;
			Draw();
		}
	}

	/// <summary>
	/// 表示する行の中身
	/// </summary>
	public IListItem Item
	{
		get { return m_item; }
		set
		{
			m_item = value;
			m_invalidate = true;
		}
	}

	public FrameTypeEnum FrameType
	{
		get { return m_frameType; }
		set
		{
			m_frameType = value;
			m_invalidate = true;
		}
	}

	/// <summary>
	/// 済んだ行として暗く出す。The button still works; what it does is the owner's choice.
	/// </summary>
	public bool IsGrayout
	{
		get { return m_isGrayout; }
		set
		{
			m_isGrayout = value;
			m_invalidate = true;
		}
	}

	/// <summary>
	/// 決定ボタンの文字。null keeps the prefab's text.
	/// </summary>
	public string SubmitButtonText
	{
		get { return m_submitButtonText; }
		set
		{
			m_submitButtonText = value;
			m_invalidate = true;
		}
	}

	/// <summary>
	/// 決定ボタンを押した時に呼ばれる
	/// </summary>
	public Action<ItemFrameController> OnSubmit { get; set; }

	/// <summary>
	/// 決定ボタンの処理
	/// </summary>
	public void OnSubmitClick()
	{
		if (m_item == null || !m_item.CanSubmit)
		{
			return;
		}
		if (OnSubmit != null)
		{
			OnSubmit(this);
		}
	}

	private void Draw()
	{
		if (m_item == null)
		{
			return;
		}

		m_nameLabel.text = m_item.Name;
		m_descriptionLabel.text = m_item.Description;

		bool hasIcon = (m_item.IconSource != null);
		m_icon.gameObject.SetActive(hasIcon);
		if (hasIcon)
		{
			m_icon.IconSource = m_item.IconSource;
		}

		m_countLabel.gameObject.SetActive(m_frameType != FrameTypeEnum.MessageBox);
		m_countLabel.text = string.Format("×{0}", m_item.Count);

		m_priceLabel.gameObject.SetActive(m_frameType == FrameTypeEnum.ItemShop);
		m_priceLabel.text = m_item.Price.ToString();

		var shopItem = m_item as ShopItem;
		m_soldOut.SetActive(m_frameType == FrameTypeEnum.ItemShop && shopItem != null && shopItem.SoldOut);

		m_grayout.SetActive(m_isGrayout);

		if (m_submitButtonText != null)
		{
			m_submitButtonLabel.text = m_submitButtonText;
		}
		m_submitButton.isEnabled = m_item.CanSubmit;
	}
}
