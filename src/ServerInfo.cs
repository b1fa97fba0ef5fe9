/*
 * Holds the client's server settings. API and CDN hosts come from one environment section of the
 * Config/Overrides JSON resource, while versions, web addresses and tuning values are kept as
 * AppConfig entries. The JSON text is loaded lazily and cached. LoadConfigOverride parses it and
 * picks the section named by an argument or by its use key, and SwitchEnv copies api_server and
 * cdn_server from that section. SetEnvTo rewrites use from a -env: command-line argument and
 * writes the cached JSON back to the resource file. The static constructor selects the default
 * environment before any member is used.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using Belrador.System;
using Belrador.System.Exception;

public struct ServerInfo
{
	private const string PREF_KEY_MASTER_VERSION = "ServerInfo.MasterVersion";

	/// <summary>
	/// Runs before the first static member access; if the resource or the selected section is
	/// missing, the thrown error surfaces as a TypeInitializationException and the type stays
	/// unusable.
	/// </summary>
	static ServerInfo()
	{
		SwitchEnv(null);
	}

	// API URL
	private static string m_APIHost;
	public static string APIHost {
		get { return m_APIHost; }
		set { m_APIHost = value; }
	}
	/// <summary>
	/// CDNサーバのホスト名を取得する
	/// </summary>
	private static string m_CDNHost;
	public static string CDNHost {
		get { return m_CDNHost; }
		set { m_CDNHost = value; }
	}

	/// <summary>
	/// 現在、Overrides.json内でどの環境を使用しているのかを格納する
	/// </summary>
	private static string m_EnvName;
	public static string EnvName {
		get { return m_EnvName; }
		set { m_EnvName = value; }
	}
	public static void SwitchEnv(string envName)
	{
		// Replaces both hosts together and, through LoadConfigOverride, records the chosen name in
		// m_EnvName; null or empty picks the section named by the JSON's use entry.
		Dictionary<string, string> config = LoadConfigOverride(envName);
		m_APIHost = config["api_server"];
		m_CDNHost = config["cdn_server"];
	}

	/// <summary>
	/// Drops the cached text so the next OverrideJson read loads the resource again, discarding any
	/// change made by SetOverrideConfigUse that was not saved.
	/// </summary>
	public static void ClearJsonCache() {
		m_overrideJson = null;
	}

	/// <summary>
	/// サーバ側とのマスタの Version
	/// </summary>
	public static AppConfig<string> m_masterVersion = new AppConfig<string>(
		PREF_KEY_MASTER_VERSION, string.Empty, "マスタVer.(Server)"
	);
	public static string MasterVersion {
		get { return m_masterVersion.Value; }
		set { m_masterVersion.Value = value; }
	}

	/// <summary>
	/// 期間系マスタの Version
	/// </summary>
	public static AppConfig<string> m_periodMasterVersion = new AppConfig<string>(
		"ServerInfo.PeriodMasterVersion", string.Empty, "期間系マスタVer.(Server)"
	);
	public static string PeriodMasterVersion {
		get { return m_periodMasterVersion.Value; }
		set { m_periodMasterVersion.Value = value; }
	}

	/// <summary>
	/// 最新クライアントバージョン
	/// </summary>
	private static AppConfig<string> m_latestClientVersion = new AppConfig<string>(
		"ServerInfo.LatestClientVersion", string.Empty, "最新のクライアントバージョン"
	);
	public static string LatestClientVersion {
		get { return m_latestClientVersion.Value; }
		set { m_latestClientVersion.Value = value; }
	}

	// 読み込んだローカルの Json を参照権をもたせる
	private static string m_overrideJson = null;
	public static string OverrideJson {
		get {
			// Loads only when nothing is cached; a value assigned through the setter is returned
			// as is, without reading the resource.
			if (null == m_overrideJson) {
				TextAsset overrideJson = Resources.Load<TextAsset>("Config/Overrides");
				if (null == overrideJson) {
					throw new ApplicationError("Failed to load `Override.json`.");
				}
				m_overrideJson = overrideJson.text;
			}
			return m_overrideJson;
		}
		set {
			m_overrideJson = value;
		}
	}

	/// <summary>
	/// ApplePF 用クライアント起動時のみ使用する。
	/// </summary>
	public static bool IsReviewing {
		get {
			// Depends on m_EnvName, which only the EnvName setter and LoadConfigOverride calls
			// without readOnly change.
			return (m_EnvName == "exam") && (ClientInfo.DeviceType.IsIPhone);
		}
	}

	/// <summary>
	/// 外部からクライアント実行時にリビルドすることなく参照する API サーバを切り替える。
	/// そのコマンドラインの解析を行うメソッド
	/// </summary>
	public static void SetEnvTo() {
		string[] args = Environment.GetCommandLineArgs();
		// args[0] is the program path, so at least one further argument is required.
		if (2 > args.Length) {
			throw new ApplicationError("Too less argument.");
		}
		// Captures the text after -env: up to whitespace; when several arguments match, the last
		// one wins, e.g. -env:debug yields debug.
		Regex reg = new Regex("-env:(\\S+)");
		string useEnv = string.Empty;
		foreach (string param in args) {
			Debug.Log(param);
			if (reg.IsMatch(param)) {
				useEnv = reg.Match(param).Groups[1].Value;
				Debug.Log("env: " + useEnv);
			}
		}
		// Only the use key and the resource file change here; the hosts keep their values until
		// SwitchEnv runs again.
		SetOverrideConfigUse(useEnv);
		SaveOverrideConfig();
	}

	/// <summary>
	/// Overrides.json の JSON を UseEnv 切り替える文字列に上書きする
	/// </summary>
	/// <param name="env">切り替える先</param>
	public static void SetOverrideConfigUse(string env) {
		string json = OverrideJson;
		Debug.Log("json: " + json);
		Dictionary<string, object> result = MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
		result["use"] = env;
		// Re-serializing the whole parsed object replaces the cached text, so later reads see the
		// new use value.
		OverrideJson = MiniJSON.Json.Serialize(result);
	}

	/// <summary>
	/// Overrides.json を読み込み、Environment で指定した値をサーバ情報に
	/// </summary>
	/// <param name="env">環境の名称。Ex: local, debug, release, staging</param>
	public static Dictionary<string, string> LoadConfigOverride(string env = null, bool readOnly = false)
	{
		string json = OverrideJson;
		Dictionary<string, object> result = MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;

		string use_env;
		// An explicit env wins over the use entry, e.g. LoadConfigOverride("local") reads the
		// local section whatever use says.
		if (string.IsNullOrEmpty(env)) {
			use_env = (string)result["use"];
		}
		else {
			use_env = env;
		}
		Debug.Log("use : " + use_env);

		// readOnly lets a caller read another section without changing the recorded environment
		// name.
		if (!readOnly) {
			m_EnvName = use_env;
		}

		// A name absent from the JSON makes the indexer throw KeyNotFoundException; the null check
		// below covers a section that is present but is not an object.
		Dictionary<string, object> config = result[use_env] as Dictionary<string, object>;
		if (null == config) {
			throw new ApplicationError("Cannot read override configuration.");
		}

		Dictionary<string, string> overridedConfig = new Dictionary<string, string>();
		// Every value in the section must be a string, or the cast throws InvalidCastException.
		foreach (string key in config.Keys) {
			overridedConfig[key] = (string)config[key];
		}

		return overridedConfig;
	}

	public static void SaveOverrideConfig() {
		// パス
		string FilePath = Path.Combine(Application.dataPath, "Resources");
		FilePath = Path.Combine(FilePath, "Config");
		FilePath = Path.Combine(FilePath, "Overrides.json");
		// FileMode.Create creates or truncates Overrides.json under Resources/Config in
		// Application.dataPath, and the current cached JSON, including any use change, is written
		// into it.
		using (FileStream stream = File.Open(FilePath, FileMode.Create)) {
			using (StreamWriter writer = new StreamWriter(stream)) {
				writer.Write(OverrideJson);
				writer.Close();
				stream.Close();
			}
		}
	}

	/// <summary>
	/// Oficial関連URLをサーバから取得
	/// </summary>
	public static class URLs
	{
		// 公式ページトップ
		public static AppConfig<string> OfficialTop = new AppConfig<string>(
			"ServerInfo.URLs.OfficialTop", string.Empty, "公式ページトップ"
		);
		// メンバートップ
		public static AppConfig<string> MemberTop = new AppConfig<string>(
			"ServerInfo.URLs.Top", string.Empty, "メンバートップ"
		);
		// お知らせ一覧
		public static AppConfig<string> Announcement = new AppConfig<string>(
			"ServerInfo.URLs.Announcement", string.Empty, "お知らせ一覧"
		);
		// FAQ
		public static AppConfig<string> FAQ = new AppConfig<string>(
			"ServerInfo.URLs.FAQ", string.Empty, "FAQ TOP"
		);
		// 利用規約
		public static AppConfig<string> Policy = new AppConfig<string>(
			"ServerInfo.URLs.Policy", string.Empty, "利用規約"
		);
		// 特定商取引
		public static AppConfig<string> SpecificRule = new AppConfig<string>(
			"ServerInfo.URLs.SpecificRule", string.Empty, "特定商取引"
		);
		// 資金決済法に関する表示
		public static AppConfig<string> Settlement = new AppConfig<string>(
			"ServerInfo.URLs.Settlement", string.Empty, "資金決済法"
		);
		// プロスカウト
		public static AppConfig<string> GachaProscout = new AppConfig<string>(
			"ServerInfo.URLs.GachaProscout", string.Empty, "プロスカウトガチャ詳細ページ"
		);
		// 武器ガチャ
		public static AppConfig<string> GachaWeapon = new AppConfig<string>(
			"ServerInfo.URLs.GachaWeapon", string.Empty, "武器ガチャ詳細ページ"
		);
		// スペシャルガチャ
		public static AppConfig<string> GachaSpecail = new AppConfig<string>(
			"ServerInfo.URLs.GachaSpecail", string.Empty, "スペシャルガチャ詳細ページ"
		);
		// イベントガチャ
		public static AppConfig<string> GachaEvent = new AppConfig<string>(
			"ServerInfo.URLs.GachaEvent", string.Empty, "イベントガチャ詳細ページ"
		);
		// AppleStore本番用
		public static AppConfig<string> AppleStore = new AppConfig<string>(
			"ServerInfo.URLs.AppleStore", "https://itunes.apple.com/jp/app/sample-app/id000000000?mt=8", "AppleStoreのURL"
		);
		//　GooglePlayStore本番用
		public static AppConfig<string> GooglePlayStore = new AppConfig<string>(
			"ServerInfo.URLs.GooglePlayStore", "https://play.google.com/store/apps/details?id=com.example.sampleapp", "GooglPlayStoreのURL"
		);
		// メンテナンス画面
		public static AppConfig<string> Maintenance = new AppConfig<string>(
			"ServerInfo.URLs.Maintenance", "http://www.service.example/web/info/maintenance.html", "メンテナンス画面のURL"
		);
		//  ランキングクエスト
		public static AppConfig<string> Ranking = new AppConfig<string>(
			"ServerInfo.URLs.New", string.Empty, "ランキングクエスト"
		);
	}

	/// <summary>
	/// 各設定をサーバから取得
	/// </summary>
	public static class Setting
	{
		// アシスト基本補正値
		public static AppConfig<float> SubPartyUnitUprate = new AppConfig<float>(
			"ServerInfo.Setting.SubPartyUnitUprate", 0.05f, "アシスト基本補正値"
		);

		// アシストジョブ補正値
		public static AppConfig<float> SubPartyJobUprate = new AppConfig<float>(
			"ServerInfo.Setting.SubPartyJobUprate", 0.2f, "アシストジョブ補正値"
		);

		// 限界突破最大数
		public static AppConfig<int> LimitBreakMax = new AppConfig<int>(
			"ServerInfo.Setting.LimitBreakMax", 10, "限界突破最大数"
		);
	}

}
