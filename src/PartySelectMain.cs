/*
 * Runs the party select screen shown before a quest starts. StartInit picks the saved party and
 * sets Disp as the state. Update calls whatever delegate m_currentState holds each frame, and
 * StatePartyDisplay clears it, so each redraw happens once. Disp fills in quest and blessing info,
 * then StatePartyDisplay shows the chosen party, its leader skill and the support party. PartyPrev
 * and PartyNext cycle through five parties and queue another redraw. GoBattle, usable only after
 * the tutorial controller has answered, stores the party index and fades out before BattleStart
 * asks the server to start the quest and handles failures, including an AP recovery flow.
 */
using UnityEngine;
using Belrador.System.API;
using Belrador.System.Exception;
using TutorialPhase;
using Extensions = Belrador.System.Extensions;

/// <summary>
/// パーティー選択画面のメイン処理 （クエスト画面、イベント画面から呼び出す）
/// </summary>
[DefaultInactive]
public class PartySelectMain : MonoBehaviour
{
	private const float SPRING = 8f;
	[SerializeField] private QuestMain m_questMain;
	[SerializeField] private PartyBase m_PartyBase;
	[SerializeField] private SupportPartyBase m_SupportPartyBase;
	[SerializeField] private UILabel m_NameLabel;
	[SerializeField] private UILabel m_LeveLabel;
	[SerializeField] private UILabel m_APLabel;
	[SerializeField] private UILabel m_StarLabel;
	[SerializeField] private GameObject m_StageIcon;
	[SerializeField] private GameObject m_PartyPos;
	[SerializeField] private UILabel m_condition;
	[SerializeField] private UILabel m_blessName;
	[SerializeField] private UILabel m_blessDescription;
	[SerializeField] private UILabel m_blesssupportDescription;
	[SerializeField] private UILabel m_leaderSkillName;
	[SerializeField] private UILabel m_leaderSkillDescription;
	[SerializeField] private UILabel m_reinforceSkillName;
	[SerializeField] private UILabel m_reinforceSkillDescription;
    [SerializeField] private GameObject m_FriendSkill;
    [SerializeField] private GameObject m_FriendSkill2;
	[SerializeField] private UIButton m_GotoQuestButton;

	/// <summary>
	/// Zero-based index of the shown party, kept in 0..4 by PartyPrev and PartyNext.
	/// </summary>
	private int m_currentPosition = 0;
	/// <summary>
	/// Delegate run once per Update; null means there is nothing to do.
	/// </summary>
	private System.Action m_currentState;
	private TutorialPhaseController m_phaseCtl;
	/// <summary>
	/// Set in the tutorial controller callback in Awake; GoBattle ignores presses until then.
	/// </summary>
	private bool m_init;
	private GameObject m_StageIconIns;
	/// <summary>
	/// Campaign-adjusted AP cost from the last Disp. It is also used to compute the AP shortfall
	/// when the server refuses the start.
	/// </summary>
	private int m_QuestCost;
	
	private void Awake() {
        TutorialPhaseController.GetInstanceAsync(this, (TutorialPhaseController ctl) => {
			m_phaseCtl = ctl;
			m_phaseCtl.OverrideEvent<PartySelectMain>(this, m_GotoQuestButton);
			m_init = true;
		});
	}
	
	public void StartInit(){
		m_currentState = Disp;
		// The saved party index is one-based, so a stored 1 shows party 0.
		m_currentPosition = ClientInfo.CurrentPartyIndex.Value - 1;
	}

	private void Update()
	{
		if (m_currentState != null)
		{
			m_currentState();
		}
	}

