/*
 * Runs the auto-update on the native AppAutoUpdate record. A check thread reads a JSON version
 * file from the server at start and then every frequency seconds; when the file names a version
 * newer than this assembly's, the thread sends an upgrade prompt to the stored callback.
 * startDownload runs a second thread that rereads the file and downloads the named installer into
 * the temp folder, then reports Complete or Abort unless the download was cancelled. Both threads
 * fetch through CloudGet, which checks the AppCloud's cancel byte between reads; the UI polls the
 * byte counters for progress.
 */
using System;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using OmniDeviceApp;

// AppAutoUpdate: email +0, server +260, version file path +520, installer URL +780, installer
// file +1040 (strings of 260), frequency in seconds +1560, stop event +1564, notification
// callback handle +1568, download start tick +1572, running byte +1576, check thread +1580,
// download thread +1584, cloud +1588, bytes total +1596, bytes received +1600.
// AppCloud: server +0, current request +792, cancel byte +796.
// HTTPClientRequest: response handle +0, cancel byte +12.
internal partial class Module1
{
    internal unsafe static void ConstructAutoUpdateState(AppAutoUpdate* autoUpdate)
    {
        // Zeroing all 1604 bytes leaves every string field empty and every handle and counter at
        // 0.
        libc_memset((IntPtr)autoUpdate, 0, (UIntPtr)1604u);
    }

    internal unsafe static void SetAutoUpdateNotification(AppAutoUpdate* autoUpdate, IntPtr callback)
    {
        // The previous callback handle is released before the new one replaces it. A freshly
        // zeroed record passes 0.
        CloseHandle((uint)*(int*)((nint)autoUpdate + 1568));
        *(int*)((nint)autoUpdate + 1568) = (int)AddHandle(callback);
    }

    internal unsafe static void StartAutoUpdate(AppAutoUpdate* autoUpdate)
    {
        nint self = (nint)autoUpdate;
        *(int*)(self + 1564) = (int)CreateEventA(null, 1, 0, null);
        *(sbyte*)(self + 1576) = 1;
        // The thread record is 36 bytes, the size of AppThread. Its address is kept at +1580 so
        // the record can be found later.
        AppThread* thread = InitThread((AppThread*)@new(36u));
        *(int*)(self + 1580) = (int)thread;
        StartThread(thread, CheckForUpdate, autoUpdate);
    }

    // the check thread: asks the server now and then every frequency seconds until stopped
    unsafe static uint CheckForUpdate(void* param)
    {
        nint self = (nint)param;
        AppVersion version, appVersion;
        SetAppVersion(&appVersion, typeof(Module1).Assembly.GetName().Version);
        // Each round first clears the cloud's cancel byte, so a cancel from an earlier request
        // does not end this one. The body runs once before the first wait, so a check happens at
        // start. The loop repeats only while the wait times out (WAIT_TIMEOUT, 0x102), and the
        // thread ends once the stop event at +1564 is signalled. A frequency of 86400 waits
        // 86,400,000 ms.
        do
        {
            *(sbyte*)(*(int*)(self + 1588) + 796) = 0;
            // Only a strictly newer server version prompts. An unreadable or older file stays
            // silent until the next round.
            if (ReadVersionFile((AppAutoUpdate*)self, &version) && VersionLessThan(&appVersion, &version))
            {
                NotifyAutoUpdate(self, Lib.AppAutoUpdate_Notification.kAutoUpdate_Notification_UpgradePrompt);
            }
        }
        while (WaitForSingleObject(*(int*)(self + 1564), (uint)*(int*)(self + 1560) * 1000u) == 0x102u);
        return 0u;
    }

    unsafe static void SetAppVersion(AppVersion* appVersion, Version version)
    {
        int* parts = (int*)appVersion;
        parts[0] = version.Major;
        parts[1] = version.Minor;
        // Version reports an unset Build or Revision as -1. Storing them as 0 makes 1.2 compare
        // equal to 1.2.0.0.
        parts[2] = Math.Max(0, version.Build);
        parts[3] = Math.Max(0, version.Revision);
    }

