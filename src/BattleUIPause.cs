/*
 * Drives the battle pause and continue dialogs: it fills the pause window with stone, gold, time
 * and clear-label values, and walks the player through retire and continue confirmation windows.
 * Each step hides the current window, has the princess react through PrincessAction, and usually
 * opens the next window one second later through WaitDispWindow. PrincessAction installs
 * PricessWait as the per-frame state, which Update runs until a Live2DModel is found and its
 * motion is played. The m_Pause and m_Continue flags record which flow is open, so the shared
 * retire window can pick the right dialogue and exit path. SetStart must run first because
 * OnRelesePause uses the stored BattleMain.
 */
using UnityEngine;
using System.Collections;

public class BattleUIPause : MonoBehaviour
{
    [SerializeField] private GameObject m_PauseWindow;
    [SerializeField] private UILabel m_GoldBox;
    [SerializeField] private UILabel m_SilverBox;
    [SerializeField] private UILabel m_CopperBox;
    [SerializeField] private UILabel m_Gold;
    [SerializeField] private UILabel m_Time;
    [SerializeField] private GameObject m_RerireWindow;
    [SerializeField] private GameObject m_ContinueWindow;
    [SerializeField] private UILabel m_CrystalLabel;
    [SerializeField] private GameObject m_CheckWindow;
    [SerializeField] private SerifFrame m_SerifFrame;
    [SerializeField] private GameObject m_live2DObj;
    [SerializeField] private BattleShop m_BattleShop;
    [SerializeField] private UILabel m_ClearLabel;
    /// <summary>
    /// Set only by SetStart; OnRelesePause calls into it, so it must be assigned before the pause
    /// window can be closed.
    /// </summary>
    private BattleMain m_BattleMain;
    /// <summary>
    /// True from DispPauseWindow until OnRelesePause; OnEndQuestYes and OnEndQuestNo branch on it
    /// to pick the pause-side line and exit.
    /// </summary>
    private bool m_Pause;
    /// <summary>
    /// True from DispContinueWindow until the server confirms a continue in OnContinueYes;
    /// ReturnContinue exposes its inverse.
    /// </summary>
    private bool m_Continue;
    /// <summary>
    /// Motion index taken from the princess word detail in PrincessAction and played later by
    /// PricessWait.
    /// </summary>
    private int m_MotionType;
    private Live2DModel m_live2DModel;
    /// <summary>
    /// Per-frame hook: PrincessAction sets it to PricessWait, and PricessWait clears it once the
    /// motion has started.
    /// </summary>
    private System.Action m_state;

    void Update()
    {
        if (m_state != null) m_state();

        TimeUpdate();
    }

    /// <summary>
    /// Waits the given number of seconds and then runs the callback, which opens the next window
    /// after the princess has started her line.
    /// </summary>
    IEnumerator WaitDispWindow(float time, System.Action callback)
    {
        yield return new WaitForSeconds(time);
        callback();
    }

    /// <summary>
    /// Runs each frame from Update. It keeps looking for the model under m_live2DObj until one
    /// exists, so a model that loads late still gets its motion.
    /// </summary>
    private void PricessWait()
    {
        if (null == m_live2DModel)
        {
            m_live2DModel = m_live2DObj.GetComponentInChildren<Live2DModel>();
        }
        if (null != m_live2DModel)
        {
            m_live2DModel.PlayMotion(m_MotionType, false);
            // Clearing the state after PlayMotion makes the motion play once per PrincessAction
            // call instead of restarting every frame.
            m_state = null;
        }
    }

    /// <summary>
    /// スタート
    /// </summary>
    public void SetStart(BattleMain bm)
    {
        m_BattleMain = bm;
        m_Pause = false;
        m_Continue= false;
    }

    /// <summary>
    /// ポーズウィンドウを出す
    /// </summary>
    public void DispPauseWindow(int bg, int bs, int bc, int g)
    {
        //ストーン表示
        m_GoldBox.text = bg.ToString();
        m_SilverBox.text = bs.ToString();
        m_CopperBox.text = bc.ToString();

        m_Gold.text = g.ToString();
        //時間表示
        float time = BattleData.GetBattleInfo().BattleTime;
        // Minutes, then seconds padded to two digits; for example, 125.7 seconds gives 2 and 5,
        // shown as "2:05".
        m_Time.text = string.Format("{0}:{1:D2}", (int)(time/60), (int)(time%60));
        //ウィンドウ表示
        m_PauseWindow.SetActive(true);
        m_RerireWindow.SetActive(false);
        m_ContinueWindow.SetActive(false);
        m_CheckWindow.SetActive(false);

        // Dropping the cached model makes PricessWait search m_live2DObj again before playing the
        // next motion.
        m_live2DModel = null;
        PrincessAction(MstPrincessWord.BattleTriggerEnum.WaitConfirm);
        m_Pause = true;

        m_ClearLabel.text = BattleData.GetBattleInfo().ClearLabel;
    }