	private void Disp()
	{
		var quest = m_questMain.CurrentQuest;
		
		int cost = quest.mstQuest.Cost;
		// A raid the player does not own uses the rescue cost; any other quest uses the normal
		// cost. cost keeps the base value for the comparison below.
		if( m_questMain.isRaidMode && !m_questMain.selectedRaidInfo.IsOwned ) {
			m_QuestCost = quest.RaidRescueCostWithCampaign();
			cost = quest.mstQuest.RaidRescueCost;
		} else {
			m_QuestCost = quest.CostWithCampaign();
			cost = quest.mstQuest.Cost;
		}
        m_NameLabel.text = quest.mstQuest.Name;
        m_LeveLabel.text = quest.mstQuest.ModeName;
		m_APLabel.text = m_QuestCost.ToString();
		// A campaign price below the base cost is shown in red, for example 8 against 10.
		if (m_QuestCost < cost ) {
			m_APLabel.color = Color.red;
		} else {
			m_APLabel.color = Color.white;
		}

        string str = null;
        // Adds one star per ModeOrder, so 3 gives "★★★". str starts as null, so with ModeOrder 0
        // the label gets null.
        for (int i = 0; i < quest.mstQuest.ModeOrder; i++)
		{
            str += "★";
        }
        m_StarLabel.text = str;

        // 戦場画像
		Destroy(m_StageIconIns);
        // The previous icon instance is destroyed just above, so only the newest one stays.
        m_StageIconIns = m_questMain.GetStageIcon(m_StageIcon , quest.mstQuest);
        m_condition.text = quest.mstQuest.ClearConditionString;

		// プリンセスの祝福情報
		var princess = DataManager.Instance.User.Princess;
		m_blessName.text = princess.Bless.Name;
		m_blessDescription.text = princess.Bless.Description;
		// The support bless label is written only when a support bless exists; otherwise it keeps
		// its previous text.
		if(princess.BlessSupport != null ){
			m_blesssupportDescription.text = princess.BlessSupport.Description;
		}

		// 助っ人のスキル情報
		m_reinforceSkillName.text = m_questMain.Reinforcement.LeaderSkill.Name;
		m_reinforceSkillDescription.text = m_questMain.Reinforcement.LeaderSkill.Description;

		// パーティーのアイコンセット
		m_PartyBase.ClearPartyMemberIcon();

        // Friend helpers show one skill panel and other helpers show the second; exactly one is
        // active.
        if(m_questMain.Reinforcement.Friend) {
            m_FriendSkill.SetActive(true);
            m_FriendSkill2.SetActive(false);
        } else {
            m_FriendSkill.SetActive(false);
            m_FriendSkill2.SetActive(true);
        }

		StatePartyDisplay();
	}

	private void StatePartyDisplay()
	{
		m_PartyBase.SetPartyMemberIcon(m_questMain.GetPatryData(m_currentPosition), m_questMain.Reinforcement , m_questMain.GetSupportUnit());
		// Clearing the state makes this redraw run once per request.
		m_currentState = null;

		// The marker moves 22 units per party: index 0 sits at x -120, index 4 at x -32.
		m_PartyPos.transform.localPosition = new Vector3(-120 + 22 * m_currentPosition, 62 , 0);

		// リーダースキルの表示
		Unit leader = m_questMain.GetPatryData(m_currentPosition).Leader;
		// A null code clears both leader skill labels. A code missing from the master data shows
		// MstSkill.NULL instead of throwing.
		string entrySkillCode = leader.EntrySkill.GetEntrySkill(6);
		if(entrySkillCode != null ){
			MstSkill mst_skill;
			try {
			    mst_skill = MstSkill.FindByCode(entrySkillCode);
			} catch (MasterRecordNotFoundError) {
			    mst_skill = MstSkill.NULL;
			}
			m_leaderSkillName.text = mst_skill.Name;
            m_leaderSkillDescription.text = mst_skill.Description;
		} else {
			m_leaderSkillName.text = "";
			m_leaderSkillDescription.text = "";
		}

        m_SupportPartyBase.SetSupportPartyMemberIcon(m_questMain.GetSupportParty() , m_questMain.GetPatryData(m_currentPosition));
	}

	public void PartyPrev()
	{
		m_currentPosition--;
		if (m_currentPosition < 0)
		{
			// Wraps below 0 to 4, the last of the five parties.
			m_currentPosition = 4;
		}
		SoundManager.Instance.PlaySE(SoundManager.SE_02);
		// The redraw runs on the next Update rather than immediately.
		m_currentState = StatePartyDisplay;
	}

