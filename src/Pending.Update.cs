using System;

// Auto-update job (issue 7): not written yet.
namespace OmniDeviceApp
{
    public class Lib
    {
        public enum AppAutoUpdate_Notification { kAutoUpdate_Notification_UpgradePrompt = 1, kAutoUpdate_Notification_Complete = 2, kAutoUpdate_Notification_Abort = 3 }
    }
}

internal partial class Module1
{
    internal unsafe static void cun(AppAutoUpdate* autoUpdate) => throw new NotImplementedException("auto-update");
    internal unsafe static AppCloud* enz(AppCloud* cloud, sbyte* server) => throw new NotImplementedException("auto-update");
    internal unsafe static void eoa(AppCloud* cloud) => throw new NotImplementedException("auto-update");
    internal unsafe static void euo(int cloud, sbyte* server) => throw new NotImplementedException("auto-update");
    internal unsafe static void eom(HTTPClientRequest* request) => throw new NotImplementedException("auto-update");
    internal unsafe static void json_delete(json_t* json) => throw new NotImplementedException("auto-update");
    internal unsafe static void gdAutoUpdate_startDownload(AppAutoUpdate* autoUpdate) => throw new NotImplementedException("auto-update");
    internal unsafe static void gdAutoUpdate_cancelDownload(AppAutoUpdate* autoUpdate) => throw new NotImplementedException("auto-update");
    internal unsafe static uint gdAutoUpdate_getBytesTotal(AppAutoUpdate* autoUpdate) => throw new NotImplementedException("auto-update");
    internal unsafe static uint gdAutoUpdate_getBytesReceived(AppAutoUpdate* autoUpdate) => throw new NotImplementedException("auto-update");
    internal unsafe static uint gdAutoUpdate_getDownloadSpeed(AppAutoUpdate* autoUpdate) => throw new NotImplementedException("auto-update");
}

public partial class AppHelper
{
    // until the auto-update job: no update check
    void initAutoUpdate() { }
}

public partial class AppWBVideoDlg
{
    void UpdateApplicationIcons() => throw new NotImplementedException("auto-update: AppWBVideoDlg.UpdateApplicationIcons");
    void LaunchInstaller() => throw new NotImplementedException("auto-update: AppWBVideoDlg.LaunchInstaller");
}

internal partial class AppUpdateProgressDlg
{
    void InitUI() => throw new NotImplementedException("auto-update: AppUpdateProgressDlg.InitUI");
    public void UpdateProgress(int total, int received, int speed, bool close) => throw new NotImplementedException("auto-update: AppUpdateProgressDlg.UpdateProgress");
}
