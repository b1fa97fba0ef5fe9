/*
 * Holds the battle scene's shared inspector-assigned objects: effects, lock-on markers, the damage
 * camera and two cut-in panels. It also drives the quest logo motion. Start finds BattleMain by
 * object name. Update then copies BattleMain's pause and speed onto the logo while its motion is
 * in state 4, and runs the single pending state routine. QuestDirection with a callback installs
 * DirectionIsPlay as that routine, which polls the logo and fires the callback. Callers start
 * drops and cut-ins here and then poll the end checks.
 */
using UnityEngine;
using System;

public class BattleCommon : MonoBehaviour
{
	public enum QUEST_TYPE
	{
		NONE = 0,
		START,
		CLEAR,
		FAILED,
		DANGER,
		TIMEUP,
		CHANGE,
	}

	public enum PORTION_TYPE
	{
		NONE = 0,
		HIT_POINT,		//	HPポーション
		STATUS,			//	状態異常ポーション
		BLESS_GAUGE,
		SP_GAUGE,
	}

	/// <summary>
	/// Compared as int against the type argument of DropCopyCreate; NONE selects no prefab.
	/// </summary>
	public enum DROP_TYPE
	{
		NONE = 0,
		BOX_GOLD,	//	金箱
		BOX_SILVER,	//	銀箱
		BOX_COPPER,		//	銅箱
		BOX_WOODEN,		//	木箱
		GOLD,			//	金
	}

	[SerializeField]
	private Motion m_QuestLogoDirection;            //      クエストタイトルの演出の動き

	[SerializeField]
	private GameObject m_DropBoxGold = null;		//	金箱			ドロップのみ
	[SerializeField]
	private GameObject m_DropBoxSilver = null;      //	銀箱			ドロップ
	[SerializeField]
	private GameObject m_DropBoxCopper = null;      //	銅箱			ドロップ
	[SerializeField]
	private GameObject m_DropBoxWooden = null;		//	木箱			ドロップのみ
	[SerializeField]
	private GameObject m_DropGold       = null;		//	0~10個の金貨	ドロップのみ

    [SerializeField]
    private GameObject m_CutIn = null;
	[SerializeField]
	private UITexture m_CutInTex;
	[SerializeField]
	private Motion m_CutInMotion;
	[SerializeField]
	private UILabel m_CutInSkillName;

    [SerializeField]
    private GameObject m_CutInHelper = null;
	[SerializeField]
	private UITexture m_CutInHelperTex;
	[SerializeField]
	private Motion m_CutInHelperMotion;
	[SerializeField]
	private UILabel m_CutInHelperSkillName;

	/// <summary>
	/// Indexed from 0 by HitEffect; with the default size, valid numbers are 0 to 3 unless the
	/// inspector resizes the array.
	/// </summary>
	[SerializeField]
	GameObject[] m_HitEffect = new GameObject[4];				//	ヒットエフェクト
	public GameObject HitEffect(int no)
	{
		return m_HitEffect[no];
	}

    [SerializeField]
    StatusIcon m_StatusIcon = null;                                                     //　敵のステータスアイコン
    public StatusIcon StatusIcon
    {
        get
        {
            return m_StatusIcon;
        }
    }
    [SerializeField]
    GameObject m_DamageObj = null;                                                      //　ダメージを表示する数字オブジェクト
    public GameObject DamageObj
    {
        get
        {
            return m_DamageObj;
        }
    }
	[SerializeField]
	GameObject m_LockOn = null;
	public GameObject LockOn
	{
		get
		{
			return m_LockOn;
		}
	}
	[SerializeField]
	GameObject m_LockOnEnemy = null;
	public GameObject LockOnEnemy
	{
		get
		{
			return m_LockOnEnemy;
		}
	}
	[SerializeField]
	GameObject m_LockOnTarget = null;
	public GameObject LockOnTarget
	{
		get
		{
			return m_LockOnTarget;
		}
	}
	[SerializeField]
	Camera m_TextCamera = null;                                                         //　ダメージ表示用のオルソカメラ
	public Camera TextCamera
	{
		get
		{
			return m_TextCamera;
		}
	}
	[SerializeField]
	GameObject m_GardEffect = null;
	public GameObject GardEffect
	{
		get
		{
			return m_GardEffect;
		}
	}
	[SerializeField]
	GameObject m_HealEffect = null;
	public GameObject HealEffect
	{
		get
		{
			return m_HealEffect;
		}
	}
	[SerializeField]
	GameObject m_MedicalEffect = null;
	public GameObject MedicalEffect
	{
		get
		{
			return m_MedicalEffect;
		}
	}
	[SerializeField]
	GameObject m_StatusUpEffect = null;
	public GameObject StatusUpEffect
	{
		get
		{
			return m_StatusUpEffect;
		}
	}
	[SerializeField]
	GameObject m_StatusDownEffect = null;
	public GameObject StatusDownEffect
	{
		get
		{
			return m_StatusDownEffect;
		}
	}

