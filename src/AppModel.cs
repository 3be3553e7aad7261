/*
 * Reads and writes the program's settings as strings under one key of the current user, through a
 * lazily created single instance. Each read opens the key afresh, so a missing key or value gives
 * the caller's default. Each write creates the key when needed and stores the value as
 * invariant-culture text. The typed helpers for onboarding, the whiteboard corners and the window
 * handle are built on that pair.
 */
using System;
using System.Globalization;
using Microsoft.Win32;

// The program's settings, kept in the registry (HKEY_CURRENT_USER\Software\CaldaLio).
public class AppModel : IDisposable
{
    static AppModel m_Instance = null;

    public static string RegistryPath = "Software\\CaldaLio";

    public static AppModel get()
    {
        if (m_Instance == null)
        {
            m_Instance = new AppModel();
        }

        return m_Instance;
    }

    public string GetSetting(string name, string defaultValue)
    {
        using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RegistryPath))
        {
            object value = key?.GetValue(name);
            // A value of any stored type comes back as invariant text, so a DWORD of 1 reads as
            // "1".
            return value != null ? Convert.ToString(value, CultureInfo.InvariantCulture) : defaultValue;
        }
    }

    public void SetSetting(string name, object value)
    {
        using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RegistryPath))
        {
            key.SetValue(name, Convert.ToString(value, CultureInfo.InvariantCulture));
        }
    }

    public bool IsOnboardingComplete()
    {
        return GetSetting("OnboardingComplete", "0") == "1";
    }

    public void SetOnboardingComplete()
    {
        SetSetting("OnboardingComplete", 1);
    }

    // The whiteboard's corners, x0,y0 .. x3,y3 in the camera preview's pixels.
    public double[] GetWhiteboardQuad()
    {
        string quad = GetSetting("WhiteboardQuad", "");
        // An empty or missing setting gives null, which AppView takes as no board set up. For
        // example, "10,20,300,20,300,200,10,200" gives eight doubles. A malformed number throws
        // FormatException.
        return quad.Length > 0 ? Array.ConvertAll(quad.Split(','), text => double.Parse(text, CultureInfo.InvariantCulture)) : null;
    }

    public void SetWhiteboardQuad(double[] quad)
    {
        // The "R" format round-trips each double, so a quad read back equals the one saved.
        SetSetting("WhiteboardQuad", string.Join(",", Array.ConvertAll(quad, value => value.ToString("R", CultureInfo.InvariantCulture))));
    }

    public unsafe HWND__* GetAppHWND()
    {
        // The handle is stored as unsigned decimal text and cast back to a pointer. The default
        // "0" gives a null handle.
        return (HWND__*)uint.Parse(GetSetting("AppActiveHWND", "0"), CultureInfo.InvariantCulture);
    }

    public void SetAppActiveHWND(uint hWnd)
    {
        SetSetting("AppActiveHWND", hWnd);
    }

    public void Dispose()
    {
        // Only the current singleton clears the field, so disposing another instance leaves the
        // live one in place. The next get builds a fresh instance.
        if (m_Instance == this)
        {
            m_Instance = null;
        }
    }
}
