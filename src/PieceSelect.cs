/*
 * Shows the chosen base unit with the player's fire, water and thunder piece counts, previews the
 * experience and gold for the amounts chosen, and requests the enhancement. StateInitialize
 * fetches the owned counts from the server and then draws the base unit's icon and stats. Each
 * Set…Piece call reruns EnhanceWithElementCalc and switches between the active and grey confirm
 * buttons. OnFixPress asks for confirmation, and on yes OnDialogYesButton sends the request and
 * opens the StrangePowerUp result. Once that result closes, user status is reloaded and the screen
 * is rebuilt from the unit the server returned. The base unit is shared with PieceBaseSelect
 * through PieceStrange.BaseUnit.
 */
using UnityEngine;
using System;
using Belrador.System.API.Common;
using Belrador.System.API;

public class PieceSelect : MonoBehaviour
{

	[SerializeField]
	private PieceStrange m_PieceStrange;

	[SerializeField]
	private GameObject m_CharaFlame;
	
	[SerializeField]
	private UILabel m_BaseUnitLv;
	
	[SerializeField]
	private UILabel m_BaseUnitHp;
	
	[SerializeField]
	private UILabel m_BaseUnitAttack;
	
	[SerializeField]
	private UILabel m_BaseUnitNextLv;
	
	[SerializeField]
	private UILabel m_BaseUnitSkillLv;

	[SerializeField]
	private UILabel m_BaseUnitRebirthLv;
	
	[SerializeField]
	private UISprite m_ExpBar;
	
	[SerializeField] 
	private UILabel m_ExpLabel;
	
	[SerializeField] 
	private UILabel m_GoldLabel;
	
	[SerializeField]
	private UILabel m_PieceFire;
	
	[SerializeField]
	private UILabel m_PieceWater;
	
	[SerializeField]
	private UILabel m_PieceThunder;

	[SerializeField]
	private PieceBarMove m_PieceFireBar;
	
	[SerializeField]
	private PieceBarMove m_PieceWaterBar;
	
	[SerializeField]
	private PieceBarMove m_PieceThunderBar;
	
	[SerializeField]
	private UIButton m_FixButton;

	[SerializeField] 
	private GameObject m_Button;
	
	[SerializeField]
	private GameObject m_GrayButton;
	
	
	/// <summary>
	/// Owned piece counts: index 1 holds fire, 2 water and 3 thunder, and the other slots are not
	/// written in this class.
	/// </summary>
	private int[] m_PieceType = new int[6];
	
	
	/// <summary>
	/// Amounts currently chosen for use, one field per element, which are sent as ElementPieces on
	/// confirm.
	/// </summary>
	private int m_FirePiece = 0;
	
	private int m_WaterPiece = 0;
	
	private int m_ThunderPiece = 0;

	
	private Action m_state = null;
	
	private GameObject m_BaseIconObj = null;
	
	
	private TutorialPhaseController m_tutorialPhaseCtl = null;
	
	void Awake()
	{
	}
		
	public void SetFirePiece(int num)
	{
		m_FirePiece = num;
		SetExpToGold();
	}
	
	public void SetWaterPiece(int num)
	{
		m_WaterPiece = num;
		SetExpToGold();
	}
	
	public void SetThunderPiece(int num)
	{
		m_ThunderPiece = num;
		SetExpToGold();
	}

	/// <summary>
	/// Returns the owned count for an index of m_PieceType, so callers pass 1, 2 or 3 for fire,
	/// water or thunder.
	/// </summary>
	public int GetPieceNumber (int type)
	{
		return m_PieceType[type];
	}

