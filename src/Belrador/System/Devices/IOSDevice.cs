/*
 * Implements the device model for iOS. CheckPushToken reads the token bytes from
 * NotificationHelper.pushToken, stores their hex string in PushToken and returns whether a token
 * exists. The version, user id and storage members throw InvalidOperationException.
 */
using UnityEngine;
using Belrador.Native.Notification;
using System;

/// <summary>
/// デバイスモデルの iOS 実装
/// </summary>
namespace Belrador.System.Devices
{
  public class IOSDevice : AbstractDevice
  {
    public override void InitPushNotification()
    {
      // do nothing on ios
    }

    public override bool CheckPushToken()
    {
      byte[] pushToken = NotificationHelper.pushToken;
      if (pushToken != null) {
        Debug.Log("*** token : " + pushToken.ToHexString());
        PushToken = pushToken.ToHexString();
        return true;
      } else {
        return false;
      }
    }

    public override void InitDeployGateSDK()
    {
    }

    public override string AppVersion
    {
      get { throw new InvalidOperationException(); }
    }

    public override string PmangUserId
    {
      get { throw new InvalidOperationException(); }
    }

    public override long AvailableStorageSizeMB
    {
      get { throw new InvalidOperationException(); }
    }
  }
}
