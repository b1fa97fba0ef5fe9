/*
 * Reveals the battle result's type-1 drops one at a time, with a Live2D character speaking lines
 * before and after each reveal, then leaves for AfterShortStory or Home. Start filters the drops
 * into m_Drop and, after an optional tutorial, calls StartBoxActive. That starts a cycle:
 * StartJudgePrincessWord speaks, then StateInitialize calls JudgeDrop to spawn a reward effect.
 * OnFinished, which is public and not called here, speaks the closing line, advances m_BoxCount
 * and, through dialogs, returns to StartBoxActive. m_BoxCount is the shared cursor into m_Drop for
 * all of these.
 */
using System;
using System.Collections;
using UnityEngine;
using Belrador.System.API.Common.Rewards;
public class PrincessJudge : BelradorUIMain {
	[SerializeField] private GameObject m_Window;
	[SerializeField] private UITexture m_Treasurebox;
	[SerializeField] private SerifFrame m_SerifFrame;
	[SerializeField] private GameObject m_SkipButton;
	[SerializeField] private GameObject m_NextButton;
	[SerializeField] private GameObject    m_Princess;
	private Drop[] m_Drop;
	private Live2DModel m_live2DModel;
	private Action m_state;
	/// <summary>
	/// Index of the drop being revealed; JudgeDrop and OnFinished read it, StartBoxActive compares
	/// it with m_Drop.Length, and only OnFinished advances it.
	/// </summary>
	private int    m_BoxCount;
	/// <summary>
	/// Set once any revealed drop has reward_type 5; FadeWait then picks AfterShortStory when the
	/// battle has an after-story code.
	/// </summary>
	private bool   m_OopartsGet;
	private GameObject m_InstanceEffect;
	private string m_DropName;
	private int m_DropNum;
	
	protected override void Awake() {
		base.Awake();
	}
	
	protected override IEnumerator Start() {
		m_live2DModel = m_Princess.GetComponentInChildren<Live2DModel>();
		{
			int cnt = 0;
			foreach(Drop d in BattleData.GetResultData().Drop) {
				if(d.drop_type == 1) {
					cnt++;
				}
			}
			m_Drop = new Drop[cnt];
			cnt = 0;
			foreach(Drop d in BattleData.GetResultData().Drop) {
				if(d.drop_type == 1) {
					m_Drop[cnt] = d;
					cnt++;
				}
			}
		}
		m_BoxCount = 0;
		yield return StartCoroutine(base.Start());

        // The tutorial shows only until it is recorded as finished. Either way StartBoxActive
        // starts the first reveal, in the first case only after the tutorial closes.
        if(false == string.IsNullOrEmpty("Tutorial31_01_Result") && false == TutorialStatus.IsFinished("Tutorial31_01_Result"))
        {
            TutorialController.ShowTutorial("Tutorial31_01_Result", () => { 
                StartBoxActive();
            }, true);
        }
        else
        {
		    StartBoxActive();
        }
	}

	private void Update() {
		if(m_state != null) {
			m_state();
		}
	}

