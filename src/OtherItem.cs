/*
 * Describes non-unit reward and message kinds as shared static instances, each pairing an item
 * code with a display name. Icon and image textures are fetched from PersistentAssetLoader by that
 * code on first access and cached per instance, so later reads reuse the same texture. The
 * stat-style properties return fixed zeros and false, which gives these kinds neutral values
 * wherever such stats are read.
 */
using UnityEngine;

public class OtherItem : INamable, IIconSource, IIconTexture
{
	public static OtherItem Crystal = new OtherItem("CRYSTAL", "クリスタル");
	public static OtherItem Gold = new OtherItem("GOLD", "ゴールド");
	public static OtherItem FriendPoint = new OtherItem("FRIEND_POINT", "フレンドポイント");
	public static OtherItem EventPoint = new OtherItem("PRINCESS_POINT", "イベントポイント");
	public static OtherItem ExtMaxUnits = new OtherItem("MAX_UNIT", "団員枠拡張");
	public static OtherItem ExtMaxWeapons = new OtherItem("MAX_WEAPON", "武器枠拡張");
	public static OtherItem ExtMaxFriend = new OtherItem("MAX_FRIEND", "フレンド枠拡張");
	public static OtherItem RecoverStamina = new OtherItem("RECOVER_STAMINA", "スタミナ回復");
	public static OtherItem Message = new OtherItem("MESSAGE", "メッセージ");
	public static OtherItem MsgWithPresent = new OtherItem("MESSAGE_PRESENT", "プレゼント付きメッセージ");
	public static OtherItem ElementFire = new OtherItem("ELEMENT_FIRE", "火のかけら");
	public static OtherItem ElementWater = new OtherItem("ELEMENT_WATER", "水のかけら");
	public static OtherItem ElementThunder = new OtherItem("ELEMENT_THUNDER", "雷のかけら");
	public static OtherItem ElementLight = new OtherItem("ELEMENT_LIGHT", "光のかけら");
	public static OtherItem ElementDark = new OtherItem("ELEMENT_DARK", "闇のかけら");

	/// <summary>
	/// Code passed to the asset loader for both textures; the two texture getters are the only
	/// members that read it.
	/// </summary>
	private string m_dummyItemCode;
	private string m_name;
	private Texture m_cachedIconTexture;
	private Texture m_cachedImageTexture;

	public OtherItem(string code, string name)
	{
		this.m_dummyItemCode = code;
		this.m_name = name;
	}

	public Texture ImageTexture {
		get {
			// Unity's overloaded null check also treats a destroyed texture as null, so a
			// destroyed cache entry is loaded again here instead of being returned.
			if (m_cachedImageTexture == null) {
				m_cachedImageTexture = PersistentAssetLoader.GetOtherItemImage (m_dummyItemCode);
			}
			return m_cachedImageTexture;
		}
	}

	public string Name {
		get {
			return m_name;
		}
	}

	public Texture IconTexture {
		get {
			if (m_cachedIconTexture == null) {
				m_cachedIconTexture = PersistentAssetLoader.GetOthertemIcon (m_dummyItemCode);
			}
			return m_cachedIconTexture;
		}
	}

	public int ElementType {
		get {
			return 0;
		}
	}

	public int Rarity {
		get {
			return 0;
		}
	}

	public int Level {
		get {
			return 0;
		}
	}

	public int Job {
		get {
			return 0;
		}
	}

	public bool IsProtected {
		get {
			return false;
		}
	}

	public int Attack {
		get {
			return 0;
		}
	}

	public int Hp {
		get {
			return 0;
		}
	}

	public int Cost {
		get {
			return 0;
		}
	}
}
