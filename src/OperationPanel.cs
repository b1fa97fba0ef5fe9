/*
 * Turns the battle control buttons into commands for up to four party units: advance, retreat,
 * stand, guard and lock-on to all. Update mirrors the units' movement state onto the left and
 * right button highlights, reapplies guard to units that lost it while guard-all is on, and counts
 * down the guard cooldown to fade the guard icon back in. SetData or ChangeSetData must be called
 * before use, because every handler indexes m_UnitMain and all except UnLockAllSelect and
 * ActiveOff read m_BattleMain. Most command handlers do nothing while BattleMain reports a pause.
 */
using UnityEngine;

public class OperationPanel : MonoBehaviour
{
    [SerializeField] private UnitIconPanel[] m_UnitIconPanel;
    [SerializeField] private GameObject m_Left;
    [SerializeField] private GameObject m_Right;
    [SerializeField] private GameObject m_SelectLeft;
    [SerializeField] private GameObject m_SelectRight;
    [SerializeField] private GameObject m_GardObj;//ガードを出すGameObject
    [SerializeField] private GameObject m_AllObj;//ALLを出すGameObject
    [SerializeField] private UISprite m_GardSprite;//ガードアイコンのスプライト
    /// <summary>
    /// Unit slots matched by index to m_UnitIconPanel; empty slots are null and are skipped
    /// everywhere.
    /// </summary>
    private UnitMain[] m_UnitMain;
    private BattleMain m_BattleMain;
    /// <summary>
    /// Set by TouchGard and cleared by release or reset; while true, Update keeps forcing guard on
    /// units that are not guarding.
    /// </summary>
    private bool m_GardAll;//ガードしているかどうか
    /// <summary>
    /// Guard cooldown in seconds, set to 1 by TouchGardRelease; while positive, guarding and
    /// releasing are refused.
    /// </summary>
    private float m_GardWaiTime;

    /// <summary>
    /// 更新処理
    /// </summary>
    void Update()
    {
        // The tutorial methods hide the guard object, and this check then stops all per-frame
        // updates, including the button highlights.
        if (!m_GardObj.activeSelf)
        {//ガードオブジェクトがオフの時は処理をしない
            return;
        }
        //前進移動、後退移動しているか
        bool front = false;
        bool buck = false;
        if (null == m_BattleMain)
        {//何かエラー出てるので対処のため
            return;
        }
        for (int i = 0; i < m_UnitMain.Length; i++)
        {
            if (null == m_UnitMain[i])
            {
                continue;
            }
            //スタン中は処理をしない
            if (m_UnitMain[i].Unit.NowStatus.GetBadState(BadStatusInfo.STTYPE.XSTAN))
            {
                continue;
            }
            if (m_GardAll && !m_UnitMain[i].Unit.NowStatus.Gard)
            {//ガードしていて、対象ユニットのガード状態がなしならガードルーチンへ
                m_UnitMain[i].SetGard();
            }
            if (m_UnitMain[i].OperationFrontRun)
            {//前進しているかどうか
                front = true;
            }
            if (m_UnitMain[i].OperationBuckRun)
            {//後退しているかどうか
                buck = true;
            }
        }
        // The right button shows its selected form if any unit is advancing; the left one does the
        // same for retreating.
        if (front)
        {
            m_SelectRight.SetActive(true);
            m_Right.SetActive(false);
        }
        else
        {
            m_SelectRight.SetActive(false);
            m_Right.SetActive(true);
        }
        if (buck)
        {
            m_SelectLeft.SetActive(true);
            m_Left.SetActive(false);
        }
        else
        {
            m_SelectLeft.SetActive(false);
            m_Left.SetActive(true);
        }

        // The cooldown counts down only while the battle is not paused, using BattleMain's delta
        // time.
        if (!m_BattleMain.GetPause)
        {
            //アイコンガードボタン更新
            if (0 < m_GardWaiTime)
            {//ガードクールタイムあり
                //時間経過
                m_GardWaiTime -= m_BattleMain.DeltaTime();

                if (0 > m_GardWaiTime)
                {
                    m_GardWaiTime = 0;
                }
                //色合い
                float rgb = 1 - (m_GardWaiTime * 0.8f);
                m_GardSprite.color = new Color(rgb, rgb, rgb);
            }
        }
    }

