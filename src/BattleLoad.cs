/*
 * Asks the server whether a quest was left unfinished, then either resumes it from the local
 * battle save or ends it. CheckReturn starts the check. With ContinueType.Start the player picks
 * between BattleStart and BattleEnd in a yes/no dialog; with End the quest is retired without one.
 * BattleStart resumes only when the saved data's ID matches the server's history ID; otherwise
 * BattleAbortEnd closes the quest. OnFinished fires when there is nothing to resume or after the
 * quest is ended; resuming loads the battle loading scene instead, and any server failure sends
 * the player to the Title scene.
 */
using UnityEngine;
using Belrador.System.API;

public class BattleLoad
{
    public class RetireResult
    {
        bool m_Result;

        public bool Result
        {
            get { return m_Result; }
            set { m_Result = value; }
        }
    }

    public class CheckResult
    {
        bool m_Result;          //データの有無
        bool m_Server;          //サーバー通信できたか
        bool m_Battle;          //戦闘中起動したクエストか
        int m_HistoryId;        //戦闘履歴ID

        public bool Result
        {
            get { return m_Result; }
            set { m_Result = value; }
        }

        public bool Server
        {
            get { return m_Server; }
            set { m_Server = value; }
        }

        public bool Battle
        {
            get { return m_Battle; }
            set { m_Battle = value; }
        }

        public int HistoryId
        {
            get { return m_HistoryId; }
            set { m_HistoryId = value; }
        }
    }

    /// <summary>
    /// Set before CheckReturn; if it is left null, the paths that would call it simply stop.
    /// </summary>
    public System.Action OnFinished { get; set; }

    public enum ContinueType
    {
        Start,
        End
    }

    public void CheckReturn( GameObject obj, ContinueType continueType = ContinueType.Start )
    {
        // The first callback gets the server's answer; the second runs when the request fails.
        Server.Instance.QuestsStatus(
          (res) =>
          {
              // Status true means an unfinished quest exists, and res.Data.BattleHistoryId names
              // it.
              if (res.Data.Status)
              {
                  CommonUIMain.Instance.HideCommonUI(true, true, true, true);
                  switch (continueType)
                  {
                      case ContinueType.Start: 
                          YesNoDialog.Open(obj, "クエスト再開", "予期せぬエラーによりクエストが\n中断されてしまいました。\n\n中断箇所からクエストを再開しますか？\n\n「いいえ」を選んだ場合はクエストを終了します。",
                                           () => { BattleStart(res.Data.BattleHistoryId, obj); },
                                           () => { BattleEnd(res.Data.BattleHistoryId, obj, false); }); 
                          break;
                      // End skips the dialog and retires with isSilently true, so OnFinished runs
                      // without the finish notice.
                      case ContinueType.End: BattleEnd(res.Data.BattleHistoryId, obj, true); break;
                      default: throw new System.NotSupportedException();
                  }
              }
              else
              {
                  if (OnFinished != null)
                  {
                      OnFinished();
                  }
              }
          },
          () =>
          {
              CommonUIMain.GotoNextScene("Title");
          });
    }

    /// <summary>
    /// Retires the quest by history ID. With isSilently false, a notice is shown first and
    /// OnFinished runs once the player closes it.
    /// </summary>
    void BattleEnd(int historyid, GameObject obj, bool isSilently = false)
    {
        Server.Instance.QuestsRetire(historyid,
                            false,
                            (res) =>
                            {
                                if (!isSilently)
                                {
                                    OkDialog.Open(obj, "クエスト終了", "進行中のクエストを終了しました。",
                                                  () =>
                                                  {
                                                      if (OnFinished != null)
                                                      {
                                                          OnFinished();
                                                      }
                                                  });
                                }
                                else
                                {
                                    if (OnFinished != null)
                                    {
                                        OnFinished();
                                    }
                                }
                            },
                            () =>
                            {
                                CommonUIMain.GotoNextScene("Title");
                            });
    }

    /// <summary>
    /// Ends the current quest without a history ID; used when the local save is missing or does not
    /// match.
    /// </summary>
    void BattleAbortEnd( GameObject obj )
    {
        Server.Instance.QuestsAbort(
                            (res) =>
                            {
                                OkDialog.Open(obj, "クエスト終了", "進行中のクエストを終了しました。",
                                              () =>
                                              {
                                                  if (OnFinished != null)
                                                  {
                                                      OnFinished();
                                                  }
                                              });
                            },
                            () =>
                            {
                                CommonUIMain.GotoNextScene("Title");
                            });
    }


    void BattleStart(int historyid, GameObject obj)
    {
        BattleSave saveData = new BattleSave();

        // Reads the locally saved battle state; null means nothing was saved.
        BattleSaveData Load = saveData.DataLoad();

        if( null == Load )
        {
            OkDialog.Open(obj, "データロード失敗", "クエストのデータが見つかりません。\nクエストを終了します。",
                          () =>
                          {
                              BattleAbortEnd( obj );
                          });
            return;
        }

        // Resumes only if the save belongs to the battle the server reports. For example, server
        // ID 120 with saved ID 118 leads to the mismatch dialog and an abort.
        if( historyid == Load.InfoData.ID )
        {
            SoundManager.Instance.StopBGM();
            SoundManager.Instance.PlaySE(SoundManager.SE_05, false);

            // Fades to black first, and asks the server to resume only once the fade has finished.
            Fade.StartAlphaFade(Color.black, 0, Fade.FADE_TIME, 0.0f,
                () =>
                {
                    Server.Instance.QuestsResume( Load.InfoData.ID, 
                    (res) =>
                    {
                        // Hands the saved data to the battle loader, destroys the common UI and
                        // starts the battle loading scene; OnFinished is not called on this path.
                        BattleDataLoader.RestartLoardData(Load);
                        CommonUIMain.Destroy();
                        SysLoad.SceneLoad("Battleloading");
                    },
                    () =>
                    {
                        CommonUIMain.GotoNextScene("Title");
                    });
                });
        }
        else
        {
            OkDialog.Open(obj, "データ不一致", "クエストのデータが見つかりません。\nクエストを終了します。",
                          () =>
                          {
                              BattleAbortEnd(obj);
                          });
            return;
        }
    }
}
