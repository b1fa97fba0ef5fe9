/*
 * Placeholder device with one shared Instance: push and DeployGate calls do nothing, and
 * CheckPushToken returns false. AppVersion returns "(nothing)", while the user id and storage
 * members throw NotImplementedException.
 */
using System;

/// <summary>
/// デバイスモデルの、実装なし環境の空実装
/// </summary>
namespace Belrador.System.Devices
{
  public class NullDevice : AbstractDevice
  {
    public static readonly AbstractDevice Instance = new NullDevice();

    public override void InitPushNotification()
    {
    }

    public override bool CheckPushToken()
    {
      return false;
    }

    public override void InitDeployGateSDK()
    {
    }

    public override string AppVersion
    {
      get { return "(nothing)"; }
    }

    public override string PmangUserId
    {
      get { throw new NotImplementedException(); }
    }

    public override long AvailableStorageSizeMB
    {
      get { throw new NotImplementedException(); }
    }
  }
}
