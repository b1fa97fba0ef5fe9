using UnityEngine;
using Belrador.System.Devices;

/// <summary>
/// ゲーム全体で1つだけ存在し、シーンをまたいで残るオブジェクト。
/// 起動時に接続先（Overrides.json の "use" の環境）と端末を決め、SysLoad を載せる。
/// </summary>
public class Gamemain : MonoBehaviour
{
	/// <summary>
	/// バトルのカメラの距離。値は Options.Battle.CameraView に保存される（近い 0 / ふつう 1 / 遠い 2）。
	/// </summary>
	public enum E_CAMERA_VIEW
	{
		NEAR = 0,
		MIDDLE = 1,
		FAR = 2,
	}

	private static Gamemain s_instance;

	/// <summary>
	/// ストアの初期化が済んでいるか
	/// </summary>
	public static bool IsSoomlaInitialized;

	private AbstractDevice m_deviceContext;

	/// <summary>
	/// 最初に参照されたときに作られる
	/// </summary>
	public static Gamemain Instance
	{
		get
		{
			if (s_instance == null)
			{
				new GameObject("Gamemain").AddComponent<Gamemain>();
			}
			return s_instance;
		}
	}

	/// <summary>
	/// この端末
	/// </summary>
	public AbstractDevice DeviceContext
	{
		get { return m_deviceContext; }
	}

	void Awake()
	{
		if (s_instance != null && s_instance != this)
		{
			Destroy(gameObject);
			return;
		}
		s_instance = this;
		DontDestroyOnLoad(gameObject);

		// 接続先が決まっていなければ Overrides.json の "use" の環境にする
		if (ServerInfo.APIHost == null)
		{
			ServerInfo.SwitchEnv(null);
		}
		m_deviceContext = Device.GetCurrentDevice();

		if (GetComponent<SysLoad>() == null)
		{
			gameObject.AddComponent<SysLoad>();
		}
	}
}
