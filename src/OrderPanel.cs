using UnityEngine;

/// <summary>
/// Battle panel for picking one of five order types and starting an assist change. One toggle
/// slides two tweened panels open or closed and stores the chosen order in the shared battle info.
/// </summary>
public class OrderPanel : MonoBehaviour
{
    [SerializeField]
    private TweenPosition m_OrderTween;

    [SerializeField]
    private TweenPosition m_OperationTween;

    [SerializeField]
    private BoxCollider m_BoxCollider;

    [SerializeField]
    private GameObject[] m_Commnad;

    [SerializeField]
    private GameObject[] m_CommnaSelect;

    [SerializeField]
    private GameObject m_Change;

    [SerializeField]
    private GameObject m_ChangeEnd;

    private UnitMain[] m_UnitMain;

    private BattleMain m_BattleMain;

    /// <summary>
    /// False while the panel is closed, true while open; SetOrder flips it on each accepted call.
    /// </summary>
    private bool m_OrderFlag;




    /// <summary>
    /// Must run before SetOrder or OnChange, since both use m_BattleMain.
    /// </summary>
    public void SetData(BattleMain b_main , UnitMain [] unit_main)
    {

        m_BattleMain = b_main;
       

        m_UnitMain = unit_main;

        m_OrderFlag = false;

        

        // Highlights only the current order: if Order casts to 2, index 2 shows its selected
        // object and indices 0, 1, 3 and 4 show their unselected ones.
        for(int i=0;i<5;i++)
        {
            if(i==(int) BattleData.GetBattleInfo().Order)
            {
                m_Commnad[i].SetActive(false);
                m_CommnaSelect[i].SetActive(true);
            }
            else
            {
                m_Commnad[i].SetActive(true);
                m_CommnaSelect[i].SetActive(false);

            }
        }
        
        //チェンジ済みです表示
        if(!BattleData.GetBattleInfo().IsAssistChange &&
           BattleData.GetAssistCharacterUnitData(0) != null)
        {
            // The change button appears only when no change has been made and assist slot 0 holds
            // a unit. These are the same conditions OnChange checks before acting.
            m_Change.SetActive(true);
            m_ChangeEnd.SetActive(false);
        }
        else
        {
            m_Change.SetActive(false);
            m_ChangeEnd.SetActive(true);
        }
    }

    /// <summary>
    /// Refreshes the unit list after a change. Unlike SetData, it ignores assist slot 0 and leaves
    /// the order buttons and open flag untouched.
    /// </summary>
    public void ChangeSetData(UnitMain[] unit_main)
    {
        m_UnitMain = unit_main;

        

        //チェンジ済みです表示
        if (!BattleData.GetBattleInfo().IsAssistChange)
        {
            m_Change.SetActive(true);
            m_ChangeEnd.SetActive(false);
        }
        else
        {
            m_Change.SetActive(false);
            m_ChangeEnd.SetActive(true);
        }
    }

    public void SetOrder()
    {
        // While paused, nothing toggles and no sound plays.
        if (m_BattleMain.GetPause)
        {
            return;
        }
        if (m_OrderFlag == false)
        {
            m_OperationTween.PlayForward();

            m_OrderTween.PlayForward();

            //当たり判定をなくす
            m_BoxCollider.enabled = false;

            m_OrderFlag = true;
        }
        else
        {
            m_OperationTween.PlayReverse();

            m_OrderTween.PlayReverse();

            //当たり判定をなくす
            m_BoxCollider.enabled = false;

            m_OrderFlag = false;
        }
        
        SoundManager.Instance.PlaySE(SoundManager.SE_01, false);

    }


    //動作終了
    public void OnFixOrderTween()
    {
        //当たり判定をだす
        m_BoxCollider.enabled = true;

       
    }


    
    public void OnOrderALL()
    {
        // Clears the old order's highlight, stores the new order, toggles the panel, then
        // highlights the new one. For example, going from ATTACK to HEAL re-shows ATTACK's plain
        // button and selects HEAL's. The order changes even if SetOrder returns early because of a
        // pause.
        m_Commnad[(int)BattleData.GetBattleInfo().Order].SetActive(true);
        m_CommnaSelect[(int)BattleData.GetBattleInfo().Order].SetActive(false);

        BattleData.GetBattleInfo().Order = BattleInfo.ORDER_TYPE.ALL;

        SetOrder();

        m_Commnad[(int)BattleData.GetBattleInfo().Order].SetActive(false);
        m_CommnaSelect[(int)BattleData.GetBattleInfo().Order].SetActive(true);
    }


    public void OnOrderAttack()
    {
        m_Commnad[(int)BattleData.GetBattleInfo().Order].SetActive(true);
        m_CommnaSelect[(int)BattleData.GetBattleInfo().Order].SetActive(false);

        BattleData.GetBattleInfo().Order = BattleInfo.ORDER_TYPE.ATTACK;
        
        SetOrder();
        
        m_Commnad[(int)BattleData.GetBattleInfo().Order].SetActive(false);
        m_CommnaSelect[(int)BattleData.GetBattleInfo().Order].SetActive(true);
    }

    public void OnOrderSupprt()
    {
        m_Commnad[(int)BattleData.GetBattleInfo().Order].SetActive(true);
        m_CommnaSelect[(int)BattleData.GetBattleInfo().Order].SetActive(false);

        BattleData.GetBattleInfo().Order = BattleInfo.ORDER_TYPE.SUPPORT;
        
        SetOrder();
        
        m_Commnad[(int)BattleData.GetBattleInfo().Order].SetActive(false);
        m_CommnaSelect[(int)BattleData.GetBattleInfo().Order].SetActive(true);
    }

    public void OnOrderHeal()
    {
        m_Commnad[(int)BattleData.GetBattleInfo().Order].SetActive(true);
        m_CommnaSelect[(int)BattleData.GetBattleInfo().Order].SetActive(false);

        BattleData.GetBattleInfo().Order = BattleInfo.ORDER_TYPE.HEAL;
        
        SetOrder();
        
        m_Commnad[(int)BattleData.GetBattleInfo().Order].SetActive(false);
        m_CommnaSelect[(int)BattleData.GetBattleInfo().Order].SetActive(true);
    }

    public void OnOrderNormal()
    {
        m_Commnad[(int)BattleData.GetBattleInfo().Order].SetActive(true);
        m_CommnaSelect[(int)BattleData.GetBattleInfo().Order].SetActive(false);

        BattleData.GetBattleInfo().Order = BattleInfo.ORDER_TYPE.NORMAL;
        
        SetOrder();
        
        m_Commnad[(int)BattleData.GetBattleInfo().Order].SetActive(false);
        m_CommnaSelect[(int)BattleData.GetBattleInfo().Order].SetActive(true);
    }

    

    public void OnChange()
    {
        // Returns without sound once a change has been made or when assist slot 0 is empty.
        if (BattleData.GetBattleInfo().IsAssistChange)
        {
            return;
        }

        if(BattleData.GetAssistCharacterUnitData(0) == null)
        {
            return;
        }

        m_BattleMain.DispChange();

        SoundManager.Instance.PlaySE(SoundManager.SE_01, false);
        
    }
}