	[SerializeField]
	GameObject[] m_BadStatusEffect = new GameObject[17];
	/// <summary>
	/// Takes a 1-based number: no 1 reads slot 0, and with the default 17 slots no 17 reads slot
	/// 16, while no 0 falls outside the array.
	/// </summary>
	public GameObject GetBadStatusEffect(int no)
	{
		int i = no - 1;
		return m_BadStatusEffect[i];
	}

	[SerializeField]
	GameObject[] m_GoodStatusEffect = new GameObject[17];
	/// <summary>
	/// Uses the same 1-based numbering as GetBadStatusEffect.
	/// </summary>
	public GameObject GetGoodStatusEffect(int no)
	{
		int i = no - 1;
		return m_GoodStatusEffect[i];
	}

    BattleMain m_BattleMain = null;                                                     //　バトルメイン

    [SerializeField]
    GameObject m_ConcentrateEffect = null;
    [SerializeField]
    GameObject m_FinishEffect = null;
	public GameObject ConcentrateEffect
	{
		get
		{
			return m_ConcentrateEffect;
		}
	}
	public GameObject FinishEffect
	{
		get
		{
			return m_FinishEffect;
		}
	}

    /// <summary>
    /// At most one per-frame routine runs at a time; Update calls it while it is non-null, and a
    /// QuestDirection call with a callback replaces both it and m_callback.
    /// </summary>
    private Action m_state = null;										//　状態
    private Action m_callback = null;									//　終わったらコールバック


    void Start()
    {
        // A GameObject named BattleMain that carries that component must exist when this component
        // starts, because Update reads its pause flag and speed.
        m_BattleMain = GameObject.Find("BattleMain").GetComponent<BattleMain>();

        m_state = null;                                                                      //      ステートの初期化
    }
    void Update()
    {
        // Pause and speed are synced only while the logo motion reports state 4; while BattleMain
        // is paused, the early return also keeps the pending state routine from advancing.
        if (m_QuestLogoDirection.GetStateNumber() == 4)
        {
            if (m_BattleMain.GetPause)        //      ポーズ中ならポーズに入る
            {
                m_QuestLogoDirection.Pause();
                return;
            }
            else                            //      違うならポーズを解除
            {
                m_QuestLogoDirection.PauseRelese();
                m_QuestLogoDirection.SpeedChange(m_BattleMain.GetBattleSpeed);       //      再生中ならスピードの変更
            }
        }

		if (m_state != null)
		{
			m_state();
		}
    }
	/// <summary>
	/// Plays the logo motion at normal speed without touching m_state or m_callback, so no callback
	/// is tied to this run.
	/// </summary>
	public void QuestDirection(int type)
	{
        m_QuestLogoDirection.MotionPlay(type);                             //      バトル開始の演出       
		m_QuestLogoDirection.SpeedChange(1f);
	}
	public void QuestDirection(int type, Action callback)
	{
		m_QuestLogoDirection.MotionPlay(type);                             //      バトル開始の演出       
		m_QuestLogoDirection.SpeedChange(1f);
		// The callback is stored before the state switch, so DirectionIsPlay has it when the next
		// Update calls it.
		m_callback = callback;
		m_state = DirectionIsPlay;
	}