    // the version file: {"version": "a.b.c.d", "installer": URL or path on the server}
    [return: MarshalAs(UnmanagedType.U1)]
    unsafe static bool ReadVersionFile(AppAutoUpdate* autoUpdate, AppVersion* version)
    {
        nint self = (nint)autoUpdate;
        MemoryStream data = new MemoryStream();
        // The check has no progress to report, so the counters go to a scratch pair on the stack.
        int* progress = stackalloc int[2];
        if (!CloudGet((AppCloud*)*(int*)(self + 1588), new string((sbyte*)(self + 520)), data, progress))
        {
            return false;
        }
        byte[] bytes = data.ToArray();
        json_t* json;
        fixed (byte* text = bytes)
        {
            // json_loadb takes the length, so the bytes need no terminator. jansson's getters give
            // NULL for a null or non-object value, so an unparsable file ends with a null
            // installer and false.
            json = json_loadb((sbyte*)text, (uint)bytes.Length, 0u, null);
        }
        string versionText = JsonString(json, "version");
        string installer = JsonString(json, "installer");
        ReleaseJson(json);
        // Both fields are required, and version must parse as a Version, such as "1.4.2". The
        // installer text is stored at +780 only on success.
        if (installer == null || !Version.TryParse(versionText, out Version parsed))
        {
            return false;
        }
        SetAppVersion(version, parsed);
        SetChars(self + 780, installer);
        return true;
    }

    unsafe static string JsonString(json_t* json, string key)
    {
        fixed (byte* name = Encoding.ASCII.GetBytes(key + "\0"))
        {
            sbyte* value = json_string_value(json_object_get(json, (sbyte*)name));
            // A missing key, or a value that is not a string, gives null.
            return value != null ? new string(value) : null;
        }
    }

    // into a field of 260 chars: a longer text is cut to 259
    unsafe static void SetChars(nint dest, string text)
    {
        byte[] chars = Encoding.Default.GetBytes(text + "\0");
        // Encoding.Default can use more than one byte per character, so the limit counts bytes. A
        // text of 259 bytes plus its NUL fits whole.
        Marshal.Copy(chars, 0, (IntPtr)dest, Math.Min(chars.Length, 260));
        *(byte*)(dest + 259) = 0;
    }

    unsafe static void NotifyAutoUpdate(nint self, Lib.AppAutoUpdate_Notification notification)
    {
        // The handle holds the IntPtr from SetAutoUpdateNotification. It is called as stdcall,
        // with the notification first and 0 as the second argument.
        object callback = GetHandle<object>((uint)*(int*)(self + 1568));
        if (callback != null)
        {
            ((delegate* unmanaged[Stdcall]<uint, uint, void>)(IntPtr)callback)((uint)notification, 0u);
        }
    }

    internal unsafe static void gdAutoUpdate_startDownload(AppAutoUpdate* autoUpdate)
    {
        nint self = (nint)autoUpdate;
        // The update check is reset before the download starts. The next lines clear the cancel
        // byte, zero total and received together with one 8-byte write at +1596, and keep the
        // start tick for the speed.
        ResetUpdateCheck(autoUpdate);
        *(sbyte*)(*(int*)(self + 1588) + 796) = 0;
        *(long*)(self + 1596) = 0L;
        *(int*)(self + 1572) = (int)GetTickCount();
        // Same 36-byte thread record; its address is kept at +1584.
        AppThread* thread = InitThread((AppThread*)@new(36u));
        *(int*)(self + 1584) = (int)thread;
        StartThread(thread, DownloadUpdate, autoUpdate);
    }

    // the download thread: the installer named by the version file into the temp folder
    unsafe static uint DownloadUpdate(void* param)
    {
        nint self = (nint)param;
        nint cloud = *(int*)(self + 1588);
        AppVersion version;
        bool downloaded = false;
        // The version file is read again, so the installer fetched is the one the server names
        // now.
        if (ReadVersionFile((AppAutoUpdate*)self, &version))
        {
            string installer = new string((sbyte*)(self + 780));
            // Only the file name of the installer path or URL is kept, and it is placed in the
            // temp folder: "builds/setup.exe" becomes setup.exe there.
            SetChars(self + 1040, Path.Combine(Path.GetTempPath(), Path.GetFileName(installer)));
            // A failure to create or write the file counts as not downloaded.
            try
            {
                // The file is closed before the result is judged, so the delete below does not
                // meet an open file.
                using (FileStream file = File.Create(new string((sbyte*)(self + 1040))))
                {
                    // Total and received are written straight to +1596 and +1600, where the UI
                    // polls them during the download.
                    downloaded = CloudGet((AppCloud*)cloud, installer, file, (int*)(self + 1596));
                }
            }
            catch (IOException)
            {
            }
            if (!downloaded)
            {
                // A partial or empty installer file is removed.
                DeleteFile((sbyte*)(self + 1040));
            }
        }
        // After a cancel no notification is sent. Otherwise the callback gets Complete or Abort.
        if (*(byte*)(cloud + 796) == 0)
        {
            NotifyAutoUpdate(self, downloaded ? Lib.AppAutoUpdate_Notification.kAutoUpdate_Notification_Complete : Lib.AppAutoUpdate_Notification.kAutoUpdate_Notification_Abort);
        }
        return 0u;
    }