	/// <summary>
	/// Recomputes the preview whenever one chosen amount changes. The confirm button is active only
	/// when the base is below its level cap and at least one piece is chosen; a base at the cap
	/// stays grey whatever is chosen.
	/// </summary>
	private void SetExpToGold()
	{
		var calc = new EnhanceWithElementCalc(m_PieceStrange.BaseUnit, 
			new ElementPieces() { fire = m_FirePiece, water = m_WaterPiece, thunder = m_ThunderPiece });

		m_ExpLabel.text = calc.GivenExp.ToString ();
		m_GoldLabel.text = calc.SpendGold.ToString ();

		// ベースがLvMaxの時は何も消費しないので、強化できない
		if (m_PieceStrange.BaseUnit.Level >= m_PieceStrange.BaseUnit.LevelMax)
		{
			m_GrayButton.SetActive (true);
			m_Button.SetActive (false);
			return;
		}

		// 強化する際の、かけらのチェック
		if (m_FirePiece == 0 && m_WaterPiece == 0 && m_ThunderPiece == 0)
		{
			m_GrayButton.SetActive (true);
			m_Button.SetActive (false);
		}
		else
		{
			m_GrayButton.SetActive (false);
			m_Button.SetActive (true);
		}
	}
	
	/// <summary>
	/// Waits for the tutorial controller, resets the preview, then fetches the piece counts. The
	/// callback runs once, after the counts and base icon are shown, and a failed fetch goes to
	/// Home.
	/// </summary>
	public void StateInitialize(Action callback = null)
	{
		// チュートリアル処理
		TutorialPhaseController.GetInstanceAsync (this, (ctl) => 
		{
			m_tutorialPhaseCtl = ctl;
			// Binds the tutorial to the fix button; the override is later released by passing
			// null.
			m_tutorialPhaseCtl.OverrideEvent<PieceSelect> (this, m_FixButton);
			
			// 強化かけらが未選択状態
			m_GrayButton.SetActive (true);
			m_Button.SetActive (false);
			
			// 予想される経験値とゴールドをリセット
			m_ExpLabel.text = "0";
			m_GoldLabel.text = "0";
			
			// 経験値のフィルを初期化
			m_ExpBar.fillAmount = 0f;

			Server.Instance.ItemsElementPieces (
				(res) =>
				{
					// チュートリアルでかけら数が0になった時の遷移
					if (m_tutorialPhaseCtl.IsShown 
						&& (int)TutorialProgress.CurrentPhaseNo == 11 
						&& res.Data.FireNum == 0)
					{
						// When the tutorial is shown in phase number 11 and there are no fire
						// pieces, the tutorial moves on and releases its hold on the fix button.
						m_tutorialPhaseCtl.ShowNextPhase (null, false, true);
						m_tutorialPhaseCtl.OverrideEvent<PieceSelect> (this, null);
					}
					
					m_PieceType[1] = res.Data.FireNum;
					m_PieceType[2] = res.Data.WaterNum;
					m_PieceType[3] = res.Data.ThunderNum;
					
					m_PieceFire.text = m_PieceType [1].ToString ();
					m_PieceWater.text = m_PieceType [2].ToString ();
					m_PieceThunder.text = m_PieceType [3].ToString ();

					// The bars receive the owned counts.
					m_PieceFireBar.SetPieceType (m_PieceType [1]);
					m_PieceWaterBar.SetPieceType (m_PieceType [2]);
					m_PieceThunderBar.SetPieceType (m_PieceType [3]);
					
					// Drawn only after the counts arrive, so the icon and the counts appear
					// together.
					DispSelectUnitIcon ();
					if (callback != null)
					{
						callback ();
						callback = null;
					}
				}, 
				() =>
				{
				CommonUIMain.GotoNextScene("Home");
				});
		});
	}
	
	/// <summary>
	/// かけら強化で選択されたユニットの初期化
	/// </summary>
	public void ReturnBaseSelect ()
	{
		// Puts every base-unit label, the bars and the preview back to zero and removes the base
		// icon.
		m_BaseUnitLv.text = string.Format ("0/0");
		m_BaseUnitHp.text = "0";
		m_BaseUnitAttack.text = "0";
		m_BaseUnitNextLv.text = "0";
		m_BaseUnitRebirthLv.text = "0";
		m_BaseUnitSkillLv.text = "0";
		m_ExpBar.fillAmount = 0f;
		m_ExpLabel.text = "0";
		m_GoldLabel.text = "0";
		GameObject.Destroy (m_BaseIconObj);

		m_PieceFireBar.ResetBar ();
		m_PieceWaterBar.ResetBar ();
		m_PieceThunderBar.ResetBar ();
	}
			
