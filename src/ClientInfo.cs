/*
 * Holds the values this app keeps on the device as static AppConfig entries, each with a
 * "ClientInfo." key and a default, and builds a few read-only properties on top of them.
 * HasPlayData reads two of the entries. MasterPassword goes through EncryptedData, so the first
 * read of it loads the key store. Reset deletes entries in groups: the master-version entries on
 * every call, and the user entries and server URL entries only when their flags ask for it.
 */
using System;
using Belrador.System;

/// <summary>
/// クライアント（端末）に保存する状態。値は AppConfig で PlayerPrefs に保存され、再起動後も残る。
/// </summary>
public static class ClientInfo
{
	/// <summary>
	/// 日付が変わる時刻（0時からのずれ）。デイリークエストなどはこの時刻で切り替わる。
	/// </summary>
	public static readonly TimeSpan DATE_CHANGE_OFFSET = new TimeSpan(4, 0, 0);

	/// <summary>
	/// 端末の種別。この実行環境は Android 端末として振る舞う。
	/// </summary>
	public static class DeviceType
	{
		public static bool IsIPhone
		{
			// Fixed to false, so IsAndroid is always true and every branch on the device type
			// takes the Android path.
			get { return false; }
		}

		public static bool IsAndroid
		{
			get { return !IsIPhone; }
		}
	}

	#region 端末・ユーザ

	/// <summary>
	/// 端末を識別するID。ClientID が生成して保存する。
	/// </summary>
	public static AppConfig<string> ClientId = new AppConfig<string>(
		"ClientInfo.ClientId", string.Empty, "クライアントID");

	/// <summary>
	/// サーバから受け取ったユーザトークン（復号済み）
	/// </summary>
	public static AppConfig<string> UserToken = new AppConfig<string>(
		"ClientInfo.UserToken", string.Empty, "ユーザトークン");

	/// <summary>
	/// ユーザ登録が済んでいるか
	/// </summary>
	public static AppConfig<bool> IsRegisteredUser = new AppConfig<bool>(
		"ClientInfo.IsRegisteredUser", false, "ユーザ登録済み");

	/// <summary>
	/// 最後に選んだパーティ（1始まり）
	/// </summary>
	public static AppConfig<int> CurrentPartyIndex = new AppConfig<int>(
		"ClientInfo.CurrentPartyIndex", 1, "選択中のパーティ");

	/// <summary>
	/// 登録時に選んだ姫のコード
	/// </summary>
	public static AppConfig<string> SelectedPrincessCode = new AppConfig<string>(
		"ClientInfo.SelectedPrincessCode", string.Empty, "選択した姫");

	/// <summary>
	/// 前回プレイした日時
	/// </summary>
	public static AppConfig<DateTime> LastPlayAt = new AppConfig<DateTime>(
		"ClientInfo.LastPlayAt", DateTime.MinValue, "前回プレイ日時");

	/// <summary>
	/// 姫が最後に話したセリフのコード（同じセリフを続けないため）
	/// </summary>
	public static AppConfig<string> LastPrincessWord = new AppConfig<string>(
		"ClientInfo.LastPrincessWord", string.Empty, "前回の姫のセリフ");

	/// <summary>
	/// 姫の部屋で最後に出した日替わりセリフのコード
	/// </summary>
	public static AppConfig<string> LastRoomWordByDate = new AppConfig<string>(
		"ClientInfo.LastRoomWordByDate", string.Empty, "前回の日替わりセリフ");

	/// <summary>
	/// ログインボーナスを受け取った日時
	/// </summary>
	public static AppConfig<DateTime> LoginBonusReceivedAt = new AppConfig<DateTime>(
		"ClientInfo.LoginBonusReceivedAt", DateTime.MinValue, "ログインボーナス受取日時");

	/// <summary>
	/// レビュー報酬を受け取ったアプリのバージョン
	/// </summary>
	public static AppConfig<string> ReviewRewardReceivedVer = new AppConfig<string>(
		"ClientInfo.ReviewRewardReceivedVer", string.Empty, "レビュー報酬受取バージョン");

