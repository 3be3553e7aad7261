using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;

partial class ApplicationMain
{
    // the single-instance lock's name
    public static string SingleInstanceMutexName = "CaldaLio";

    /// <summary>
    /// Set by InitLogger; Log must not run before it, because a null path makes File.AppendAllText
    /// throw.
    /// </summary>
    static string m_LogFilePath;

    public unsafe int Run()
    {
        // the model first: the lock's last error is read right after it is taken
        m_AppModel = AppModel.get();
        // fixed pins the bytes for the native call. CreateMutexA needs a NUL-terminated ANSI
        // string, and GetBytes does not add the terminator.
        fixed (byte* mutexName = Encoding.ASCII.GetBytes(SingleInstanceMutexName + "\0"))
        {
            m_hSingleInstanceMutex = AppGlobals.CreateMutexA(null, 0, (sbyte*)mutexName);
        }

        // In this case CreateMutexA still returns a handle, to the existing mutex, so only the
        // last error tells the two cases apart. Without a "Global\" prefix the name is per
        // session, so an instance in another session is not detected.
        if (AppGlobals.GetLastError() == /*ERROR_ALREADY_EXISTS*/183u)
        {
            // another instance runs: bring its window up and leave
            SendMessageToAppInstance();
            Cleanup();
            return 0;
        }

        // The controller is created before the view that receives it, Init runs once the view
        // exists, and the tray is created last from both.
        m_AppController = new AppController();
        m_AppView = new AppView(m_AppModel, m_AppController);
        m_AppController.Init(m_AppView);
        m_AppTray = new AppTray(m_AppView, m_AppController);

        m_AppView.ShowFirstWindow();
        // This blocks on the message loop until it ends; Cleanup runs only after that.
        Application.Run(m_AppTray);

        Cleanup();
        return 0;
    }

    // the log file: CaldaLio/CaldaLio.log in the user's application-data folder; unhandled
    // exceptions are written to it
    void InitLogger()
    {
        string logFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CaldaLio");
        Directory.CreateDirectory(logFolder);
        m_LogFilePath = Path.Combine(logFolder, "CaldaLio.log");

        // Removing before adding keeps a single subscription if InitLogger runs more than once;
        // removing a handler that is not attached does nothing.
        Application.ThreadException -= OnThreadException;
        Application.ThreadException += OnThreadException;
        AppDomain.CurrentDomain.UnhandledException -= OnUnhandledException;
        AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
    }

    static void Log(string message)
    {
        // Local time to the second, then the message, one line per call; AppendAllText creates the
        // file if it is missing.
        File.AppendAllText(m_LogFilePath, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + message + Environment.NewLine);
    }

    static void OnThreadException(object sender, ThreadExceptionEventArgs args)
    {
        Log(args.Exception.ToString());
    }

    static void OnUnhandledException(object sender, UnhandledExceptionEventArgs args)
    {
        Log(args.ExceptionObject.ToString());
    }
}
