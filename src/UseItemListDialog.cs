/*
 * Item-use list dialog: groups items by item code and shows one frame per code with its count and
 * a unit, plus an OK button. Open fills the grid through SetChild, then wires OK to hide and
 * destroy the dialog before calling okFunc. A frame's action hides the dialog without destroying
 * it and then calls useFunc.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// ItemListのダイアログ。
/// </summary>
public class UseItemListDialog : CommonDialogBase
{
    [SerializeField]
    private UIButton m_okButton;

    [SerializeField]
    private GameObject m_ItemFrame;
    [SerializeField]
    private UIGrid m_Grid;
    [SerializeField]
    private UIScrollView m_View;

    private ItemListInfo[] m_itemlist;
    /// <summary>
    /// ダイアログを開く
    /// </summary>
    public static UseItemListDialog Open(GameObject go, string title, string description, ref Unit unit
                                           , Item[] item, Action okFunc ,Action useFunc)
    {
        var prefab = Resources.Load<GameObject>("UI/Common/Dialog/UseItemListDialog");
        var gameObject = Instantiate(prefab) as GameObject;
        var dialog = gameObject.GetComponent<UseItemListDialog>();
        dialog.Title = title;
        dialog.Description = description;
        // unit is passed on by value here; SetChild forwards its own parameter to each frame by
        // ref.
        dialog.SetChild(unit, item, useFunc);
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
    public void SetChild(Unit unit, Item[] item, Action usefunc)
    {
        m_itemlist = this.CreateItemListInfo(item);
        foreach (var itemlist in m_itemlist)
        {
            // Each row is a copy of the m_ItemFrame template, activated and added to the grid,
            // which is repositioned after every row.
            var prefab = Instantiate(m_ItemFrame) as GameObject;
            var frame = prefab.GetComponent<ItemUseDialogFrame>();
            prefab.SetActive(true);

            frame.SetData(ref unit, itemlist.Item, itemlist.Count,
            () => {
                // The row sound checks the OK button's SoundEffect, not the frame's.
                if (m_okButton.gameObject.GetComponent<SoundEffect>() == null)
                {
                    SoundManager.Instance.PlaySE(SoundManager.SE_02);
                }
                // Passing false to Hide keeps the dialog object after hiding, unlike OK.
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
        // Drag amount 0, 0 returns the scroll view to its start once all rows are in.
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
            // The first item for each code is kept as the row's Item; Count starts at 0 and each
            // item adds one, so codes X, X, Y give X twice and Y once.
            if (!party.ContainsKey(item.MstItemCode))
            {
                party.Add(item.MstItemCode, new ItemListInfo(item));
            }

            var sample = party[item.MstItemCode];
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
