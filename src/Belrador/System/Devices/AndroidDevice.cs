/*
 * Implements the device model for Android. The push token arrives through OnRegister, which stores
 * the id and sets the received flag that CheckPushToken reports, while InitPushNotification does
 * nothing. PmangUserId reads the Wi-Fi MAC address through JNI calls, and storage size comes from
 * StatFs on the temporary cache path.
 */
using UnityEngine;

/// <summary>
/// デバイスモデルの Android 実装
/// </summary>
namespace Belrador.System.Devices
{
  public class AndroidDevice : AbstractDevice
  {
    /// <summary>
    /// Looked up from the current activity on the first PmangUserId read and reused afterwards.
    /// </summary>
    AndroidJavaObject m_wifiManager;

    public override void InitPushNotification()
    {
      // do nothing on android
    }

    public override bool CheckPushToken()
    {
      return IsTokenReceived;
    }

    public override void InitDeployGateSDK()
    {
      DeployGateAndroid.Install();
    }

    public override string AppVersion
    {
      get 
      { 
        return AndroidAppInfo.bundleVersion; 
      }
    }

    public override string PmangUserId
    {
      get 
      {
        string macAddr = string.Empty;

        if (m_wifiManager == null) {
          using (var activity = 
              new AndroidJavaClass("com.unity3d.player.UnityPlayer")
                .GetStatic<AndroidJavaObject>("currentActivity")) {
            m_wifiManager =
              activity.Call<AndroidJavaObject>("getSystemService", "wifi");
          } 
        }
        
        macAddr = m_wifiManager.Call<AndroidJavaObject>("getConnectionInfo")
          .Call<string>("getMacAddress");

        return macAddr;
      }
    }

    public void OnRegister(string registrationId)
    {
      this.PushToken = registrationId;
      this.IsTokenReceived = true;
    }


    public override long AvailableStorageSizeMB
    {
      get
      {
        AndroidJavaObject statFs = 
          new AndroidJavaObject("android.os.StatFs", Application.temporaryCachePath);
        // The int results are widened to long before multiplying so the product cannot overflow
        // int. For example, 2,000,000 blocks × 4096 bytes gives 8,192,000,000 bytes, and integer
        // division by 1048576 gives 7812 MB.
        long blocks = statFs.Call<int>("getAvailableBlocks");
        long blockSize = statFs.Call<int>("getBlockSize");
        long freeBytes = blocks * blockSize;

        Debug.Log("availableBlocks: " + blocks);
        Debug.Log("blockSize: " + blockSize);
        Debug.Log("freeBytes: " + freeBytes);

        return freeBytes / MEGA_BYTES;
      }
    }
  }
}
