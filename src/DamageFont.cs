/*
 * Shows a number popup made of per-digit sprites that follows a target. Each *Start method stores
 * the unit, target and y offset, snaps the root there, fills the digits through SetFont (MissStart
 * skips this) and plays motion 1 to 6. Update then keeps the root on the target, applies the
 * unit's pause flag or battle speed to the motion, and destroys the root under the checks made
 * there.
 */
using UnityEngine;

public class DamageFont : Motion
{
	private const int MAX_DIGIT = 8;/**<表示できる桁数*/
	private const int MAX_DISP_DAMAGE = 99999999; /**<最大表示ダメージ数*/
	/// <summary>
	/// This is the object that moves and is destroyed as the whole popup; Update and every *Start
	/// method write its world position.
	/// </summary>
	[SerializeField]private Transform		m_RootPos;/**<ルートポジション(実際に移動する方)*/
	/// <summary>
	/// Slot i shows the i-th digit from the right, so at least MAX_DIGIT entries are needed.
	/// </summary>
	[SerializeField]private SpriteRenderer[]m_SpriteFont;/**<スプライトフォント*/
	/// <summary>
	/// Indexed by digit value, so entry d must be the sprite for d, and ten entries are needed.
	/// </summary>
	[SerializeField]private Sprite[]		m_SpriteFontName;/**<スプライトフォント名*/
	[SerializeField]private Transform		m_FontRootPos;/**<フォントルートポジション*/

	private UnitMain	m_UnitMain;/**<ユニットメイン*/
	private Transform 	m_Trans;/**<座標*/
	private float		m_HoseiY;/**<y座標補正*/
	
	protected override void Awake()
	{
		MotionSetUp();
		this.m_UnitMain = null;
		
		this.m_HoseiY = 0f;
	}

	void Start()
	{
	}
	
	void Update()
	{
		if(m_Trans)
		{
			// Follows the target every frame while m_Trans is set, keeping the m_HoseiY lift given
			// at start.
			m_RootPos.position = new Vector3(
				m_Trans.position.x,
				m_Trans.position.y + this.m_HoseiY,
				m_Trans.position.z);
		}
		// 爆破
		if(IsPlaying())
		{
			Destroy(m_RootPos.gameObject);
		}
		
		// A paused unit freezes the motion; otherwise playback speed tracks the battle speed every
		// frame.
		if(null != m_UnitMain)
		{
			if( m_UnitMain.PauseFlag )
			{
				Pause();
			}
			else
			{
				SpeedChange( m_UnitMain.BattleSpeed );
			}
		}
		// ユニットメインが無いのに再生する時は爆破
		else if(IsPlay == true)
		{
			Destroy(m_RootPos.gameObject);
		}
	}

	/// <summary>
	/// スタートモーション
	/// </summary>
	public void Start(UnitMain unit ,Transform trans,int num, Color col, float y)
	{
		this.m_UnitMain = unit;
		this.m_Trans = trans;
		this.m_HoseiY = y;
		
		m_RootPos.position = new Vector3(
				m_Trans.position.x,
				m_Trans.position.y + this.m_HoseiY,
				m_Trans.position.z);
		
		SetFont( num, col );
		MotionPlay(1);	//喰らい判定モーション
	}

	/// <summary>
	/// クリティカルスタートモーション
	/// </summary>
	public void CriticalStart(UnitMain unit ,Transform trans,int num, Color col, float y)
	{
		this.m_UnitMain = unit;
		this.m_Trans = trans;
		this.m_HoseiY = y;
		
		m_RootPos.position = new Vector3(
				m_Trans.position.x,
				m_Trans.position.y + this.m_HoseiY,
				m_Trans.position.z);
		
		SetFont( num, col );
		MotionPlay(2);	//クリティカル判定モーション
	}
	
	/// <summary>
	/// 回復スタート
	/// </summary>
	public void HealStart(UnitMain unit ,Transform trans,int num, Color col, float y)
	{
		this.m_UnitMain = unit;
		this.m_Trans = trans;
		this.m_HoseiY = y;
		
		m_RootPos.position = new Vector3(
				m_Trans.position.x,
				m_Trans.position.y + this.m_HoseiY,
				m_Trans.position.z);
		
		SetFont( num, col );
		MotionPlay(3);	//回復判定モーション
	}

	/// <summary>
	/// リジェネレーションスタート
	/// </summary>
	public void RegenStart(UnitMain unit, Transform trans,int num, Color col, float y)
	{
		this.m_UnitMain = unit;
		this.m_Trans = trans;
		this.m_HoseiY = y;
		
		m_RootPos.position = new Vector3(
				m_Trans.position.x,
				m_Trans.position.y + this.m_HoseiY,
				m_Trans.position.z);
		
		SetFont( num, col );
		MotionPlay(4);	//リジェネ判定モーション
	}
	
	/// <summary>
	/// 状態異常スタート
	/// </summary>
	public void SlipStart(UnitMain unit ,Transform trans,int num, Color col, float y)
	{
		this.m_UnitMain = unit;
		this.m_Trans = trans;
		this.m_HoseiY = y;
		
		m_RootPos.position = new Vector3(
				m_Trans.position.x,
				m_Trans.position.y + this.m_HoseiY,
				m_Trans.position.z);
		
		SetFont( num, col );
		MotionPlay(5);	//状態異常判定モーション
	}

    public void MissStart(UnitMain unit, Transform trans, float y)
    {
        this.m_UnitMain = unit;
        this.m_Trans = trans;
        this.m_HoseiY = y;

		m_RootPos.position = new Vector3(
                m_Trans.position.x,
                m_Trans.position.y + this.m_HoseiY,
                m_Trans.position.z);

        MotionPlay(6);	//ミス判定モーション
    }

	/// <summary>
	/// フォントの設定
	/// </summary>
	/// <param num="ダメージ数"></param>
	private void SetFont( int num, Color col )
	{
		// Values above the cap show as 99999999, the most that eight digit sprites can hold; num
		// must not be negative, since its remainder indexes m_SpriteFontName.
		if(MAX_DISP_DAMAGE < num)
		{
			num = MAX_DISP_DAMAGE;
		}
		int loop = 0;
		int font = 0;
		
		// Digits are written least significant first into m_SpriteFont[0], [1] and so on, and loop
		// ends at the digit count minus one. For 305, slot 0 gets 5, slot 1 gets 0, slot 2 gets 3,
		// and loop is 2. A num of 0 still shows one 0, with loop 0.
		for( int i=0; i<MAX_DIGIT; ++i)
		{
			font = num % 10;
			
			m_SpriteFont[i].enabled		= true;
			m_SpriteFont[i].sprite		= m_SpriteFontName[font];
			m_SpriteFont[i].color		= col;
			
			num /= 10;
			if( 0 == num )
			{
				break;
			}
			
			++loop;
		}
		// Shifts the digit row right by 0.14 per extra digit, for example 0.28 for three digits
		// and at most 0.98 for eight.
		m_FontRootPos.localPosition = new Vector3( loop * 0.14f,0f,0f);
	}
}
