using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

// The whiteboard's corners as the user marks them in the setup dialog's preview, and the
// deep-zoom map that places them in the camera's full frame.
internal partial class Module1
{
    // the scaled preview frame, the full frame and the camera's sensors side by side in them
    internal const int PreviewWidth = 1024;
    internal const int PreviewHeight = 288;
    internal const int FullFrameWidth = 3840;
    internal const int FullFrameHeight = 1080;
    internal const int PreviewRegionCount = 2;
    const int CornerHandleRadius = 7;

    /// <summary>
    /// Which sensor's half of the preview an x falls in, clamped to 0..1. With two regions, x = 600
    /// gives 600 * 2 / 1024 = 1, and x = 1024 or more still gives 1.
    /// </summary>
    internal static int GetPreviewRegion(double x)
    {
        return Math.Min(Math.Max((int)(x * PreviewRegionCount / PreviewWidth), 0), PreviewRegionCount - 1);
    }

    // WhiteboardContext: four corners (point: x, y doubles, preview-frame pixels) +0, corner count
    // +64, held corner +68 (-1 none), quadrilateral pen +72, region pen +80, handle brush +88,
    // region selected byte +212.
    internal unsafe static WhiteboardContext* ConstructWhiteboardContext(WhiteboardContext* context, double[] quad)
    {
        byte* self = (byte*)context;
        *(int*)(self + 64) = 0;
        *(int*)(self + 68) = -1;
        *(self + 212) = 0;
        Gdiplus.Color color;
        InitPen((Gdiplus.Pen*)(self + 72), InitColor(&color, 255, 0x29, 0xBD, 0x29), 2f);
        InitPen((Gdiplus.Pen*)(self + 80), InitColor(&color, 255, 0xA6, 0xA9, 0xAC), 1f);
        SetPenDashStyle((Gdiplus.Pen*)(self + 80), Gdiplus.DashStyle.DashStyleDash);
        SetNativeBrush((Gdiplus.Brush*)(self + 88), (Gdiplus.GpBrush*)AddHandle(new SolidBrush(Color.FromArgb(0x29, 0xBD, 0x29))));
        if (quad != null)
        {
            // Copies eight doubles, the four corners in preview pixels, over +0..+63. A given quad
            // always counts as complete and selected.
            Marshal.Copy(quad, 0, (IntPtr)context, 8);
            *(int*)(self + 64) = 4;
            *(self + 212) = 1;
        }
        return context;
    }

    internal unsafe static void DestroyWhiteboardContext(WhiteboardContext* context)
    {
        DestroyPen((Gdiplus.Pen*)((byte*)context + 72));
        DestroyPen((Gdiplus.Pen*)((byte*)context + 80));
        CloseHandle(*(uint*)((byte*)context + 92));
    }

    static unsafe void SetCorner(WhiteboardContext* context, int index, PictureBox pictureBox, int x, int y)
    {
        int width = pictureBox.ClientSize.Width;
        int height = pictureBox.ClientSize.Height;
        double* corner = (double*)context + 2 * index;
        // Clamps to the client area, then scales to the 1024x288 preview frame. In a
        // 512-pixel-wide box, x = 256 becomes 512.
        corner[0] = Math.Min(Math.Max(x, 0), width - 1) * (double)PreviewWidth / width;
        corner[1] = Math.Min(Math.Max(y, 0), height - 1) * (double)PreviewHeight / height;
    }

    // mouse down: takes the corner whose handle is under the pointer, or places the next one
    internal unsafe static void TakeCorner(WhiteboardContext* context, AppWBSelectionDlg dialog, PictureBox pictureBox, int x, int y)
    {
        byte* self = (byte*)context;
        double* corners = (double*)context;
        int count = *(int*)(self + 64);
        Size size = pictureBox.ClientSize;
        for (int i = 0; i < count; i++)
        {
            // Handles are hit-tested in client pixels, earliest corner first, so a press on a
            // handle never adds a corner.
            if (isInside((int)(corners[2 * i] * size.Width / PreviewWidth), (int)(corners[2 * i + 1] * size.Height / PreviewHeight), CornerHandleRadius, x, y))
            {
                *(int*)(self + 68) = i;
                return;
            }
        }
        // Once four corners exist, a press that misses every handle changes nothing.
        if (count < 4)
        {
            SetCorner(context, count, pictureBox, x, y);
            *(int*)(self + 68) = count;
            *(int*)(self + 64) = ++count;
            *(self + 212) = (byte)(count == 4 ? 1 : 0);
            dialog.UpdatePreview();
        }
    }