	/// <summary>
	/// ユニットアイコンを表示
	/// </summary>
	private void DispSelectUnitIcon()
	{
		// The previous icon is destroyed first, so at most one base icon hangs under m_CharaFlame.
		GameObject.Destroy(m_BaseIconObj);

		m_BaseIconObj = UnitIcon.CreateInstance (m_PieceStrange.BaseUnit, null, this.gameObject, IconBase.DISP_TYPE.LV);	
		m_BaseIconObj.transform.parent = m_CharaFlame.transform;
		m_BaseIconObj.transform.localPosition = new Vector3 (-144f, 15f, 0f);
		m_BaseIconObj.transform.localScale = Vector3.one;
		
		m_BaseUnitLv.text = string.Format("{0}/{1}", m_PieceStrange.BaseUnit.Parameter.Level, m_PieceStrange.BaseUnit.LevelMax);
		m_BaseUnitHp.text = m_PieceStrange.BaseUnit.Parameter.MaxHitPoint.ToString();
		m_BaseUnitAttack.text = m_PieceStrange.BaseUnit.Parameter.Attack.ToString();
		m_BaseUnitRebirthLv.text = m_PieceStrange.BaseUnit.ExtLevelCount.ToString () ;

		if (m_PieceStrange.BaseUnit.Level >= m_PieceStrange.BaseUnit.LevelMax)
		{
			m_BaseUnitNextLv.text = "0";
			m_ExpBar.fillAmount = 0f;
		}
		else
		{
			// Experience still needed is NextTotalExp minus CurrentExp; for example, 1500 - 1200
			// shows 300. A unit at the cap shows 0 and an empty bar.
			int nextExp = ((int)m_PieceStrange.BaseUnit.GetLevelCalc().NextTotalExp - (int)m_PieceStrange.BaseUnit.GetLevelCalc().CurrentExp);
			m_BaseUnitNextLv.text = nextExp.ToString();
			m_ExpBar.fillAmount = m_PieceStrange.BaseUnit.GetLevelCalc().ExpRatio;
		}

		// The skill level shown comes from the entry skill that GetEntrySkill returns for the
		// argument 5.
		var entrySkillId = m_PieceStrange.BaseUnit.EntrySkill.GetEntrySkill(5);
		var skill = BattleData.GetSkillData(entrySkillId);
		m_BaseUnitSkillLv.text = string.Format("{0}", skill.Level);
	}
		
