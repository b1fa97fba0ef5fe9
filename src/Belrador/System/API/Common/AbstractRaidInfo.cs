namespace Belrador.System.API.Common
{
	/// <summary>
	/// RaidBattleInfo, BuilderRaidInfoを束ねる抽象クラス。
	/// </summary>
	public abstract class AbstractRaidInfo
	{
		protected string mst_event_code;
		protected string mst_quest_code;
		protected string mst_enemy_code;

		/// <summary>
		/// Lookups are cached per instance after the first access.
		/// </summary>
		private global::MstQuest m_mstQuest;
		private global::MstEnemy m_mstEnemy;
		private MstEvent m_mstEvent;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public AbstractRaidInfo( string mst_event_code, string mst_quest_code, string mst_enemy_code )
		{
			this.mst_event_code = mst_event_code;
			this.mst_quest_code = mst_quest_code;
			this.mst_enemy_code = mst_enemy_code;
		}

		/// <summary>
		/// MstEventCode
		/// </summary>
		/// <value>MstEventCode</value>
		public string	MstEventCode 	{ get { return mst_event_code; 	} }
		/// <summary>
		/// MstQuestCode
		/// </summary>
		/// <value>MstQuestCode</value>
		public string	MstQuestCode 	{ get { return mst_quest_code; 	} }
		/// <summary>
		/// MstEnemyCode
		/// </summary>
		/// <value>MstEnemyCode</value>
		public string	MstEnemyCode 	{ get { return mst_enemy_code; 	} }

		/// <summary>
		/// MstQuest
		/// 注) これはグローバルのGameMasterであり、Belrador.System.API.Common.MstQuest ではない。
		/// </summary>
		/// <value>MstQuest</value>
		public global::MstQuest MstQuest {
			get {
				// A null result is not cached, so a code with no master entry is searched again on
				// every access.
				if ( m_mstQuest == null ) {
					// The global prefix picks the master-data type, not the API type of the same
					// name.
					m_mstQuest = global::MstQuest.FindByCode( mst_quest_code );
				}
				return m_mstQuest;
			}
		}

		/// <summary>
		/// MstEnemy
		/// 注) これはグローバルのGameMasterであり、Belrador.System.API.Common.MstEnemy ではない。
		/// </summary>
		/// <value>MstEnemy</value>
		public global::MstEnemy MstEnemy {
			get {
				if ( m_mstEnemy == null ) {
					m_mstEnemy = global::MstEnemy.FindByCode( mst_enemy_code );
				}
				return m_mstEnemy;
			}
		}

		/// <summary>
		/// MstEvent
		/// </summary>
		/// <value>MstEvent</value>
		public MstEvent MstEvent {
			get {
				if ( m_mstEvent == null ) {
					// Same lazy lookup as the other two, by the event code.
					m_mstEvent = global::MstEvent.FindByCode( mst_event_code );
				}
				return m_mstEvent;
			}
		}
	}
}