    /// <summary>
    /// 時間更新
    /// </summary>
    private void TimeUpdate()
    {
        // Only when the quest type equals 5 is the time label refreshed every frame; otherwise it
        // keeps the value written when the window opened.
        if (5 == BattleData.GetBattleInfo().QuestType)
        {
            float time = BattleData.GetBattleInfo().BattleTime;
            m_Time.text = string.Format("{0}:{1:D2}", (int)(time / 60), (int)(time % 60));
        }
    }

    /// <summary>
    /// ポーズ解除
    /// </summary>
    public void OnRelesePause()
    {
        // Hands the un-pause to BattleMain before clearing the local flag.
        m_BattleMain.BattlePause();
        m_Pause = false;
        SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
    }

    /// <summary>
    /// ポーズ解除→クエストやめるかどうか
    /// </summary>
    public void OnEndQuest()
    {
        m_PauseWindow.SetActive(false);
        PrincessAction(MstPrincessWord.BattleTriggerEnum.WaitYes2);
        SoundManager.Instance.PlaySE(SoundManager.SE_02, false);

        // The retire window appears one second after the princess reaction, not at the same time.
        StartCoroutine(WaitDispWindow(1.0f, () =>
            {
                m_RerireWindow.SetActive(true);
            }));
    }

    /// <summary>
    /// コンティニューウィンドウを出す
    /// </summary>
    public void DispContinueWindow()
    {
        m_PauseWindow.SetActive(false);
        m_RerireWindow.SetActive(false);
        m_CheckWindow.SetActive(false);

        // Shows the player's current crystal count from the user data so the cost can be weighed
        // before continuing.
        m_CrystalLabel.text = string.Format("（現在の所持数：{0}個）", DataManager.Instance.User.Crystal);

        m_live2DModel = null;
        PrincessAction(MstPrincessWord.BattleTriggerEnum.ContinueConfirm);
        m_Continue = true;

        StartCoroutine(WaitDispWindow(1.0f, () =>
            {
                m_ContinueWindow.SetActive(true);
            }));
    }

    /// <summary>
    /// 継続する
    /// </summary>
    public void OnContinueQuest()
    {
        m_ContinueWindow.SetActive(false);
        PrincessAction(MstPrincessWord.BattleTriggerEnum.ContinueYes);
        SoundManager.Instance.PlaySE(SoundManager.SE_02, false);

        StartCoroutine(WaitDispWindow(1.0f, () =>
        {
            m_CheckWindow.SetActive(true);
        }));
    }

    /// <summary>
    /// クエストやめる
    /// </summary>
    public void OnContinueEndQuest()
    {
        m_ContinueWindow.SetActive(false);
        PrincessAction(MstPrincessWord.BattleTriggerEnum.ContinueNo);
        SoundManager.Instance.PlaySE(SoundManager.SE_02, false);

        StartCoroutine(WaitDispWindow(1.0f, () =>
        {
            m_RerireWindow.SetActive(true);
        }));
    }

    public void OnContinueYes()
    {
        // Asks the server to continue this quest. On success it reloads the user data, and only
        // then closes the check window and clears m_Continue, so the displayed crystals are up to
        // date.
        Server.Instance.QuestsContinue(BattleData.GetBattleInfo().ID, (res) =>
            {
                // ユーザー情報更新
                DataManager.Instance.ReloadUser((User user) =>
                    {
                        m_CheckWindow.SetActive(false);
                        m_Continue = false;
                        SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
                    }, null, false);
            },
            () =>
            {
                // The second callback runs when the continue is refused; the dialog says crystals
                // are short and, on yes, opens the battle shop and hides this UI.
                YesNoDialog.Open(gameObject, "クリスタル購入", "クリスタルが足りません\nクリスタルショップに移動しますか？", () =>
                    {
                        m_BattleShop.SetStart();
                        gameObject.SetActive(false);
                    }, () => {});
            },
            () => {});
    }

