using System;

namespace Belrador.System
{
  /// <summary>
  /// サーバの時刻。APIの応答に含まれるサーバ時刻との差を覚え、端末の時計にその差を足して返す。
  /// </summary>
  public class ServerDate
  {
    private static readonly ServerDate s_instance = new ServerDate();

    /// <summary>
    /// サーバ時刻 - 端末時刻。応答を受けるまでは 0。
    /// </summary>
    private TimeSpan m_offset = TimeSpan.Zero;

    public static ServerDate Instance { get { return s_instance; } }

    /// <summary>
    /// 現在のサーバ時刻
    /// </summary>
    public static DateTime Now
    {
      get { return DateTime.Now + s_instance.m_offset; }
    }

    /// <summary>
    /// 日付変更時刻（ClientInfo.DATE_CHANGE_OFFSET）で区切った曜日。日曜 0 〜 土曜 6。
    /// 変更時刻より前はまだ前日の曜日になる。
    /// </summary>
    public static int OffsetWday
    {
      get { return (int)(Now - ClientInfo.DATE_CHANGE_OFFSET).DayOfWeek; }
    }

    /// <summary>
    /// 受け取ったサーバ時刻に合わせる
    /// </summary>
    public void Adjust(DateTime serverTime) {
      m_offset = serverTime - DateTime.Now;
    }
  }
}
