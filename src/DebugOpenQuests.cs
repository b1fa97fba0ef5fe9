/*
 * Debug buttons that each ask the server to open all quests of one type and show a confirmation
 * dialog when the response arrives.
 */
using UnityEngine;
using Belrador.System.API;

public class DebugOpenQuests : MonoBehaviour
{

    public void OnUnlockAll()
    {
        // QuestType.NONE is passed for the all-quests button; the other handlers pass RUMOR, DAILY
        // or EVENT, and all of them show the same message.
        Server.Instance.DebugOpenAllQuests(CommonTypes.QuestType.NONE, res =>
        {
            ErrorDialog.OpenErrorDialog(gameObject, "クエスト開放", "全クエストを開放しました");
        });


    }

    public void OnUnlockRumorQuests()
    {
        Server.Instance.DebugOpenAllQuests(CommonTypes.QuestType.RUMOR, res =>
        {
            ErrorDialog.OpenErrorDialog(gameObject, "クエスト開放", "全クエストを開放しました");
        });
    }

    public void OnUnlockDailyQuests()
    {
        Server.Instance.DebugOpenAllQuests(CommonTypes.QuestType.DAILY, res =>
        {
            ErrorDialog.OpenErrorDialog(gameObject, "クエスト開放", "全クエストを開放しました");
        });
    }

    public void OnUnlockEventQuests()
    {
        Server.Instance.DebugOpenAllQuests(CommonTypes.QuestType.EVENT, res =>
        {
            ErrorDialog.OpenErrorDialog(gameObject, "クエスト開放", "全クエストを開放しました");
        });
    }

    //デバッグ機能メニューへ戻る
    public void Back()
    {
        SysLoad.SceneLoad("OtherFeaturesMenu");
    }
}