    /// <summary>
    /// 戻る
    /// </summary>
    public void OnContinueNo()
    {
        m_CheckWindow.SetActive(false);
        PrincessAction(MstPrincessWord.BattleTriggerEnum.ContinueConfirm);
        SoundManager.Instance.PlaySE(SoundManager.SE_02, false);

        StartCoroutine(WaitDispWindow(1.0f, () =>
        {
            m_ContinueWindow.SetActive(true);
        }));
    }

    /// <summary>
    /// 戦闘中かどうか
    /// </summary>
    public bool ReturnContinue()
    {
        // Returns the inverse of m_Continue: true unless the continue flow is open.
        return m_Continue ? false : true;
    }

    /// <summary>
    /// クエストやめる
    /// </summary>
    public void OnEndQuestYes()
    {
        m_PauseWindow.SetActive(false);
        m_ContinueWindow.SetActive(false);
        m_RerireWindow.SetActive(false);

        // Both flags are tested independently: the pause path retires through PauseEndQuest, and
        // the continue path loses through ContinueEndQuest, each after the princess line is
        // skipped or ends in SerifFrame.
        if (m_Pause)
        {
            PrincessAction(MstPrincessWord.BattleTriggerEnum.WaitNo);
            m_SerifFrame.SetSkipFunc(PauseEndQuest);
        }
        if (m_Continue)
        {
            PrincessAction(MstPrincessWord.BattleTriggerEnum.ContinueNo2);
            m_SerifFrame.SetSkipFunc(ContinueEndQuest);
        }
        SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
    }

    /// <summary>
    /// 戻る
    /// </summary>
    public void OnEndQuestNo()
    {
        m_RerireWindow.SetActive(false);

        if (m_Pause)
        {
            PrincessAction(MstPrincessWord.BattleTriggerEnum.WaitYes);
        }
        if (m_Continue)
        {
            PrincessAction(MstPrincessWord.BattleTriggerEnum.ContinueConfirm);
        }
        SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
        // After the princess line starts, it reopens whichever window belongs to the flow that led
        // here; the other stays hidden because its flag is false.
        StartCoroutine(WaitDispWindow(1.0f, () =>
        {
            m_PauseWindow.SetActive(m_Pause);
            m_ContinueWindow.SetActive(m_Continue);
        }));
    }

    /// <summary>
    /// プリンセスのリアクション
    /// </summary>
    private void PrincessAction(MstPrincessWord.BattleTriggerEnum num)
    {
        //プリンセスから発言を探してアクションを入れる
        MstPrincessWordDetail detail = BattleData.GetPrincess().GetBattleTriggerWord(num);

        //ボイス
        SoundManager.Instance.PlayVoice(detail.Voice);
        //セリフ吹き出し 
        m_SerifFrame.StopSerif();
        // Any current line is stopped first so the new reaction replaces it rather than queuing
        // behind it.
        m_SerifFrame.PutSerif(BattleData.GetPrincess().Name, detail.Text, null);

        //プリンセス演技
        m_MotionType = detail.MotionType;
        m_state = PricessWait;
    }

    /// <summary>
    /// ポーズ中にリタイアした場合、リタイア扱いでクエストから戻る
    /// </summary>
    private void PauseEndQuest()
    {
        // Fades to black, then marks the result as a retirement, not a loss, before loading the
        // Result scene.
        Fade.StartAlphaFade(Color.black, 0, Fade.FADE_TIME, 0.0f, () =>
            {
                BattleData.GetResultData().Lose = false;
                BattleData.GetResultData().Retire = true;

                // リザルトシーンへ
                SysLoad.SceneLoad("Result");
            });
    }

    /// <summary>
    /// 継続して失敗した場合、負けにしてクエストから戻る
    /// </summary>
    private void ContinueEndQuest()
    {
        // Same fade and scene change as PauseEndQuest, but the result is recorded as a loss
        // instead of a retirement.
        Fade.StartAlphaFade(Color.black, 0, Fade.FADE_TIME, 0.0f, () =>
            {
                BattleData.GetResultData().Lose = true;
                BattleData.GetResultData().Retire = false;

                // リザルトシーンへ
                SysLoad.SceneLoad("Result");
            });
    }
}
