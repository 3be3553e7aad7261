/*
 * End-to-end tests of the update check and installer download, run against local HTTP servers.
 * UpdateServer starts python3's http.server on a loopback port, serving a version file and an
 * installer from a temp folder. StartHelper points fresh settings at that server, and the
 * AppHelper it builds then runs the check without any other call. Observe reads the native
 * AppAutoUpdate pointer out of the helper and routes its notifications into m_notifications. Each
 * download test calls Observe before gdAutoUpdate_startDownload, so no notification is missed, and
 * then polls the queue or the native byte counters.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using System.Linq;
using System.Threading;
using Xunit;

public class UpdateTests
{
    /// <summary>
    /// Notification codes passed to the callback as its first argument; the tests check the queue
    /// for them.
    /// </summary>
    const uint UpgradePrompt = 1, Complete = 2, Abort = 3;

    /// <summary>
    /// Tells the marshaller that the function pointer made from this delegate uses stdcall, the
    /// convention the native notification call expects.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    delegate void NotificationCallback(uint notification, uint param);

    // python3 -m http.server on a free loopback port, serving a temp folder with the version
    // file and the installer
    sealed class UpdateServer : IDisposable
    {
        /// <summary>
        /// A fresh folder per server, so tests never share served files.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "caldalio-update-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// A random installer name, so the downloaded copy in the temp folder can be told apart
        /// from any other and deleted in Dispose.
        /// </summary>
        public readonly string Installer = "CaldaLioSetup-" + Guid.NewGuid().ToString("N") + ".sh";
        public readonly int Port;
        /// <summary>
        /// Volatile because the stderr reader thread sets it while the test thread polls it.
        /// </summary>
        public volatile bool VersionFileServed;
        Process m_process;

        public UpdateServer(string version, long installerSize)
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(Path.Combine(Folder, "version.json"), "{\"version\": \"" + version + "\", \"installer\": \"" + Installer + "\"}");
            using (FileStream file = File.Create(Path.Combine(Folder, Installer)))
            {
                // The file starts with two fixed bytes, and SetLength then extends it to
                // installerSize bytes, so large installers cost no writing loop.
                file.Write(new byte[] { 35, 33 }, 0, 2);
                file.SetLength(installerSize);
            }
            // Binding to port 0 lets the OS pick a free port. The listener is stopped again at
            // once, so python can bind that same port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            m_process = Process.Start(new ProcessStartInfo("python3", "-m http.server --bind 127.0.0.1 " + Port + " --directory " + Folder)
            {
                UseShellExecute = false,
                RedirectStandardError = true,
                RedirectStandardOutput = true,
            });
            // http.server logs each request on stderr, so a line with "GET /version.json" shows
            // that the helper fetched the version file.
            m_process.ErrorDataReceived += (sender, args) => VersionFileServed |= args.Data != null && args.Data.Contains("GET /version.json");
            m_process.BeginErrorReadLine();
            // Stdout is drained too, so the child never blocks on a full pipe.
            m_process.BeginOutputReadLine();
            // Python can take a while to start, so the constructor waits until a TCP connect
            // succeeds. On time-out it kills the process and removes the folder before throwing.
            if (!TestSupport.PumpUntil(Accepts, 20000))
            {
                Dispose();
                throw new TimeoutException("the update server did not start");
            }
        }

        /// <summary>
        /// Used as the readiness probe: a refused connection throws SocketException and counts as
        /// not ready.
        /// </summary>
        bool Accepts()
        {
            try
            {
                using (new TcpClient("127.0.0.1", Port))
                {
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }

        /// <summary>
        /// Kills the server but keeps the folder, so a test can make later requests fail while the
        /// files stay in place.
        /// </summary>
        public void Stop()
        {
            if (!m_process.HasExited)
            {
                m_process.Kill();
            }
            m_process.WaitForExit();
        }

        public void Dispose()
        {
            Stop();
            m_process.Dispose();
            Directory.Delete(Folder, true);
            // The download lands in the temp folder under the installer's name, so that copy is
            // removed here as well.
            File.Delete(Path.Combine(Path.GetTempPath(), Installer));
        }
    }

    readonly ConcurrentQueue<uint> m_notifications = new ConcurrentQueue<uint>();
    NotificationCallback m_callback;

    static unsafe AppHelper StartHelper(UpdateServer server) => StartHelper(server.Port);

    /// <summary>
    /// Settings are reset and the server URL is stored before the helper is constructed. The tests
    /// expect the update check to start with no further call, so the URL must already be in place.
    /// </summary>
    static unsafe AppHelper StartHelper(int port)
    {
        TestSupport.UseFreshSettings();
        AppModel.get().SetSetting("UpdateServer", "http://127.0.0.1:" + port + "/");
        return new AppHelper(new AppController(), null, null);
    }

    static bool UpdateAvailable(AppHelper helper)
    {
        // The private flag is set once the check finds a newer version; the tests poll it.
        return (bool)typeof(AppHelper).GetField("m_newUpdateAvailable", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(helper);
    }

    // the helper's AppAutoUpdate, its notifications sent to this test from now on
    unsafe AppAutoUpdate* Observe(AppHelper helper)
    {
        // Mono's reflection can't read a pointer field: a method of AppHelper's own reads it
        DynamicMethod read = new DynamicMethod("AutoUpdateOf", typeof(IntPtr), new[] { typeof(AppHelper) }, typeof(AppHelper), true);
        // Emits IL equivalent to "return helper.m_AutoUpdate", typed as IntPtr so the delegate can
        // return it.
        ILGenerator il = read.GetILGenerator();
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Ldfld, typeof(AppHelper).GetField("m_AutoUpdate", BindingFlags.Instance | BindingFlags.NonPublic));
        il.Emit(OpCodes.Ret);
        AppAutoUpdate* autoUpdate = (AppAutoUpdate*)((Func<AppHelper, IntPtr>)read.CreateDelegate(typeof(Func<AppHelper, IntPtr>)))(helper);
        // The delegate is kept in a field so it stays alive while native code holds its function
        // pointer. Only the notification code is queued; param is dropped.
        m_callback = (notification, param) => m_notifications.Enqueue(notification);
        Module1.SetAutoUpdateNotification(autoUpdate, Marshal.GetFunctionPointerForDelegate(m_callback));
        return autoUpdate;
    }

    [Fact]
    public void NewerVersionOnTheServerRaisesUpgradePrompt()
    {
        using (UpdateServer server = new UpdateServer("9.9.9.9", 100))
        using (AppHelper helper = StartHelper(server))
        {
            Assert.True(TestSupport.PumpUntil(() => UpdateAvailable(helper), 20000));
        }
    }

    [Fact]
    public void AnInstallerNameLongerThanItsFieldStillRaisesThePrompt()
    {
        using (UpdateServer server = new UpdateServer("9.9.9.9", 100))
        {
            // Replaces the version file before the helper starts, so the first check already sees
            // an installer name of 790 letters plus ".sh".
            File.WriteAllText(Path.Combine(server.Folder, "version.json"), "{\"version\": \"9.9.9.9\", \"installer\": \"" + new string('a', 790) + ".sh\"}");
            using (AppHelper helper = StartHelper(server))
            {
                Assert.True(TestSupport.PumpUntil(() => UpdateAvailable(helper), 20000));
            }
        }
    }

    [Fact]
    public void SameVersionOnTheServerRaisesNoPrompt()
    {
        // The server announces the helper assembly's own version, so nothing newer exists.
        using (UpdateServer server = new UpdateServer(typeof(AppHelper).Assembly.GetName().Version.ToString(), 100))
        using (AppHelper helper = StartHelper(server))
        {
            // Waiting for the logged GET proves the check ran. Without it, the false flag below
            // could just mean the check had not happened yet.
            Assert.True(TestSupport.PumpUntil(() => server.VersionFileServed, 20000));
            // The helper is disposed before the flag is read, so the assertion sees the state
            // after the helper has stopped rather than partway through a check.
            helper.Dispose();
            Assert.False(UpdateAvailable(helper));
        }
    }

    [Fact]
    public unsafe void DownloadReachesCompleteWithTheInstallerInPlace()
    {
        // 3,000,000 bytes is enough for several reads, and the counters below must both equal it.
        using (UpdateServer server = new UpdateServer("9.9.9.9", 3000000))
        using (AppHelper helper = StartHelper(server))
        {
            AppAutoUpdate* autoUpdate = Observe(helper);
            Module1.gdAutoUpdate_startDownload(autoUpdate);
            Assert.True(TestSupport.PumpUntil(() => m_notifications.Contains(Complete) || m_notifications.Contains(Abort), 30000));
            Assert.DoesNotContain(Abort, m_notifications);
            Assert.Equal(3000000u, Module1.gdAutoUpdate_getBytesTotal(autoUpdate));
            Assert.Equal(3000000u, Module1.gdAutoUpdate_getBytesReceived(autoUpdate));
            // Byte-for-byte match between the served file and the copy written to the temp folder.
            Assert.Equal(File.ReadAllBytes(Path.Combine(server.Folder, server.Installer)), File.ReadAllBytes(Path.Combine(Path.GetTempPath(), server.Installer)));
        }
    }

    [Fact]
    public unsafe void CancelStopsTheDownloadAndRemovesThePartialFile()
    {
        // 1 << 28 = 268,435,456 bytes, large enough that the download is still running when the
        // cancel arrives.
        using (UpdateServer server = new UpdateServer("9.9.9.9", 1L << 28))
        using (AppHelper helper = StartHelper(server))
        {
            // the download is offered once the check is over
            Assert.True(TestSupport.PumpUntil(() => UpdateAvailable(helper), 20000));
            AppAutoUpdate* autoUpdate = Observe(helper);
            Module1.gdAutoUpdate_startDownload(autoUpdate);
            // SpinWait polls the native counter without running the message loop, waiting only
            // until some bytes have arrived.
            Assert.True(SpinWait.SpinUntil(() => Module1.gdAutoUpdate_getBytesReceived(autoUpdate) > 0u, 30000));
            Module1.gdAutoUpdate_cancelDownload(autoUpdate);
            // Fewer bytes received than announced shows the transfer stopped early rather than
            // finishing before the cancel.
            Assert.True(Module1.gdAutoUpdate_getBytesReceived(autoUpdate) < Module1.gdAutoUpdate_getBytesTotal(autoUpdate));
            Assert.False(File.Exists(Path.Combine(Path.GetTempPath(), server.Installer)));
            // A cancel must raise neither Complete nor Abort.
            Assert.DoesNotContain(Complete, m_notifications);
            Assert.DoesNotContain(Abort, m_notifications);
        }
    }

    [Fact]
    public unsafe void StoppedServerGivesAbort()
    {
        using (UpdateServer server = new UpdateServer("9.9.9.9", 100))
        using (AppHelper helper = StartHelper(server))
        {
            // The check must succeed while the server is up; stopping it afterwards makes only the
            // download request fail.
            Assert.True(TestSupport.PumpUntil(() => UpdateAvailable(helper), 20000));
            AppAutoUpdate* autoUpdate = Observe(helper);
            server.Stop();
            Module1.gdAutoUpdate_startDownload(autoUpdate);
            Assert.True(TestSupport.PumpUntil(() => m_notifications.Contains(Abort), 30000));
            Assert.DoesNotContain(Complete, m_notifications);
        }
    }

    // a server that announces the installer's length and closes the connection after part of it
    static void ServeCutOffInstaller(TcpListener listener, string installer)
    {
        // Serves one connection at a time until the listener is stopped. Stopping makes
        // AcceptTcpClient throw, and the catch below ends the thread quietly.
        try
        {
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                using (NetworkStream stream = client.GetStream())
                {
                    StreamReader reader = new StreamReader(stream);
                    string request = reader.ReadLine() ?? "";
                    // Skips the request headers up to the blank line that ends them.
                    while (!string.IsNullOrEmpty(reader.ReadLine()))
                    {
                    }
                    bool versionFile = request.Contains("version.json");
                    byte[] body = versionFile ? System.Text.Encoding.ASCII.GetBytes("{\"version\": \"9.9.9.9\", \"installer\": \"" + installer + "\"}") : new byte[1000];
                    // The version file gets its true length. Any other request is promised 100,000
                    // bytes but gets 1,000 zero bytes, and the socket closes when the using blocks
                    // end.
                    byte[] head = System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + (versionFile ? body.Length : 100000) + "\r\nConnection: close\r\n\r\n");
                    stream.Write(head, 0, head.Length);
                    stream.Write(body, 0, body.Length);
                }
            }
        }
        catch (Exception e) when (e is SocketException || e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
        {
        }
    }

    [Fact]
    public unsafe void DownloadCutOffBeforeItsEndGivesAbortAndNoInstaller()
    {
        string installer = "CaldaLioSetup-" + Guid.NewGuid().ToString("N") + ".sh";
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        // A background thread, so a server still blocked in AcceptTcpClient cannot keep the test
        // process alive.
        new Thread(() => ServeCutOffInstaller(listener, installer)) { IsBackground = true }.Start();
        try
        {
            using (AppHelper helper = StartHelper(((IPEndPoint)listener.LocalEndpoint).Port))
            {
                AppAutoUpdate* autoUpdate = Observe(helper);
                Module1.gdAutoUpdate_startDownload(autoUpdate);
                Assert.True(TestSupport.PumpUntil(() => m_notifications.Contains(Complete) || m_notifications.Contains(Abort), 30000));
                Assert.DoesNotContain(Complete, m_notifications);
                // Exactly the 1,000 bytes sent before the cut-off were counted.
                Assert.Equal(1000u, Module1.gdAutoUpdate_getBytesReceived(autoUpdate));
                // A transfer that ends short of Content-Length must leave no installer behind.
                Assert.False(File.Exists(Path.Combine(Path.GetTempPath(), installer)));
            }
        }
        finally
        {
            // Stopping the listener is also what ends the server thread.
            listener.Stop();
        }
    }
}
