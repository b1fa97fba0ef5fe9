/// <summary>
/// デバイスモデルの抽象クラス
/// </summary>
namespace Belrador.System.Devices
{
  public abstract class AbstractDevice
  {
    /// <summary>
    /// Both flags start false and have public setters with no checks; AndroidDevice sets the
    /// received flag when a registration id arrives and reports it from CheckPushToken.
    /// </summary>
    private bool m_isTokenReceived = false;
    private bool m_isTokenSent     = false;
    private string m_pushToken;

    /// <summary>
    /// 1024 * 1024, the divisor that turns a byte count into whole megabytes, as AndroidDevice uses
    /// it for free storage.
    /// </summary>
    protected int MEGA_BYTES = 1048576;

    public bool IsTokenReceived {
      get { return m_isTokenReceived; }
      set { m_isTokenReceived = value; }
    }

    public bool IsTokenSent {
      get { return m_isTokenSent; }
      set { m_isTokenSent = value; }
    }

    public string PushToken {
      get { return m_pushToken; }
      // Only subclasses assign the token, from CheckPushToken or from a registration callback.
      protected set { m_pushToken = value; }
    }
 
    public abstract void InitPushNotification();
    public abstract bool CheckPushToken();
    public abstract void InitDeployGateSDK();

    public abstract string AppVersion { get; }
    public abstract string PmangUserId { get; }
    public abstract long AvailableStorageSizeMB { get; }
  }
}
