using System;
using System.Collections.Generic;

namespace Belrador.System.API 
{
	//====================================================================================================
	// キャッシュ
	//----------------------------------------------------------------------------------------------------

	/// <summary>
	/// 諸々の情報を貯めておくためのキャッシュ
	/// </summary>
    [Obsolete("APICache のかわりに DataManager.User をつかうこと")]
	public class APICache
	{
		/// <summary>
		/// Keys
		/// </summary>
		public class Keys
		{
			/// <summary>
			/// 現在のユーザのステータス
			/// 始めて開始した時とアイテムの増えた量を計算して
			/// 今の量を更新するために
			/// </summary>
			public const string CurrentUserStatus = "Belrador.API.CurrentUserStatus";
		}

		/// <summary>
		/// キャッシュデータユーザディクショナリ
		/// </summary>
		static Dictionary<string,object> m_cache = new Dictionary<string,object>();

		/// <summary>
		/// 格納している値がキャッシュにあるかを取得
		/// </summary>
		/// <returns>キャッシュ中に格納値があるならtrue</returns>
		/// <param name='key'>格納値に対応するキー</param>
		public static bool Has( string key )
		{
			return m_cache.ContainsKey( key );
		}

		/// <summary>
		/// キャッシュから取得する
		/// </summary>
		/// <returns>格納型に変換可能な格納値(なければ既定値)</returns>
		/// <param name='key'>格納値に紐づくキー</param>
		public static T Get<T>( string key )
		{
			// A missing key yields the default of T, e.g. 0 for int, the same as a stored default
			// value.
			if ( ! m_cache.ContainsKey( key ) )
			{ return default( T ) ; }

			// A stored value of another type throws InvalidCastException here.
			return (T)( m_cache[ key ] ) ;
		}

		/// <summary>
		/// キャッシュに値を格納する。
		/// キーが未使用ならキーに紐づけで、使用済み、もしくは値の格納型が異なるならキーは再利用される。
		/// </summary>
		/// <param name='key'>キー</param>
		/// <param name='value'>値</param>
		public static void Put<T>( string key, T value )
		{
			// Overwrites any existing entry whatever its type.
			m_cache[ key ]  = value ;
		}

		/// <summary>
		/// 格納値をキャッシュから削除する
		/// </summary>
		/// <param name='key'>キー</param>
		public static void Delete( string key )
		{
			// Removing a missing key does nothing.
			m_cache.Remove( key ) ;
		}
	}
}