	/// <summary>
	/// この端末にプレイの記録（登録やトークン）が残っているか
	/// </summary>
	public static bool HasPlayData
	{
		// Either signal is enough: a stored non-empty token counts as play data even when the
		// registered flag is false.
		get { return IsRegisteredUser.Value || !string.IsNullOrEmpty(UserToken.Value); }
	}

	#endregion

	#region マスタ・ダウンロード

	/// <summary>
	/// 取り込み済みマスタのバージョン
	/// </summary>
	public static AppConfig<string> MasterVersion = new AppConfig<string>(
		"ClientInfo.MasterVersion", string.Empty, "マスタバージョン");

	/// <summary>
	/// 取り込み済み期間マスタのバージョン
	/// </summary>
	public static AppConfig<string> PeriodMasterVersion = new AppConfig<string>(
		"ClientInfo.PeriodMasterVersion", string.Empty, "期間マスタバージョン");

	/// <summary>
	/// マスタを一度でも取り込んだか
	/// </summary>
	public static AppConfig<bool> IsMasterDownloaded = new AppConfig<bool>(
		"ClientInfo.IsMasterDownloaded", false, "マスタ取り込み済み");

	/// <summary>
	/// 初回起動時の空き容量確認が済んでいるか
	/// </summary>
	public static AppConfig<bool> IsFreeSpaceCheckd = new AppConfig<bool>(
		"ClientInfo.IsFreeSpaceCheckd", false, "空き容量確認済み");

	/// <summary>
	/// ダウンロード済みアセットを一時キャッシュから保存領域へ移したか
	/// </summary>
	public static AppConfig<bool> IsCacheDirectoryMoved = new AppConfig<bool>(
		"ClientInfo.IsCacheDirectoryMoved", false, "キャッシュ移動済み");

	/// <summary>
	/// 移したアセットの確認が済んでいるか
	/// </summary>
	public static AppConfig<bool> IsMovedCacheContentsCheckFinished = new AppConfig<bool>(
		"ClientInfo.IsMovedCacheContentsCheckFinished", false, "移動済みキャッシュ確認済み");

	/// <summary>
	/// マスタのzipのパスワード
	/// </summary>
	public static string MasterPassword
	{
		// The first read loads and parses the key store resource, and throws ApplicationError if
		// that resource is missing.
		get { return EncryptedData.store.MasterPass; }
	}

	#endregion

	/// <summary>
	/// 保存した値を消す。マスタのバージョンと取り込み済みの印はいつも消し、次の起動で取り直させる。
	/// </summary>
	/// <param name="withUserStatus">ユーザの登録・トークン・プレイ記録も消す</param>
	/// <param name="withUrlCache">サーバから受け取ったURL（ServerInfo.URLs）も消す</param>
	public static void Reset(bool withUserStatus, bool withUrlCache)
	{
		// These three are cleared whatever the flags are, so even Reset(false, false) makes the
		// next start import the master again.
		MasterVersion.Delete();
		PeriodMasterVersion.Delete();
		IsMasterDownloaded.Delete();

		// ClientId, the free-space flag and the cache-move flags are not in this list, so they
		// survive even Reset(true, true).
		if (withUserStatus)
		{
			UserToken.Delete();
			IsRegisteredUser.Delete();
			CurrentPartyIndex.Delete();
			SelectedPrincessCode.Delete();
			LastPlayAt.Delete();
			LastPrincessWord.Delete();
			LastRoomWordByDate.Delete();
			LoginBonusReceivedAt.Delete();
			ReviewRewardReceivedVer.Delete();
		}

		if (withUrlCache)
		{
			// Clears the twelve URL entries held by ServerInfo.URLs, each with its own Delete.
			ServerInfo.URLs.OfficialTop.Delete();
			ServerInfo.URLs.MemberTop.Delete();
			ServerInfo.URLs.Announcement.Delete();
			ServerInfo.URLs.FAQ.Delete();
			ServerInfo.URLs.Policy.Delete();
			ServerInfo.URLs.SpecificRule.Delete();
			ServerInfo.URLs.Settlement.Delete();
			ServerInfo.URLs.GachaProscout.Delete();
			ServerInfo.URLs.GachaWeapon.Delete();
			ServerInfo.URLs.GachaSpecail.Delete();
			ServerInfo.URLs.GachaEvent.Delete();
			ServerInfo.URLs.Ranking.Delete();
		}
	}
}
