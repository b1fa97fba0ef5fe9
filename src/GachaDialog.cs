/*
 * Confirmation dialog for a gacha draw. SetData stores the gacha, ticket flag and draw type, works
 * out draw count, price and ticket count, and applies any current campaign price. It then fills
 * the labels and currency icon for the gacha's payment kind and shows the dialog with Yes and No
 * wired. Yes sends the draw request with the stored values and hands the result to GachaMain to
 * play; the failure callbacks reactivate GachaMain and restore shared UI or offer the crystal
 * shop. A tutorial controller fetched in Awake must arrive before Yes does anything.
 */
using UnityEngine;

public class GachaDialog : YesNoDialog
{
    [SerializeField]
    private GachaMain m_GachaMain = null;

    [SerializeField]
    private GameObject m_IconCrystal;
    [SerializeField]
    private GameObject m_IconProScoutTicket;
    [SerializeField]
    private GameObject m_IconWeaponTicket;
    [SerializeField]
    private GameObject m_IconHeart;
    [SerializeField]
    private GameObject m_IconEventTicket;
    [SerializeField]
    private GameObject m_IconSpecialTicket;
    [SerializeField]
    private UILabel    m_HaveLabel;
    [SerializeField]
    private UILabel    m_HaveNumberLabel;
    [SerializeField]
    private UILabel    m_ConsumptionLabel;
    [SerializeField]
    private UILabel    m_ConsumptionNumberLabel;
    [SerializeField]
    private UILabel    m_ConsumptionAfterLabel;
    [SerializeField]
    private UILabel    m_GachaLabel;
    [SerializeField]
    private UILabel    m_GachaNumberLabel;
    [SerializeField]
    private UILabel    m_TitleLabel;
    [SerializeField]
    private GameObject m_TenBallon;

    private Gacha m_Gacha;
    private bool m_Ticket;
    private int m_GachaType;
    /// <summary>
    /// Price sent with the draw request; set by SetData and possibly replaced by a campaign price.
    /// </summary>
    private int m_GachaPaice;

    private TutorialPhaseController m_phaseCtl;
    /// <summary>
    /// Stays false until the async callback stores the controller, so OnFixGachaButton never
    /// touches a null m_phaseCtl.
    /// </summary>
    private bool m_init = false;

    protected override void Awake()
    {
        base.Awake();

        TutorialPhaseController.GetInstanceAsync(this, (TutorialPhaseController ctl ) => {
            m_phaseCtl = ctl;
            m_init = true;
        });
    }

