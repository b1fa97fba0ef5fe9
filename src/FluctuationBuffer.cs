using System;
using Belrador.System;
using Belrador.System.Exception;

/// <summary>
/// 姫のご機嫌値の変動をためておくバッファ。タップのたびにサーバへ送らず、ここに足していき、
/// 有効期限が切れたら（IsNeedRenewal）ためた値を送って Renewal する。値と期限は端末に保存する。
/// </summary>
public class FluctuationBuffer
{
	/// <summary>
	/// Renewal から期限切れまでの長さ
	/// </summary>
	public static readonly TimeSpan LIFETIME = TimeSpan.FromMinutes(10);

	private static AppConfig<int> s_savedValue = new AppConfig<int>(
		"FluctuationBuffer.Value", 0, "送信前のご機嫌値の変動");
	private static AppConfig<DateTime> s_savedExpiresAt = new AppConfig<DateTime>(
		"FluctuationBuffer.ExpiresAt", DateTime.MinValue, "ご機嫌値バッファの有効期限");

	private int m_value;
	private DateTime m_expiresAt;

	/// <summary>
	/// 保存されている値と期限から始める
	/// </summary>
	public FluctuationBuffer()
	{
		m_value = s_savedValue.Value;
		m_expiresAt = s_savedExpiresAt.Value;
	}

	/// <summary>
	/// まだ送っていない変動の合計
	/// </summary>
	public int UpdatedValue
	{
		get { return m_value; }
	}

	/// <summary>
	/// 有効期限が切れていて、ためた値を送って Renewal する必要があるか
	/// </summary>
	public bool IsNeedRenewal
	{
		get { return ServerDate.Now >= m_expiresAt; }
	}

	/// <summary>
	/// 変動を足して保存する。期限切れなら FluctuationBufferExpiredException。
	/// </summary>
	public void AddFluctuation(int fluctuation)
	{
		if (IsNeedRenewal)
		{
			throw new FluctuationBufferExpiredException("ご機嫌値バッファの有効期限切れ: " + m_expiresAt);
		}
		m_value += fluctuation;
		Save();
	}

	/// <summary>
	/// マスタの文字列の変動値を足す
	/// </summary>
	public void AddFluctuation(string fluctuation)
	{
		AddFluctuation(fluctuation.ToInteger());
	}

	/// <summary>
	/// 値を 0 にし、期限を今から LIFETIME 後にして保存する
	/// </summary>
	public void Renewal()
	{
		m_value = 0;
		m_expiresAt = ServerDate.Now + LIFETIME;
		Save();
	}

	/// <summary>
	/// 値を 0 にする（期限はそのまま）。保存は Save で。
	/// </summary>
	public void ResetValue()
	{
		m_value = 0;
	}

	public void Save()
	{
		s_savedValue.Value = m_value;
		s_savedExpiresAt.Value = m_expiresAt;
	}
}
