/*
 * Exercises the whiteboard selection dialog and the buttons it is built from, reaching its private
 * fields and methods through reflection. Most tests show the dialog after one preview frame has
 * been delivered from a worker thread. They then drive it with window messages and pump the
 * message loop until the expected state appears. One test follows a selected quad through the
 * settings into the deep zoom map, which scales it to the full frame.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

public class SetupTests
{
    const int WM_MOUSEMOVE = 0x0200, WM_LBUTTONDOWN = 0x0201, WM_LBUTTONUP = 0x0202;

    static T Field<T>(AppWBSelectionDlg dialog, string name) => (T)typeof(AppWBSelectionDlg).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);

    // shows the dialog, opened while the camera is connected, and hands it one preview frame
    // from the camera's thread
    static unsafe AppWBSelectionDlg ShowWithFrame()
    {
        AppController controller = new AppController();
        controller.OnConnectionChanged(true);
        AppWBSelectionDlg dialog = new AppWBSelectionDlg(null, controller);
        dialog.Show();
        uint size = 1024u * 288u * 3u;
        byte* frame = (byte*)Module1.@new(size);
        System.Threading.Tasks.Task.Run(() => dialog.OnPreviewFrame(frame, size, 1024u, 288u)).Wait();
        // Because the frame came from another thread, the initialized flag is awaited by pumping
        // the message loop.
        Assert.True(TestSupport.PumpUntil(() => Field<bool>(dialog, "m_isDeviceInitialized")));
        Module1.delete(frame);
        return dialog;
    }

    /// <summary>
    /// wParam 1 marks the left button as held for down and move messages. lParam packs y into the
    /// high word and x into the low word, as Windows mouse messages expect.
    /// </summary>
    static void Mouse(Control control, int msg, int x, int y) => TestSupport.SendMessage(control, msg, msg == WM_LBUTTONUP ? 0 : 1, (y << 16) | x);

    [Fact]
    public void ButtonsMadeWithoutImageNamesShowTheirText()
    {
        using (Form form = new Form())
        using (ToolTip toolTip = new ToolTip())
        {
            Assert.Equal("Push", new ControlEx().CreatePushButton(form, toolTip, 0, 0, 80, 30, "Push", "", "", "", "", "", null, null, null).Text);
            Assert.Equal("Fenlario", new ControlEx().CreateFenlarioPushButton(form, toolTip, 0, 40, 80, 30, "Fenlario", "", "", "", "", "", null, null, null).Text);
            Assert.Equal("Toggle", new ControlEx().CreateToggleButton(form, toolTip, 0, 80, 80, 30, "Toggle", "", "", "", null).Text);
        }
    }

    [Fact]
    public unsafe void FourClicksSelectTheRegionADragMovesACornerAndFinishKeepsThem()
    {
        TestSupport.UseFreshSettings();
        using (AppWBSelectionDlg dialog = ShowWithFrame())
        {
            PictureBox preview = Field<PictureBox>(dialog, "m_pictureCtrl");
            Button finish = Field<ControlEx>(dialog, "m_WhiteboardFinishButton").GetPushButton();
            // These are four corners, clockwise from the top left, in preview coordinates; the
            // finish button stays disabled until the fourth click.
            int[] clicks = { 96, 27, 384, 27, 384, 243, 96, 243 };
            for (int i = 0; i < 4; i++)
            {
                Assert.False(dialog.isRegionSelected());
                Assert.False(finish.Enabled);
                Mouse(preview, WM_LBUTTONDOWN, clicks[2 * i], clicks[2 * i + 1]);
                Mouse(preview, WM_LBUTTONUP, clicks[2 * i], clicks[2 * i + 1]);
            }
            Assert.True(dialog.isRegionSelected());
            Assert.True(finish.Enabled);

            // the top-right handle is taken a little off its centre and dragged
            Mouse(preview, WM_LBUTTONDOWN, 388, 30);
            // The grab at 388,30 is 4 and 3 pixels off the 384,27 handle, yet the corner is kept
            // at the release point 450,54 (480,57.6 below) without that offset. The later move to
            // 470,80 after release must not move it again.
            Mouse(preview, WM_MOUSEMOVE, 420, 40);
            Mouse(preview, WM_MOUSEMOVE, 450, 54);
            Mouse(preview, WM_LBUTTONUP, 450, 54);
            Mouse(preview, WM_MOUSEMOVE, 470, 80);

            finish.PerformClick();
            Assert.Equal(DialogResult.OK, dialog.DialogResult);
            Assert.True(dialog.IsClosed());
        }
        AppModel.get().Dispose();
        // Each kept value is the preview coordinate times 16/15, for example 96 → 102.4 and 27 →
        // 28.8, as the expected values show.
        Assert.Equal(new double[] { 102.4, 28.8, 480, 57.6, 409.6, 259.2, 102.4, 259.2 }, AppModel.get().GetWhiteboardQuad(), new DoubleComparer());

        // the map puts the corners into the full frame, ordered from the top left, on sensor 0
        byte* whiteboard = (byte*)Module1.@new(1368u);
        *(int*)(whiteboard + 1232) = 7;
        // The raw 1368-byte block is passed as the map. The int at +1232 starts at 7 and must read
        // 0 afterwards, and the eight doubles at +8 receive the corners.
        Module1.UpdateDeepZoomMap((MapDZ.mapDeepZoom*)whiteboard);
        Assert.True(Module1.IsDeepZoomMapReady((MapDZ.mapDeepZoom*)whiteboard));
        // These are the kept corners times 3.75, the ratio 3840/1024 = 1080/288; for example 102.4
        // → 384, 480 → 1800 and 259.2 → 972.
        double[] expected = { 384, 108, 1800, 216, 1536, 972, 384, 972 };
        for (int i = 0; i < 8; i++)
        {
            Assert.Equal(expected[i], ((double*)(whiteboard + 8))[i], 6);
        }
        Assert.Equal(0, *(int*)(whiteboard + 1232));
        Module1.delete(whiteboard);
    }

    [Fact]
    public void AKeptQuadAcrossTheSensorBorderIsInMultipleRegions()
    {
        TestSupport.UseFreshSettings();
        MethodInfo inMultipleRegions = typeof(AppWBSelectionDlg).GetMethod("IsQuadInMultipleRegions", BindingFlags.Instance | BindingFlags.NonPublic);
        // A quad spanning 400 to 620 must cross the border and one spanning 530 to 1000 must not,
        // so in these coordinates the border lies above 400 and no higher than 530.
        AppModel.get().SetWhiteboardQuad(new double[] { 400, 20, 620, 20, 620, 260, 400, 260 });
        using (AppWBSelectionDlg dialog = new AppWBSelectionDlg(null, new AppController()))
        {
            // A kept quad counts as selected as soon as the dialog is built, without any clicks.
            Assert.True(dialog.isRegionSelected());
            Assert.True((bool)inMultipleRegions.Invoke(dialog, null));
        }
        AppModel.get().SetWhiteboardQuad(new double[] { 530, 20, 1000, 20, 1000, 260, 530, 260 });
        using (AppWBSelectionDlg dialog = new AppWBSelectionDlg(null, new AppController()))
        {
            Assert.False((bool)inMultipleRegions.Invoke(dialog, null));
        }
    }

    [Fact]
    public void LosingTheCameraShowsTheNoCameraPicture()
    {
        TestSupport.UseFreshSettings();
        using (AppWBSelectionDlg dialog = ShowWithFrame())
        {
            PictureBox noCamera = Field<PictureBox>(dialog, "m_BackgroundNoCameraPictureCtrl");
            Assert.False(noCamera.Visible);
            // The loss is reported from a worker thread, and the picture is awaited by pumping the
            // message loop.
            System.Threading.Tasks.Task.Run(() => dialog.OnConnectionChanged(false)).Wait();
            Assert.True(TestSupport.PumpUntil(() => noCamera.Visible));
        }
    }

    [Fact]
    public void ASetupOpenedWithoutACameraShowsTheNoCameraPictureUntilOneIsPluggedIn()
    {
        TestSupport.UseFreshSettings();
        // No file exists at this path yet, so the camera stays unplugged until the picture is
        // saved there below.
        string picture = Path.Combine(Path.GetTempPath(), "caldalio-setup-" + Guid.NewGuid().ToString("N") + ".png");
        AppModel.get().SetSetting("CameraPicture", picture);
        AppController controller = new AppController();
        AppView view = new AppView(AppModel.get(), controller);
        controller.Init(view);
        try
        {
            AppWBSelectionDlg dialog = view.getAppWBSelectionDlg();
            dialog.Show();
            PictureBox noCamera = Field<PictureBox>(dialog, "m_BackgroundNoCameraPictureCtrl");
            // the frame of the camera's state
            Assert.True(TestSupport.PumpUntil(() => Field<uint>(dialog, "m_frameImage") != 0u));
            Assert.True(noCamera.Visible);
            Assert.False(Field<bool>(dialog, "m_isDeviceInitialized"));

            using (Bitmap scene = new Bitmap(64, 18))
            {
                // Saving the file plugs the camera in; within 10 s the dialog must hide the
                // no-camera picture and become initialized.
                scene.Save(picture, ImageFormat.Png);
            }
            Assert.True(TestSupport.PumpUntil(() => !noCamera.Visible && Field<bool>(dialog, "m_isDeviceInitialized"), 10000));
        }
        finally
        {
            controller.Dispose();
            view.Dispose();
            File.Delete(picture);
        }
    }

    class DoubleComparer : System.Collections.Generic.IEqualityComparer<double>
    {
        /// <summary>
        /// The constant hash sends every comparison through Equals, so values within 1e-6 of each
        /// other count as equal.
        /// </summary>
        public bool Equals(double x, double y) => System.Math.Abs(x - y) < 1e-6;
        public int GetHashCode(double value) => 0;
    }
}
