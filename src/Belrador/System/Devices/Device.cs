/*
 * Picks one AbstractDevice and caches it: Editor inside the Unity editor, otherwise IOSDevice or
 * AndroidDevice from ClientInfo.DeviceType. On any other platform it returns null and tries again
 * on the next call.
 */
namespace Belrador.System.Devices
{
  public class Device
  {
    private static AbstractDevice m_device;

    public static AbstractDevice GetCurrentDevice()
    {
      if (m_device != null) {
        return m_device;
      }

      if (UnityEngine.Application.isEditor) {
        m_device = new Editor();
      } else if (ClientInfo.DeviceType.IsIPhone) {
        m_device = new IOSDevice();
      } else if (ClientInfo.DeviceType.IsAndroid) {
        m_device = new AndroidDevice();
      }

      return m_device;
    }
  }
}
