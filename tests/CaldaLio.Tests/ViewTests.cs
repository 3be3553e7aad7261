/*
 * Tests of the whiteboard engine and the dialogs that drive it. BoardFrame builds one synthetic
 * 3840x1080 YUY2 camera frame: a bright quadrilateral board with a grey marker in its top-left
 * corner and a dark spot where its diagonals cross. StartBoardEngine creates a helper, writes the
 * board's corners into the native whiteboard structure, starts the engine and installs a listener
 * that copies each straightened 1000x560 three-byte-per-pixel output into m_board. ProcessFrame
 * feeds the cached frame and returns that copy. The last two tests drive the configuration dialog
 * through AppController and AppView and check the effects on the camera and on the engine.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using FenlarioUIComponents;
using Xunit;

public class ViewTests : IDisposable
{
    // the board's corners in the 3840x1080 frame (TL, TR, BR, BL); its diagonals cross at (2214.3, 550)
    static readonly double[] Corners = { 800, 100, 3000, 300, 3000, 800, 800, 1000 };
    /// <summary>
    /// Built once and reused across tests, since filling about four million pixels is slow.
    /// </summary>
    static byte[] s_frame;

    AppHelper m_helper;
    /// <summary>
    /// Written by the frame listener and cleared by ProcessFrame before each frame.
    /// </summary>
    byte[] m_board;

    // YUY2: dark, the board bright, a grey square in its top-left corner, a dark spot where its diagonals cross
    static byte[] BoardFrame()
    {
        // YUY2 uses two bytes per pixel: a luma byte followed by a chroma byte.
        byte[] frame = new byte[3840 * 1080 * 2];
        for (int y = 0; y < 1080; y++)
        {
            for (int x = 0; x < 3840; x++)
            {
                bool inside = true;
                // A pixel is inside when it lies on the non-negative side of all four edges, by
                // the sign of a 2D cross product. For edge TL(800,100)→TR(3000,300), the point
                // (1000,500) gives 2200·400 − 200·200 = 840,000, which is inside. The point
                // (1000,0) gives −260,000, which is outside.
                for (int i = 0; i < 8; i += 2)
                {
                    double ax = Corners[i], ay = Corners[i + 1], bx = Corners[(i + 2) % 8], by = Corners[(i + 3) % 8];
                    inside &= (bx - ax) * (y - ay) - (by - ay) * (x - ax) >= 0;
                }
                bool spot = (x - 2214.3) * (x - 2214.3) + (y - 550) * (y - 550) < 40 * 40;
                int index = (y * 3840 + x) * 2;
                // Luma is 16 off the board and in the 40-pixel-radius spot, 120 in the marker
                // region (x<1100, y<400) on the board, and 235 elsewhere on the board.
                frame[index] = (byte)(!inside || spot ? 16 : x < 1100 && y < 400 ? 120 : 235);
                // Chroma is held at the mid value 128 throughout, so the frame has no colour.
                frame[index + 1] = 128;
            }
        }
        return frame;
    }

    unsafe void StartBoardEngine()
    {
        s_frame = s_frame ?? BoardFrame();
        m_helper = new AppHelper(new AppController(), null, null);
        // This creates Module1.m_AppWhiteboard, which the next lines write into.
        m_helper.InitWBDetectionLib();
        byte* map = (byte*)Module1.m_AppWhiteboard;
        // The eight corner doubles go 8 bytes into the structure, and its first int is set to 1,
        // before StartEngine runs.
        Marshal.Copy(Corners, 0, (IntPtr)(map + 8), 8);
        *(int*)map = 1;
        Module1.StartEngine(Module1.m_AppWhiteboard);
        Module1.SetFrameListener(Module1.m_AppWhiteboard, (void* data, uint length, uint width, uint height) =>
        {
            // 1000 × 560 × 3 = 1,680,000 bytes per output frame.
            Assert.Equal(1000u * 560u * 3u, length);
            m_board = new byte[length];
            Marshal.Copy((IntPtr)data, m_board, 0, (int)length);
        });
    }

    unsafe byte[] ProcessFrame()
    {
        m_board = null;
        // The array is pinned for the duration of the native call.
        fixed (byte* frame = s_frame)
        {
            Module1.ProcessFrame(Module1.m_AppWhiteboard, frame, (uint)s_frame.Length, 3840, 1080, 0);
        }
        // The listener runs within ProcessFrame, so a null here means no output was produced for
        // this frame.
        Assert.NotNull(m_board);
        return m_board;
    }

    /// <summary>
    /// Middle byte of a 3-byte pixel in a 1000-wide row, the channel the snapshot test reads as G.
    /// </summary>
    static int Grey(byte[] board, int x, int y) => board[(y * 1000 + x) * 3 + 1];

    public void Dispose()
    {
        m_helper?.Dispose();
    }

    [Fact]
    public void EngineStraightensTheMarkedBoard()
    {
        StartBoardEngine();
        byte[] board = ProcessFrame();

        // The straightened corner (5,5) comes from the marker region, so it keeps the marker's
        // grey of about 120.
        Assert.InRange(Grey(board, 5, 5), 100, 140);
        foreach (Point bright in new[] { new Point(994, 5), new Point(5, 554), new Point(994, 554), new Point(300, 280), new Point(700, 280) })
        {
            Assert.InRange(Grey(board, bright.X, bright.Y), 220, 250);
        }
        // a perspective transform maps the board's centre to where its diagonals cross
        Assert.InRange(Grey(board, 500, 280), 0, 40);
    }

    [Fact]
    public void EnhancementsChangeTheBoardAndSwitchedOffRestoreIt()
    {
        StartBoardEngine();
        byte[] plain = ProcessFrame();

        m_helper.SetBrightnessEnhancement(true);
        // Brightness lifts the board's 235 to full 255.
        Assert.Equal(255, Grey(ProcessFrame(), 300, 280));
        m_helper.SetBrightnessEnhancement(false);
        // Switching an enhancement off must give the byte-identical plain output.
        Assert.Equal(plain, ProcessFrame());

        m_helper.SetContrastEnhancement(true);
        byte[] stretched = ProcessFrame();
        Assert.Equal(255, Grey(stretched, 300, 280));
        // Contrast stretching pulls the grey marker below 40 while the board reaches 255.
        Assert.True(Grey(stretched, 5, 5) < 40);
        m_helper.SetContrastEnhancement(false);
        Assert.Equal(plain, ProcessFrame());
    }

    [Fact]
    public unsafe void SnapshotWritesTheCurrentBoard()
    {
        StartBoardEngine();
        ProcessFrame();
        string folder = Path.Combine(Path.GetTempPath(), "caldalio-view-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        IntPtr location = Marshal.StringToHGlobalAnsi(folder);
        Module1.SetSnapshotLocation(Module1.m_AppWhiteboard, (sbyte*)location);
        Marshal.FreeHGlobal(location);

        m_helper.SaveSnapshot();

        // Exactly one PNG must exist, named as the engine reports.
        string file = Path.Combine(folder, Module1.GetSnapshotName(Module1.m_AppWhiteboard));
        Assert.Equal(new[] { file }, Directory.GetFiles(folder, "*.png"));
        using (Bitmap snapshot = new Bitmap(file))
        {
            Assert.Equal(new Size(1000, 560), snapshot.Size);
            Assert.True(snapshot.GetPixel(500, 280).G < 40);
            Assert.True(snapshot.GetPixel(300, 280).G > 220);
        }
        Directory.Delete(folder, true);
    }

    /// <summary>
    /// Returns int.MinValue when the property can't be read, which serves as the "not ready" value
    /// polled below.
    /// </summary>
    static unsafe int CameraProperty(AppController controller, int property)
    {
        int currentVal, minVal, maxVal, defaultVal;
        return Module1.GetDeviceProperty(controller.GetDeviceManager(), property, &currentVal, &minVal, &maxVal, &defaultVal) ? currentVal : int.MinValue;
    }

    [Fact]
    public void BrightnessSliderReachesTheCamera()
    {
        TestSupport.UseFreshSettings();
        AppController controller = new AppController();
        AppView view = new AppView(AppModel.get(), controller);
        controller.Init(view);
        try
        {
            using (AppConfigurationDlg configuration = new AppConfigurationDlg(null, controller))
            {
                // Waits until the camera answers before the sliders are refreshed from it.
                Assert.True(TestSupport.PumpUntil(() => CameraProperty(controller, 0) != int.MinValue, 10000));
                configuration.UpdateBrightnessContrastSliders();
                ColorSlider slider = (ColorSlider)configuration.Controls["Brightness"];
                // A quarter of the way up the slider's range, a value that differs from both ends.
                int value = (int)(slider.Minimum + (slider.Maximum - slider.Minimum) / 4);

                slider.Value = value;

                Assert.Equal(value, CameraProperty(controller, 0));
            }
        }
        finally
        {
            controller.Dispose();
            view.Dispose();
        }
    }

    [Fact]
    public void ResetupClosesTheViewForTheSetup()
    {
        TestSupport.UseFreshSettings();
        AppController controller = new AppController();
        AppView view = new AppView(AppModel.get(), controller);
        controller.Init(view);
        try
        {
            AppHelper helper = controller.GetAppHelper();
            helper.InitWBDetectionLib();
            helper.ShowWBVideoDlg();
            AppWBVideoDlg videoDlg = helper.GetWBVideoDlg();
            // The configuration button has no name, so it is found by its tooltip text.
            videoDlg.Controls.OfType<FenlarioButton>().Single(button => AppUIControls.get()._toolTip.GetToolTip(button) == "Configuration").PerformClick();
            AppConfigurationDlg configuration = videoDlg.Controls.OfType<AppConfigurationDlg>().Single();
            Assert.True(configuration.Visible);

            ((Button)configuration.Controls["WhiteboardResetup"]).PerformClick();

            // AppView.ShowWhiteboardReSetup ran: the engine is closed before the setup dialog opens
            Assert.True(videoDlg.IsClosed());
            unsafe
            {
                // Null shows the engine was shut down, not merely hidden.
                Assert.True(Module1.m_AppWhiteboard == null);
            }
        }
        finally
        {
            view.Dispose();
            controller.Dispose();
        }
    }
}
