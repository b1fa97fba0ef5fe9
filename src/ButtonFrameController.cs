/*
 * Wraps an ItemIcon as a selectable button frame. Assigning Item fills the icon, the name and the
 * tooltip text, and routes the icon's press and click back here. A click is forwarded to
 * OnItemSelect, and holding a press shows the tooltip until release.
 */
using System;
using UnityEngine;

public class ButtonFrameController : MonoBehaviour
{
    [SerializeField] private ItemIcon m_itemIcon;
    [SerializeField] private UILabel m_name;
    [SerializeField] private UISprite m_selected;
    [SerializeField] private UIWidget m_toolTip;
    [SerializeField] private UILabel m_toolTipLabel;

    private bool m_isSelected;

    public System.Action<ButtonFrameController> OnItemSelect;

    public Item Item
    {
        // The as cast returns null when the icon's source is not an Item.
        get => m_itemIcon.IconSource as Item;
        set
        {
            m_itemIcon.IconSource = value;
            m_itemIcon.OnPressFunc = OnPress;
            m_itemIcon.OnClickFunc = OnClick;
            NGUIUtility.AddDepth(m_itemIcon.gameObject, 10);
            // Reads value.MstItem.Name, so the assigned Item must not be null.
            m_name.text = value.MstItem.Name;
            m_toolTipLabel.text = value.MstItem.Name;
        }
    }

    public bool IsSelected
    {
        get => m_isSelected;
        set
        {
            m_isSelected = value;
            // The selection sprite's active state follows IsSelected on every set.
            NGUITools.SetActive(m_selected.gameObject, m_isSelected);
        }
    }

    private void Awake()
	{		
	}

    private void Start()
    {
    }

    private void OnClick()
    {
        Debug.Log("button frame click");
        OnItemSelect?.Invoke(this);
    }

    private void OnPress(bool isDown)
    {
        if (isDown)
        {   
            m_toolTip.gameObject.SetActive(true);
        } else
        {
            m_toolTip.gameObject.SetActive(false);
        }
    }
}
