/*
 * Picker for the weapon to strengthen: a paged icon grid of the player's weapons, 54 per page.
 * StartActive enables the object and stores a callback. Start then queues StateInitialize, which
 * Update runs once to fetch the list asynchronously, sort it, draw the first page and finally
 * invoke that callback. Tapping an icon stores the weapon on the owning WeaponPiece and moves to
 * the piece-selection panel. Coming back reruns StateInitialize, which fetches again and restarts
 * at page 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 武器リスト
/// </summary>
public class WeaponPieceBase : MonoBehaviour
{
    private const int WEAPON_DISP_MAX = 54;  // 一度に表示する武器の数
    
    [SerializeField] private WeaponPiece m_WeaponPiece;
    [SerializeField] private UIGrid m_Grid;                         // 武器リスト表示場所
    [SerializeField] private UILabel m_WeaponListMax;               // 所持数表示ラベル
    [SerializeField] private GameObject m_WeaponPieceSelect;        // 強化武器決定画面
    [SerializeField] private UILabel m_PageLabel;                   // ページ表示ラベル
    [SerializeField] private UILabel m_SortLabel;                   
    [SerializeField] private GameObject m_LeftArrow;                // リストページ送り
    [SerializeField] private GameObject m_RightArrow;               // リストページ送り
    [SerializeField] private UIScrollView m_View;                   // リストスクロールビュー
    [SerializeField] private GameObject m_PartyLabel;               // 装備中表示ラベルオブジェクト

    private Weapon[] m_WeaponList;
    private int m_Page;
    private int m_PageMax;
    private List<Weapon> m_DispWeaponList = new List<Weapon>();

    private Action m_state;                                         // 動作ステート.
    /// <summary>
    /// Set in StartActive right after SetActive. Start only runs before the next Update, so the
    /// callback is in place before StateInitialize needs it.
    /// </summary>
    private Action m_InitState;                                     // 初期化が終わった時に呼ぶ関数.

    //============================================================================
    //============================================================================
    /// <summary>
    /// ベース武器選択を開始させます.
    /// </summary>
    /// <param name="callback"></param>
    public void StartActive(Action callback)
    {
        gameObject.SetActive(true);
        m_InitState = callback;
    }
    private void Start()
    {
        m_state = StateInitialize;
    }

    void Update()
    {
        if( m_state != null ) {
            m_state();
        }
    }

    private void StateInitialize()
    {
        DataManager.Instance.GetWeaponList().Then(items =>
        {
            m_WeaponList = items;

            // 数表示初期化.
            m_WeaponListMax.text = string.Format("{0}/{1}", m_WeaponList.Length, DataManager.Instance.User.MaxWeapons);
            m_Page = 0;
            // Last page index: 54 weapons give 0, 55 give 1, and none gives 0.
            m_PageMax = (m_WeaponList.Length - 1) / WEAPON_DISP_MAX;
            m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);

            m_LeftArrow.SetActive(false);
            m_RightArrow.SetActive(false);
            if (0 < m_PageMax)
            {
                m_LeftArrow.SetActive(true);
                m_RightArrow.SetActive(true);
            }

            DispWeaponIconSort();

            // 終了コールバックのセットがされていたら実施.
            if(m_InitState != null ) {
                // Runs only after the first page is on screen.
                m_InitState();
            }

        });

        // Cleared straight away, before the fetch completes, so the request is issued once;
        // drawing happens later inside the callback.
        m_state = null;
    }

    /// <summary>
    /// 並び替え
    /// </summary>
    private void DispWeaponIconSort()
    {
        string sortField;
        string sortDir;
        int sortType;

        // Re-sorted with the current setting on every redraw, including page turns.
        m_WeaponList = CommonUIMain.SortWeaponsByCurrentSetting(m_WeaponList, out sortField, out sortDir, out sortType);

        m_SortLabel.text = string.Format("{0} / {1}", sortField, sortDir);

        DispWeaponIcon(m_Page, sortType);
    }



    /// <summary>
    /// 武器アイコン表示
    /// </summary>
    /// <param name="page"></param>
    private void DispWeaponIcon(int page, int sortType)
    {
        // 古いページの破棄
        DestoryIcon();

        // Slice [min, max) of the sorted list, for example page 2 of 120 weapons gives 108..120,
        // twelve icons. A page beyond the list leaves the grid empty.
        int min = page * WEAPON_DISP_MAX;
        if (min >= m_WeaponList.Length)
        {
            return;
        }
        int max = min + WEAPON_DISP_MAX;
        if (max >= m_WeaponList.Length)
        {
            max = m_WeaponList.Length;
        }

        m_DispWeaponList.Clear();
        for (int i = min; i < max; i++)
        {
            if (i >= m_WeaponList.Length)
            {
                break;
            }
            m_DispWeaponList.Add(m_WeaponList[i]);
        }

        IconBase.DISP_TYPE dispType = IconBase.DISP_TYPE.LV;
        // Sort type 5 shows attack on the icons; all other sorts show level.
        if (sortType == 5)  // 攻撃力ソート
        {
            dispType = IconBase.DISP_TYPE.ATK;
        }

        GameObject[] units = ItemIcon.CreateInstance(m_DispWeaponList.ToArray(), gameObject, dispType);
        foreach (GameObject unit in units)
        {
            m_Grid.AddChild(unit.transform);
            unit.transform.localScale = Vector3.one;
            // The collider is sized to one grid cell, so the whole cell is the icon's hit area.
            unit.GetComponent<BoxCollider>().size = new Vector3(m_Grid.cellWidth, m_Grid.cellHeight, 0.0f);

            SetPartyObject(unit.GetComponent<ItemIcon>());

            m_Grid.Reposition();
        }
        m_View.UpdateScrollbars();
        m_View.SetDragAmount(0.0f, 0.0f, false);

    }

    private void DestoryIcon()
    {
        var grid = m_Grid.GetChildList();
        foreach (var t in grid)
        {
            // Unparenting removes the icon from the grid immediately, while Destroy waits until
            // frame end.
            t.parent = null;
            Destroy(t.gameObject);
        }
    }

    /// <summary>
    /// ページ移動 次へ
    /// </summary>
    public void OnUnitListNextPage()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02);

        // Paging wraps in both directions, using m_PageMax as the last index.
        m_Page++;
        if (m_Page > m_PageMax) {
            m_Page = 0;
        }
        DispWeaponIconSort();
        m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);
    }


    /// <summary>
    /// ページ移動 前へ
    /// </summary>
    public void OnUnitListPrevPage()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02);

        m_Page--;
        if (m_Page < 0) {
            m_Page = m_PageMax;
        }
        DispWeaponIconSort();
        m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);
    }

    /// <summary>
    /// ベース武器選択
    /// </summary>
    /// <param name="obj"></param>
    private void OnIconPressRelease(GameObject obj)
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02);

        Weapon weapon = obj.GetComponent<ItemIcon>().WeaponData;

        // 最大レベルだったら、表示が違い.
        if (weapon.Level >= weapon.MaxLevel) {
            // A weapon at or above its max level is refused with a dialog. The common UI is hidden
            // while the dialog is open and shown again when it closes.
            CommonUIMain.Instance.HideCommonUI(true, true, true, true);  // 共通UIを隠す
            OkDialog.Open(gameObject, "かけら強化", "レベルが上限の武器には\nかけら強化は出来ません。", () => {
                CommonUIMain.Instance.ShowCommonUI(true, true, true, false);  // 共通UIを見せる
            });
            return;
        }

        // Stored on WeaponPiece before the panel change, so the chosen weapon is in place when
        // piece selection is set up.
        m_WeaponPiece.BaseWeapon = weapon;      // 武器保存.

        CommonUIMain.GotoNextPanel(gameObject, m_WeaponPieceSelect,
            () =>               // 前のパネル情報非表示
            {
                // The grid is emptied as this panel is hidden. Piece selection then starts with no
                // callback.
                DestoryIcon();
                m_WeaponPieceSelect.GetComponent<WeaponPieceSelect>().StateInitialize(null);    // 選択ステートを始める
            },
            () =>               // 戻るボタンが押されたとき
            {
                m_WeaponPieceSelect.GetComponent<WeaponPieceSelect>().ReturnBaseSelect();
            },
            () =>               // 再度戻ってきた時
            {
                // Returning reloads the list from DataManager and resets to page 0.
                StateInitialize();  // ベース武器選択に戻す 
            },
            null,               // 次へ進むボタンが押されたとき
            null
            );
    }



    /// <summary>
    /// 並び替え ダイアログ
    /// </summary>
    public void OpenSortDialog()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02);

        // The sorted array from the dialog replaces the list, and the display restarts at page 0.
        CommonUIMain.OpenWeaponSortWindow(gameObject, m_WeaponList, delegate(string sortField, string sortDir, int sortType, Weapon[] sorted) {
            m_SortLabel.text = string.Format("{0} / {1}", sortField, sortDir);

            m_WeaponList = sorted;
            m_Page = 0;
            DispWeaponIcon(m_Page, sortType);
            m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);
        });
    }

    //============================================================================
    //============================================================================

    /// <summary>
    /// オブジェクト配置
    /// </summary>
    /// <param name="weapon"></param>
    private void SetPartyObject(ItemIcon weapon)
    {
        Transform partyLabel = null;

        // Every icon gets a new label copy. It shows the equipped text only when EquipUnitId is
        // positive.
        if (null == partyLabel) {
            GameObject partyObject = Instantiate(m_PartyLabel) as GameObject;
            partyObject.SetActive(true);
            partyObject.transform.parent = weapon.transform;
            partyObject.transform.localPosition = new Vector3(0.0f,-66.0f,0.0f);
            partyObject.transform.localScale = Vector3.one;

            partyLabel = partyObject.transform;
        }


        if (0 < weapon.WeaponData.EquipUnitId) {
            UILabel pl = partyLabel.GetComponent<UILabel>();
            pl.text = "装備中";
        }
    }


}