    // stops the download and waits for its thread, which removes the partial file
    internal unsafe static void gdAutoUpdate_cancelDownload(AppAutoUpdate* autoUpdate)
    {
        CancelUpdateCheck(autoUpdate);
    }

    internal unsafe static uint gdAutoUpdate_getBytesTotal(AppAutoUpdate* autoUpdate)
    {
        return (uint)*(int*)((nint)autoUpdate + 1596);
    }

    internal unsafe static uint gdAutoUpdate_getBytesReceived(AppAutoUpdate* autoUpdate)
    {
        return (uint)*(int*)((nint)autoUpdate + 1600);
    }

    // bytes per second since the download began
    internal unsafe static uint gdAutoUpdate_getDownloadSpeed(AppAutoUpdate* autoUpdate)
    {
        // Unsigned subtraction gives the right elapsed time even across one wrap of GetTickCount.
        uint elapsed = GetTickCount() - (uint)*(int*)((nint)autoUpdate + 1572);
        // Received bytes are widened to 64 bits before the multiply. For example, 3,000,000 bytes
        // over 1,500 ms gives 2,000,000 B/s. Within the first millisecond the result is 0.
        return elapsed == 0u ? 0u : (uint)(gdAutoUpdate_getBytesReceived(autoUpdate) * 1000uL / elapsed);
    }

    internal unsafe static AppCloud* ConstructAppCloud(AppCloud* cloud, sbyte* server)
    {
        // The server string sits at +0, where CloudGet reads it as the base URI.
        lstrcpyA((sbyte*)cloud, server);
        return cloud;
    }

    internal unsafe static void DestroyAppCloud(AppCloud* cloud)
    {
        StopCloudRequest(cloud);
    }

    internal unsafe static void SetCloudServer(int cloud, sbyte* server)
    {
        lstrcpyA((sbyte*)cloud, server);
    }

    internal unsafe static void DestroyHttpClientRequest(HTTPClientRequest* request)
    {
        CloseHandle((uint)*(int*)request);
    }

    // gets the file at path (on the server, or a URL) into output, counting total and received
    // bytes into progress; false when it failed, was cancelled or ended before the length
    // the server announced
    [return: MarshalAs(UnmanagedType.U1)]
    unsafe static bool CloudGet(AppCloud* cloud, string path, Stream output, int* progress)
    {
        // Each call makes a 16-byte request and publishes it at +792 so that a canceller can find
        // it. The request's cancel byte starts as the cloud's, so a cancel that is already set
        // ends the call before the first read.
        nint request = (nint)@new(16u);
        *(int*)((nint)cloud + 792) = (int)request;
        *(sbyte*)(request + 12) = *(sbyte*)((nint)cloud + 796);
        try
        {
            // A relative path is joined to the server's URI, while an absolute URL in path
            // replaces the server.
            WebResponse response = WebRequest.Create(new Uri(new Uri(new string((sbyte*)cloud)), path)).GetResponse();
            *(int*)request = (int)AddHandle(response);
            // ContentLength is -1 when the server sends no length, and the check below accepts
            // that.
            progress[0] = (int)response.ContentLength;
            Stream input = response.GetResponseStream();
            byte[] buffer = new byte[65536];
            int count;
            // The cancel byte is checked before every read of up to 64 KB.
            while (*(byte*)(request + 12) == 0 && (count = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, count);
                progress[1] += count;
            }
            // Success needs no cancel and either an unknown length or exactly that many bytes. A
            // length of 1000 with 600 bytes read gives false.
            return *(byte*)(request + 12) == 0 && (progress[0] < 0 || progress[1] == progress[0]);
        }
        catch (Exception e) when (e is WebException || e is IOException || e is FormatException || e is NotSupportedException)
        {
            return false;
        }
        finally
        {
            *(int*)((nint)cloud + 792) = 0;
            DeleteHttpClientRequest((HTTPClientRequest*)request, 1u);
        }
    }
}
