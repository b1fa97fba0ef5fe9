/*
 * Shows a list of items grouped by item code, one frame per distinct code with its count, plus an
 * OK button. Open instantiates the prefab, fills the grid through SetChild, then wires OK to hide
 * and destroy the dialog before calling okFunc. Each row's action hides the dialog without
 * destroying it and then calls useFunc.
 */
using System;

using UnityEngine;
using System.Linq;

/// <summary>
/// ItemListのダイアログ。
/// </summary>
public class APRecoveryDialog : CommonDialogBase
{
    [SerializeField]
    private UIButton m_okButton;

    [SerializeField]
    private GameObject m_ApFrame;
    [SerializeField]
    private UIGrid m_Grid;
    [SerializeField]
    private UIScrollView m_View;

    /// <summary>
    /// Grouped rows built by SetChild, one entry per distinct item code.
    /// </summary>
    private ItemListInfo[] m_itemlist;
    /// <summary>
    /// ダイアログを開く
    /// </summary>
    public static APRecoveryDialog Open(GameObject go, string title, string description,
                                           Item[] item, Action okFunc ,Action useFunc)
    {
        var prefab = Resources.Load<GameObject>("UI/Common/Dialog/APRecoveryDialog");
        var gameObject = Instantiate(prefab) as GameObject;
        var dialog = gameObject.GetComponent<APRecoveryDialog>();
        dialog.Title = title;
        dialog.Description = description;
        dialog.SetChild(item,useFunc);
        // isDestroy is true, so OK removes the dialog object once it is hidden.
        dialog.SetOkClicked( () =>{ if (okFunc != null) okFunc();}, true);
        gameObject.MoveToTop();
        return dialog;
    }

    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Okコールバックを設定します
    /// </summary>
    public void SetOkClicked(EventDelegate.Callback callback, bool isDestroy = false)
    {
        EventDelegate.Set(m_okButton.onClick, () => {
            // The click sound is played here only when the button carries no SoundEffect component
            // of its own.
            if (m_okButton.gameObject.GetComponent<SoundEffect>() == null)
            {
                SoundManager.Instance.PlaySE(SoundManager.SE_02);
            }
            Hide(() =>
            {
                if (callback != null)
                {
                    callback();
                }
            }, isDestroy);
        });
    }

    /// <summary>
    /// 子要素を設定する
    /// </summary>
    public void SetChild(Item[] item, Action usefunc)
    {
        m_itemlist = this.CreateItemListInfo(item);
        foreach (var itemlist in m_itemlist)
        {
            var prefab = Instantiate(m_ApFrame) as GameObject;
            var frame = prefab.GetComponent<ItemAPDialogFrame>();
            prefab.SetActive(true);

            // Rows use the OK button's SoundEffect check for their sound, and pass false to Hide
            // so the dialog is hidden but kept.
            frame.SetData(itemlist.Item, itemlist.Count,
            () => {
                if (m_okButton.gameObject.GetComponent<SoundEffect>() == null)
                {
                    SoundManager.Instance.PlaySE(SoundManager.SE_02);
                }
                Hide(() =>
                {
                    if (usefunc != null)
                    {
                        usefunc();
                    }
                }, false);
            });
            m_Grid.AddChild(frame.transform);
            frame.transform.localScale = Vector3.one;
            m_Grid.Reposition();
        }
        m_View.UpdateScrollbars();
        // Drag amount 0, 0 returns the scroll view to its start once all rows are laid out.
        m_View.SetDragAmount(0, 0, false);
    }
    /// <summary>
    /// アイテムをアイテムコード毎に纏める
    /// </summary>
    private ItemListInfo[] CreateItemListInfo(Item[] items)
    {
        var party = new System.Collections.Generic.Dictionary<string, ItemListInfo>();
        foreach (var item in items)
        {
            // The first item seen for a code becomes the row's representative; later items with
            // that code only raise the count.
            if (!party.ContainsKey(item.MstItemCode))
            {
                party.Add(item.MstItemCode, new ItemListInfo(item));
            }

            var sample = party[item.MstItemCode];
            // Count starts at 0, so every item adds one, the first included: codes A, B, A give A
            // with count 2 and B with count 1.
            ++sample.Count;
        }
        return party.Values.ToArray();
    }

    private class ItemListInfo
    {
        public Item Item;
        public int Count;

        public ItemListInfo(Item item)
        {
            Item = item;
            Count = 0;
        }
    }
}
