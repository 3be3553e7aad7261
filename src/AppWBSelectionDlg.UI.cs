/*
 * Builds the whiteboard setup dialog, its message handling and its live preview with the corner
 * markers. Frames come in on the camera's stream thread through OnPreviewFrame. Each one is copied
 * into native memory and passed to the dialog's thread with BeginInvoke. ShowPreviewFrame writes
 * it into a 24-bit bitmap kept by handle, and UpdatePreview draws that bitmap with the corners
 * into m_previewBitmap. m_isFramePending is shared by both threads and allows only one queued
 * frame. m_connection is written by the device manager's thread and read when the timer fires.
 * Finish stores the context's corners in AppModel.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;

public partial class AppWBSelectionDlg
{
    const int WM_CREATE = 0x0001;
    const int WM_CLOSE = 0x0010;
    const int WM_SYSCOMMAND = 0x0112;
    const int WM_TIMER = 0x0113;
    const int SC_MAXIMIZE = 0xF030;
    /// <summary>
    /// WM_TIMER messages with this ID refresh the video controls; the timer itself is started
    /// outside InitUI.
    /// </summary>
    const int SET_TIMER_ID_WBUICONTROLS_UPDATE = 3;

    private bool m_connection;
    /// <summary>
    /// Set on the stream thread and cleared on the dialog's thread, so it is volatile.
    /// </summary>
    private volatile bool m_isFramePending;
    /// <summary>
    /// Zero means no frame bitmap exists yet; otherwise it holds a handle returned by
    /// Module1.AddHandle.
    /// </summary>
    private uint m_frameImage;
    private Bitmap m_previewBitmap;

    private unsafe void InitVars()
    {
        m_hWnd = null;
        m_wndCreated = false;
        m_isClosed = false;
        m_isDeviceInitialized = false;
        m_hDCMemBmp = null;
        m_hDCPictureBox = null;
        m_ControlsUpdateTimerID = 0;
        // Starts from the controller's last reported state, because the connection may have been
        // reported before this dialog existed.
        m_connection = m_AppController.IsCameraConnected();
        m_frameImage = 0;
        // The corner context starts from the quad kept in AppModel. Its first eight doubles are
        // read later as the four corners.
        m_WBContext = Module1.ConstructWhiteboardContext((WhiteboardContext*)Module1.@new(216u), AppModel.get().GetWhiteboardQuad());
    }

    private void InitUI()
    {
        SuspendLayout();
        AutoSize = false;
        AppUIControls controls = AppUIControls.get();
        m_BackgroundImage = Image.FromFile(Module1.getAppPath() + "Resources/no_camera_background.PNG");
        m_GIFImage = Image.FromFile(Module1.getAppPath() + "Resources/whiteboard_setup.PNG");

        // Fills the client area below the top 32 pixels; SendToBack at the end of InitUI keeps
        // every other control drawn over it.
        m_BackgroundPictureCtrl = controls.AddPictureControl(this, 0, 32, ClientSize.Width, ClientSize.Height - 32, AnchorStyles.None, null, false);
        m_BackgroundPictureCtrl.BackColor = controls.darkGrayColor;

        // the live preview, the corners are marked on it
        m_pictureCtrl = controls.AddPictureControl(this, 0, 0, 0, 0, AnchorStyles.None, null, false);
        // Created empty and then placed by resizePicWndDims, over the same rectangle as the
        // no-camera picture.
        resizePicWndDims(20, 62, 960, 270);
        m_pictureCtrl.BackColor = controls.darkGrayColor;
        m_pictureCtrl.MouseDown += new MouseEventHandler(onPictureCtrlMouseDown);
        m_pictureCtrl.MouseMove += new MouseEventHandler(onPictureCtrlMouseMove);
        m_pictureCtrl.MouseUp += new MouseEventHandler(onPictureCtrlMouseUp);
        m_pictureCtrl.MouseClick += new MouseEventHandler(onPictureCtrlMouseClick);
        m_pictureCtrl.MouseEnter += new EventHandler(onPictureCtrlMouseEnter);

        // A child of the preview, spanning its top 40 pixels and hidden until an error is shown.
        m_ErrorTextBoxButton = controls.AddLabelControl(m_pictureCtrl, 0, 0, 960, 40, "", ContentAlignment.MiddleCenter,
                controls._GN_Regular_Font_Medium, controls.greenColor, controls.pureWhiteColor, onErrorTextButtonClick, false, true, true);
        m_ErrorTextBoxButton.Visible = false;

        m_BackgroundNoCameraPictureCtrl = controls.AddPictureControl(this, 20, 62, 960, 270, AnchorStyles.None, null, false);
        m_BackgroundNoCameraPictureCtrl.BackColor = controls.darkGrayColor;
        m_BackgroundNoCameraPictureCtrl.SizeMode = PictureBoxSizeMode.Zoom;
        m_BackgroundNoCameraPictureCtrl.Image = m_BackgroundImage;
        // Placed exactly over the preview and brought to front, so the no-camera picture covers
        // the preview.
        m_BackgroundNoCameraPictureCtrl.BringToFront();

        m_WhiteboardSetupPictureCtrl = controls.AddPictureControl(this, 20, 365, m_GIFImage.Width, m_GIFImage.Height, AnchorStyles.None, null, false);
        m_WhiteboardSetupPictureCtrl.Image = m_GIFImage;

        m_Heading_TextButton = controls.AddLabelControl(this, 280, 360, 700, 60, "Set up your whiteboard", ContentAlignment.MiddleLeft,
                controls._GN_Light_Font_Heading, controls.darkGrayColor, controls.pureWhiteColor, null, false, true, true);
        m_HeadingContent_TextButton = controls.AddLabelControl(this, 280, 425, 700, 70,
                "Click the four corners of your whiteboard in the camera picture above. Drag a corner to move it, then click Finish.",
                ContentAlignment.TopLeft, controls._GN_Regular_Font_Custom, controls.darkGrayColor, controls.lightGrayColor, null, false, true, true);

        m_WhiteboardFinishButton = new ControlEx();
        m_WhiteboardFinishButton.CreatePushButton(this, controls._toolTip, 830, 535, 150, 40, "Finish", "Finish", "WHITEBOARD_FINISH_BUTTON", "WHITEBOARD_FINISH_BUTTON",
                "whiteboard_finish_button_hover", "whiteboard_finish_button_disabled", onWhiteboardFinishButtonClick, null, null);
        // Disabled until isRegionSelected is true; UpdatePreview checks this again after every
        // drawn frame.
        m_WhiteboardFinishButton.setEnabled(isRegionSelected());

        m_BackgroundPictureCtrl.SendToBack();
        ResumeLayout();
        PerformLayout();
    }

    protected override void WndProc(ref Message m)
    {
        switch (m.Msg)
        {
            case WM_CREATE:
                // The base call runs first so the handle exists. Its pointer is then kept and the
                // handle is reported to AppModel as the active window.
                base.WndProc(ref m);
                unsafe
                {
                    m_hWnd = (HWND__*)m.HWnd.ToPointer();
                }
                m_wndCreated = true;
                AppModel.get().SetAppActiveHWND((uint)m.HWnd.ToInt32());
                break;
            case WM_CLOSE:
                // Set before the base call, which goes on to close the window.
                m_isClosed = true;
                base.WndProc(ref m);
                break;
            case WM_TIMER:
                if ((int)m.WParam == SET_TIMER_ID_WBUICONTROLS_UPDATE)
                {
                    // Runs on the dialog's thread, using the last state the device thread stored.
                    RefreshVideoControlsInternal(m_connection);
                }
                base.WndProc(ref m);
                break;
            case WM_SYSCOMMAND:
                // the window cannot be maximized
                if ((m.WParam.ToInt32() & 0xFFF0) != SC_MAXIMIZE)
                {
                    base.WndProc(ref m);
                }
                break;
            default:
                base.WndProc(ref m);
                break;
        }
    }

    // called by the device manager's thread
    public void OnConnectionChanged(bool connected)
    {
        // Stored so that the next timer refresh uses the same state.
        m_connection = connected;
        RefreshVideoControls(connected);
    }

    // called by the camera's stream thread: the frame (RGB24, B,G,R) is copied and shown on the
    // dialog's thread; frames that come while one is still waiting are dropped
    public unsafe void OnPreviewFrame(byte* frame, uint frameSize, uint frameWidth, uint frameHeight)
    {
        // Drops the frame while one is still queued, or before the handle exists, since
        // BeginInvoke needs a handle.
        if (m_isFramePending || !IsHandleCreated)
        {
            return;
        }
        m_isFramePending = true;
        // The dialog's thread gets its own copy. ShowPreviewFrame frees it, or the catch below
        // frees it if BeginInvoke fails.
        nint copy = (nint)Module1.@new(frameSize);
        Module1.memmove((void*)copy, frame, frameSize);
        try
        {
            BeginInvoke(new Action(() => ShowPreviewFrame((byte*)copy, (int)frameWidth, (int)frameHeight)));
        }
        catch (InvalidOperationException)
        {
            // BeginInvoke throws this when the handle is gone, so the copy is freed here and the
            // flag is reset to let later frames through.
            Module1.delete((void*)copy);
            m_isFramePending = false;
        }
    }

    private unsafe void ShowPreviewFrame(byte* frame, int frameWidth, int frameHeight)
    {
        // Cleared first, so the stream thread can queue the next frame while this one is being
        // drawn.
        m_isFramePending = false;
        if (IsDisposed)
        {
            Module1.delete(frame);
            return;
        }
        if (m_frameImage == 0)
        {
            // Created once, at the size of the first frame that arrives.
            m_frameImage = Module1.AddHandle(new Bitmap(frameWidth, frameHeight, PixelFormat.Format24bppRgb));
        }
        Bitmap bitmap = Module1.GetHandle<Bitmap>(m_frameImage);
        BitmapData data = bitmap.LockBits(new Rectangle(0, 0, frameWidth, frameHeight), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
        for (int row = 0; row < frameHeight; row++)
        {
            // Source rows are packed at width × 3 bytes, but bitmap rows are Stride apart and
            // padded to 4 bytes. For example, a width of 641 gives 1923 bytes per source row and a
            // stride of 1924.
            Module1.memmove((byte*)data.Scan0 + row * data.Stride, frame + row * frameWidth * 3, (uint)frameWidth * 3u);
        }
        bitmap.UnlockBits(data);
        Module1.delete(frame);
        // Only the first frame after a connection marks the device as initialized and refreshes
        // the controls.
        if (!m_isDeviceInitialized && m_connection)
        {
            m_isDeviceInitialized = true;
            RefreshVideoControlsInternal(true);
        }
        UpdatePreview();
    }

    // draws the last frame with the corners over it
    internal unsafe void UpdatePreview()
    {
        Size size = m_pictureCtrl.ClientSize;
        if (m_previewBitmap == null)
        {
            // Created once, at the preview control's size at that moment.
            m_previewBitmap = new Bitmap(size.Width, size.Height);
        }
        Gdiplus.Graphics graphics;
        // A native graphics object wraps a Graphics on m_previewBitmap; DestroyGraphics releases
        // it after drawing.
        Module1.SetNativeGraphics(&graphics, (Gdiplus.GpGraphics*)Module1.AddHandle(Graphics.FromImage(m_previewBitmap)));
        if (m_frameImage != 0)
        {
            Gdiplus.Image image;
            Module1.SetNativeImage(&image, (Gdiplus.GpImage*)m_frameImage);
            // The frame is stretched to the whole control; with no frame yet, the bitmap is
            // cleared to a fixed dark color instead.
            Module1.DrawImage(&graphics, &image, 0, 0, size.Width, size.Height);
        }
        else
        {
            Gdiplus.Color color;
            Module1.ClearGraphics(&graphics, Module1.InitColor(&color, 255, 0x31, 0x39, 0x40));
        }
        // Drawn after the frame, so the corners appear on top of it.
        Module1.DrawWhiteboardContext(m_WBContext, &graphics, size.Width, size.Height);
        Module1.DestroyGraphics(&graphics);
        m_pictureCtrl.Image = m_previewBitmap;
        m_pictureCtrl.Invalidate();
        m_WhiteboardFinishButton.setEnabled(isRegionSelected());
    }

    private unsafe void ReleasePreviewFrame()
    {
        // Resetting to zero makes the next ShowPreviewFrame create a new frame bitmap.
        Module1.CloseHandle(m_frameImage);
        m_frameImage = 0;
        m_previewBitmap?.Dispose();
        m_previewBitmap = null;
    }

    protected unsafe void onPictureCtrlMouseUp(object sender, MouseEventArgs args)
    {
        if (m_WBContext != null)
        {
            // Ends any corner drag that began on mouse down.
            Module1.ReleaseCorner(m_WBContext);
        }
    }

    // keeps the corners and closes; ShowDlg then opens the whiteboard view
    protected unsafe void onWhiteboardFinishButtonClick(object sender, EventArgs args)
    {
        double[] quad = new double[8];
        // Copies the context's first eight doubles, which are the four x,y corners. DialogResult
        // OK lets ShowWhiteboardSetup continue instead of calling Exit.
        Marshal.Copy((IntPtr)m_WBContext, quad, 0, 8);
        AppModel.get().SetWhiteboardQuad(quad);
        DialogResult = DialogResult.OK;
        Close();
    }

    // the regions are the camera's sensors side by side in the preview
    private unsafe bool IsQuadInMultipleRegions()
    {
        // Without a selected region the answer is false.
        if (!isRegionSelected())
        {
            return false;
        }
        double* xs = stackalloc double[4];
        for (int i = 0; i < 4; i++)
        {
            // The x coordinate of corner i sits at double 2·i, so xs gets indices 0, 2, 4 and 6.
            xs[i] = ((double*)m_WBContext)[2 * i];
        }
        // Compares the regions of the leftmost and rightmost corners. If the smallest x falls in
        // one region and the largest x in another, the result is true.
        return Module1.GetPreviewRegion(xs[getMinIndex(xs)]) != Module1.GetPreviewRegion(xs[getMaxIndex(xs)]);
    }
}