    /// <summary>
    /// セットデータ
    /// </summary>
    public void SetData(BattleMain b_main, UnitMain[] unit_main)
    {
        m_BattleMain = b_main;
        m_UnitMain = unit_main;
        // Iterates over the panel count and indexes m_UnitMain by the same index, so the unit
        // array must be at least as long as the panel array.
        for (int i = 0; i < m_UnitIconPanel.Length; i++)
        {
            if (null == m_UnitMain[i])
            {
                continue;
            }
            m_UnitIconPanel[i].SetData(m_BattleMain, m_UnitMain[i]);
        }
        m_GardAll = false;
        m_GardWaiTime = 0.0f;
        m_GardSprite.color = new Color(1, 1, 1);
    }
    /// <summary>
    /// ドロップ武器切り替え
    /// </summary>
    public void ChangeSetData(UnitMain[] unit_main)
    {
        m_UnitMain = unit_main;
        for (int i = 0; i < m_UnitIconPanel.Length; i++)
        {
            if (null != m_UnitMain[i])
            {
                //助っ人は切り替え対象に入らない
                if (m_UnitMain[i].Unit.Helper)
                {
                    continue;
                }
            }
            m_UnitIconPanel[i].ChangeSetData(m_BattleMain, m_UnitMain[i]);
        }
        m_GardAll = false;
        m_GardWaiTime = 0.0f;
        m_GardSprite.color = new Color(1, 1, 1);
    }

    /// <summary>
    /// パネル更新（特殊技ゲージ）
    /// </summary>
    public bool PanelUpDate(int no)
    {
        // Empty slots report false without touching their panel; otherwise the panel's SP gauge
        // update result is returned.
        if (null == m_UnitMain[no])
        {
            return false;
        }
        return m_UnitIconPanel[no].SpGaugeUpdate();

    }

    /// <summary>
    /// スタディ移行
    /// </summary>
    public void TouchStady()
    {
        if (m_BattleMain.GetPause)
        {
            return;
        }
        for (int i = 0; i < 4; i++)
        {
            if (null == m_UnitMain[i])
            {
                continue;
            }
            m_UnitMain[i].SetStady();
        }
    }

    /// <summary>
    /// ガードをオン(ガードルーチンへ移行)
    /// </summary>
    public void TouchGard()
    {
        if (m_BattleMain.GetPause)
        {
            return;
        }
        // A guard cannot be restarted until the cooldown from the last release has run out.
        if (0 < m_GardWaiTime)
        {
            return;
        }
        for (int i = 0; i < 4; i++)
        {
            if (null == m_UnitMain[i])
            {
                continue;
            }
            m_UnitMain[i].SetGard();
        }
        m_GardAll = true;

        //色変え
        m_GardSprite.color = new Color(0.2f, 0.2f, 0.2f);
        //SE再生
        SoundManager.Instance.PlaySE(SoundManager.SE_01, false);
    }

    /// <summary>
    /// ガードをオフ(スタディルーチンへ)
    /// </summary>
    public void TouchGardRelease()
    {
        // This handler has no pause check, so a release is accepted while paused if guard-all is
        // on and no cooldown is running.
        if (0 < m_GardWaiTime)
        {
            return;
        }
        if (!m_GardAll)
        {
            return;
        }
        for (int i = 0; i < 4; i++)
        {
            if (null == m_UnitMain[i])
            {
                continue;
            }
            m_UnitMain[i].SetGardRelease();
        }
        m_GardAll = false;
        // Starts the one-second cooldown; the icon is darkened here, and Update fades it back to
        // white.
        m_GardWaiTime = 1.0f;
        //色変え
        m_GardSprite.color = new Color(0.2f, 0.2f, 0.2f);
    }