	/// <summary>
	/// Chooses the effect prefab, icon and name from the current drop's reward_type. Types 1 and 3
	/// use the gold effect, type 5 its own effect, and 2, 4, 6, 7 and 9 the other effect, with
	/// textures from the item, unit or evolve-material tables. Type 3 picks one of five element
	/// entries by the drop's code.
	/// </summary>
	private void JudgeDrop() {
		UnityEngine.Object effect = null;
		Texture tex = null;
		if(m_Drop[m_BoxCount].reward_type == 1) {
			effect = Resources.Load("UI/Result/Goldeffect");
			tex = OtherItem.Gold.ImageTexture;
			m_DropName = OtherItem.Gold.Name;
		}else if(m_Drop[m_BoxCount].reward_type == 2) {
			effect = Resources.Load("UI/Result/Othereffect");
			tex = MstItem.FindByCode(m_Drop[m_BoxCount].code).Image;
			m_DropName = MstItem.FindByCode(m_Drop[m_BoxCount].code).Name;
		}else if(m_Drop[m_BoxCount].reward_type == 3) {
			effect = Resources.Load("UI/Result/Goldeffect");
			if("fire" == m_Drop[m_BoxCount].code) {
				tex = OtherItem.ElementFire.ImageTexture;
				m_DropName = OtherItem.ElementFire.Name;
			}else if("water" == m_Drop[m_BoxCount].code ) {
				tex = OtherItem.ElementWater.ImageTexture;
				m_DropName = OtherItem.ElementWater.Name;
			}else if("thunder" == m_Drop[m_BoxCount].code) {
				tex = OtherItem.ElementThunder.ImageTexture;
				m_DropName = OtherItem.ElementThunder.Name;
			}else if("light" == m_Drop[m_BoxCount].code) {
				tex = OtherItem.ElementLight.ImageTexture;
				m_DropName = OtherItem.ElementLight.Name;
			}else if("dark" == m_Drop[m_BoxCount].code) {
				tex = OtherItem.ElementDark.ImageTexture;
				m_DropName = OtherItem.ElementDark.Name;
			}
		}else if(m_Drop[m_BoxCount].reward_type == 4) {
			effect = Resources.Load("UI/Result/Othereffect");
			tex = MstItem.FindByCode(m_Drop[m_BoxCount].code).Image;
			m_DropName = MstItem.FindByCode(m_Drop[m_BoxCount].code).Name;
		}else if(m_Drop[m_BoxCount].reward_type == 5) {
			effect = Resources.Load("UI/Result/Oopartseffect");
			tex = MstItem.FindByCode(m_Drop[m_BoxCount].code).Image;
			m_DropName = MstItem.FindByCode(m_Drop[m_BoxCount].code).Name;
		}else if(m_Drop[m_BoxCount].reward_type == 6) {
			effect = Resources.Load("UI/Result/Othereffect");
			tex = MstItem.FindByCode(m_Drop[m_BoxCount].code).Image;
			m_DropName = MstItem.FindByCode(m_Drop[m_BoxCount].code).Name;
		}else if(m_Drop[m_BoxCount].reward_type == 7) {
			effect = Resources.Load("UI/Result/Othereffect");
			tex = MstUnit.FindByCode(m_Drop[m_BoxCount].code).Image;
			m_DropName = MstUnit.FindByCode(m_Drop[m_BoxCount].code).Name;
		}else if(m_Drop[m_BoxCount].reward_type == 9) {
			effect = Resources.Load("UI/Result/Othereffect");
			tex = MstEvolveMaterial.FindByCode(m_Drop[m_BoxCount].code).IconTexture;
			m_DropName = MstEvolveMaterial.FindByCode(m_Drop[m_BoxCount].code).Name;
		}
		m_InstanceEffect = Instantiate(effect) as GameObject;
		m_InstanceEffect.transform.parent = m_Window.transform;
		m_InstanceEffect.transform.localScale = Vector3.one;
		m_InstanceEffect.transform.localPosition = Vector3.zero;
		ResultTween result = m_InstanceEffect.GetComponent<ResultTween>();
		result.SendObj = gameObject;
		result.Tex = tex;
		// Only types 1 and 3 show and count the drop's num; every other type is reported as a
		// count of 1 in the later dialog.
		if(m_Drop[m_BoxCount].reward_type == 1 || m_Drop[m_BoxCount].reward_type == 3) {
			result.Gold = m_Drop[m_BoxCount].num.ToString();
			m_DropNum = m_Drop[m_BoxCount].num;
		} else {
			m_DropNum = 1;
		}
		// Type 4 tilts the effect's Treasure object 25 degrees around z.
		if(m_Drop[m_BoxCount].reward_type == 4) {
			result.Treasure.transform.localEulerAngles = new Vector3(0, 0, 25);
		}
		m_InstanceEffect.SetActive(true);
		m_Treasurebox.gameObject.SetActive(false);
		SoundManager.Instance.PlaySE("SE_082", false);
		SoundManager.Instance.PlaySE(SoundManager.SE_27, true);
	}
	
	/// <summary>
	/// Speaks the closing line, then shows the item-acquired dialog, plus a second dialog when box
	/// (the drop's is_send_box) is true, before returning to StartBoxActive. The skip handler runs
	/// the same dialog chain, so skipping and reading to the end reach the same point.
	/// </summary>
	private void EndJudgePrincessWord(MstPrincessWord.CuratorEnum no, bool box) {
		m_SkipButton.SetActive(true);
		m_NextButton.SetActive(true);
		m_SerifFrame.SetSkipFunc(delegate {
			OkDialog.Open(gameObject, "アイテム取得", string.Format("{0}を\n{1}個獲得しました！", m_DropName, m_DropNum),delegate {
				if(box) {
					OkDialog.Open(gameObject, "メッセージボックスへ", "※所持数が限度枠を超えたので\nアイテムをメッセージボックスへ送りました。", delegate {
						StartBoxActive();
					});
				} else {
					StartBoxActive();
				}
			});
		});
		MstPrincessWordDetail wordDetail = DataManager.Instance.User.Princess.GetCurationWord(no);
		// The text is split on the full-width marker into pages; a text without the marker yields
		// a single page.
		string[] word = wordDetail.Text.Split(new string[]{"＠＠＠"}, StringSplitOptions.None);
		SoundManager.Instance.PlayVoice(wordDetail.Voice);
		WordNext(0, word, delegate {
			OkDialog.Open(gameObject, "アイテム取得", string.Format("{0}を\n{1}個獲得しました！", m_DropName, m_DropNum),delegate {
				if(box) {
					OkDialog.Open(gameObject, "メッセージボックスへ", "※所持数が限度枠を超えたので\nアイテムをメッセージボックスへ送りました。", delegate {
						StartBoxActive();
					});
				} else {
					StartBoxActive();
				}
			});
		});
		m_live2DModel.PlayMotion(wordDetail.MotionType, false);
	}

