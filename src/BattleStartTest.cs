/*
 * Two buttons meant to be pressed in order: the first fetches the reinforcement list and stores
 * the first entry's user id, and the second starts a fixed quest with that id, reloads the party
 * list and hands the first and sixth parties plus the quest response to BattleDataLoader.
 */
using UnityEngine;
using Belrador.System.API;

public class BattleStartTest : MonoBehaviour
{
    /// <summary>
    /// Stays 0 until ReinforcementList_OnClick's callback has run; BattleStart_OnClick sends
    /// whatever value it holds.
    /// </summary>
    private int m_reinforcementUserId;

	public void ReinforcementList_OnClick()
	{
        Server.Instance.ReinforcementsList((ReinforcementsListResponse res) => {
            Debug.Log("reinforcementList: " + res);
            m_reinforcementUserId = res.Data.Reinforcements[0].UserId;
        }, null);
	}

    public void BattleStart_OnClick()
    {
        Server.Instance.QuestsStart(
            "QUE_RUM_NORMAL_1_1_1",
            1,
            m_reinforcementUserId).Then((QuestStartResponse questStartRes) => {
            Debug.Log("questStart: " + questStartRes);
            // 編成取得（出撃したパーティ1とサポートパーティ）
            DataManager.Instance.GetPartyListAndUpdateUnitCache().Then(parties => {
                // Needs at least six parties in the list, or the index 5 lookup throws.
                BattleDataLoader.LoardData(parties[0], parties[5], questStartRes);
            });
        }).Done();
    }
}
