using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Shared by the tests: fresh settings, pumping the message loop, delivering window messages.
static class TestSupport
{
    /// <summary>
    /// WndProc is protected. Invoking it handles the message before the call returns, with no queue
    /// involved.
    /// </summary>
    static readonly MethodInfo s_wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);

    // points AppModel at an empty registry key of its own
    public static void UseFreshSettings()
    {
        // The model is disposed before the path changes, so the next get() starts on the new,
        // empty key.
        AppModel.get().Dispose();
        AppModel.RegistryPath = "Software\\CaldaLioTests\\" + Guid.NewGuid().ToString("N");
    }

    // runs the message loop of this thread until the condition holds; false on time-out
    public static bool PumpUntil(Func<bool> condition, int timeoutMs = 5000)
    {
        DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
        while (!condition())
        {
            if (DateTime.Now > end)
            {
                return false;
            }
            // Pending messages run, then a 10 ms sleep keeps the poll from spinning.
            Application.DoEvents();
            Thread.Sleep(10);
        }
        return true;
    }

    public static void SendMessage(Control control, int msg, long wParam = 0, long lParam = 0)
    {
        // Reading Handle creates the control's window if it has none yet.
        s_wndProc.Invoke(control, new object[] { Message.Create(control.Handle, msg, (IntPtr)wParam, (IntPtr)lParam) });
    }
}
