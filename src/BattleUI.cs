/*
 * Front end of the battle HUD: SetData wires the operation and order panels to the battle, picks
 * the countdown or clear-time display, and draws the first time, enemy count, face icons and stage
 * icon. Later calls push new values in, such as time, enemy count and chain number. Each of these
 * methods switches between a normal and an emphasised label or tween. A group of tutorial methods
 * shows and hides panels, hands and a cover for scripted steps.
 */
using System;
using UnityEngine;
using RSG;

public class BattleUI : MonoBehaviour
{
	[SerializeField]
	private BattleWindow m_BattleWindow;

	[SerializeField]
	private UISprite m_BlessGaugeSprite;
	
	[SerializeField]
	private UITexture m_OpartsTexture;

	[SerializeField]
	private GameObject m_OpartsEffect;
	
	[SerializeField]
	private GameObject m_TimeObj;

	[SerializeField]
	private UILabel m_TimeLabel;

	[SerializeField]
	private UILabel m_TimeFlashLabel;

	[SerializeField]
	private GameObject m_ClearTimeObj;
	
	[SerializeField]
	private UILabel m_ClearTimeLabel;
	
	[SerializeField]
	private UILabel m_ClearTimeFlashLabel;

	[SerializeField]
	private UILabel m_GoldLabel;

	[SerializeField]
	private UILabel m_TreasureLabel;
	
	[SerializeField]
	private OperationPanel m_OperationPanel;

	[SerializeField]
	private OrderPanel m_OrderPanel;

	[SerializeField]
	private UnityEngine.Camera m_UICamera;

	[SerializeField]
	private GameObject m_PrincessPanel;
	
	[SerializeField]
	private GameObject m_BattleSpeedPanel;

	[SerializeField]
	private BattleSpeed m_BattleSpeed;

	[SerializeField]
	private GameObject m_HandObject;

	[SerializeField]
	private GameObject m_CoverObject;

	[SerializeField]
	private GameObject m_Hand2Object;

	[SerializeField]
	private StageIcon m_StageIcon;

	[SerializeField]
	private GameObject m_EnemyNumber;

	[SerializeField]
	private UILabel m_EnemyNumberNormal;

	[SerializeField]
	private UILabel m_EnemyNumberSomeTrace;

	[SerializeField]
	private UISprite m_ChainGage;

	[SerializeField]
	private TweenPosition m_ChainObjectTween;

	[SerializeField]
	private UILabel m_ChainLabel;

	[SerializeField]
	private TweenScale m_ChainLabelTween;

	[SerializeField]
	private UILabel m_ChainPowerLabel;

	[SerializeField]
	private ParticleSystem[] m_ChainParticle;
	
	[SerializeField]
	private GameObject m_GardSkill;

	[SerializeField]
	private UISprite[] m_GardSkillGage;

	[SerializeField]
	private UILabel m_GardSkillLLevel;
	
	[SerializeField]
	private BossDataDisp m_BossDataDisp;
	
	/// <summary>
	/// Set by SetData; BlessStart uses it, so SetData must run before any bless input.
	/// </summary>
	private BattleMain m_BattleMain;

	public BattleWindow BattleWindow
	{
		get
		{
			return m_BattleWindow;
		}
	}
	
	public UISprite BlessGaugeSprite
	{
		get
		{
			return m_BlessGaugeSprite;
		}
	}

	public UITexture OpartsTexture
	{
		get
		{
			return m_OpartsTexture;
		}
	}

	public GameObject OpartsEffect
	{
		get
		{
			return m_OpartsEffect;
		}
	}

	public UILabel GoldLabel
	{
		get
		{
			return m_GoldLabel;
		}
	}

	public UILabel TreasureLabel
	{
		get
		{
			return m_TreasureLabel;
		}
	}

	public UnityEngine.Camera UICamera
	{
		get
		{
			return m_UICamera;
		}
	}

	public GameObject BattleSpeedPanel
	{
		get
		{
			return m_BattleSpeedPanel;
		}
	}

	public void SetData(BattleMain b_main, UnitMain[] unitmain, float time ,int num)
	{
		m_BattleMain = b_main;
		m_OperationPanel.SetData(b_main, unitmain);
		m_OrderPanel.SetData(b_main, unitmain);

		m_OpartsTexture.mainTexture = BattleData.GetPrincess().Ooparts.MstItem.IconTexture;

		// Clear types 7 and 8 use the clear-time group and the others the regular timer;
		// TimeUpdate writes only to whichever group is active.
		if(BattleData.GetBattleInfo().ClearType == 7 || BattleData.GetBattleInfo().ClearType == 8)
		{
			m_ClearTimeObj.SetActive(true);
			m_TimeObj.SetActive(false);
		}
		else
		{
			m_TimeObj.SetActive(true);
			m_ClearTimeObj.SetActive(false);
		}
		// Draws initial values through the same methods later updates use.
		TimeUpdate(time);
		DispCountEenemy(num);

		m_BattleWindow.SetFaceIcon(unitmain,BattleData.GetPtincessNumber());

		m_StageIcon.DispIcon(BattleData.GetStageData().Code, BattleData.GetStageData().TimeType, BattleData.GetStageData().WeatherType);

		// 姫奥義初期化
		m_GardSkill.SetActive(false);
	}

