/*
 * Drives a stage's camera scroll and goal state. Start registers this component with the
 * BattleMain object, finds the CameraPos child that scrolling moves, and reads the goal and the
 * near and far bounds from collision children. StartStage then picks the scroll mode and sequence.
 * Update scrolls each frame in PLAY until SetGoal moves the sequence to END. Pause and
 * PauseRelease stop and restart the stage's particles.
 */
using UnityEngine;

/// <summary>
/// ステージのメイン
/// ステージのスクロール
/// </summary>
public class StageMain : MonoBehaviour {

	//スクロールのモード
	public enum SCROLL_MODE
	{
		NOT_SCROLL = 0,	//スクロール固定
		FRONT_SCROLL,	//前方へのみスクロール可能
		SCROLL,			//前後にスクロール可能
	};

	//バトルメイン
	private BattleMain m_BattleMain;

	//カメラを動かすオブジェクト
	private GameObject m_CamPosObj;

	//ゴール判定
	private bool m_Goal;
	//カメラの残り移動量
	private float m_CameraMove;

	//ゴールのPosX
	private float m_GoalPosX;

	//手前のPosZ
	private float m_NearPosZ;
	//奥のPosZ
	private float m_FarPosZ;

	//------------------------------------
	static int STAGE_SCROLL	= 3;	//キャラポジションから奥幅
	/// <summary>
	/// In ScrollUpdate the camera starts moving forward once the unit is more than 3 ahead of it,
	/// and, in SCROLL mode only, moves back once the unit is more than 1.5 behind.
	/// </summary>
	static float STAGE_SCROLL2 = 1.5f;	//キャラポジションから前幅
	//カメラスクロールスピード
	static float CAMEARA_MOVE = 0.2f;

	/// <summary>
	/// スクロールモード
	/// </summary>
	private SCROLL_MODE m_ScrollMode;

	//------------------------------------
	private enum SEQUENCE
	{
		NONE = 0,		//なし
		INIT,			//初期
		PLAY,			//プレイ
		PLAY2,
		PAUSE,
		END,			//終了
	};

	/// <summary>
	/// Starts as NONE, the field default. Update moves it to INIT on the first frame, and it stays
	/// there until StartStage or PauseRelease sets it.
	/// </summary>
	private SEQUENCE m_Sequence;

	//次のシーケンスへ
	private void NEXT_SCENE()
	{
		//終了していたら戻す
		if(m_Sequence == SEQUENCE.END)
		{
			return;
		}

		m_Sequence = m_Sequence + 1;
	}
	
	//初めのシーケンスに戻す
	private void RESET_SCENE()
	{
		m_Sequence = SEQUENCE.INIT;
	}

	/// <summary>
	/// スクロールモードの取得
	/// </summary>
	public SCROLL_MODE ScrollMode
	{
		get{return m_ScrollMode;}
		set{m_ScrollMode = value;}
	}

	/// <summary>
	/// ゴール判定の取得
	/// </summary>
	public bool Goal
	{
		get{return m_Goal;}
		set{m_Goal = value;}
	}

	/// <summary>
	/// 手前のZ位置の取得
	/// </summary>
	public float NearPosZ
	{
		get{return m_NearPosZ;}
	}

	/// <summary>
	/// 奥のZ位置の取得
	/// </summary>
	public float FarPosZ
	{
		get{return m_FarPosZ;}
	}

	//ゴール処理
	private void SetGoal()
	{
		//ゴール
		m_Goal = true;
	}
	
