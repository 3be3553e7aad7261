/*
 * Runs the whole capture path against a camera that films a grey 64×18 picture kept in a fresh
 * temp folder, then pumps the message loop until the recording controller has seen the expected
 * frames. The tests check several things: the frame sizes and centre values handed over, the
 * change to the camera state when the picture file is moved away and back, a brightness change
 * made through the device manager, the device manager's lock timeout, and power state changes
 * stopping and restarting the frames.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using Xunit;

// The camera films a grey picture (luma 126); the controller's hand-over records what reaches
// it; the frame of a camera state is black (luma 16).
public class CameraTests : IDisposable
{
    /// <summary>
    /// Records what each hand-over carried and then passes it on to the base controller. The fields
    /// are volatile and the count interlocked, so the polling test thread sees values written by
    /// whichever thread calls these callbacks.
    /// </summary>
    unsafe class RecordingController : AppController
    {
        int m_frames;
        public volatile int Luma, PreviewGreen;
        public volatile bool Connected;
        public volatile uint[] Sizes;

        public int Frames => Volatile.Read(ref m_frames);

        public override void OnConnectionChanged(bool connected)
        {
            Connected = connected;
            base.OnConnectionChanged(connected);
        }

        public override void OnVideoFrame(byte* frame, uint frameSize, uint frameWidth, uint frameHeight, byte* scaledFrame, uint scaledFrameSize, uint scaledFrameWidth, uint scaledFrameHeight)
        {
            Sizes = new[] { frameSize, frameWidth, frameHeight, scaledFrameSize, scaledFrameWidth, scaledFrameHeight };
            // The full frame is YUY2: two bytes per pixel, with luma at the even byte. This index
            // is therefore the centre pixel's luma; for 3840×1080 it is (540·3840 + 1920)·2.
            Luma = frame[(frameHeight / 2 * frameWidth + frameWidth / 2) * 2];
            // The scaled preview has three bytes per pixel, and the byte at +1 is the middle
            // channel, which is green in RGB or BGR order alike.
            PreviewGreen = scaledFrame[(scaledFrameHeight / 2 * scaledFrameWidth + scaledFrameWidth / 2) * 3 + 1];
            Interlocked.Increment(ref m_frames);
            base.OnVideoFrame(frame, frameSize, frameWidth, frameHeight, scaledFrame, scaledFrameSize, scaledFrameWidth, scaledFrameHeight);
        }
    }

    readonly string m_folder = Path.Combine(Path.GetTempPath(), "caldalio-camera-" + Guid.NewGuid().ToString("N"));
    readonly string m_picture;
    readonly RecordingController m_controller = new RecordingController();
    readonly AppView m_view;

    public CameraTests()
    {
        TestSupport.UseFreshSettings();
        Directory.CreateDirectory(m_folder);
        m_picture = Path.Combine(m_folder, "scene.png");
        using (Bitmap picture = new Bitmap(64, 18))
        {
            using (Graphics graphics = Graphics.FromImage(picture))
            {
                // Grey 128 gives a luma of ((220·128 + 128) >> 8) + 16 = 126 at the default
                // contrast of 128 with no brightness offset, and the asserts below allow a few
                // steps either way.
                graphics.Clear(Color.FromArgb(128, 128, 128));
            }
            picture.Save(m_picture, ImageFormat.Png);
        }
        // The setting is made before the view and controller are built, so the camera they open
        // films this picture.
        AppModel.get().SetSetting("CameraPicture", m_picture);
        m_view = new AppView(AppModel.get(), m_controller);
        m_controller.Init(m_view);
    }

    public void Dispose()
    {
        m_controller.Dispose();
        m_view.Dispose();
        Directory.Delete(m_folder, true);
    }

    // a frame arrives from now on whose luma passes the check
    bool FrameArrives(Func<int, bool> luma)
    {
        // The count is taken first, so only a frame delivered after this call can pass the luma
        // check.
        int frames = m_controller.Frames;
        return TestSupport.PumpUntil(() => m_controller.Frames > frames && luma(m_controller.Luma), 10000);
    }

    [Fact]
    public void CameraFramesReachTheController()
    {
        Assert.True(FrameArrives(luma => luma > 100));
        Assert.True(m_controller.Connected);
        Assert.Equal(new uint[] { 3840 * 1080 * 2, 3840, 1080, 1024 * 288 * 3, 1024, 288 }, m_controller.Sizes);
        Assert.InRange(m_controller.Luma, 123, 129);
        Assert.InRange(m_controller.PreviewGreen, 124, 132);
    }

    [Fact]
    public void UnpluggingBringsTheNoCameraStateAndRepluggingTheFramesBack()
    {
        Assert.True(FrameArrives(luma => luma > 100));
        // Moving the picture away unplugs the camera; moving it back plugs it in again.
        File.Move(m_picture, m_picture + ".unplugged");
        Assert.True(TestSupport.PumpUntil(() => !m_controller.Connected, 10000));
        Assert.True(FrameArrives(luma => luma == 16));
        File.Move(m_picture + ".unplugged", m_picture);
        Assert.True(TestSupport.PumpUntil(() => m_controller.Connected, 10000));
        Assert.True(FrameArrives(luma => luma > 100));
    }

    [Fact]
    public unsafe void BrightnessSetThroughTheDeviceManagerIsReadBackAndChangesTheFrames()
    {
        Assert.True(FrameArrives(luma => luma > 100));
        int before = m_controller.Luma, current, min, max, defaultValue;
        AppDeviceManager* manager = m_controller.GetDeviceManager();
        // Property 0 is brightness. Setting 200 gives an offset of 200 − 128 = 72, which moves the
        // centre luma from 126 to 198, past the required +60.
        Module1.SetDeviceProperty(manager, 0, 200);
        Assert.True(Module1.GetDeviceProperty(manager, 0, &current, &min, &max, &defaultValue));
        Assert.Equal(new[] { 200, 0, 255, 128 }, new[] { current, min, max, defaultValue });
        Assert.True(FrameArrives(luma => luma >= before + 60));
    }

    // the lock's event set again and again while the lock stays owned: the wait still ends
    [Fact]
    public unsafe void TryLockGivesUpAfterItsTimeoutWhileTheOwnerKeepsSettingTheEvent()
    {
        nint manager = (nint)Module1.@new(120u);
        // The raw block supplies only what this test touches: the critical section at +96 and the
        // event handle the owner sets, read from +112.
        _RTL_CRITICAL_SECTION* section = (_RTL_CRITICAL_SECTION*)(manager + 96);
        Module1.InitializeCriticalSection(section);
        ManualResetEvent owned = new ManualResetEvent(false);
        Thread owner = new Thread(() =>
        {
            Module1.EnterCriticalSection((_RTL_CRITICAL_SECTION*)(manager + 96));
            owned.Set();
            for (System.Diagnostics.Stopwatch held = System.Diagnostics.Stopwatch.StartNew(); held.ElapsedMilliseconds < 500;)
            {
                // The event is set over and over for 500 ms; the waiter must still give up near
                // its own 100 ms timeout.
                Module1.SetEvent(*(uint*)(manager + 112));
            }
            Module1.LeaveCriticalSection((_RTL_CRITICAL_SECTION*)(manager + 96));
        });
        owner.Start();
        owned.WaitOne();
        System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
        Assert.False(Module1.TryLockDeviceManager((AppDeviceManager*)manager, 100u));
        // The range of 90 to 400 ms shows the wait lasted about its timeout and ended well before
        // the owner's 500 ms hold.
        Assert.InRange(watch.ElapsedMilliseconds, 90L, 400L);
        owner.Join();
        Module1.DeleteCriticalSection(section);
        Module1.delete((void*)manager);
    }

    [Fact]
    public void SuspendStopsTheFramesAndResumeBringsThemBack()
    {
        Assert.True(FrameArrives(luma => luma > 100));
        // As the assertions require, state 4 must stop the frames and state 7 must bring them
        // back.
        m_controller.HandlePowerStateChange(4u, 0);
        Thread.Sleep(300); // a frame already handed over
        int frames = m_controller.Frames;
        Assert.False(TestSupport.PumpUntil(() => m_controller.Frames > frames, 1500));
        m_controller.HandlePowerStateChange(7u, 0);
        Assert.True(FrameArrives(luma => luma > 100));
    }
}
