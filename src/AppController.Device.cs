using System;

// The device manager's life and the power events (WM_POWERBROADCAST).
public unsafe partial class AppController
{
    AppDeviceManager* CreateDeviceManager()
    {
        return Module1.ConstructDeviceManager((AppDeviceManager*)Module1.@new(120u), Module1.AddHandle(new WeakReference(this)));
    }

    void StartDeviceManager()
    {
        Module1.StartDeviceManager(m_appDevManager);
    }

    void StopDeviceManager()
    {
        if (m_appDevManager != null)
        {
            Module1.StopDeviceManager(m_appDevManager);
        }
    }

    // PBT_APMSUSPEND stops the camera's stream, PBT_APMRESUMESUSPEND and PBT_APMRESUMEAUTOMATIC start it again
    public void HandlePowerStateChange(uint wParam, int lParam)
    {
        if (wParam == 4u)
        {
            Module1.SetDeviceStreamStopped(m_appDevManager, true);
        }
        else if (wParam == 7u || wParam == 0x12u)
        {
            Module1.SetDeviceStreamStopped(m_appDevManager, false);
        }
    }
}