	public void ChangeSetData(UnitMain[] unitmain)
	{
		m_OperationPanel.ChangeSetData(unitmain);
		m_OrderPanel.ChangeSetData(unitmain);
		m_BattleWindow.SetFaceIcon(unitmain,BattleData.GetPtincessNumber());
	}

	public bool PanelUpdate(int no)
	{
		return m_OperationPanel.PanelUpDate(no);
	}

	/// <summary>
	/// Formats seconds as minutes and two-digit seconds, so 125.7 becomes 2:05. Below 10 seconds
	/// the visible label is swapped for its flashing twin, and above 10 it swaps back; at exactly
	/// 10 neither swap happens. The newly shown label gets its text on the next call, since each
	/// branch writes only the label active on entry.
	/// </summary>
	public void TimeUpdate(float time)
	{
		if(m_TimeObj.activeSelf)
		{
			if(m_TimeLabel.gameObject.activeSelf)
			{
				m_TimeLabel.text = string.Format("{0}:{1:D2}", (int)(time / 60), (int)(time % 60));
				if(10.0f > time)
				{
					m_TimeFlashLabel.gameObject.SetActive(true);
					m_TimeLabel.gameObject.SetActive(false);
				}
			}
			else if(m_TimeFlashLabel.gameObject.activeSelf)
			{
				m_TimeFlashLabel.text = string.Format("{0}:{1:D2}", (int)(time / 60), (int)(time % 60));
				if(10.0f < time)
				{
					m_TimeFlashLabel.gameObject.SetActive(false);
					m_TimeLabel.gameObject.SetActive(true);
				}
			}
		}
		else if(m_ClearTimeObj.activeSelf)
		{
			if(m_ClearTimeLabel.gameObject.activeSelf)
			{
				m_ClearTimeLabel.text = string.Format("{0}:{1:D2}", (int)(time / 60), (int)(time % 60));
				if(10.0f > time)
				{
					m_ClearTimeFlashLabel.gameObject.SetActive(true);
					m_ClearTimeLabel.gameObject.SetActive(false);
				}
			}
			else if(m_ClearTimeFlashLabel.gameObject.activeSelf)
			{
				m_ClearTimeFlashLabel.text = string.Format("{0}:{1:D2}", (int)(time / 60), (int)(time % 60));
				if(10.0f < time)
				{
					m_ClearTimeFlashLabel.gameObject.SetActive(false);
					m_ClearTimeLabel.gameObject.SetActive(true);
				}
			}
		}
	}

	public void BlessStart()
	{
		// チュートリアルトリガーセット
		m_BattleMain.TutorialTrigger = 1;

		// The tutorial trigger is set before the pause check, so it records the press even while
		// paused, when the bless itself is skipped.
		if(m_BattleMain.GetPause)
		{
			return;
		}
		m_BattleMain.BlessStart();
		SoundManager.Instance.PlaySE(SoundManager.SE_01, false);
		SoundManager.Instance.StopSE(SoundManager.SE_26);

	}

	public void SetClearActive()
	{
		m_OperationPanel.gameObject.SetActive(false);
		m_OrderPanel.gameObject.SetActive(false);
		m_PrincessPanel.SetActive(false);
		m_BattleSpeedPanel.SetActive(false);
		// The operation panel gets its own ActiveOff besides being hidden.
		m_OperationPanel.ActiveOff();

		m_ChainGage.gameObject.SetActive(false);
		m_GardSkill.SetActive(false);
		m_ChainObjectTween.gameObject.SetActive(false);
	}

	public void ActiveOff()
	{
		gameObject.SetActive(false);
		m_OperationPanel.ActiveOff();
	}

	public void UnLockAllSelect()
	{
		m_OperationPanel.UnLockAllSelect();
	}

	public void DispCover(bool sw)
	{
		m_CoverObject.SetActive(sw);
	}

	public void DispSpeedPanel(bool sw)
	{
		m_BattleSpeed.DispBattleSpeed(sw);
	}