	void Start ()
	{
		GameObject obj = GameObject.Find("BattleMain");
		//カメラ座標変更オブジェクト
		m_CamPosObj = transform.FindChild("CameraPos").gameObject;

		if(null != obj)
		{
			//バトルマネージャにスクリプトを登録
			StageMain stage = gameObject.GetComponentInChildren<StageMain>();
			// GetComponentInChildren checks this GameObject before its children, so this normally
			// passes this component.
			obj.SendMessage("SetStage", stage);

			//バトルメインを登録
			m_BattleMain = obj.GetComponentInChildren<BattleMain>();
		}
		//ゴール初期化
		m_Goal = false;

		//ゴール座標
		Transform t;
		//短いコリジョンと長いコリジョンに対応
		t = transform.FindChild("collision/coli_goal");
		// Each marker is looked up under collision, then collision_short, then collision_long. One
		// of them must exist, because t is read without a further null check.
		if(null == t)
		{
			t = transform.FindChild("collision_short/coli_goal");
		}
		if(null == t)
		{
			t = transform.FindChild("collision_long/coli_goal");
		}
		m_GoalPosX = t.localPosition.x;

		//手前座標
		t = transform.FindChild("collision/coli_near");
		if(null == t)
		{
			t = transform.FindChild("collision_short/coli_near");
		}
		if(null == t)
		{
			t = transform.FindChild("collision_long/coli_near");
		}
		// The bounds are pushed one unit outward past their markers; for example, a far marker at
		// z 4 gives FarPosZ 5.
		m_NearPosZ = t.localPosition.z-1;
		//奥座標
		t = transform.FindChild("collision/coli_far");
		if(null == t)
		{
			t = transform.FindChild("collision_short/coli_far");
		}
		if(null == t)
		{
			t = transform.FindChild("collision_long/coli_far");
		}
		m_FarPosZ = t.localPosition.z+1;
		//スクロールモードの初期化
		m_ScrollMode = SCROLL_MODE.NOT_SCROLL;
	}

	void Update ()
	{
		switch(m_Sequence)
		{
		case SEQUENCE.NONE:
			NEXT_SCENE();
			break;
		case SEQUENCE.INIT:
			break;
		case SEQUENCE.PLAY:
			//ゴールの確認
			if(m_Goal)
			{
				m_Sequence = SEQUENCE.END;
			}
			else
			{
				ScrollUpdate();
			}
			break;
		case SEQUENCE.PLAY2:
			break;
		case SEQUENCE.END:
			break;
		}

	}

