using System;
using UnityEngine;

[Serializable]
public class Stage {
	/*********************************************
	 * 列挙体
	 **/
	/** ステージ種別. */
	public enum TYPE{
		/** なし */
   		NONE = 0,
			/** 朝 */
   		MORNING,
			/** 昼 */
   		NOON,
			/** 夕方 */
   		EVENING,
			/** 夜 */
   		NIGHT,
   		/**数 */
   		MAX,
	};

	/*********************************************
	 * メンバ変数
	 **/
	/** ステージ名 */
	private string m_Name;
	/** ロード用ネーム */
	private string m_LoadName;
	/** ステージコード */
	private string m_Code;
	/** ステージ時間帯 */
	private int m_TimeType;
	/** ステージ天気 */
	private int m_WeatherType;
	/** ステージ敵コード */
	private string[] m_EnemyCode;
	/** カメラ横位置 */
	private float m_CameraPosX;
	/** 味方配置*/
	[Serializable]
	public class Postion {
		/// <summary>
		/// Coordinates are kept as three plain floats, and a new Vector3 is built on every read.
		/// Callers therefore always get a copy and cannot change the stored position through it.
		/// </summary>
		private float x;
		private float y;
		private float z;

		public Postion( Vector3 pos ) {
			x = pos.x;
			y = pos.y;
			z = pos.z;
		}

		public Vector3 GetVector3() {
			return new Vector3( x, y, z );
		}
	};
	private Postion[] m_PartyPostion;
	/** 助っ人配置*/
	private Postion m_HelperPostion;
	/** 敵配置*/
	private Postion[] m_EnemyPostion;
	
	/**
	 * コンストラクタ.
	 *
	 * @param name			ステージ名
	 * @param loadname		ロード用ネーム
	 * @param code			ステージコード
	 * @param timetype		ステージ時間帯
	 * @param weather		ステージ天気
	 * @param enemy			ステージ敵コード
	 * @param enemypos		ステージ敵の数
	 * @param partypos		ステージ味方の数
	 * @param helperpos		助っ人の配置
	 * @param camerapos		カメラ横位置
	 **/
	public Stage( string name, string loadname, string code, int timetype, int weather, string[] enemy, Vector3[] enemypos, Vector3[] partypos, Vector3 helperpos, float camerapos ) {
		// The enemy code array is stored as passed, not copied. Its length is independent of the
		// enemy position count, and GetEnemyMax reports only the codes.
		m_Name = name;					//ステージ名
		m_LoadName = loadname;			//ロード用ネーム
		m_Code = code;					//ステージコード
		m_TimeType = timetype;			//ステージ時間帯
		m_WeatherType = weather;		//ステージ天気
		m_EnemyCode = enemy;			//ステージ敵コード
		//敵配置情報記録
		m_EnemyPostion = new Postion[enemypos.Length];
		for ( int en=0;en<enemypos.Length;en++ ) {
			m_EnemyPostion[en] = new Postion(enemypos[en]);
		}
		//味方配置情報記録
		m_PartyPostion = new Postion[partypos.Length];
		for ( int pu=0;pu<partypos.Length;pu++ ) {
			m_PartyPostion[pu] = new Postion(partypos[pu]);
		}
		//助っ人配置情報記録
		m_HelperPostion = new Postion(helperpos);
		//カメラ横位置
		m_CameraPosX = camerapos;
	}

	/**プロパティ
	 * ステージ名 */
	public string Name {
		get{ return m_Name; }
	}
	/**プロパティ
	 * ロード用ネーム */
	public string LoadName {
		get { return m_LoadName; }
	}
	/**プロパティ
	 * ステージコード */
	public string Code {
		get{ return m_Code; }
	}
	/** ステージ時間帯 */
	public int TimeType {
		get{ return m_TimeType; }
	}
	/** ステージ天気 */
	public int WeatherType {
		get{ return m_WeatherType; }
	}

	/** ステージ敵コード取得 */
	public string GetEnemyCode( int num ) {
		return m_EnemyCode[num];
	}
	/** ステージ敵コード数取得 */
	public int GetEnemyMax() {
		return m_EnemyCode.Length;
	}
	/** ステージ敵座標数を取得 */
	public Vector3 GetEnemyPostion( int num ) {
		return m_EnemyPostion[num].GetVector3();
	}
	/** ユニット配置をダンジョン配置に変換 */
	public void SetUnitPostion( Vector3[]pu, Vector3 hu, Vector3[]eu ) {
		// This overwrites the arrays created by the constructor in place and never resizes them.
		// An input longer than the stored array throws IndexOutOfRangeException. A shorter input
		// leaves the remaining slots at their old positions.
		for ( int i = 0; i < pu.Length; ++i ) {
			m_PartyPostion[i] = new Postion (pu[i]);
		}
		m_HelperPostion = new Postion (hu);
		for ( int j = 0; j < eu.Length; ++j ) {
			m_EnemyPostion[j] = new Postion (eu[j]);
		}
	}
	/** 味方配置座標数を取得 */
	public Vector3 GetPartyPostion( int num ) {
		return m_PartyPostion[num].GetVector3();
	}
	/** 助っ人配置座標取得 */
	public Vector3 GetHelperPostion() {
		 var vec = m_HelperPostion.GetVector3();
		return vec;
	}
	/** カメラ横位置設定 */
	public void SetCameraPos( float x ){
		m_CameraPosX = x;
	}
	/** カメラ横位置取得 */
	public float GetCameraPosX(){
		return m_CameraPosX;
	}

	/** 文字列にして取得 */
	override public string ToString() {
		// The array fields are formatted through their default ToString, so the output shows the
		// array type names rather than their contents.
		return System.String.Format("[Stage: m_Name={0}, m_LoadName={1}, m_Code={2}, m_TimeType={3}, m_WeatherType={4}, m_EnemyCode={5}, m_CameraPosX={6}, m_PartyPostion={7}, m_HelperPostion={8}, m_EnemyPostion={9}]", m_Name, m_LoadName, m_Code, m_TimeType, m_WeatherType, m_EnemyCode, m_CameraPosX, m_PartyPostion, m_HelperPostion, m_EnemyPostion);
	}
};
