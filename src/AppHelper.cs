/*
 * Wraps a native whiteboard-detection engine, a native auto-update object and the video dialog for
 * the rest of the app. The engine pointer lives in the shared static Module1.m_AppWhiteboard and
 * is not held per instance: InitWBDetectionLib creates it, CloseWBDetectionLib frees it, and most
 * engine calls do nothing while it is null. Auto-update notifications go to the video dialog when
 * one exists. Otherwise an upgrade prompt is stored as a flag, and ShowWBVideoDlg replays it to
 * the next dialog. Dispose runs Destroy, which closes the engine, frees the point vector, disposes
 * the dialog and then stops and destroys auto-update.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using OmniDeviceApp;

public partial class AppHelper : IDisposable
{
    private AppController m_AppController;
    private AppView m_AppView;
    private unsafe AppDeviceManager* m_appDevManager;
    private AppWBVideoDlg m_appWBVideoDlg;
    private unsafe quadrilateral* m_quad;
    private unsafe std.point_vector* m_mouse_points;
    private bool m_applyDeepZoom;
    private bool m_boardPrepared;
    private bool m_openCLInitialized;
    private bool m_alignmentDataRead;
    private bool m_newUpdateAvailable;
    /// <summary>
    /// Native auto-update object. It is passed to each video dialog and freed only by
    /// cleanupAutoUpdate.
    /// </summary>
    private unsafe AppAutoUpdate* m_AutoUpdate;
    /// <summary>
    /// These fields let a delegate and its function pointer be stored on the instance, so a pointer
    /// handed to native code can keep its delegate alive.
    /// </summary>
    private OnAutoUpdateNotificationDelegate m_onAutoUpdateNotificationDelegate;
    private IntPtr m_onAutoUpdateNotificationPtr;

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    private delegate void OnAutoUpdateNotificationDelegate(uint updateNotificationType, uint dwParam);

    private delegate void autoUpdateNotificationDelegate(uint updateNotificationType, uint dwParam);

    /// <summary>
    /// Stops updates before destroying, so the object is not torn down while running. Nulling the
    /// field makes a second call do nothing.
    /// </summary>
    private unsafe void cleanupAutoUpdate()
    {
        AppAutoUpdate* autoUpdate = m_AutoUpdate;
        if (autoUpdate != null)
        {
            Module1.StopAutoUpdate(autoUpdate);
            autoUpdate = m_AutoUpdate;
            if (autoUpdate != null)
            {
                Module1.DestroyAutoUpdate(autoUpdate);
                // The same 1604 value used for this object's allocation must be passed here. The
                // two must stay in step.
                Module1.delete(autoUpdate, 1604u);
            }
            m_AutoUpdate = null;
        }
    }

    /// <summary>
    /// With no dialog open, only the upgrade-prompt type is kept, as a flag. All other notification
    /// types are dropped.
    /// </summary>
    private void OnAutoUpdateNotification(uint updateNotificationType, uint dwParam)
    {
        AppWBVideoDlg appWBVideoDlg = m_appWBVideoDlg;
        if (appWBVideoDlg != null)
        {
            appWBVideoDlg.OnAutoUpdateNotification(updateNotificationType, dwParam);
        }
        else if (updateNotificationType == (uint)Lib.AppAutoUpdate_Notification.kAutoUpdate_Notification_UpgradePrompt)
        {
            m_newUpdateAvailable = true;
        }
    }

    public unsafe AppHelper(AppController appController, AppView appView, AppDeviceManager *appDevManager)
    {
        m_AppController = appController;
        m_AppView = appView;
        m_appDevManager = appDevManager;
        m_alignmentDataRead = false;
        m_newUpdateAvailable = false;
        m_quad = null;
        // Resets the shared engine pointer, so engine calls do nothing until InitWBDetectionLib
        // runs.
        Module1.m_AppWhiteboard = null;
        m_applyDeepZoom = false;
        m_boardPrepared = false;
        m_openCLInitialized = false;
        // If the allocation returns null, m_mouse_points stays null and Destroy skips freeing it.
        std.point_vector* mouse_points = (std.point_vector*)Module1.@new(12u);
        m_mouse_points = ((mouse_points != null) ? Module1.ConstructPointVector(mouse_points) : null);
        initAutoUpdate();
    }

    private unsafe void Destroy()
    {
        // The engine is closed first. Destroy can run even if InitWBDetectionLib was never called,
        // because the close is null-guarded.
        CloseWBDetectionLib();
        std.point_vector* mouse_points = m_mouse_points;
        if (mouse_points != null)
        {
            Module1.ClearPointVector(mouse_points);
            mouse_points = m_mouse_points;
            if (mouse_points != null)
            {
                Module1.DestroyPointVector(mouse_points);
                Module1.delete(mouse_points, 12u);
            }
            m_mouse_points = null;
        }
        AppWBVideoDlg appWBVideoDlg = m_appWBVideoDlg;
        if (appWBVideoDlg != null)
        {
            ((IDisposable)appWBVideoDlg).Dispose();
            m_appWBVideoDlg = null;
        }
        cleanupAutoUpdate();
    }

    public unsafe void InitWBDetectionLib()
    {
        // A new engine starts unprepared, and its alignment map must be read again, so
        // ReadAlignmentData will call UpdateMap.
        m_boardPrepared = false;
        m_alignmentDataRead = false;
        AppWhiteboard* memory = (AppWhiteboard*)Module1.@new(1368u);
        bool constructed = false;
        AppWhiteboard* whiteboard;
        // The flag and the finally block free the raw block only if ConstructWhiteboard throws. On
        // success, ownership moves to the shared pointer.
        try
        {
            if (memory != null)
            {
                whiteboard = Module1.ConstructWhiteboard(memory);
                constructed = true;
            }
            else
            {
                whiteboard = null;
                constructed = true;
            }
        }
        finally
        {
            if (!constructed)
            {
                Module1.delete(memory, 1368u);
            }
        }
        Module1.m_AppWhiteboard = whiteboard;
    }

    public unsafe void CloseWBDetectionLib()
    {
        if (Module1.m_AppWhiteboard != null)
        {
            AppWhiteboard* whiteboard = Module1.m_AppWhiteboard;
            // DestroyEngine runs before the memory is released with the same 1368 value used in
            // InitWBDetectionLib. Nulling the pointer keeps later calls from using freed memory.
            Module1.DestroyEngine(whiteboard);
            Module1.delete(whiteboard, 1368u);
            Module1.m_AppWhiteboard = null;
        }
    }

    public unsafe int getDeepZoomSensorId()
    {
        // Reads the int stored 1232 bytes into the native engine object.
        return *(int*)((byte*)Module1.m_AppWhiteboard + 1232);
    }

    public unsafe void doWhiteboardDetection()
    {
        m_AppView.getAppWBSelectionDlg();
        Module1.StartEngine(Module1.m_AppWhiteboard);
    }

    public unsafe void stopWhiteboardDetection()
    {
        if (Module1.m_AppWhiteboard != null)
        {
            Module1.StopEngine(Module1.m_AppWhiteboard);
        }
    }

    /// <summary>
    /// Runs UpdateMap once per engine. It runs again only after InitWBDetectionLib or
    /// SetAlignmentDataStatus(false) clears the flag.
    /// </summary>
    public unsafe void ReadAlignmentData()
    {
        if (!m_alignmentDataRead)
        {
            Module1.UpdateMap(Module1.m_AppWhiteboard);
            m_alignmentDataRead = true;
        }
    }

    public void changeConnectionStatus(bool enable)
    {
        AppWBVideoDlg appWBVideoDlg = m_appWBVideoDlg;
        if (appWBVideoDlg != null)
        {
            appWBVideoDlg.RefreshVideoControls(enable);
        }
    }

    /// <summary>
    /// Frames are forwarded to the dialog only while one is open. Otherwise they are ignored.
    /// </summary>
    public unsafe void ShowWBVideo(void* pFrameData, uint dataLength, uint width, uint height)
    {
        AppWBVideoDlg appWBVideoDlg = m_appWBVideoDlg;
        if (appWBVideoDlg != null)
        {
            appWBVideoDlg.OnFrameReceived(pFrameData, dataLength, width, height);
        }
    }

    public unsafe void ShowWBVideoDlg()
    {
        AppWBVideoDlg appWBVideoDlg = m_appWBVideoDlg;
        if (appWBVideoDlg != null)
        {
            // The old dialog is detached from the auto-update object before disposal, so it no
            // longer refers to that object.
            appWBVideoDlg.setAutoUpdatePtr(null);
            IDisposable disposable = m_appWBVideoDlg;
            if (disposable != null)
            {
                disposable.Dispose();
            }
            m_appWBVideoDlg = null;
        }
        m_appWBVideoDlg = new AppWBVideoDlg(m_AppView, m_AppController);
        m_appWBVideoDlg.setAutoUpdatePtr(m_AutoUpdate);
        // Replays an upgrade prompt that arrived while no dialog existed.
        if (m_newUpdateAvailable)
        {
            m_appWBVideoDlg.OnAutoUpdateDownloadAvailable(1u, 0u);
        }
        // The dialog is fully set up before this line shows it.
        m_appWBVideoDlg.ShowDlg();
    }

    public unsafe void SetBrightnessEnhancement(bool enable)
    {
        if (Module1.m_AppWhiteboard != null)
        {
            Module1.EnableBrightnessEnhancement(Module1.m_AppWhiteboard, enable);
        }
    }

    public unsafe void SetContrastEnhancement(bool enable)
    {
        if (Module1.m_AppWhiteboard != null)
        {
            Module1.EnableContrastEnhancement(Module1.m_AppWhiteboard, enable);
        }
    }

    public void SetAlignmentDataStatus(bool status)
    {
        m_alignmentDataRead = status;
    }

    public unsafe void SaveSnapshot()
    {
        if (Module1.m_AppWhiteboard != null)
        {
            Module1.TakeSnapshot(Module1.m_AppWhiteboard);
        }
    }

    public bool IsWhiteboardPrepared()
    {
        return m_boardPrepared;
    }

    public bool IsOpenCLInitialized()
    {
        return m_openCLInitialized;
    }

    /// <summary>
    /// Native cleanup runs only on the disposing path.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            Destroy();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