	/// <summary>
	/// ポーズ
	/// </summary>
	public void Pause()
	{
		//パーティクル
		ParticleSystem[] pa = GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem p in pa)
		{
			p.Pause();
		}
		m_Sequence = SEQUENCE.PAUSE;
	}

	/// <summary>
	/// ポーズ解除
	/// </summary>
	public void PauseRelease()
	{
		//パーティクル
		ParticleSystem[] pa = GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem p in pa)
		{
			p.Play();
		}
		// Always returns to PLAY, whichever sequence Pause interrupted.
		m_Sequence = SEQUENCE.PLAY;
	}

	/// <summary>
	/// ステージスタート
	/// </summary>
	public void StartStage()
	{
		//クリア条件がサバイバルだったら
		if(BattleData.GetBattleInfo().ClearType == 8
		   || BattleData.GetBattleInfo().ClearType == 9
		   || BattleData.GetBattleInfo().ClearType == 10)
		{
			//カメラスクロールなし
			m_ScrollMode = SCROLL_MODE.NOT_SCROLL;
			//プレイシーケンスに移行
			m_Sequence = SEQUENCE.PLAY2;
		}
		else
		{
			//カメラスクロールあり
			m_ScrollMode = SCROLL_MODE.FRONT_SCROLL;
			//プレイシーケンスに移行
			m_Sequence = SEQUENCE.PLAY;
		}
	}

	/// <summary>
	/// カメラのスクロール
	/// </summary>
	private void ScrollUpdate()
	{
		if(null == m_BattleMain)
		{
			return;
		}
		
		//ステージの進行方向を考慮(新:ロングステージにはなってすでにいらなくなった)
		switch(m_ScrollMode)
		{
		case SCROLL_MODE.FRONT_SCROLL:
			// Each frame moves at most CAMEARA_MOVE times the battle speed, or only what remains:
			// with 0.5 left at speed 1, the steps are 0.2, 0.2, then 0.1.
			if(0 < m_CameraMove)
			{
				//一時的な移動量
				float f = m_CameraMove - CAMEARA_MOVE*m_BattleMain.GetBattleSpeed;
				//オーバーしたら
				if(0 > f)
				{
					//残りの移動量に合わせる
					f = m_CameraMove;
				}
				else
				{
					f = CAMEARA_MOVE*m_BattleMain.GetBattleSpeed;
				}
				//カメラの残り移動量に移動した分をマイナス
				m_CameraMove -= f;
				m_CamPosObj.transform.Translate(new Vector3(f, 0, 0));
			}
			//エネミーが出現中はスキップ
			if(m_BattleMain.EnemyDispNumber())
			{
				// The pending move above has already run this frame; only choosing a new target is
				// skipped.
				return;
			}
			//スクロールの基準となるキャラクターのX位置を取得
			float posx = m_BattleMain.GetScroollUnitPosX();
			//スクロールの基準となるキャラクターがいなかったら
			if(0 > posx)
			{
				// With the camera at 10 and the unit at 14.5, the code below sets a pending move
				// of 1.5 unless a larger move is already pending.
				return;
			}
			//カメラの位置 + スクロール幅 よりも 右にキャラがいたら
			if(m_CamPosObj.transform.localPosition.x + STAGE_SCROLL < posx)
			{
				//カメラの位置から現在のキャラまでの幅
				posx -= m_CamPosObj.transform.localPosition.x + STAGE_SCROLL;
				//スクロールの残量よりもスクロールするほうが大きかったら
				if(posx > m_CameraMove)
				{
					//スクロールする
					m_CameraMove = posx;	
				}
			}
			break;

		case SCROLL_MODE.SCROLL:
			if(0 < m_CameraMove)
			{
				float f = m_CameraMove - CAMEARA_MOVE*m_BattleMain.GetBattleSpeed;
				if(0 > f)
				{
					f = m_CameraMove;
				}
				else
				{
					f = CAMEARA_MOVE*m_BattleMain.GetBattleSpeed;
				}
				m_CameraMove -= f;
				m_CamPosObj.transform.Translate(new Vector3(f, 0, 0));
			}
			else if(0 > m_CameraMove)
			{
				// Mirrors the forward step for a negative remainder: each step is the negative of
				// CAMEARA_MOVE times the speed, or whatever remains, so the remainder rises to
				// zero.
				float f = m_CameraMove + CAMEARA_MOVE*m_BattleMain.GetBattleSpeed;
				if(0 < f)
				{
					f = m_CameraMove;
				}
				else
				{
					f = -(CAMEARA_MOVE*m_BattleMain.GetBattleSpeed);
				}
				m_CameraMove -= f;
				m_CamPosObj.transform.Translate(new Vector3(f, 0, 0));
				
			}
			//スクロールの基準となるキャラクターのX位置を取得
			float posx2 = m_BattleMain.GetScroollUnitPosX();
			//スクロールの基準となるキャラクターがいなかったら
			if(0 > posx2)
			{
				// A unit behind the camera sets a negative pending move; with the camera at 10 and
				// the unit at 7, it is 7 - 8.5 = -1.5.
				return;
			}
			//後ろにスクロールするキャラがいたら
			if(m_CamPosObj.transform.localPosition.x + STAGE_SCROLL < posx2)
			{
				//カメラの位置から現在のキャラまでの幅
				posx2 -= m_CamPosObj.transform.localPosition.x + STAGE_SCROLL;
				//スクロールの残量よりもスクロールするほうが大きかったら
				if(posx2 > m_CameraMove)
				{
					//スクロールする
					m_CameraMove = posx2;	
				}
			}
			//前にスクロールするキャラがいたら
			else if(m_CamPosObj.transform.localPosition.x - STAGE_SCROLL2 > posx2)
			{
				//カメラの位置から現在のキャラまでの幅
				posx2 -= m_CamPosObj.transform.localPosition.x - STAGE_SCROLL2;
				//スクロールの残量よりもスクロールするほうが小さかったら
				if(posx2 < m_CameraMove)
				{
					//スクロールする
					m_CameraMove = posx2;	
				}
			}
			break;

		case SCROLL_MODE.NOT_SCROLL:
			break;
		}
	}

	//カメラの位置を取得
	public float GetCameraPos()
	{
		return m_CamPosObj.transform.localPosition.x;
	}
	//カメラの位置を変更
	public void SetCameraPos(float x)
	{
		Vector3 v = m_CamPosObj.transform.localPosition;
		v.x = x;
		// Only the position changes, so any pending m_CameraMove continues from the new spot.
		m_CamPosObj.transform.localPosition = v;
	}
}
