/*
 * Gives each native record a fieldless type of fixed size, so pointers to it are typed while its
 * contents are reached only by byte offsets. sizeof, and so pointer arithmetic, steps by the
 * stated Size. The sizes agree with the allocations in the code: 1604 for AppAutoUpdate, 120 for
 * AppDeviceManager, 36 for AppThread and 16 for HTTPClientRequest.
 */
using System.Runtime.InteropServices;

// Native structs of the program, sized as their delete(ptr, size) calls free them; the
// fields sit at the offsets that the Module1 helpers read.
[StructLayout(LayoutKind.Sequential, Size = 1)] public struct CrashDump { }
[StructLayout(LayoutKind.Sequential, Size = 1368)] public struct AppWhiteboard { }
[StructLayout(LayoutKind.Sequential, Size = 352)] public struct CWDT { }
[StructLayout(LayoutKind.Sequential, Size = 216)] public struct WhiteboardContext { }
[StructLayout(LayoutKind.Sequential, Size = 120)] public struct AppDeviceManager { }
[StructLayout(LayoutKind.Sequential, Size = 268)] public struct CameraStateManager { }
[StructLayout(LayoutKind.Sequential, Size = 36)] public struct AppThread { }
/// <summary>
/// The last field, bytes received at +1600, ends exactly at 1604.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 1604)] public struct AppAutoUpdate { }
[StructLayout(LayoutKind.Sequential, Size = 800)] public struct AppCloud { }
[StructLayout(LayoutKind.Sequential, Size = 16)] public struct HTTPClientRequest { }
[StructLayout(LayoutKind.Sequential, Size = 468)] public struct BaseVideoDevice { }
[StructLayout(LayoutKind.Sequential, Size = 608)] public struct USBVideoDevice { }
[StructLayout(LayoutKind.Sequential, Size = 44)] public struct VideoQueue { }
[StructLayout(LayoutKind.Sequential, Size = 40)] public struct VideoFrame { }
[StructLayout(LayoutKind.Sequential, Size = 4)] public struct CRegistryKey { }
[StructLayout(LayoutKind.Sequential, Size = 8)] public struct CTimer { }
[StructLayout(LayoutKind.Sequential, Size = 64)] public struct quadrilateral { }
[StructLayout(LayoutKind.Sequential, Size = 16)] public struct point { }
/// <summary>
/// AppVersion holds four ints: major, minor, build and revision, as SetAppVersion writes them.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16)] public struct AppVersion { }

/// <summary>
/// The values are not contiguous: 3 and 4 have no name, so a cast from a native int can give an
/// unnamed state.
/// </summary>
public enum CAMERA_STATE { CONNECTED = 0, STREAMING = 1, SUSPENDED = 2, NOT_CONNECTED = 5 }

namespace MapDZ
{
    [StructLayout(LayoutKind.Sequential, Size = 1232)] public struct mapDeepZoom { }
    /// <summary>
    /// This point is a separate type from the global point despite the same name and size. Code
    /// inside MapDZ binds to this one.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)] public struct point { }
}