    public void SetData(Gacha gacha, bool ticket, int gachatype){
        m_Gacha = gacha;
        m_Ticket = ticket;
        m_GachaType = gachatype;

        m_IconCrystal.SetActive(false);
        m_IconProScoutTicket.SetActive(false);
        m_IconWeaponTicket.SetActive(false);
        m_IconHeart.SetActive(false);
        m_IconEventTicket.SetActive(false);
        m_IconSpecialTicket.SetActive(false);

        //割引中確認
        var mst = MstGachaCampaign.FindByCodeWithCurrentDate(m_Gacha.MstGacha.Code);
        // Both stay 0, and the price keeps its previous value, for a draw type other than 1 or 2.
        int drows = 0; // 回数
        int itemNum = 0; // 消費アイテム数

        if (m_GachaType == 1){
            // 単発
            drows = 1;
            m_GachaPaice = m_Gacha.MstGacha.Price;
            itemNum = m_Gacha.MstGacha.TradeItemNum;

        }else if (m_GachaType == 2){
            // 集中
            drows = m_Gacha.MstGacha.ChainCount;
            m_GachaPaice = m_Gacha.MstGacha.ChainPrice;
            // Ticket cost for type 2 is ten times the single cost; TradeItemNum 3 gives 30.
            itemNum = m_Gacha.MstGacha.TradeItemNum * 10;
        }

        // ガシャ単価が割引中の場合は割引価格を反映
        foreach( var m in mst){
            if (m.GachaCampaignType == 2){
                if (m_GachaType == 1){
                    m_GachaPaice = m.Price;
                }else if (m_GachaType == 2){
                    m_GachaPaice = m.ChainPrice;
                }
            }
        }

        m_GachaNumberLabel.text = drows.ToString();
        m_GachaLabel.text = string.Format("{0}を", m_Gacha.MstGacha.Name);
        m_TitleLabel.text = string.Format("{0} {1}連", m_Gacha.MstGacha.Name, drows);
        if (m_GachaType == 2){
            m_TenBallon.SetActive(true);
        }else{
            m_TenBallon.SetActive(false);
        }
        // Payment kind: GachaType 1 uses friend points, 2 event tickets, 3 to 5 tickets when
        // m_Ticket is set, and anything else crystals.
        if (m_Gacha.MstGacha.GachaType == 1){
            m_IconHeart.SetActive(true);
            m_HaveLabel.text = "ポイント所持";
            m_HaveNumberLabel.text = DataManager.Instance.User.FriendPoint.ToString();
            m_ConsumptionLabel.text = "フレンドポイントを";
            m_ConsumptionAfterLabel.text = "pt使用して";
            // Only the label shows 0 here; m_GachaPaice is still sent unchanged with the request.
            if( !DataManager.Instance.User.GetGachaFreeOnceDay(m_Gacha.MstGacha.Code) ){
                m_ConsumptionNumberLabel.text = "0";
            }else{
                m_ConsumptionNumberLabel.text = string.Format("{0}",m_GachaPaice);
            }
            
        }else if (m_Gacha.MstGacha.GachaType == 2){
            m_IconEventTicket.SetActive(true);
            m_HaveLabel.text = "枚所持";
            m_HaveNumberLabel.text = DataManager.Instance.GetTicketsCount(m_Gacha.MstGacha.TradeItemCode).ToString();
            m_ConsumptionLabel.text = "チケットを";
            m_ConsumptionNumberLabel.text = itemNum.ToString();
            m_ConsumptionAfterLabel.text = "枚使用して";
            // Forcing the flag means the request for this gacha type always goes out as a ticket
            // draw.
            m_Ticket = true; // 交換のためtrueは固定
        
        }else if (m_Ticket){
            
            // For other types with m_Ticket set, no icon is shown but ticket text still is.
            if (m_Gacha.MstGacha.GachaType == 3){
                m_IconProScoutTicket.SetActive(true);

            }else if (m_Gacha.MstGacha.GachaType == 4){
                m_IconWeaponTicket.SetActive(true);

            }else if (m_Gacha.MstGacha.GachaType == 5){
                m_IconSpecialTicket.SetActive(true);
            }
            m_HaveLabel.text = "枚所持";
            m_HaveNumberLabel.text = DataManager.Instance.GetTicketsCount(m_Gacha.MstGacha.TradeItemCode).ToString();
            m_ConsumptionLabel.text = "チケットを";
            m_ConsumptionNumberLabel.text = itemNum.ToString();
            m_ConsumptionAfterLabel.text = "枚使用して";
            
        }else{
            m_IconCrystal.SetActive(true);
            m_HaveLabel.text = "個所持";
            m_HaveNumberLabel.text = DataManager.Instance.User.Crystal.ToString();
            m_ConsumptionLabel.text = "クリスタルを";
            m_ConsumptionNumberLabel.text = string.Format("{0}",m_GachaPaice);
            m_ConsumptionAfterLabel.text = "個使用して";
        }
        
        CommonUIMain.Instance.HideCommonUI(true, true, true, true);
        SoundManager.Instance.PlaySE( SoundManager.SE_02, false ) ;

        Show(null);
        // Handlers are set after Show; each press runs the matching method below.
        SetYesClicked(OnFixGachaButton, false);
        SetNoClicked(OnReturnButton, false);
    }

    private void OnFixGachaButton()
    {
        if (!m_init){ return; }

        // GachaMain is hidden while the request is pending, and each callback makes it active
        // again.
        m_GachaMain.gameObject.SetActive(false);
		Server.Instance.Gacha(m_Gacha.MstGacha.GetGachaTypeString(), m_Gacha.MstGacha.Code, m_GachaType, m_GachaPaice, m_Ticket, (gachaRes) =>
        {
            //実行
            Debug.Log("gachaRes: " + gachaRes.ToString());

            // During the tutorial, a successful draw advances to the next phase before the draw
            // plays.
            if (m_phaseCtl.IsShown)
            {
                m_phaseCtl.ShowNextPhase(null, true, false);
                m_phaseCtl.OverrideEvent(this, null);
            }

            m_GachaMain.gameObject.SetActive(true);
            m_GachaMain.GachaMoiveStart(gachaRes);
        },()=>{
            // クリスタルたりない
            m_GachaMain.gameObject.SetActive(true);
            // Yes goes to the crystal shop; No only restores the shared UI hidden in SetData.
            YesNoDialog.Open(gameObject, "クリスタル不足", "クリスタルが足りません。\nクリスタルを購入しますか？",
            ()=>{
                m_GachaMain.OnCrystalShop();
            },()=>{
                CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
            });
        }, ()=>{
            // エラー
			CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
            m_GachaMain.gameObject.SetActive(true);
        });

        // Hides the current tutorial step once the request has been sent.
        if (m_phaseCtl.IsShown)
        {
            m_phaseCtl.HideCurrentStep();
        }

        
    }

    private void OnReturnButton()
    {
		// Restores the shared UI that SetData hid.
		CommonUIMain.Instance.ShowCommonUI (true, true, true, false);
    }
}
