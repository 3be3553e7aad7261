// Stand-in for the Win32 calls of the native layer (user32, kernel32, advapi32, gdi32) over
// .NET and Mono: handles are small ints of a table; timers and posted messages are delivered
// to the window's own WndProc on its thread; a message posted to a window of another process
// is appended to a file beside the single-instance lock, which the process holding the lock
// watches and delivers to its window; the registry is Mono's; the single-instance mutex is a
// file lock.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

internal partial class Module1
{
    static readonly Dictionary<uint, object> s_handles = new Dictionary<uint, object>();
    static uint s_nextHandle = 0x100u;
    static uint s_lastError;
    static readonly MethodInfo s_wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);

    internal static uint AddHandle(object value)
    {
        lock (s_handles)
        {
            uint handle = s_nextHandle++;
            s_handles[handle] = value;
            return handle;
        }
    }

    internal static T GetHandle<T>(uint handle) where T : class
    {
        lock (s_handles)
        {
            return s_handles.TryGetValue(handle, out object value) ? value as T : null;
        }
    }

    internal static int CloseHandle(uint handle)
    {
        object value;
        lock (s_handles)
        {
            if (!s_handles.TryGetValue(handle, out value))
            {
                return 0;
            }
            s_handles.Remove(handle);
        }
        (value as IDisposable)?.Dispose();
        return 1;
    }

    internal unsafe static int CloseHandle(void* handle) => CloseHandle((uint)(nint)handle);

    internal static uint GetLastError() => s_lastError;

    // Delivers a message to a window of this process, on the window's thread.
    unsafe static bool DeliverMessage(HWND__* hWnd, uint msg, long wParam, long lParam, bool wait)
    {
        Control control = Control.FromHandle((IntPtr)hWnd);
        if (control == null || control.IsDisposed || !control.IsHandleCreated)
        {
            return false;
        }
        Action deliver = () =>
        {
            if (!control.IsDisposed)
            {
                s_wndProc.Invoke(control, new object[] { Message.Create(control.Handle, (int)msg, (IntPtr)wParam, (IntPtr)lParam) });
            }
        };
        try
        {
            if (wait && !control.InvokeRequired)
            {
                deliver();
            }
            else
            {
                control.BeginInvoke(deliver);
            }
        }
        catch (InvalidOperationException)
        {
            return false;
        }
        return true;
    }

    internal unsafe static int PostMessageA(HWND__* hWnd, uint msg, int wParam, int lParam)
    {
        // A window outside this process is not checked: while this process does not hold the lock,
        // the line is appended and 1 returned whatever the handle, where Win32 fails on an invalid
        // window.
        if (DeliverMessage(hWnd, msg, wParam, lParam, false))
        {
            return 1;
        }
        if (s_messageFile == null || s_messageWatch != null)
        {
            return 0;
        }
        File.AppendAllText(s_messageFile, (uint)(nint)hWnd + " " + msg + " " + wParam + " " + lParam + "\n");
        return 1;
    }

    // messages posted by other processes: lines "hWnd msg wParam lParam" in the file beside
    // the lock; the process that holds the lock reads the lines as they arrive
    static string s_messageFile;
    static System.Threading.Timer s_messageWatch;

    unsafe static void WatchPostedMessages(string path)
    {
        File.WriteAllText(path, "");
        long read = 0;
        s_messageWatch?.Dispose();
        s_messageWatch = new System.Threading.Timer(state =>
        {
            lock (path)
            {
                try
                {
                    using (FileStream file = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Read, FileShare.ReadWrite))
                    {
                        file.Position = read;
                        string text = new StreamReader(file).ReadToEnd();
                        text = text.Substring(0, text.LastIndexOf('\n') + 1);
                        read += text.Length;
                        foreach (string line in text.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            string[] fields = line.Split(' ');
                            DeliverMessage((HWND__*)uint.Parse(fields[0]), uint.Parse(fields[1]), int.Parse(fields[2]), int.Parse(fields[3]), false);
                        }
                    }
                }
                catch (IOException)
                {
                }
            }
        }, null, 200, 200);
    }

    static readonly Dictionary<(nint, uint), System.Threading.Timer> s_timers = new Dictionary<(nint, uint), System.Threading.Timer>();

    internal unsafe static uint SetTimer(HWND__* hWnd, uint id, uint elapse, void* timerFunc)
    {
        // The timer function is ignored and a null window fails here, whereas Win32 calls a given
        // TimerProc instead of posting WM_TIMER and, for a null window, returns a new timer id.
        if (Control.FromHandle((IntPtr)hWnd) == null)
        {
            return 0u;
        }
        KillTimer(hWnd, id);
        nint window = (nint)hWnd;
        lock (s_timers)
        {
            s_timers[(window, id)] = new System.Threading.Timer(state => DeliverMessage((HWND__*)window, 0x0113u, id, 0, false), null, elapse, elapse);
        }
        return id;
    }

    internal unsafe static uint SetTimer(HWND__* hWnd, int id, int elapse, int timerFunc) => SetTimer(hWnd, (uint)id, (uint)elapse, null);

    internal unsafe static int KillTimer(HWND__* hWnd, uint id)
    {
        lock (s_timers)
        {
            if (!s_timers.TryGetValue(((nint)hWnd, id), out System.Threading.Timer timer))
            {
                return 0;
            }
            s_timers.Remove(((nint)hWnd, id));
            timer.Dispose();
        }
        return 1;
    }

    internal unsafe static uint CreateEventA(void* attributes, int manualReset, int initialState, sbyte* name)
    {
        // Attributes and name are ignored, so a named event is not shared with other processes as
        // in Win32.
        return AddHandle(new EventWaitHandle(initialState != 0, manualReset != 0 ? EventResetMode.ManualReset : EventResetMode.AutoReset));
    }

    internal static int SetEvent(uint handle)
    {
        EventWaitHandle waitHandle = GetHandle<EventWaitHandle>(handle);
        return waitHandle != null && waitHandle.Set() ? 1 : 0;
    }

    internal static uint WaitForSingleObject(int handle, uint milliseconds)
    {
        WaitHandle waitHandle = GetHandle<WaitHandle>((uint)handle);
        if (waitHandle == null)
        {
            return uint.MaxValue;
        }
        return waitHandle.WaitOne(milliseconds == uint.MaxValue ? Timeout.Infinite : (int)milliseconds) ? 0u : 0x102u;
    }

    // A critical section keeps its lock's handle at +0 and the event that leaving it sets at +16.
    internal unsafe static void InitializeCriticalSection(_RTL_CRITICAL_SECTION* section)
    {
        *(uint*)section = AddHandle(new object());
        *(uint*)((byte*)section + 16) = AddHandle(new AutoResetEvent(false));
    }

    internal unsafe static void DeleteCriticalSection(_RTL_CRITICAL_SECTION* section)
    {
        CloseHandle(*(uint*)section);
        CloseHandle(*(uint*)((byte*)section + 16));
    }

    internal unsafe static void EnterCriticalSection(_RTL_CRITICAL_SECTION* section) => Monitor.Enter(GetHandle<object>(*(uint*)section));

    internal unsafe static int TryEnterCriticalSection(_RTL_CRITICAL_SECTION* section) => Monitor.TryEnter(GetHandle<object>(*(uint*)section)) ? 1 : 0;

    internal unsafe static void LeaveCriticalSection(_RTL_CRITICAL_SECTION* section)
    {
        Monitor.Exit(GetHandle<object>(*(uint*)section));
        SetEvent(*(uint*)((byte*)section + 16));
    }

    internal unsafe static int QueryPerformanceCounter(_LARGE_INTEGER* counter)
    {
        *(long*)counter = Stopwatch.GetTimestamp();
        return 1;
    }

    internal unsafe static int QueryPerformanceFrequency(_LARGE_INTEGER* frequency)
    {
        *(long*)frequency = Stopwatch.Frequency;
        return 1;
    }

    internal static uint GetTickCount() => (uint)Environment.TickCount;

    internal static int SetThreadPriority(uint handle, int priority)
    {
        Thread thread = GetHandle<Thread>(handle);
        if (thread == null)
        {
            return 0;
        }
        thread.Priority = (ThreadPriority)Math.Max(0, Math.Min(4, priority + 2));
        return 1;
    }

    unsafe static RegistryKey RegistryKeyOf(HKEY__* key)
    {
        switch ((uint)(nint)key)
        {
            case 0x80000001u: return Registry.CurrentUser;
            case 0x80000002u: return Registry.LocalMachine;
            default: return GetHandle<RegistryKey>((uint)(nint)key);
        }
    }

    internal unsafe static int RegOpenKeyExA(HKEY__* key, sbyte* subKey, uint options, uint desired, HKEY__** result)
    {
        RegistryKey opened = RegistryKeyOf(key)?.OpenSubKey(new string(subKey), true);
        if (opened == null)
        {
            return 2;
        }
        *(uint*)result = AddHandle(opened);
        return 0;
    }

    internal unsafe static int RegSetValueExA(HKEY__* key, sbyte* name, uint reserved, uint type, byte* data, uint size)
    {
        RegistryKey registryKey = RegistryKeyOf(key);
        if (registryKey == null)
        {
            return 6;
        }
        switch (type)
        {
            case 1u: registryKey.SetValue(new string(name), new string((sbyte*)data), RegistryValueKind.String); break;
            case 4u: registryKey.SetValue(new string(name), *(int*)data, RegistryValueKind.DWord); break;
            // Types other than REG_SZ and REG_DWORD, such as REG_EXPAND_SZ or REG_MULTI_SZ, are
            // stored as binary here.
            default:
                byte[] bytes = new byte[size];
                for (int i = 0; i < size; i++)
                {
                    bytes[i] = data[i];
                }
                registryKey.SetValue(new string(name), bytes, RegistryValueKind.Binary);
                break;
        }
        return 0;
    }

    internal unsafe static int RegCloseKey(HKEY__* key) => CloseHandle((uint)(nint)key) != 0 ? 0 : 6;

    internal unsafe static int RegDeleteTreeA(HKEY__* key, sbyte* subKey)
    {
        RegistryKey registryKey = RegistryKeyOf(key);
        if (registryKey == null)
        {
            return 6;
        }
        registryKey.DeleteSubKeyTree(new string(subKey), false);
        return 0;
    }

    internal unsafe static uint GetFileAttributesA(sbyte* fileName)
    {
        string path = new string(fileName);
        // Only the directory and normal bits come back, unlike Win32, which reports the real
        // attributes such as read-only or hidden.
        return Directory.Exists(path) ? 16u : File.Exists(path) ? 128u : uint.MaxValue;
    }

    internal unsafe static int CreateDirectoryA(sbyte* pathName, _SECURITY_ATTRIBUTES* securityAttributes)
    {
        string path = new string(pathName);
        if (Directory.Exists(path))
        {
            s_lastError = 183u;
            return 0;
        }
        try
        {
            // Missing parent folders are created here, where Win32 fails with
            // ERROR_PATH_NOT_FOUND; any other failure, such as access denied, also gives 3.
            Directory.CreateDirectory(path);
            return 1;
        }
        catch (Exception)
        {
            s_lastError = 3u;
            return 0;
        }
    }

    internal unsafe static int DeleteFileA(sbyte* fileName)
    {
        string path = new string(fileName);
        if (!File.Exists(path))
        {
            s_lastError = 2u;
            return 0;
        }
        File.Delete(path);
        return 1;
    }

    internal unsafe static int MessageBoxA(HWND__* hWnd, sbyte* text, sbyte* caption, uint type)
    {
        // Only the button bits are used; the owner window, icon and default-button flags are
        // ignored.
        return (int)System.Windows.Forms.MessageBox.Show(new string(text), new string(caption), (MessageBoxButtons)(type & 0xFu));
    }

    internal unsafe static uint FormatMessageA(uint flags, void* source, uint messageId, uint languageId, sbyte* buffer, uint size, sbyte** arguments)
    {
        string message = new System.ComponentModel.Win32Exception((int)messageId).Message;
        uint length = (uint)Math.Min(message.Length, (int)size - 1);
        for (int i = 0; i < length; i++)
        {
            buffer[i] = (sbyte)message[i];
        }
        buffer[length] = 0;
        return length;
    }

    internal unsafe static int DeleteDC(HDC__* hdc) => CloseHandle((uint)(nint)hdc);

    /// <summary>
    /// Does nothing here; Win32 marks the process DPI aware.
    /// </summary>
    internal static int SetProcessDPIAware() => 1;

    // The single-instance mutex: a lock file of this name in the temp folder, opened unshared
    // (seen in this process) and locked (seen by other processes).
    internal unsafe static void* CreateMutexA(void* attributes, int initialOwner, sbyte* name)
    {
        string path = Path.Combine(Path.GetTempPath(), new string(name) + ".lock");
        s_messageFile = Path.Combine(Path.GetTempPath(), new string(name) + ".messages");
        FileStream lockFile = null;
        try
        {
            s_lastError = 0u;
            // The returned handle is a file or a plain object, not a waitable mutex:
            // WaitForSingleObject on it gives WAIT_FAILED, and initialOwner is ignored.
            lockFile = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
            lockFile.Lock(0, 1);
            WatchPostedMessages(s_messageFile);
            return (void*)AddHandle(lockFile);
        }
        catch (IOException)
        {
            lockFile?.Dispose();
            s_lastError = 183u;
            return (void*)AddHandle(new object());
        }
    }
}