	public void PartyNext()
	{
		m_currentPosition++;
		if (5 <= m_currentPosition)
		{
			// Wraps past 4 back to the first party.
			m_currentPosition = 0;
		}
		SoundManager.Instance.PlaySE(SoundManager.SE_02);
		m_currentState = StatePartyDisplay;
	}

	//======================================================================================================
	// 戦闘開始処理
	//======================================================================================================
	public void GoBattle()
	{
		if (!m_init){ return; }

        CommonUIMain.Instance.HideCommonUI();
        SoundManager.Instance.PlaySE(SoundManager.SE_02);
        ClientInfo.CurrentPartyIndex.Value = (m_currentPosition + 1);// バトルTOPは１オリジンにしておこう
        // BattleStart runs as the fade callback, after the screen has gone black.
        Fade.StartAlphaFade(Color.black, false, Fade.FADE_TIME, 0, BattleStart);
    }

	private void BattleStart() {
		// Sends the quest code, the one-based party index just stored, the helper's user id and
		// the raid battle id.
		Server.Instance.QuestsStart(
			m_questMain.CurrentQuest.MstQuestCode,
			(int)ClientInfo.CurrentPartyIndex,
			m_questMain.Reinforcement.UserId,
			m_questMain.selectedRaidInfo.RaidBattleId
			).Then(
				questStartRes => {
					Debug.Log("questStart: " + questStartRes);
					AssetBundleManager.UnloadAll();
					PersistentAssetLoader.DeleteOnDemandUnzipCache();
					
					SoundManager.Instance.StopBGM();
					SoundManager.Instance.PlaySE(SoundManager.SE_05);

					// リーダーユーザーの取得
					Party party = m_questMain.GetPatryData(m_currentPosition);

					// 助っ人ユーザーの取得
					Party helper = m_questMain.GetPatryData(5);

					// Fills BattleData from both parties and the server reply. The getters below
					// read that data, so this call must come first.
					BattleDataLoader.LoardData(party,helper,questStartRes);

					BattleSaveData save = new BattleSaveData(
						BattleData.GetBattleInfo(),
						BattleData.GetCharacterUnitData(),
						BattleData.GetHelperUnitData(),
						BattleData.GetAssistCharacterUnitData(),
						BattleData.GetEnemyData(),
						BattleData.GetStageData()
					);

					BattleSave battleSave = new BattleSave();
					battleSave.DataSave(save);

					// CommonUIMain is torn down before the battle loading scene is loaded.
					CommonUIMain.Destroy();
					SysLoad.SceneLoad("Battleloading");
				}
			).Catch (ex => {
				// An aborted request resets the back button stack and returns to Home.
				if (ex is Server.RequestAborted) {
					CommonUIMain.Instance.InitBackButtonStack();
					CommonUIMain.GotoNextScene("Home", true, null, null);
					return;
				} else if (ex is Server.ServerError) {
					var serverError = (Server.ServerError)ex;
					switch(serverError.errorCode) {
					// Error 702 fades the screen back in and starts AP recovery.
					case 702:
						Fade.StartAlphaFade(Color.black, true, 0.1f, 0, () => 
						{
							var apItems = DataManager.Instance.GetItemList().FindApItemTypes();
							// Shortfall based on the cost from the last Disp; for example, cost 15
							// with 9 stamina gives 6.
							var lackAp = m_QuestCost - DataManager.Instance.User.Stamina;
							// With AP items in the inventory, the item dialog comes first: its
							// first callback falls back to the crystal dialog and its second
							// restores the common UI. Without items, the crystal dialog opens
							// directly.
							if(0 < apItems.Length){
								APRecoveryDialog.Open( gameObject, "アイテムを使用してAP回復", Extensions.FormatWith("クエストを開始するにはAPが{0}たりません。", lackAp) , apItems,
									() =>{AP_Dialog();},
									() => { CommonUIMain.Instance.ShowCommonUI();}
								);
							} else {
								AP_Dialog();
							}
						});
					    return;
					case 1100: // イベントが見つからない
					case 1101: // イベントのレイドが見つからない
					case 1102:
					case 1103: // 挑んだレイドが終了した
					// After the dialog, these raid and event codes send the player to the Raid tab
					// of the Quest scene.
					case 1106: // 助太刀してくれた人が現在のレイドミッションに参加していない
						ErrorDialog.OpenErrorDialog(gameObject, "エラー", string.Format("{0}\n(コード: {1})", serverError.Message, serverError.errorCode), 
							() => {
								CommonUIMain.Instance.InitBackButtonStack();
								CommonUIMain.GotoNextScene("Quest", true, "Raid", null);
							}
						);
						return;
					// Other server codes fall through to the generic dialog below.
					default:
						break;
					}
				}
				// Any error not handled above is shown with code -1 and returns to Home.
				ErrorDialog.OpenErrorDialog(gameObject, "エラー", string.Format("{0}\n(コード: {1})", ex.Message, -1), 
					() => {
						CommonUIMain.Instance.InitBackButtonStack();
						CommonUIMain.GotoNextScene("Home", true, null, null);
					}
				);

			}).Done();
	}

