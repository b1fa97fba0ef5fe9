using System;

/// <summary>
/// アクセサリーカテゴリーを表すアイテムクラス
/// </summary>
public class AccessoryCategory : Item
{
	/// <summary>
	/// 選択時に呼ばれる関数。
	/// 現在の使用用途：アクセサリーダイアログを開く
	/// </summary>
	Action m_onClickFunc = null;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name='name'>
	/// カテゴリー名
	/// </param>
	/// <param name='code'>
	/// カテゴリーに対応するアクセサリーコードの先頭4文字
	/// </param>
	/// <param name='onClick'>
	/// 選択時に呼ばれる処理
	/// </param>
	public AccessoryCategory(string name, string code, Action onClick)
	{
		// The category is shown as an item whose name and icon come from this DummyMaster record.
		m_mstItem = new DummyMaster(name, code);
		// May be null, since nothing here checks it; callers must test OnClickFunc before invoking
		// it.
		m_onClickFunc = onClick;
	}
	
	/// <summary>
	/// 選択時に呼ばれる処理を返します
	/// </summary>
	public Action OnClickFunc { get { return m_onClickFunc; } }
	
	/// <summary>
	/// アクセサリーカテゴリーを表すダミーアイテム
	/// </summary>
	public class DummyMaster : MstItem
	{
		/// <summary>
		/// カテゴリー名
		/// </summary>
		string m_dummyName = null;

		/// <summary>
		///	アイコンを取得する際に使用するコードプレフィックス（アクセサリーコードを想定）
		/// </summary>
		/// <value>The icon code.</value>
		string m_code = null;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name='name'>
		/// アクセサリー名
		/// </param>
		/// <param name='code'>
		/// カテゴリー名に対応するアクセサリーのコードプレフィックス
		/// </param>
		public DummyMaster(string name, string code)
		{
			m_dummyName = name;
			m_code = code;
		}

		/// <summary>
		/// カテゴリー名を返します
		/// </summary>
		public override string Name { get { return m_dummyName; } }

		/// <summary>
		/// 対応するアクセサリーアイコンを返します
		/// </summary>
		public override UnityEngine.Texture IconTexture
		{
			// The icon is looked up by code prefix every time this property is read; nothing is
			// cached here.
			get { return PersistentAssetLoader.GetAccessoryIcon(m_code); }
		}
	}
}
