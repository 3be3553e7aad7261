using System;

// Owns the device manager and the AppHelper; hands the camera's frames and connection
// changes on to the whiteboard engine and the open window.
public unsafe partial class AppController : IDisposable
{
    AppView m_AppView;
    AppHelper m_AppHelper;
    AppDeviceManager* m_appDevManager;
    volatile bool m_isCameraConnected;

    public void Init(AppView appView)
    {
        m_AppView = appView;
        m_appDevManager = CreateDeviceManager();
        m_AppHelper = new AppHelper(this, appView, m_appDevManager);
        StartDeviceManager();
    }

    public AppHelper GetAppHelper()
    {
        return m_AppHelper;
    }

    public AppView GetAppView()
    {
        return m_AppView;
    }

    public AppDeviceManager* GetDeviceManager()
    {
        return m_appDevManager;
    }

    // the last connection state that the device manager's thread reported
    public bool IsCameraConnected()
    {
        return m_isCameraConnected;
    }

    // called by the device manager's thread
    public virtual void OnConnectionChanged(bool connected)
    {
        m_isCameraConnected = connected;
        m_AppHelper?.changeConnectionStatus(connected);
        m_AppView?.OnConnectionChanged(connected);
    }

    // called by the device manager's stream thread: the full YUY2 frame feeds the whiteboard
    // engine, the scaled RGB24 frame the setup dialog's preview
    public virtual void OnVideoFrame(byte* frame, uint frameSize, uint frameWidth, uint frameHeight, byte* scaledFrame, uint scaledFrameSize, uint scaledFrameWidth, uint scaledFrameHeight)
    {
        if (Module1.m_AppWhiteboard != null)
        {
            Module1.ProcessFrame(Module1.m_AppWhiteboard, frame, frameSize, (int)frameWidth, (int)frameHeight, DateTime.Now.Ticks);
        }
        m_AppView?.OnPreviewFrame(scaledFrame, scaledFrameSize, scaledFrameWidth, scaledFrameHeight);
    }

    // stops the threads; Dispose frees what they used
    public void Stop()
    {
        StopDeviceManager();
    }

    public void Dispose()
    {
        Stop();
        AppHelper appHelper = m_AppHelper;
        if (appHelper != null)
        {
            appHelper.Dispose();
            m_AppHelper = null;
        }
        AppDeviceManager* appDevManager = m_appDevManager;
        if (appDevManager != null)
        {
            Module1.DeleteAppDeviceManager(appDevManager, 1u);
            m_appDevManager = null;
        }
    }
}

public partial class AppHelper
{
    public AppWBVideoDlg GetWBVideoDlg()
    {
        return m_appWBVideoDlg;
    }
}