	/// <summary>
	/// Speaks the pre-reveal lines with the box shown; finishing the lines or pressing skip both
	/// lead to StateInitialize, which reveals the drop.
	/// </summary>
	private void StartJudgePrincessWord(MstPrincessWord.CuratorEnum no) {
		m_Treasurebox.gameObject.SetActive(true);
		m_SkipButton.SetActive(true);
		m_NextButton.SetActive(true);
		m_SerifFrame.SetSkipFunc(StateInitialize);
		MstPrincessWordDetail wordDetail = DataManager.Instance.User.Princess.GetCurationWord(no);
		string[] word = wordDetail.Text.Split(new string[]{"＠＠＠"}, StringSplitOptions.None);
		SoundManager.Instance.PlayVoice(wordDetail.Voice);
		WordNext(0, word, delegate {
			StateInitialize();
		});
		m_live2DModel.PlayMotion(wordDetail.MotionType, false);
	}
	
	/// <summary>
	/// Shows page cnt and recurses from each page's completion callback until the last page, then
	/// runs callback. For three pages it shows 0, 1, 2 and calls callback after page 2.
	/// </summary>
	private void WordNext(int cnt, string[] text, System.Action callback) {
		m_SerifFrame.PutSerif(DataManager.Instance.User.Princess.Name, text[cnt], delegate {
			if(cnt + 1 == text.Length) {
				callback();
			} else {
				WordNext(cnt + 1, text, callback);
			}
		});
	}
	
	/// <summary>
	/// While drops remain, removes the previous effect and starts the next reveal. Once all drops
	/// are shown, it offers the friend dialog for a non-friend helper or goes straight to FadeWait.
	/// With no type-1 drops, the first call skips to the end.
	/// </summary>
	private void StartBoxActive()
	{
		SoundManager.Instance.StopVoice();
		m_SerifFrame.TouchLayerInFrame = false;
		if(m_BoxCount < m_Drop.Length) {
			if(null != m_InstanceEffect) {
				Destroy(m_InstanceEffect);
			}
			m_Treasurebox.gameObject.SetActive(true);
			StartJudgePrincessWord(MstPrincessWord.CuratorEnum.BeforeJudge);
			m_state = null;
		}else if(!BattleData.GetHelperUnitData().Friend) {
			m_SerifFrame.gameObject.SetActive(false);
			FriendDialog.Open(gameObject, BattleData.GetHelperUnitData(),
				BattleData.GetBattleInfo().HelperUserID,
				BattleData.GetBattleInfo().HelperUserName,
				BattleData.GetBattleInfo().HelperUserLV,
				delegate {
					OnFriendRequest();
				}, delegate {
					OnFriendRequest();
				});
			m_state = null;
		}else {
			m_state = FadeWait;
		}
	}
	
	private void OnFriendRequest()
	{
		m_state = FadeWait;
	}
	
	private void StateInitialize() {
		SoundManager.Instance.StopVoice();
		m_SkipButton.SetActive(false);
		m_NextButton.SetActive(false);
		m_SerifFrame.TouchLayerInFrame = false;
		JudgeDrop();
		m_state = null;
	}
	
	private void FadeWait()
	{
		// Only checks that the after-story code is not null.
		if(m_OopartsGet && null != BattleData.GetBattleInfo().AfterShortStoryCode) {
			CommonUIMain.GotoNextScene("AfterShortStory", false);
		} else {
			CommonUIMain.GotoNextScene("Home", false);
		}
		m_state = null;
	}
	
	/// <summary>
	/// Type 5 counts as success and sets m_OopartsGet; every other type uses the failure line.
	/// m_BoxCount is advanced right after, before the dialog callbacks reach StartBoxActive, so
	/// that call compares the next index.
	/// </summary>
	public void OnFinished() {
        if (m_Drop[m_BoxCount].reward_type == 5)
        {
            m_OopartsGet = true;
            EndJudgePrincessWord(MstPrincessWord.CuratorEnum.Success, m_Drop[m_BoxCount].is_send_box);
            SoundManager.Instance.PlaySE(SoundManager.SE_18, false);
        }
        else
        {
            EndJudgePrincessWord(MstPrincessWord.CuratorEnum.Failure, m_Drop[m_BoxCount].is_send_box);
            SoundManager.Instance.PlaySE(SoundManager.SE_17, false);
        }
		m_BoxCount++;
	}
}
