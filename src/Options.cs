/*
 * Groups persisted app settings as static AppConfig fields in one nested class per area. Each
 * field is built with a key string, a default value, a label and an optional predicate on the
 * value. Reset deletes each of the nine settings listed in it, so a setting added later is cleared
 * only if it is added there too.
 */
using Belrador.System;

//
// AppConfigのキャッシュシングルトン. class内classの構成にしてaccess段数を減らす. 
//

public static class Options
{

    public static void Reset()
    {
        Battle.CameraView.Delete();
        Battle.SkipShortStory.Delete();
        BGM.Volume.Delete();
        BGM.On.Delete();
        SE.Volume.Delete();
        SE.On.Delete();
        Voice.Volume.Delete();
        Voice.On.Delete();
        Notifications.On.Delete();
    }


    public static class Battle
    {
        /// <summary>
        /// Camera view accepts 0 to 2 and defaults to 1; the CAMERA_VIEW constants take their
        /// numbers from Gamemain.E_CAMERA_VIEW.
        /// </summary>
        public static AppConfig<int> CameraView = new AppConfig<int>("Options.Battle.CameraView", 1, "近い/ふつう/遠い", v => { return 0 <= v && v < 3; });
        public static AppConfig<bool> SkipShortStory = new AppConfig<bool>("Options.Battle.SkipShortStory", false, "クリア済みのショートストーリーを表示しない", null); 

        /// <summary>
        /// CameraView の値（Gamemain.E_CAMERA_VIEW と同じ）
        /// </summary>
        public static class CAMERA_VIEW
        {
            public const int SHORT = (int)Gamemain.E_CAMERA_VIEW.NEAR;
            public const int MIDDLE = (int)Gamemain.E_CAMERA_VIEW.MIDDLE;
            public const int LONG = (int)Gamemain.E_CAMERA_VIEW.FAR;
        }
    }
    public static class BGM
    {
        /// <summary>
        /// Volumes accept 1 to 10, so 0 fails the predicate; the defaults are 10 for BGM, 7 for SE
        /// and 9 for voice.
        /// </summary>
        public static AppConfig<int> Volume = new AppConfig<int>("Options.BGM.Volume", 10, "BGM音量", v => { return 1 <= v && v <= 10; });
        public static AppConfig<bool> On = new AppConfig<bool>("Options.BGM.On", true, "BGM ON", null);
    }
    public static class SE
    {
        public static AppConfig<int> Volume = new AppConfig<int>("Options.SE.Volume", 7, "SE音量", v => { return 1 <= v && v <= 10; });
        public static AppConfig<bool> On = new AppConfig<bool>("Options.SE.On", true, "SE ON", null);
    }
    public static class Voice
    {
        public static AppConfig<int> Volume = new AppConfig<int>("Options.Voice.Volume", 9, "ボイス音量", v => { return 1 <= v && v <= 10; });
        public static AppConfig<bool> On = new AppConfig<bool>("Options.Voice.On", true, "ボイス ON", null);
    }

    public static class Notifications
    {
        public static AppConfig<bool> On = new AppConfig<bool>("Options.Notifications.On", true, "PUSH通知の有無", null);
    }
}
