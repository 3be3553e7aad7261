/*
 * Builds the auto-update record from the registry settings, hands it a function pointer for its
 * notifications, then starts its check thread. The strings go over as NUL-terminated bytes in the
 * system's default code page.
 */
using System.Runtime.InteropServices;
using System.Text;

public partial class AppHelper
{
    // checks the update server of the settings for a newer version, now and every
    // UpdateFrequency seconds; its notifications come to OnAutoUpdateNotification
    private unsafe void initAutoUpdate()
    {
        AppModel appModel = AppModel.get();
        m_AutoUpdate = Module1.ConstructAutoUpdate((AppAutoUpdate*)Module1.@new(1604u));
        fixed (byte* server = Chars(appModel.GetSetting("UpdateServer", "http://127.0.0.1:8000/")), email = Chars(appModel.GetSetting("UpdateEmail", "")), url = Chars(appModel.GetSetting("UpdateURL", "version.json")))
        {
            // UpdateFrequency is read with int.Parse, so a non-numeric registry value throws here.
            // The default of 86400 gives one check a day.
            Module1.InitializeAutoUpdate(m_AutoUpdate, (sbyte*)server, (sbyte*)email, (sbyte*)url, int.Parse(appModel.GetSetting("UpdateFrequency", "86400")));
        }
        // The delegate is kept in a field as well as its pointer: the pointer alone does not keep
        // the delegate alive, and a later notification needs it.
        m_onAutoUpdateNotificationDelegate = new OnAutoUpdateNotificationDelegate(OnAutoUpdateNotification);
        m_onAutoUpdateNotificationPtr = Marshal.GetFunctionPointerForDelegate(m_onAutoUpdateNotificationDelegate);
        Module1.SetAutoUpdateNotification(m_AutoUpdate, m_onAutoUpdateNotificationPtr);
        Module1.StartAutoUpdate(m_AutoUpdate);
    }

    private static byte[] Chars(string text)
    {
        // GetBytes adds no terminator, so the appended "\0" gives the native side its end of
        // string.
        return Encoding.Default.GetBytes(text + "\0");
    }
}