	/// <summary>
	/// Asks whether to spend crystals for full AP. go lets the dialog open on another object, such
	/// as the crystal shop's when called back from there; null means this object. Yes goes to
	/// AP_Crystal, and no goes to the Quest scene.
	/// </summary>
	private void AP_Dialog(GameObject go=null)
	{
		YesNoDialog.Open(go ?? gameObject, "APが足りません", string.Format("クリスタル所持数 {0}個\n\nクリスタル１0個を使用してAP全回復しますか？",DataManager.Instance.User.Crystal), ()=>
			{
				AP_Crystal(go);
			},
			()=>
			{
				CommonUIMain.Instance.InitBackButtonStack();
				CommonUIMain.GotoNextScene("Quest", true, null, null);
			}
		);
	}
	
	private void AP_Crystal(GameObject go=null)
	{
		// Under 10 crystals the player is offered the shop; otherwise the stamina recover item is
		// bought from the shop list.
		if (DataManager.Instance.User.Crystal < 10) 
		{
			YesNoDialog.Open(go ?? gameObject, "クリスタル購入", "クリスタルが足りません\nクリスタルショップに移動しますか？", ()=>
			{
				CommonUIMain.Instance.InitBackButtonStack();
				CommonUIMain.GotoNextScene(
					"Crystalshop",
					false,
					null,
					(BelradorUIMain self) =>
					{
						// Once the shop scene is up, the common UI is hidden and the AP dialog
						// reopens on the shop's object, so the player can retry after buying.
						CommonUIMain.Instance.HideCommonUI();
						AP_Dialog(self.gameObject);
					}
				);
			}, 
			()=>
			{
				CommonUIMain.Instance.InitBackButtonStack();
				CommonUIMain.GotoNextScene("Quest", true, null, null);
			});
		} 
		else 
		{
			Server.Instance.ShopsList(
				res =>
				{
					// The purchase needs the product code from the shop list, so the two requests
					// are chained.
					Server.Instance.ShopsPurchase(res.Data.GetStaminaRecover().Code,
						res2 =>
						{
							DebugCommon.Trace("購入完了 res: " + res2);
							// The confirmation dialog opens only after the user status has been
							// reloaded.
							CommonUIMain.Instance.ReloadUserStatus(
								User =>
								{
									OkDialog.Open(go ?? gameObject, "AP回復", "APを回復しました。", ()=>{
										CommonUIMain.Instance.ShowCommonUI();
									});
								}
							);
						},
						()=>
						{
							// A failed request at either step returns to the Quest scene.
							CommonUIMain.Instance.InitBackButtonStack();
							CommonUIMain.GotoNextScene("Quest", true, null, null);
						}
					);
				},
				()=>
				{
					CommonUIMain.Instance.InitBackButtonStack();
					CommonUIMain.GotoNextScene("Quest", true, null, null);
				}
			);
		}
	}
}
