/*
 * Describes rewards: Categories names where a reward comes from, Types names what it is, and
 * CreateRewardItem turns a numeric type and a reward code into a RewardItem. A RewardItem wraps an
 * icon source and carries a unit label. It forwards icon data to the wrapped source and falls back
 * to empty values when there is none.
 */
using System;
using Belrador.System.API.Common.Rewards;

/// <summary>
/// 報酬（ドロップ、各種報酬）
/// </summary>
public class Reward
{
	/// <summary>
	/// 報酬カテゴリ
	/// </summary>
	public enum Categories
	{
		/// <summary>
		/// ゲームマスター操作
		/// </summary>
		GameMaster = 1,

		/// <summary>
		/// ガチャ
		/// </summary>
		Gacha,

		/// <summary>
		/// ログインボーナス
		/// </summary>
		LoginBonus,

		/// <summary>
		/// おたからや、イベント、クエスト初回ボーナスなどの征服報酬
		/// </summary>
		Treasure,

		/// <summary>
		/// クエストクリア報酬
		/// </summary>
		ClearReward,

		/// <summary>
		/// シリアルコード報酬
		/// </summary>
		SerialReward,

		/// <summary>
		/// ユーザー招待報酬
		/// </summary>
		InviteReward,
	}

    /// <summary>
    /// 報酬種別
    /// </summary>
    public enum Types
    {
        /// <summary>
		/// ゴールド
        /// </summary>
        Gold = 1,

		/// <summary>
		/// 通常アイテム（友情ポイントを除く）
		/// </summary>
		NormalItem = 2,

		/// <summary>
		/// 属性素材
		/// </summary>
		Element = 3,

		/// <summary>
		/// 武器
		/// </summary>
		Weapon = 4,

		/// <summary>
		/// おーパーツ
		/// </summary>
		Ooparts = 5,

		/// <summary>
		/// アクセサリー
		/// </summary>
		Accessory = 6,

		/// <summary>
		/// ユニット
		/// </summary>
		Unit = 7,

		/// <summary>
		/// クリスタル
		/// </summary>
		Crystal = 8,

		/// <summary>
		/// 進化用素材
		/// </summary>
		EvolveMaterial = 9,

		/// <summary>
		/// 友情ポイント
		/// </summary>
		FriendPoint = 10,

		/// <summary>
		/// イベントポイント
		/// </summary>
		EventPoint = 11,

		/// <summary>
		/// パーツ
		/// </summary>
		Parts = 12,

		/// <summary>
		/// 売却クリスタル
		/// </summary>
		SaleCrystal = 13
    }

	/// <summary>
	/// アイコン情報と単位を持つ報酬アイテム
	/// </summary>
	public class RewardItem : IIconSource, IIconTexture
	{
		private IIconSource m_iconSource;
		/// <summary>
		/// Set only when the icon source also implements INamable; otherwise Name returns null.
		/// </summary>
		private INamable m_namable;


		/// <summary>
		/// 単位
		/// </summary>
		/// <value>The denomination.</value>
		public string Denomination
		{
			get;
			set;
		}

		public RewardItem( IIconSource iconSource )
		{
			m_iconSource = iconSource;
			m_namable = iconSource as INamable;
		}

		public string Name
		{
			get
			{
				if(m_namable != null)
				{
					return m_namable.Name;
				}

				return null;
			}
		}

		public int ElementType
		{
			get
			{
				// A null source yields 0 here and in Rarity, Level and Job, false for IsProtected,
				// and null for the texture.
				if(m_iconSource != null)
				{
					return m_iconSource.ElementType;
				}

				return 0;
			}
		}

		public int Rarity
		{
			get
			{
				if(m_iconSource != null)
				{
					return m_iconSource.Rarity;
				}

				return 0;
			}
		}

		public int Level
		{
			get
			{
				if (m_iconSource != null)
				{
					return m_iconSource.Level;
				}

				return 0;
			}
		}

