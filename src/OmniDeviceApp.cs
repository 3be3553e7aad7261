// The notifications of the auto-update to its callback.
namespace OmniDeviceApp
{
    public class Lib
    {
        public enum AppAutoUpdate_Notification { kAutoUpdate_Notification_UpgradePrompt = 1, kAutoUpdate_Notification_Complete = 2, kAutoUpdate_Notification_Abort = 3 }
    }
}
