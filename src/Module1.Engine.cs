using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

// receives the straightened board: B,G,R bytes, top-down rows
internal unsafe delegate void FrameListener(void* frameData, uint dataLength, uint width, uint height);

// The whiteboard engine. AppWhiteboard (1368): the deep-zoom map at +0 (ready flag int +0, the
// board's corners TL, TR, BR, BL in full-frame pixels at +8), the engine CWDT at +1360.
// CWDT (352): frame listener handle +4, running byte +8, brightness
// enhancement byte +9, contrast enhancement byte +10, board kept byte +11, the board
// (BoardWidth x BoardHeight, B,G,R) +12, snapshot folder +16 (260), last snapshot name +276 (64).
internal partial class Module1
{
    /// <summary>
    /// ProcessEngineFrame reads this under s_engineLock to tell whether an engine is the current
    /// one.
    /// </summary>
    internal unsafe static AppWhiteboard* m_AppWhiteboard;

    const int BoardWidth = 1000;
    /// <summary>
    /// The board buffer holds 1000 * 560 * 3 = 1,680,000 bytes.
    /// </summary>
    const int BoardHeight = 560;

    // the camera's stream thread processes frames while the window thread stops and frees the engine
    static readonly object s_engineLock = new object();

    internal unsafe static AppWhiteboard* ConstructWhiteboard(AppWhiteboard* whiteboard)
    {
        CWDT* engine = (CWDT*)@new(352u);
        *(int*)((nint)engine + 12) = (int)@new(BoardWidth * BoardHeight * 3);
        *(int*)((nint)whiteboard + 1360) = (int)engine;
        return whiteboard;
    }

    internal unsafe static void DestroyWhiteboardEngine(CWDT* engine)
    {
        // Monitor locks are re-entrant, so CloseWhiteboardEngine can take s_engineLock again here.
        lock (s_engineLock)
        {
            CloseWhiteboardEngine((uint)engine);
            // The board pointer is zeroed after freeing, and the engine block itself is not freed
            // here.
            delete((void*)(uint)(*(int*)((nint)engine + 12)), BoardWidth * BoardHeight * 3);
            *(int*)((nint)engine + 12) = 0;
        }
    }

    // stops the engine and lets go of its listener
    internal unsafe static void CloseWhiteboardEngine(uint engine)
    {
        // Under the lock, no frame is midway through the listener when its handle closes.
        lock (s_engineLock)
        {
            StopEngineRunning(engine);
            CloseHandle((uint)(*(int*)((nint)engine + 4)));
            *(int*)((nint)engine + 4) = 0;
        }
    }

    internal unsafe static void SetEngineRunning(uint engine, bool start)
    {
        *(bool*)((nint)engine + 8) = start;
    }

    internal unsafe static void StopEngineRunning(uint engine)
    {
        // Taking the lock means this returns only after any frame in progress is done, and later
        // frames stop at the running test.
        lock (s_engineLock)
        {
            *(bool*)((nint)engine + 8) = false;
        }
    }

    // a YUY2 frame: the board cut out, straightened, enhanced, kept and handed to the listener
    internal unsafe static void ProcessEngineFrame(uint engine, void* frameData, uint frameSize, int frameWidth, int frameHeight, long frameTimeStamp)
    {
        lock (s_engineLock)
        {
            // only the current, running engine: CloseWBDetectionLib frees a stopped one
            byte* whiteboard = (byte*)m_AppWhiteboard;
            // The map's ready flag must be set, and the frame must hold 2 bytes per pixel:
            // 1920x1080 needs 4,147,200 bytes.
            if (whiteboard == null || *(uint*)(whiteboard + 1360) != engine || *(byte*)((nint)engine + 8) == 0 ||
                *(int*)whiteboard == 0 || frameSize < (uint)(frameWidth * frameHeight * 2))
            {
                return;
            }
            byte* board = (byte*)(uint)(*(int*)((nint)engine + 12));
            WarpBoard((double*)(whiteboard + 8), (byte*)frameData, frameWidth, frameHeight, board);
            // The board is flattened before the contrast stretch, so the stretch measures the
            // evened board.
            if (*(byte*)((nint)engine + 9) != 0)
            {
                FlattenBackground(board);
            }
            if (*(byte*)((nint)engine + 10) != 0)
            {
                StretchContrast(board);
            }
            *(bool*)((nint)engine + 11) = true;
            // The listener runs under the lock, and the next frame rewrites the board, so it must
            // copy the data before returning. Other threads calling into the engine wait
            // meanwhile.
            GetHandle<FrameListener>((uint)(*(int*)((nint)engine + 4)))?.Invoke(board, BoardWidth * BoardHeight * 3, BoardWidth, BoardHeight);
        }
    }

    internal unsafe static void SetEngineBrightnessEnhancement(uint engine, bool enable)
    {
        *(bool*)((nint)engine + 9) = enable;
    }

    internal unsafe static void SetEngineContrastEnhancement(uint engine, bool enable)
    {
        *(bool*)((nint)engine + 10) = enable;
    }