	/// <summary>
	/// Negative counts are ignored; above 3 the normal label is shown and 0 to 3 use the other
	/// label, so 4 shows normal and 3 the other.
	/// </summary>
	public void DispCountEenemy(int num)
	{
		if(0 > num)
		{
			return;
		}

		if(!m_EnemyNumber.activeSelf)
		{
			m_EnemyNumber.SetActive(true);
		}
			

		if(3 < num)
		{
			m_EnemyNumberNormal.gameObject.SetActive(true);
			m_EnemyNumberSomeTrace.gameObject.SetActive(false);
			m_EnemyNumberNormal.text = num.ToString();
		}
		else
		{
			m_EnemyNumberNormal.gameObject.SetActive(false);
			m_EnemyNumberSomeTrace.gameObject.SetActive(true);
			m_EnemyNumberSomeTrace.text = num.ToString();
		}
	}

	/// <summary>
	/// Zero is ignored. The multiplier shows with two decimals, so 1.5 displays as x1.50. A first
	/// link slides the chain object in; later links restart the label scale tween and each particle
	/// system, Stop then Play, so one already running starts over.
	/// </summary>
	public void ChainStart(int num)
	{
		if(num == 0)
		{
			return;
		}
		m_ChainLabel.text = num.ToString();
		m_ChainPowerLabel.text = String.Format("x{0:F2}",BattleData.GetChainNumber(num));

		if(num == 1)
		{
			m_ChainObjectTween.PlayForward();
		}
		else
		{
			m_ChainLabelTween.ResetToBeginning();
			m_ChainLabelTween.PlayForward();
			foreach(var obj in m_ChainParticle)
			{
				obj.Stop();
				obj.Play();
			}
		}
	}
	
	/// <summary>
	/// Reverses the slide-in played at chain 1.
	/// </summary>
	public void ChainEnd()
	{
		m_ChainObjectTween.PlayReverse();
	}

	public void ChainGage(float f)
	{
		// fillAmount runs from 0 to 1 on a filled sprite.
		m_ChainGage.fillAmount = f;
	}

	public void GardSkillUpdate(float gage)
	{
	}

	public void GardSkillStart()
	{
	}

	public void BoosDataSet(Unit boss)
	{
	}

	public void DispTutorial03()
	{
		m_OperationPanel.gameObject.SetActive(true);
		m_OperationPanel.DispTutorial03();
	}

	/// <summary>
	/// The default angle of 180 rotates the hand around z.
	/// </summary>
	public void DispTutorialHand(Vector3 v, float ang = 180)
	{
		m_HandObject.SetActive(true);
		m_HandObject.transform.localPosition = v;
		m_HandObject.transform.localEulerAngles = new Vector3(0.0f, 0.0f, ang);
	}
	
	public void DispTutorialOffHand()
	{
		m_HandObject.SetActive(false);
	}

	/// <summary>
	/// Hides the princess, speed, chain gauge and skill parts and hands the operation panel its
	/// tutorial setup; DispTutorial17 does the same but leaves the princess panel visible.
	/// </summary>
	public void DispTutorial08()
	{
		m_PrincessPanel.SetActive(false);
		m_BattleSpeedPanel.SetActive(false);
		m_OperationPanel.DispTutorialUnitToALLPanel();
		m_ChainGage.gameObject.SetActive(false);
		m_GardSkill.SetActive(false);
	}

	public void DispTutorial17()
	{
		m_BattleSpeedPanel.SetActive(false);
		m_OperationPanel.DispTutorialUnitToALLPanel();
		m_ChainGage.gameObject.SetActive(false);
		m_GardSkill.SetActive(false);
	}

	public void DispTutorialCover(bool sw)
	{
		m_CoverObject.SetActive(sw);
		
		// Sets alpha to match visibility, 1 when shown and 0 when hidden; the sprite's color is
		// read, changed and written back.
		Color c = m_CoverObject.GetComponent<UISprite>().color;
		if(sw)
		{
			c.a = 1.0f;
		}
		else
		{
			c.a = 0.0f;
		}
		m_CoverObject.GetComponent<UISprite>().color = c;
	}

	/// <summary>
	/// Showing puts the cover up, places the first hand at 490, -120, shows the second hand, and
	/// drops the princess panel's depth to -1 so it sorts behind panels of higher depth. Hiding
	/// reverses these, with depth 1. The operation panel receives 30 when shown and 1 when hidden.
	/// </summary>
	public void DispTutorial27(bool sw)
	{
		DispTutorialCover(sw);
		if(!sw)
		{
			m_HandObject.SetActive(false);
			m_Hand2Object.SetActive(false);
			m_PrincessPanel.GetComponent<UIPanel>().depth = 1;
			m_OperationPanel.DispTutorial27(1);
		}
		else
		{
			m_HandObject.SetActive(true);
			m_HandObject.transform.localPosition = new Vector3(490f, -120f ,0);
			m_Hand2Object.SetActive(true);
			m_PrincessPanel.GetComponent<UIPanel>().depth = -1;
			m_OperationPanel.DispTutorial27(30);
		}
	}
}