    // mouse move: drags the held corner
    internal unsafe static void DragCorner(WhiteboardContext* context, AppWBSelectionDlg dialog, PictureBox pictureBox, int x, int y)
    {
        int held = *(int*)((byte*)context + 68);
        // Held -1 means no corner was taken, so a move without a press changes nothing.
        if (held >= 0)
        {
            SetCorner(context, held, pictureBox, x, y);
            OnPointMoved(context, x, y);
            dialog.UpdatePreview();
        }
    }

    // mouse up: lets go of the held corner
    internal unsafe static void ReleaseCorner(WhiteboardContext* context)
    {
        *(int*)((byte*)context + 68) = -1;
    }

    // the region borders, the quadrilateral (or the sides placed so far) and the corner handles
    internal unsafe static void DrawWhiteboardContext(WhiteboardContext* context, Gdiplus.Graphics* graphics, int width, int height)
    {
        byte* self = (byte*)context;
        for (int region = 1; region < PreviewRegionCount; region++)
        {
            DrawLine(graphics, (Gdiplus.Pen*)(self + 80), region * width / PreviewRegionCount, 0, region * width / PreviewRegionCount, height);
        }
        int count = *(int*)(self + 64);
        int* points = stackalloc int[8];
        for (int i = 0; i < count; i++)
        {
            InitPoint((Gdiplus.Point*)(points + 2 * i), (int)(((double*)context)[2 * i] * width / PreviewWidth), (int)(((double*)context)[2 * i + 1] * height / PreviewHeight));
        }
        if (count == 4)
        {
            DrawPolygon(graphics, (Gdiplus.Pen*)(self + 72), (Gdiplus.Point*)points, 4);
        }
        else
        {
            // Fewer than four corners draw as an open chain, so a single corner draws only its
            // handle.
            for (int i = 1; i < count; i++)
            {
                DrawLine(graphics, (Gdiplus.Pen*)(self + 72), (Gdiplus.Point*)(points + 2 * i - 2), (Gdiplus.Point*)(points + 2 * i));
            }
        }
        for (int i = 0; i < count; i++)
        {
            FillEllipse(graphics, (Gdiplus.Brush*)(self + 88), points[2 * i] - CornerHandleRadius, points[2 * i + 1] - CornerHandleRadius, 2 * CornerHandleRadius, 2 * CornerHandleRadius);
        }
    }

    // mapDeepZoom: ready int +0, the corners in full-frame pixels +8 (top-left, top-right,
    // bottom-right, bottom-left); the sensor id int follows the map in AppWhiteboard (+1232).
    internal unsafe static bool IsDeepZoomMapReady(MapDZ.mapDeepZoom* map)
    {
        return *(int*)map != 0;
    }

    internal unsafe static void UpdateDeepZoomMap(MapDZ.mapDeepZoom* map)
    {
        double[] quad = AppModel.get().GetWhiteboardQuad();
        *(int*)map = quad != null ? 1 : 0;
        if (quad == null)
        {
            return;
        }
        AppWhiteboard* whiteboard = (AppWhiteboard*)map;
        double* sums = stackalloc double[4];
        double* differences = stackalloc double[4];
        double centerX = 0;
        for (int i = 0; i < 4; i++)
        {
            // In image coordinates (y down), the top-left corner of a convex quad has the smallest
            // x + y and the top-right the largest x - y. For example, (100,50), (900,40),
            // (920,250), (80,260) give sums 150, 940, 1170, 340 and differences 50, 860, 670,
            // -180.
            sums[i] = quad[2 * i] + quad[2 * i + 1];
            differences[i] = quad[2 * i] - quad[2 * i + 1];
            // The mean x of the corners picks the sensor region stored at +1232.
            centerX += quad[2 * i] / 4;
        }
        int* order = stackalloc int[4] { IndexOfSmallest(whiteboard, sums), IndexOfLargest(whiteboard, differences), IndexOfLargest(whiteboard, sums), IndexOfSmallest(whiteboard, differences) };
        for (int i = 0; i < 4; i++)
        {
            // Each map point is 16 bytes. Both axes scale by 3.75 (3840 / 1024 and 1080 / 288), so
            // (512, 144) becomes (1920, 540).
            InitMapPoint((MapDZ.point*)((byte*)map + 8 + 16 * i), quad[2 * order[i]] * FullFrameWidth / PreviewWidth, quad[2 * order[i] + 1] * FullFrameHeight / PreviewHeight);
        }
        *(int*)((byte*)map + 1232) = GetPreviewRegion(centerX);
    }
}