	/// <summary>
	/// 強化確認ボタンタップ時
	/// </summary>
	public void OnFixPress()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02,false);
		
		// The common UI stays hidden while the dialog is open; the no answer, the failure path and
		// the final reload all show it again.
		CommonUIMain.Instance.HideCommonUI(true, true, true, true);
		YesNoDialog.Open(
			this.gameObject,
			"確認",
			string.Format(
				"かけらを使って\n{0}を\n強化します。",
				m_PieceStrange.BaseUnit.GetName()),
			()=> {
			OnDialogYesButton();
		}, ()=> {
			OnDialogNoButton();
		});
	}
		
	/// <summary>
	/// ののか専用のかけら強化ダイアログで「はい」を押したとき。
	/// このダイアログは「OK」ダイアログでは閉じられないので、
	/// CommonUIはそれに合わせて手動でいじる。
	/// </summary>
	private void OnDialogYesButton()
	{
		Belrador.System.API.Common.ElementPieces usePiece = new ElementPieces()
		{
			fire = m_FirePiece,
			water = m_WaterPiece,
			thunder = m_ThunderPiece,
		};
	
		// The PieceStrange object stays inactive until the request fails or, on success, until the
		// user status has reloaded.
		m_PieceStrange.gameObject.SetActive (false);
		
		// タップの潰し
		Server.Instance.UnitEnhanceWithElements (
			m_PieceStrange.BaseUnit.ID, 
			usePiece,
			(res) =>
			{
				Debug.Log (res);

				// 遷移
				var strangePowerUpRes = Resources.Load ("UI/Party/StrangePowerUp");
				var obj = UnityEngine.Object.Instantiate (strangePowerUpRes) as GameObject;

				// The tutorial phase advances as soon as the result screen opens, and the
				// fix-button override is released.
				if (m_tutorialPhaseCtl.IsShown)
				{
					m_tutorialPhaseCtl.ShowNextPhase (null, true, false);
					m_tutorialPhaseCtl.OverrideEvent<PieceSelect> (this, null);
				}
				
				// The first callback resumes the tutorial step after the level-up effect. The
				// second reloads user status and then rebuilds this screen.
				obj.GetComponent<StrangePowerUp> ().SetData (
					m_PieceStrange.BaseUnit,
					res,
					()=>{
					if (m_tutorialPhaseCtl.IsShown)
					{
						// レベルアップ演出の後、チュートリアル再開
						m_tutorialPhaseCtl.ShowCurrentStep (1f);
					}
				},
				    // ベースを初期状態に戻したあと、CommonUI表示して終了
				()=> {
					CommonUIMain.Instance.ReloadUserStatus(
						(user)=>{
						m_PieceStrange.gameObject.SetActive (true);

						// 画像を取得し直すとベースの装備がなくなるので、以前のビジョンを取得し直す
						var prevVision = m_PieceStrange.BaseUnit.Weapon;

						m_PieceStrange.BaseUnit = res.Data.Unit.ToUnit();

						// 装備に関するデータをコピー
						m_PieceStrange.BaseUnit.Weapon = prevVision;

						DispSelectUnitIcon ();

						m_PieceFireBar.ResetBar ();
						m_PieceWaterBar.ResetBar ();
						m_PieceThunderBar.ResetBar ();
						
						// Owned counts are parsed back from the count labels rather than fetched
						// again.
						m_PieceType[1] = int.Parse(m_PieceFire.text);
						m_PieceType[2] = int.Parse(m_PieceWater.text);
						m_PieceType[3] = int.Parse(m_PieceThunder.text);

						m_PieceFireBar.SetPieceType (m_PieceType[1]);
						m_PieceWaterBar.SetPieceType (m_PieceType[2]);
						m_PieceThunderBar.SetPieceType (m_PieceType[3]);
						
						m_ExpLabel.text = "0";
						m_GoldLabel.text = "0";
						
						// The chosen amounts are cleared so they match the reset bars and the grey
						// button.
						m_FirePiece = 0;
						m_WaterPiece = 0;
						m_ThunderPiece = 0;
						
						m_GrayButton.SetActive (true);
						m_Button.SetActive (false);
						
						CommonUIMain.Instance.ShowCommonUI(true, true, true, false);

						if (m_tutorialPhaseCtl.IsShown)
						{
							// 次のステップを自動で
							m_tutorialPhaseCtl.ShowNextStep(false);
						}
					}, false, false);
				});
		}, 
			() =>
			{
				CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
				m_PieceStrange.gameObject.SetActive (true);
			});

		// The current tutorial step is hidden as soon as the request is sent, before any response
		// arrives.
		if (m_tutorialPhaseCtl.IsShown)
		{
			m_tutorialPhaseCtl.HideCurrentStep();
		}
	}
		
	/// <summary>
	/// ののか専用のかけら強化ダイアログで「いいえ」を押したとき。
	/// </summary>
	private void OnDialogNoButton()
	{
		CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
	}

	private void OnIconPressRelease()
	{
	}
}
