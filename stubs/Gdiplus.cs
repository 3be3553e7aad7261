// Stand-in for the GDI+ flat API of the native layer over System.Drawing: the Gp* pointers
// are small int handles of the Win32 stand-in's table.
using System;
using System.Drawing;
using System.Drawing.Imaging;

internal partial class Module1
{
    unsafe static T GdiObject<T>(void* handle) where T : class => GetHandle<T>((uint)(nint)handle);

    unsafe static Gdiplus.Status GdiCall(void* graphics, Action<Graphics> draw)
    {
        Graphics target = GdiObject<Graphics>(graphics);
        if (target == null)
        {
            return Gdiplus.Status.InvalidParameter;
        }
        draw(target);
        return Gdiplus.Status.Ok;
    }

    /// <summary>
    /// This stub ignores the unit argument and passes width to System.Drawing's Pen as given,
    /// unlike GDI+, which sets the pen's unit from it.
    /// </summary>
    internal unsafe static Gdiplus.Status GdipCreatePen1(uint argb, float width, Gdiplus.Unit unit, Gdiplus.GpPen** pen)
    {
        *(uint*)pen = AddHandle(new Pen(Color.FromArgb((int)argb), width));
        return Gdiplus.Status.Ok;
    }

    internal unsafe static Gdiplus.Status GdipDeletePen(Gdiplus.GpPen* pen) => CloseHandle(pen) != 0 ? Gdiplus.Status.Ok : Gdiplus.Status.InvalidParameter;

    internal unsafe static Gdiplus.Status GdipSetPenDashStyle(Gdiplus.GpPen* pen, Gdiplus.DashStyle dashStyle)
    {
        Pen target = GdiObject<Pen>(pen);
        if (target == null)
        {
            return Gdiplus.Status.InvalidParameter;
        }
        target.DashStyle = (System.Drawing.Drawing2D.DashStyle)dashStyle;
        return Gdiplus.Status.Ok;
    }

    internal unsafe static Gdiplus.Status GdipDeleteGraphics(Gdiplus.GpGraphics* graphics) => CloseHandle(graphics) != 0 ? Gdiplus.Status.Ok : Gdiplus.Status.InvalidParameter;

    internal unsafe static Gdiplus.Status GdipDrawLineI(Gdiplus.GpGraphics* graphics, Gdiplus.GpPen* pen, int x1, int y1, int x2, int y2)
    {
        Pen drawPen = GdiObject<Pen>(pen);
        return drawPen == null ? Gdiplus.Status.InvalidParameter : GdiCall(graphics, target => target.DrawLine(drawPen, x1, y1, x2, y2));
    }

    internal unsafe static Gdiplus.Status GdipDrawPolygonI(Gdiplus.GpGraphics* graphics, Gdiplus.GpPen* pen, Gdiplus.Point* points, int count)
    {
        Pen drawPen = GdiObject<Pen>(pen);
        Point[] polygon = new Point[count];
        for (int i = 0; i < count; i++)
        {
            polygon[i] = new Point(((int*)points)[2 * i], ((int*)points)[2 * i + 1]);
        }
        return drawPen == null ? Gdiplus.Status.InvalidParameter : GdiCall(graphics, target => target.DrawPolygon(drawPen, polygon));
    }

    internal unsafe static Gdiplus.Status GdipGraphicsClear(Gdiplus.GpGraphics* graphics, uint argb) => GdiCall(graphics, target => target.Clear(Color.FromArgb((int)argb)));

    internal unsafe static Gdiplus.Status GdipFillEllipseI(Gdiplus.GpGraphics* graphics, Gdiplus.GpBrush* brush, int x, int y, int width, int height)
    {
        Brush fillBrush = GdiObject<Brush>(brush);
        return fillBrush == null ? Gdiplus.Status.InvalidParameter : GdiCall(graphics, target => target.FillEllipse(fillBrush, x, y, width, height));
    }

    internal unsafe static Gdiplus.Status GdipCloneStringFormat(Gdiplus.GpStringFormat* format, Gdiplus.GpStringFormat** clone)
    {
        StringFormat source = GdiObject<StringFormat>(format);
        if (source == null)
        {
            return Gdiplus.Status.InvalidParameter;
        }
        *(uint*)clone = AddHandle(new StringFormat(source));
        return Gdiplus.Status.Ok;
    }

    internal unsafe static Gdiplus.Status GdipDrawImageRectI(Gdiplus.GpGraphics* graphics, Gdiplus.GpImage* image, int x, int y, int width, int height)
    {
        Image source = GdiObject<Image>(image);
        return source == null ? Gdiplus.Status.InvalidParameter : GdiCall(graphics, target => target.DrawImage(source, x, y, width, height));
    }

    // BitmapData (x86): Width +0, Height +4, Stride +8, PixelFormat +12, Scan0 +16, Reserved +20.
    // The pixels are copied into the low heap, and back when they are unlocked.
    internal unsafe static Gdiplus.Status GdipBitmapLockBits(Gdiplus.GpBitmap* bitmap, Gdiplus.Rect* rect, uint flags, int format, Gdiplus.BitmapData* lockedBitmapData)
    {
        Bitmap source = GdiObject<Bitmap>(bitmap);
        if (source == null)
        {
            return Gdiplus.Status.InvalidParameter;
        }
        Rectangle area = rect != null ? new Rectangle(((int*)rect)[0], ((int*)rect)[1], ((int*)rect)[2], ((int*)rect)[3]) : new Rectangle(0, 0, source.Width, source.Height);
        BitmapData locked = source.LockBits(area, (ImageLockMode)flags, (PixelFormat)format);
        int size = locked.Stride * locked.Height;
        byte* copy = (byte*)@new((uint)size);
        memmove(copy, (void*)locked.Scan0, (uint)size);
        int* data = (int*)lockedBitmapData;
        data[0] = locked.Width;
        data[1] = locked.Height;
        data[2] = locked.Stride;
        data[3] = format;
        data[4] = (int)(nint)copy;
        data[5] = (int)AddHandle(locked);
        return Gdiplus.Status.Ok;
    }

    internal unsafe static Gdiplus.Status GdipBitmapUnlockBits(Gdiplus.GpBitmap* bitmap, Gdiplus.BitmapData* lockedBitmapData)
    {
        Bitmap source = GdiObject<Bitmap>(bitmap);
        int* data = (int*)lockedBitmapData;
        BitmapData locked = GetHandle<BitmapData>((uint)data[5]);
        if (source == null || locked == null)
        {
            return Gdiplus.Status.InvalidParameter;
        }
        memmove((void*)locked.Scan0, (void*)(nint)data[4], (uint)(locked.Stride * locked.Height));
        delete((void*)(nint)data[4]);
        CloseHandle((uint)data[5]);
        source.UnlockBits(locked);
        return Gdiplus.Status.Ok;
    }
}
