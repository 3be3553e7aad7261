/*
 * Owns the application's parts: the view, model, controller and tray, a native single-instance
 * mutex handle and a natively allocated crash-dump object. The constructor allocates the crash
 * dump, sets DPI awareness, starts logging and sets the WinForms visual-style defaults. It must
 * run before any form is created. Cleanup releases everything in a fixed order: model, view, tray,
 * controller, mutex handle, then crash dump. SendMessageToAppInstance posts WM_USER+1, the value
 * AppForm.WndProc answers by restoring and activating its window.
 */
using System;
using System.Windows.Forms;

partial class ApplicationMain : IDisposable
{
    /// <summary>
    /// Lazily created by get(), which passes null arguments.
    /// </summary>
    static ApplicationMain m_Instance = null;

    string[] m_args;

    AppView m_AppView;
    AppModel m_AppModel;
    AppController m_AppController;

    AppTray m_AppTray;

    unsafe void* m_hSingleInstanceMutex;
    unsafe CrashDump* m_crashDump;

    public unsafe ApplicationMain(String[] args)
    {
        m_hSingleInstanceMutex = null;
        m_args = args;

        // Allocated through AppGlobals.@new with a count of 1 and freed in Cleanup with
        // AppGlobals.delete using the same count.
        m_crashDump = (CrashDump*)AppGlobals.@new(1u);

        AppGlobals.SetProcessDPIAware();
        InitLogger();

        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
    }

    public static ApplicationMain get()
    {
        if (m_Instance == null)
        {
            m_Instance = new ApplicationMain(null);
        }

        return m_Instance;
    }

    unsafe void Cleanup()
    {
        var appModel = m_AppModel;
        if (appModel != null)
        {
            appModel.Dispose();
            m_AppModel = null;
        }

        var appView = m_AppView;
        if (appView != null)
        {
            appView.Dispose();
            m_AppView = null;
        }

        var appTray = m_AppTray;
        if (appTray != null)
        {
            appTray.Dispose();
            m_AppTray = null;
        }

        var appController = m_AppController;
        if (appController != null)
        {
            appController.Dispose();
            m_AppController = null;
        }

        // The mutex handle is closed only if one was stored; the constructor sets it to null.
        var singleInstanceMutex = m_hSingleInstanceMutex;
        if (singleInstanceMutex != null)
        {
            AppGlobals.CloseHandle(singleInstanceMutex);
            m_hSingleInstanceMutex = null;
        }

        var crashDump = m_crashDump;
        if (crashDump != null)
        {
            AppGlobals.delete(crashDump, 1u);
            m_crashDump = null;
        }
    }

    unsafe void SendMessageToAppInstance()
    {
        // Nothing is posted when the model reports no window handle. PostMessageA queues the
        // message and returns without waiting for it to be handled.
        HWND__* appHWND = m_AppModel.GetAppHWND();
        if (appHWND != null)
        {
            AppGlobals.PostMessageA(appHWND, /*WM_WHITEBOARD_ACTIVATE*/0x0400 + 1, 0, 0);
        }
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            Cleanup();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        // Cleanup has already run, so no finalizer pass is needed.
        GC.SuppressFinalize(this);
    }
}
