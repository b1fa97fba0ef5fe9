/// <summary>
/// デバイスモデルの、Unity エディタ環境の実装
/// </summary>
namespace Belrador.System.Devices
{
  public class Editor : AbstractDevice
  {
    public override void InitPushNotification()
    {
      DebugCommon.Trace("*** InitPushNotification [DUMMY]");
    }

    /// <summary>
    /// Clears the token and reports success, so callers go on without a real push token in the
    /// editor.
    /// </summary>
    public override bool CheckPushToken()
    {
      PushToken = null;
      return true;
    }

    public override void InitDeployGateSDK()
    {
      DebugCommon.Trace("*** InitDeployGateSDK [DUMMY]");
    }

    public override string AppVersion
    {
      // Any read of the version in the editor throws.
      get { throw new global::System.InvalidOperationException(); }
    }

    public override string PmangUserId
    {
      get { return "DUMMY(UNITY EDITOR)"; }
    }

    public override long AvailableStorageSizeMB
    {
      // Reports no storage limit in the editor.
      get { return long.MaxValue; }
    }
  }
}