    /// <summary>
    /// Returns true whenever the logo motion's IsPlaying reports true, and in that case also
    /// switches it to motion 0.
    /// </summary>
    public bool QuestDirectionIsPlay()                                          //クエストの演出が終了したか検索
    {
        if(m_QuestLogoDirection.IsPlaying())
        {
            m_QuestLogoDirection.MotionPlay(0);
            return true;
        }
        return false;
    }
	/// <summary>
	/// Polled each frame from Update; on the first true from QuestDirectionIsPlay it invokes the
	/// callback and clears m_state, so the callback runs once per QuestDirection call.
	/// </summary>
	void DirectionIsPlay()
	{
		if (QuestDirectionIsPlay())
		{
			m_callback();
			m_state = null;
		}
	}

	/// <summary>
	/// Instantiates a fresh copy of the prefab chosen by type, activates it and places it at pos in
	/// world space; only the five DROP_TYPE values other than NONE choose a prefab. kind is used
	/// only for wooden boxes, e.g. type 4 with kind 2 plays motion 2 on the copy's Motion.
	/// </summary>
	public void DropCopyCreate(int type,int kind, Vector3 pos)						//	コピー生成
	{
		GameObject prefab = null;

		if (type == (int)DROP_TYPE.BOX_GOLD)
			prefab = Instantiate(m_DropBoxGold) as GameObject;
		else if (type == (int)DROP_TYPE.BOX_SILVER)
			prefab = Instantiate(m_DropBoxSilver) as GameObject;
		else if (type == (int)DROP_TYPE.BOX_COPPER)
			prefab = Instantiate(m_DropBoxCopper) as GameObject;
		else if (type == (int)DROP_TYPE.BOX_WOODEN)
			prefab = Instantiate(m_DropBoxWooden) as GameObject;
		else if (type == (int)DROP_TYPE.GOLD)
			prefab = Instantiate(m_DropGold) as GameObject;
		
		// Activation is explicit because a copy keeps the active state of its source object.
		prefab.SetActive(true);
		prefab.transform.position = pos;

		if (type == (int)DROP_TYPE.BOX_WOODEN)
			prefab.GetComponent<Motion>().MotionPlay(kind);
	}

    public void CutInStart(Texture tex,string name)
    {
        m_CutIn.SetActive(true);
		// A null tex leaves the previously assigned texture in place; the name is always written,
		// and motion 1 starts the cut-in.
		if (null != tex)
		{
			m_CutInTex.mainTexture = tex;
		}
		m_CutInSkillName.text = name;
        m_CutInMotion.MotionPlay(1);

    }

    public void CutInHelperStart(Texture tex, string name)
    {
        m_CutInHelper.SetActive(true);
        // Same sequence as CutInStart, applied to the helper panel and its own motion.
        if (null != tex)
		{
			m_CutInHelperTex.mainTexture = tex;
		}
		m_CutInHelperSkillName.text = name;
        m_CutInHelperMotion.MotionPlay(1);
    }

    public bool GetCutInMotionEnd()//カットインを動かしていない時にfalseが返る
    {
        if (m_CutIn.activeSelf == false)
        { 
            return false;
        }

        // When the motion reports playing, it is reset to motion 0 and the panel is hidden, so
        // later calls return false from the inactive check until CutInStart shows it again.
        if (m_CutInMotion.IsPlaying())
        {
            m_CutInMotion.MotionPlay(0);
            m_CutIn.SetActive(false);
            return true;
        }
        return false;
    }
    /// <summary>
    /// Helper-panel counterpart of GetCutInMotionEnd, with the same reset-and-hide rule.
    /// </summary>
    public bool GetCutInHelperMotionEnd()
    {
        if (m_CutInHelper.activeSelf == false)
        {
            return false;
        }
        if (m_CutInHelperMotion.IsPlaying())
        {
            m_CutInHelperMotion.MotionPlay(0);
            m_CutInHelper.SetActive(false);
            return true;
        }
        return false;
    }

    

}