    /// <summary>
    /// 前進移動
    /// </summary>
    public void TouchFrontRun()
    {
        // The tutorial trigger is set before the pause check, so the touch is recorded even while
        // paused; the retreat button sets 2 the same way.
        m_BattleMain.TutorialTrigger = 1;
        if (m_BattleMain.GetPause)
        {
            return;
        }
        for (int i = 0; i < 4; i++)
        {
            if (null == m_UnitMain[i])
            {
                continue;
            }
            m_UnitMain[i].SetFrontRun();
        }
    }

    /// <summary>
    /// 後退移動
    /// </summary>
    public void TouchBuckRun()
    {
        m_BattleMain.TutorialTrigger = 2;
        if (m_BattleMain.GetPause)
        {
            return;
        }
        for (int i = 0; i < 4; i++)
        {
            if (null == m_UnitMain[i])
            {
                continue;
            }
            m_UnitMain[i].SetBuckRun();
        }
    }

    /// <summary>
    /// 全員タゲ指定
    /// </summary>
    public void SetAllSelect()
    {
        if (m_BattleMain.GetPause)
        {
            return;
        }
        // The result of the lock-on request chooses whether occupied panels start or end their
        // highlight animation.
        if (m_BattleMain.SetLockOnAll())
        {//アイコンアニメ勧告
            for (int i = 0; i < 4; i++)
            {
                if (null == m_UnitMain[i])
                {
                    continue;
                }
                m_UnitIconPanel[i].PanelTweenStart();
            }
        }
        else
        {
            for (int i = 0; i < 4; i++)
            {
                if (null == m_UnitMain[i])
                {
                    continue;
                }
                m_UnitIconPanel[i].PanelTweenEnd();
            }
        }
        //SE再生
        SoundManager.Instance.PlaySE(SoundManager.SE_01, false);

    }
    /// <summary>
    /// 全員の指定対象を解除する
    /// </summary>
    public void UnLockAllSelect()
    {
        m_BattleMain.UnLockOnAll();
        for (int i = 0; i < 4; i++)
        {
            if (null == m_UnitMain[i])
            {
                continue;
            }
            m_UnitIconPanel[i].PanelTweenEnd();
        }
    }
    /// <summary>
    /// アイコンを元に戻す
    /// </summary>
    public void PanelTweenEnd(UnitIconPanel panel)
    {
        for (int i = 0; i < 4; i++)
        {
            if (null == m_UnitMain[i])
            {
                continue;
            }
            // Panels are compared by instance ID so that every occupied panel except the given one
            // returns to normal.
            if (panel.GetInstanceID() == m_UnitIconPanel[i].GetInstanceID())
            {
                continue;
            }
            m_UnitIconPanel[i].PanelTweenEnd();
        }
    }

    /// <summary>
    /// ガードを強制的に開放する
    /// </summary>
    public void ActiveOff()
    {
        for (int i = 0; i < 4; i++)
        {
            if (null == m_UnitMain[i])
            {
                continue;
            }
            m_UnitMain[i].SetGardRelease();
        }
        m_GardAll = false;
        m_GardWaiTime = 0.0f;
        m_GardSprite.color = new Color(1, 1, 1);
    }
    /// <summary>
    /// チュートリアル用ガードを非表示にする
    /// </summary>
    public void DispTutorial03()
    {
        // Hiding the guard object also disables Update, which returns early when the guard object
        // is inactive.
        m_GardObj.SetActive(false);
        m_AllObj.SetActive(false);
        m_Left.SetActive(false);
        m_Right.SetActive(false);
    }
    /// <summary>
    /// チュートリアル用全員ボタンを表示しない
    /// </summary>
    public void DispTutorialUnitToALLPanel()
    {
        m_GardObj.SetActive(false);
        m_Left.SetActive(false);
        m_Right.SetActive(false);
    }

    public void DispTutorial27(int depth)
    {
        // Sets the draw depth of the left and right button sprites to the given value.
        m_Left.GetComponent<UISprite>().depth = depth;
        m_Right.GetComponent<UISprite>().depth = depth;
    }
}
