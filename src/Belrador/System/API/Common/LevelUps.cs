using Belrador.System.API.Internal;

namespace Belrador.System.API.Common
{
	/// <summary>
	/// LevelUps API.
	/// </summary>
	public class LevelUps
	{
		/// <summary>
		/// ユーザ情報.
		/// </summary>	
		public LevelupUser user;

		/// <summary>
		/// ユニット情報.
		/// </summary>	
		public Unit[] unit;

        public override string ToString ()
        {
        	// Throws if unit is null; the server is expected to always send an array.
        	return string.Format ("[LevelUps: user={0}, unit={1}]", user, unit.ToStrings ().Join (",")); 
        }

		/// <summary>
		/// ユーザ情報
		/// </summary>
		public class LevelupUser
		{
			/// <summary>
			/// レベル情報.
			/// </summary>
			public Level level;

            public override string ToString ()
            {
            	return string.Format ("[User: level={0}]", level); 
            }

			/// <summary>
			/// 各パラメータ情報.
			/// </summary>
			public class Level
			{
				/// <summary>
				/// レベルアップしてるか.
				/// </summary>	
				public bool level_up;

				/// <summary>
				/// レベルアップ後のパラメータ.
				/// </summary>
				public LevelUpParam[] level_up_params;

                public override string ToString ()
                {
                	// The array prints as its type name, not its entries.
                	return string.Format ("[Level: level_up={0}, level_up_params={1}]", level_up, level_up_params); 
                }

				/// <summary>
				/// レベルアップ後情報
				/// </summary>
				public class LevelUpParam
				{
					/// <summary>
					/// レベル.
					/// </summary>
					public int lv;

					/// <summary>
					/// スタミナ.
					/// </summary>	
					public int stamina;

					/// <summary>
					/// デッキコスト.
					/// </summary>	
					public int deck_cost;

					/// <summary>
					/// フレンド数.
					/// </summary>	
					public int friends;

		            public override string ToString ()
		            {
		            	return string.Format ("[LevelUpParam: lv={0}, stamina={1}, deck_cost={2}, friends={3}]", lv, stamina, deck_cost, friends); 
		            }
		        }
			}
		}

		/// <summary>
		/// ユニット情報
		/// </summary>
		public class Unit
		{
			/// <summary>
			/// ユニットID.
			/// </summary>
			public int unit_id;

			/// <summary>
			/// レベルアップしてるか.
			/// </summary>
			public bool level_up;

			/// <summary>
			/// レベルアップ後のパラメータ.
			/// </summary>
			public LevelUpParam[] level_up_params;

            public override string ToString ()
            {
            	// Throws when level_up_params is null.
            	return string.Format ("[Unit: unit_id={0}, level_up={1}, level_up_params={2}]", unit_id, level_up, level_up_params.ToStrings ().Join (",")); 
            }

			/// <summary>
			/// レベルアップ後情報
			/// </summary>
			public class LevelUpParam
			{
				/// <summary>
				/// レベル.
				/// </summary>	
				public int lv;

				/// <summary>
				/// HP.
				/// </summary>	
				public int hp;

				/// <summary>
				/// 攻撃力.
				/// </summary>	
				public int attack;

	            public override string ToString ()
	            {
	            	return string.Format ("[LevelUpParam: lv={0}, hp={1}, attack={2}]", lv, hp, attack); 
	            }
			}
		}
	}
}