    internal unsafe static void SetEngineSnapshotLocation(uint engine, sbyte* snapShotLocation)
    {
        // The folder field is 260 bytes, so the path and its terminator must fit.
        lstrcpyA((sbyte*)((nint)engine + 16), snapShotLocation);
    }

    // saves the kept board as a PNG named by the date and time in the snapshot folder
    internal unsafe static void SaveEngineSnapshot(uint engine)
    {
        lock (s_engineLock)
        {
            sbyte* name = (sbyte*)((nint)engine + 276);
            *name = 0;
            if (*(byte*)((nint)engine + 11) == 0)
            {
                return;
            }
            // The name is 30 ASCII characters, well inside the 64-byte field, and is copied byte
            // for byte below. Two snapshots within one second get the same name.
            string fileName = "Whiteboard_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".png";
            using (Bitmap bitmap = CreateBitmap((byte*)(uint)(*(int*)((nint)engine + 12)), BoardWidth, BoardHeight))
            {
                bitmap.Save(Path.Combine(new string((sbyte*)((nint)engine + 16)), fileName), ImageFormat.Png);
            }
            for (int i = 0; i < fileName.Length; i++)
            {
                name[i] = (sbyte)fileName[i];
            }
            name[fileName.Length] = 0;
        }
    }

    internal unsafe static void SetFrameListener(AppWhiteboard* whiteboard, FrameListener listener)
    {
        uint engine = (uint)(*(int*)((nint)whiteboard + 1360));
        if (engine != 0u)
        {
            lock (s_engineLock)
            {
                // The old listener's handle is closed before the new one is added. With no engine,
                // the listener is not kept.
                CloseHandle((uint)(*(int*)((nint)engine + 4)));
                *(int*)((nint)engine + 4) = (int)AddHandle(listener);
            }
        }
    }

    // the file name of the last snapshot, empty when there was no board to save
    internal unsafe static string GetSnapshotName(AppWhiteboard* whiteboard)
    {
        uint engine = whiteboard != null ? (uint)(*(int*)((nint)whiteboard + 1360)) : 0u;
        return engine != 0u ? new string((sbyte*)((nint)engine + 276)) : "";
    }

