/*
 * Gives the program's folder paths and runs AppThread records on managed background threads.
 * StartThread stores a handle to the Thread at the record's start and marks it running. The thread
 * clears that mark itself when its procedure returns. StopThread joins the thread, releases the
 * handle and resets the record, so the same record can be started again.
 */
using System;
using System.IO;
using System.Threading;

internal unsafe delegate uint ThreadProc(void* param);

internal partial class Module1
{
    internal static string getAppPath()
    {
        string path = AppDomain.CurrentDomain.BaseDirectory;
        // A separator is added only when missing, so getAppPath() followed by a relative name
        // always forms a path.
        return path.EndsWith("/") || path.EndsWith("\\") ? path : path + Path.DirectorySeparatorChar;
    }

    internal static string getAppIconPath()
    {
        return getAppPath() + "Resources/app.ico";
    }

    // AppThread: thread handle +0, running byte +4, priority +8, auto delete byte +12.
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal unsafe static bool StartThread(AppThread* thread, ThreadProc threadProc, void* param)
    {
        // Any earlier run of this record is dealt with before its handle at +0 is overwritten.
        StopThreadIfRunning(thread);
        nint self = (nint)thread;
        Thread worker = new Thread(() =>
        {
            OnThreadStarted((AppThread*)self);
            threadProc(param);
            *(bool*)(self + 4) = false;
            OnThreadStopped((AppThread*)self);
        });
        // As a background thread, a worker still running does not keep the process alive once the
        // message loop ends.
        worker.IsBackground = true;
        *(int*)thread = (int)AddHandle(worker);
        *(bool*)(self + 4) = true;
        ApplyThreadPriority(thread);
        worker.Start();
        return true;
    }

    // stop: waits for the thread's end and releases its handle
    internal unsafe static void StopThread(AppThread* thread)
    {
        // WaitForThread is passed the record's address as a uint and reads the handle at +0 from
        // it.
        WaitForThread((uint)(nint)thread);
        uint handle = (uint)(*(int*)thread);
        // Both 0 and -1 mean no handle. Because this method leaves -1 behind, a second StopThread
        // closes nothing.
        if (handle != 0u && handle != uint.MaxValue)
        {
            CloseHandle(handle);
        }
        *(int*)thread = -1;
        *(bool*)((nint)thread + 4) = false;
    }

    // wait for the thread's end
    internal unsafe static void WaitForThread(uint thread)
    {
        Thread worker = GetHandle<Thread>((uint)(*(int*)(nint)thread));
        // A thread that stops its own record skips the join, which would otherwise never return.
        if (worker != null && worker != Thread.CurrentThread)
        {
            worker.Join();
        }
    }
}