		public int Job
		{
			get
			{
				if( m_iconSource != null )
				{
					return m_iconSource.Job;
				}

				return 0;
			}
		}

		public bool IsProtected
		{
			get
			{
				if (m_iconSource != null)
				{
					return m_iconSource.IsProtected;
				}
				return false;
			}
		}

		public int Attack
		{
			get
			{
				// Attack, Hp and Cost are fixed at 0 for every reward.
				return 0;
			}
		}

		public int Hp
		{
			get
			{
				return 0;
			}
		}

		public int Cost
		{
			get
			{
				return 0;
			}
		}

		public UnityEngine.Texture IconTexture
		{
			get
			{
				if(m_iconSource != null)
				{
					return m_iconSource.IconTexture;
				}
				return null;
			}
		}
	}

	/// <summary>
	/// The int is cast without a range check, so a value outside Types, such as 0 or 14, reaches
	/// default and throws NotSupportedException naming it.
	/// </summary>
	public static RewardItem CreateRewardItem( int rewardType, string rewardCode )
	{
		switch( ( Types )rewardType )
		{
		// ゴールド
		case Types.Gold:
			// Gold ignores rewardCode and uses the shared OtherItem.Gold source.
			return new RewardItem( OtherItem.Gold ) { Denomination = "G" };

		// All five item-like types resolve through the item master by rewardCode.
		case Types.NormalItem:		// 通常アイテム
		case Types.Weapon:			// 武器
		case Types.Accessory:		// アクセサリ
		case Types.Ooparts:			// おーパーツ
		case Types.Parts:			// パーツ
			MstItem item = MstItem.FindByCode( rewardCode );

			// A code containing TICKET anywhere, matched case-sensitively, gets the 枚 label
			// instead of 個; the item lookup above runs either way.
			if( rewardCode.IndexOf( "TICKET" ) >= 0 )
			{
				return new RewardItem( item ){ Denomination = "枚" };
			}

			return new RewardItem( item ){ Denomination = "個" };

		case Types.Unit:
			// Units use the unit master and the 人 label.
			MstUnit mstUnit = MstUnit.FindByCode( rewardCode );
			return new RewardItem( mstUnit ) { Denomination = "人" };

		case Types.Crystal:
		// SaleCrystal shares the Crystal icon and label, so the two look the same.
		case Types.SaleCrystal:
			return new RewardItem( OtherItem.Crystal ){ Denomination = "個" };

		case Types.EvolveMaterial:	// 進化素材
			// Evolution materials come from their own master by code.
			MstEvolveMaterial evolveMaterial = MstEvolveMaterial.FindByCode( rewardCode );
			return new RewardItem( evolveMaterial ){ Denomination = "個" };

		case Types.FriendPoint:
			return new RewardItem( OtherItem.FriendPoint ) { Denomination = "pt" };

		case Types.EventPoint:
			return new RewardItem( OtherItem.EventPoint ){ Denomination = "pt" };

		case Types.Element:
			// Only the five element codes are recognised. Example: type 3 with code fire gives the
			// fire element item, while any other code throws with the code in the message.
			switch( rewardCode )
			{
			case "fire":
				return new RewardItem( OtherItem.ElementFire ){ Denomination = "個" };
			case "water":
				return new RewardItem( OtherItem.ElementWater ){ Denomination = "個" };
			case "thunder":
				return new RewardItem( OtherItem.ElementThunder ){ Denomination = "個" };
			case "light":
				return new RewardItem( OtherItem.ElementLight ){ Denomination = "個" };
			case "dark":
				return new RewardItem( OtherItem.ElementDark ){ Denomination = "個" };
			}

			throw new NotSupportedException( "サポート対象外の属性:" + rewardCode );

		default:
			throw new NotSupportedException( "サポート対象外の報酬タイプ：" + rewardType );
		}

	}

}