    // a bitmap of B,G,R rows; 32-bit, as libgdiplus draws no 24-bit bitmap on the screen
    internal unsafe static Bitmap CreateBitmap(byte* data, int width, int height)
    {
        Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppRgb);
        // Locking as 24-bit lets GDI+ convert into the 32-bit bitmap on UnlockBits. Stride is the
        // row pitch padded to 4 bytes, so rows are copied one by one: 1000 pixels give 3000 bytes
        // either way, while 1001 give 3003 packed against a stride of 3004.
        BitmapData bits = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
        for (int row = 0; row < height; row++)
        {
            Buffer.MemoryCopy(data + row * width * 3, (byte*)bits.Scan0 + row * bits.Stride, bits.Stride, width * 3);
        }
        bitmap.UnlockBits(bits);
        return bitmap;
    }

    // perspective transform of the unit square onto the corners TL, TR, BR, BL (Heckbert's
    // square-to-quadrilateral mapping), sampled at the centre of each board pixel
    static unsafe void WarpBoard(double* corners, byte* frame, int frameWidth, int frameHeight, byte* board)
    {
        double x0 = corners[0], y0 = corners[1], x1 = corners[2], y1 = corners[3];
        double x2 = corners[4], y2 = corners[5], x3 = corners[6], y3 = corners[7];
        // A parallelogram has sx = sy = 0, so g = h = 0 and the map is affine. Corners (100,50),
        // (900,50), (900,500), (100,500) give x = 800 fu + 100 and y = 450 fv + 50.
        double sx = x0 - x1 + x2 - x3, sy = y0 - y1 + y2 - y3;
        double dx1 = x1 - x2, dx2 = x3 - x2, dy1 = y1 - y2, dy2 = y3 - y2;
        double det = dx1 * dy2 - dx2 * dy1;
        double g = (sx * dy2 - dx2 * sy) / det, h = (dx1 * sy - sx * dy1) / det;
        double a = x1 - x0 + g * x1, b = x3 - x0 + h * x3, d = y1 - y0 + g * y1, e = y3 - y0 + h * y3;
        for (int v = 0; v < BoardHeight; v++)
        {
            double fv = (v + 0.5) / BoardHeight;
            for (int u = 0; u < BoardWidth; u++)
            {
                double fu = (u + 0.5) / BoardWidth, w = g * fu + h * fv + 1.0;
                SampleFrame(frame, frameWidth, frameHeight, (a * fu + b * fv + x0) / w, (d * fu + e * fv + y0) / w, board + (v * BoardWidth + u) * 3);
            }
        }
    }

    // bilinear luminance and the pixel pair's chroma of a YUY2 frame, as B,G,R
    static unsafe void SampleFrame(byte* frame, int width, int height, double x, double y, byte* pixel)
    {
        // kept inside the frame, also for the corners of a degenerate quadrilateral
        x = x - 0.5 > 0.0 ? Math.Min(width - 1.001, x - 0.5) : 0.0;
        // The -0.5 puts pixel centres on whole coordinates, and the limit of size - 1.001 keeps ix
        // + 1 and iy + 1 inside. A NaN fails the test and becomes 0.
        y = y - 0.5 > 0.0 ? Math.Min(height - 1.001, y - 0.5) : 0.0;
        int ix = (int)x, iy = (int)y;
        byte* p = frame + ((long)iy * width + ix) * 2;
        byte* q = p + width * 2;
        // Y sits in the even bytes, so p[2] is the next pixel's luminance and q is the row below.
        double luma = Lerp(Lerp(p[0], p[2], x - ix), Lerp(q[0], q[2], x - ix), y - iy);
        byte* pair = frame + ((long)iy * width + (ix & ~1)) * 2;
        // These are BT.601 full-range coefficients, and both pixels of a pair share its chroma.
        double cb = pair[1] - 128.0, cr = pair[3] - 128.0;
        pixel[0] = ToByte(luma + 1.772 * cb);
        pixel[1] = ToByte(luma - 0.344136 * cb - 0.714136 * cr);
        pixel[2] = ToByte(luma + 1.402 * cr);
    }

    // brightness enhancement: the board's background is the brightest luminance of each 40x40
    // block, interpolated between blocks; dividing by it evens the lighting and whitens the board
    static unsafe void FlattenBackground(byte* board)
    {
        // 1000 / 40 gives 25 columns and 560 / 40 gives 14 rows, both exact, so every block is
        // full.
        const int Block = 40, Columns = BoardWidth / Block, Rows = BoardHeight / Block;
        double[] background = new double[Columns * Rows];
        for (int i = 0; i < BoardWidth * BoardHeight; i++)
        {
            byte* p = board + i * 3;
            int block = i / BoardWidth / Block * Columns + i % BoardWidth / Block;
            // B + 2G + R is four times the luminance, running from 0 to 1020, where 1020 is white.
            background[block] = Math.Max(background[block], p[0] + 2 * p[1] + p[2]);
        }
        for (int y = 0; y < BoardHeight; y++)
        {
            // Block centres lie at (k + 0.5) * 40, and the limit of Rows - 1.001 keeps the next
            // block row inside. Pixels beyond the outer centres take the edge blocks' values.
            double by = Math.Max(0.0, Math.Min(Rows - 1.001, (y + 0.5) / Block - 0.5));
            int row = (int)by * Columns;
            for (int x = 0; x < BoardWidth; x++)
            {
                double bx = Math.Max(0.0, Math.Min(Columns - 1.001, (x + 0.5) / Block - 0.5));
                int i = row + (int)bx;
                double level = Lerp(Lerp(background[i], background[i + 1], bx - (int)bx), Lerp(background[i + Columns], background[i + Columns + 1], bx - (int)bx), by - (int)by);
                // The background is lifted to 255: a level of 800 gives a gain of 1.275, raising
                // 200 to 255. The floor of 256 caps the gain near 4.
                double gain = 1020.0 / Math.Max(level, 256.0);
                byte* p = board + (y * BoardWidth + x) * 3;
                for (int c = 0; c < 3; c++)
                {
                    p[c] = ToByte(p[c] * gain);
                }
            }
        }
    }

    // contrast enhancement: the luminance between the darkest and the brightest 1% stretched to 0..255
    static unsafe void StretchContrast(byte* board)
    {
        int count = BoardWidth * BoardHeight, low = 0, high = 255, sum = 0;
        int[] histogram = new int[256];
        for (int i = 0; i < count * 3; i += 3)
        {
            // This is the same luminance, divided by 4 into 0..255.
            histogram[(board[i] + 2 * board[i + 1] + board[i + 2]) / 4]++;
        }
        // 1% of 560,000 is 5,600 pixels. Both loops stop within 0..255, since the histogram sums
        // to every pixel.
        while ((sum += histogram[low]) < count / 100)
        {
            low++;
        }
        for (sum = 0; (sum += histogram[high]) < count / 100; )
        {
            high--;
        }
        // A board of nearly one luminance is left as it is, which also keeps high - low above
        // zero.
        if (high <= low)
        {
            return;
        }
        byte* table = stackalloc byte[256];
        for (int v = 0; v < 256; v++)
        {
            // With low 20 and high 220, 120 maps to 127.5 and rounds to 128; values below low give
            // 0 and values above high give 255.
            table[v] = ToByte((v - low) * 255.0 / (high - low));
        }
        for (int i = 0; i < count * 3; i++)
        {
            // The same table is applied to B, G and R.
            board[i] = table[board[i]];
        }
    }

    static double Lerp(double from, double to, double t) => from + (to - from) * t;

    /// <summary>
    /// Adding 0.5 before truncating makes halves round up.
    /// </summary>
    static byte ToByte(double value) => (byte)(value < 0.0 ? 0.0 : value > 255.0 ? 255.0 : value + 0.5);
}
