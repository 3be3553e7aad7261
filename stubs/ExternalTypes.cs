// Stand-in for the outside headers of the native layer: the MSVC standard library types
// (x86 layout), OpenCV, GDI+, Win32, jansson and the MSVC C++/CLI startup types, as
// sized value types reached through pointers.
global using AppGlobals = Module1;
using System;
using System.Runtime.InteropServices;

namespace std
{
    /// <summary>
    /// These types have no members, unlike the real ones: each only keeps the byte size of its x86
    /// layout, so contents are reached by raw offsets.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct @string { }
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct wstring { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct point_vector { }   // std::vector<point>
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct wstring_iterator { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct string_iterator { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct wstring_const_iterator { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct string_const_iterator { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct exception_ptr { }
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct wstring_pair { }
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct string_pair { }
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct wstring_alloc { }
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct string_alloc { }
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct wstring_val { [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct _Bxty { } }
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct string_val { [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct _Bxty { } }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct point_vector_pair { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct point_vector_val { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct point2f_vector_pair { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct point2f_vector_val { }
    internal struct bool_constant { }
    internal struct dg { }
    internal struct point_allocator { }
    internal struct char_allocator { }
    internal struct wchar_allocator { }
    internal struct char_wrap_alloc { }
    internal struct wchar_wrap_alloc { }
    internal struct point_wrap_alloc { }
    internal struct point2f_allocator { }
    internal struct point2f_wrap_alloc { }
    internal struct rv { }
    internal struct _Any_tag { }
    internal struct _Nil { }
    internal struct _One_then_variadic_args_t { }
    internal struct _Zero_then_variadic_args_t { }
    internal struct _Trivially_copyable_ptr_iterator_tag { }
    internal struct forward_iterator_tag { }
    internal struct input_iterator_tag { }
    internal struct random_access_iterator_tag { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct _Container_base0 { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct _Container_base12 { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct _Iterator_base0 { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct _Iterator_base12 { }
    internal struct ec { [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct sentry { } }
}

namespace cv
{
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct Point2f { }
    [StructLayout(LayoutKind.Sequential, Size = 28)] internal struct KeyPoint { }
    [StructLayout(LayoutKind.Sequential, Size = 56)] internal struct Mat { }
}

namespace Gdiplus
{
    /// <summary>
    /// GDI+ returns further status codes, such as OutOfMemory and ObjectBusy, that this stub has no
    /// names for.
    /// </summary>
    internal enum Status { Ok = 0, GenericError = 1, InvalidParameter = 2 }
    /// <summary>
    /// GDI+ also defines pixel, point, inch and other units; this stub names only the world unit, 0
    /// as in GDI+.
    /// </summary>
    internal enum Unit { UnitWorld = 0 }
    /// <summary>
    /// GDI+ also has dot, dash-dot, dash-dot-dot and custom styles; only these two are named here,
    /// with the GDI+ numbers.
    /// </summary>
    internal enum DashStyle { DashStyleSolid = 0, DashStyleDash = 1 }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct Graphics { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct Pen { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct Brush { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct Image { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct Bitmap { }
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct BitmapData { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct GraphicsPath { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct StringFormat { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct Color { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct Point { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct PointF { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct Size { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct SizeF { }
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct Rect { }
    internal struct GpGraphics { }
    internal struct GpPen { }
    internal struct GpBrush { }
    internal struct GpImage { }
    internal struct GpBitmap { }
    internal struct GpPath { }
    internal struct GpStringFormat { }
}

namespace lambdas
{
    internal static class __l2 { internal struct to_lower { } }
    internal static class __l10 { internal struct to_lower { } }
}

namespace CrtImplementationDetails
{
    internal enum Progress { NotStarted, Started, Finished }
    internal class ModuleLoadException : Exception
    {
        public ModuleLoadException(string message) : base(message) { }
        public ModuleLoadException(string message, Exception innerException) : base(message, innerException) { }
    }
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        public Exception NestedException { get; }
        public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException) : base(message, innerException) { NestedException = nestedException; }
    }
}

internal enum __scrt_native_startup_state { uninitialized, initializing, initialized }
public struct HWND__ { }
public struct HDC__ { }
internal struct HKEY__ { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct _LARGE_INTEGER { }
[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct _RTL_CRITICAL_SECTION { }
[StructLayout(LayoutKind.Sequential, Size = 12)] internal struct _SECURITY_ATTRIBUTES { }
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct _GUID { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct json_t { }
[StructLayout(LayoutKind.Sequential, Size = 360)] internal struct pcWebCam { }
