/*
 * Dialog where the user marks the whiteboard region on a camera preview, with a single instance
 * returned by get. Mouse down on the preview calls TakeCorner and mouse move calls DragCorner on a
 * native WhiteboardContext, which tracks the corners. Both calls happen only when the device is
 * initialized and the context exists. ShowDlg runs the dialog modally, warns when the quad spans
 * several regions, and switches the main view to the whiteboard view on OK. Cleanup releases the
 * native context, the device contexts, the images and the preview frame. Dispose always finishes
 * with the base form disposal.
 */
using System;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;

public partial class AppWBSelectionDlg : AppForm
{
    public AppController m_AppController;
    public AppView m_pAppView;
    private bool m_wndCreated;
    private bool m_isClosed;
    private bool m_isDeviceInitialized;
    private bool m_applyDeepZoom;
    private bool m_prevDeepZoom;
    private bool m_isHidingControls;
    private bool m_firstTime;
    private unsafe HWND__* m_hWnd;
    private unsafe HDC__* m_hDCMemBmp;
    private unsafe HDC__* m_hDCPictureBox;
    private unsafe quadrilateral* initialQuad;
    private unsafe cv.Mat* m_mat;
    private unsafe WhiteboardContext* m_WBContext;
    private uint m_NumBitmapBits;
    private uint m_ControlsUpdateTimerID;
    private Label m_ErrorTextBoxButton;
    private Label m_Heading_TextButton;
    private Label m_HeadingContent_TextButton;
    private PictureBox m_BackgroundPictureCtrl;
    private PictureBox m_pictureCtrl;
    private PictureBox m_BackgroundNoCameraPictureCtrl;
    private PictureBox m_WhiteboardSetupPictureCtrl;
    private ControlEx m_WhiteboardFinishButton;
    private Image m_BackgroundImage;
    private Image m_NoCameraImage;
    private Image m_GIFImage;
    /// <summary>
    /// Shared instance created lazily by get. Later calls return it unchanged.
    /// </summary>
    public static AppWBSelectionDlg m_Instance = null;

    public unsafe AppWBSelectionDlg(AppView parent, AppController appController, quadrilateral* initialQuad)
    {
        bool constructed = false;
        try
        {
            m_pAppView = parent;
            m_AppController = appController;
            InitVars();
            InitUI();
            constructed = true;
        }
        finally
        {
            // If InitVars or InitUI throws, only the base form is disposed. This override's
            // Destroy is not run on a half-built dialog.
            if (!constructed)
            {
                base.Dispose(true);
            }
        }
    }

    public AppWBSelectionDlg(AppView parent, AppController appController)
    {
        bool constructed = false;
        try
        {
            m_pAppView = parent;
            m_AppController = appController;
            InitVars();
            InitUI();
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                base.Dispose(true);
            }
        }
    }

    private void Destroy()
    {
        Cleanup();
    }

    /// <summary>
    /// parent and appController are used only on the first call. After that the cached instance is
    /// returned as is.
    /// </summary>
    public static AppWBSelectionDlg @get(AppView parent, AppController appController)
    {
        if (m_Instance == null)
        {
            m_Instance = new AppWBSelectionDlg(parent, appController);
        }
        return m_Instance;
    }

    public unsafe bool isRegionSelected()
    {
        WhiteboardContext* mWBContext = m_WBContext;
        if (mWBContext != null)
        {
            // Treats a nonzero byte 212 bytes into the native context as "selected". Returns false
            // when there is no context.
            return *((byte*)mWBContext + 212) != 0;
        }
        return false;
    }

    public bool IsClosed()
    {
        return m_isClosed;
    }

    public void ShowDlg()
    {
        // Clears state left by a previous showing, so the DialogResult of an earlier close does
        // not carry over.
        m_isClosed = false;
        DialogResult = DialogResult.None;
        if (IsQuadInMultipleRegions())
        {
            m_ErrorTextBoxButton.Text = "Select your whiteboard within one of the squares, to get the best quality. Move camera or whiteboard, if needed.";
            m_ErrorTextBoxButton.Visible = true;
        }
        else
        {
            m_ErrorTextBoxButton.Visible = false;
        }
        // ShowDialog blocks until the dialog closes. Only an OK result moves the app on to the
        // whiteboard view.
        if (ShowDialog() == DialogResult.OK)
        {
            m_pAppView.ShowWhiteboardView();
        }
    }

    protected unsafe void onPictureCtrlMouseMove(object sender, MouseEventArgs args)
    {
        if (m_isDeviceInitialized && m_WBContext != null)
        {
            Module1.DragCorner(m_WBContext, this, m_pictureCtrl, args.X, args.Y);
        }
    }

    protected void onPictureCtrlMouseClick(object sender, MouseEventArgs args)
    {
        // The first click after the device is ready hides any warning shown on the preview.
        if (m_isDeviceInitialized)
        {
            if (m_ErrorTextBoxButton.Visible)
            {
                m_ErrorTextBoxButton.Visible = false;
            }
        }
    }

    protected unsafe void onPictureCtrlMouseDown(object sender, MouseEventArgs args)
    {
        if (m_isDeviceInitialized && m_WBContext != null)
        {
            Module1.TakeCorner(m_WBContext, this, m_pictureCtrl, args.X, args.Y);
        }
    }

    protected void onPictureCtrlMouseEnter(object sender, EventArgs args)
    {
    }

    protected void onErrorTextButtonClick(object sender, EventArgs args)
    {
        m_ErrorTextBoxButton.Visible = false;
    }

    /// <summary>
    /// Each resource is released only if present and then nulled, so repeated calls are harmless.
    /// The context is deleted with the same 216 value tied to its allocation.
    /// </summary>
    private unsafe void Cleanup()
    {
        WhiteboardContext* mWBContext = m_WBContext;
        if (mWBContext != null)
        {
            Module1.DestroyWhiteboardContext(mWBContext);
            Module1.delete(mWBContext, 216u);
            m_WBContext = null;
        }
        HDC__* mHDCMemBmp = m_hDCMemBmp;
        if (mHDCMemBmp != null)
        {
            Module1.DeleteDC(mHDCMemBmp);
            m_hDCMemBmp = null;
        }
        HDC__* mHDCPictureBox = m_hDCPictureBox;
        if (mHDCPictureBox != null)
        {
            Module1.DeleteDC(mHDCPictureBox);
            m_hDCPictureBox = null;
        }
        Image mBackgroundImage = m_BackgroundImage;
        if (mBackgroundImage != null)
        {
            mBackgroundImage.Dispose();
            m_BackgroundImage = null;
        }
        Image mGIFImage = m_GIFImage;
        if (mGIFImage != null)
        {
            mGIFImage.Dispose();
            m_GIFImage = null;
        }
        ReleasePreviewFrame();
    }

    private unsafe void getPicWndDims(int* w, int* h)
    {
        // A client rectangle starts at 0,0, so Right and Bottom give the preview's width and
        // height.
        Rectangle clientRectangle = m_pictureCtrl.ClientRectangle;
        *w = clientRectangle.Right;
        *h = clientRectangle.Bottom;
    }

    private void resizePicWndDims(int left, int top, int w, int h)
    {
        m_pictureCtrl.Left = left;
        m_pictureCtrl.Top = top;
        m_pictureCtrl.Width = w;
        m_pictureCtrl.Height = h;
        m_pictureCtrl.Update();
    }

    private void resizePicWndDims(int w, int h)
    {
        // Same as the four-argument overload, with the position fixed at (7, 62).
        m_pictureCtrl.Left = 7;
        m_pictureCtrl.Top = 62;
        m_pictureCtrl.Width = w;
        m_pictureCtrl.Height = h;
        m_pictureCtrl.Update();
    }

    private unsafe void RefreshVideoControlsInternal(bool enable)
    {
        // Kills any pending controls timer first, so the timer fires once per request.
        uint mControlsUpdateTimerID = m_ControlsUpdateTimerID;
        if (mControlsUpdateTimerID != 0)
        {
            Module1.KillTimer(m_hWnd, mControlsUpdateTimerID);
            m_ControlsUpdateTimerID = 0u;
        }
        // Enabling shows the multi-region warning only when it applies. Disabling hides any
        // warning, since there is no video to select on.
        if (enable)
        {
            if (IsQuadInMultipleRegions())
            {
                m_ErrorTextBoxButton.Text = "Select your whiteboard within one of the squares, to get the best quality. Move camera or whiteboard, if needed.";
                m_ErrorTextBoxButton.Visible = true;
            }
        }
        else if (m_ErrorTextBoxButton.Visible)
        {
            m_ErrorTextBoxButton.Visible = false;
        }
        // Enabled shows the live preview on top. Disabled brings the no-camera picture to the
        // front.
        if (enable)
        {
            m_BackgroundNoCameraPictureCtrl.Visible = false;
            m_pictureCtrl.BringToFront();
        }
        else
        {
            m_BackgroundNoCameraPictureCtrl.Visible = true;
            m_BackgroundNoCameraPictureCtrl.BringToFront();
        }
    }

    /// <summary>
    /// Arms timer 3 with a 300 ms interval. While a timer is pending, and also when there is no
    /// window handle, the call does nothing.
    /// </summary>
    private unsafe void RefreshVideoControls(bool enable)
    {
        if (m_ControlsUpdateTimerID == 0)
        {
            HWND__* mHWnd = m_hWnd;
            if (mHWnd != null)
            {
                m_ControlsUpdateTimerID = Module1.SetTimer(mHWnd, 3u, 300u, null);
            }
        }
    }

    /// <summary>
    /// Treats pts as four consecutive doubles at byte offsets 0, 8, 16 and 24, and returns the
    /// index of the smallest. Ties keep the earlier index because the compare is strict. For
    /// example, {2, 1, 1, 5} gives 1 and {3, 1, 1, 0} gives 3.
    /// </summary>
    private unsafe int getMinIndex(double* pts)
    {
        double minValue = *pts;
        int result = 0;
        double second = *(double*)((byte*)pts + 8);
        if (second < minValue)
        {
            minValue = second;
            result = 1;
        }
        double third = *(double*)((byte*)pts + 16);
        if (third < minValue)
        {
            minValue = third;
            result = 2;
        }
        if (*(double*)((byte*)pts + 24) < minValue)
        {
            result = 3;
        }
        return result;
    }

    /// <summary>
    /// Mirror of getMinIndex for the largest of the four doubles. Ties again keep the earlier
    /// index, so {4, 9, 9, 1} gives 1.
    /// </summary>
    private unsafe int getMaxIndex(double* pts)
    {
        double maxValue = *pts;
        int result = 0;
        double second = *(double*)((byte*)pts + 8);
        if (second > maxValue)
        {
            maxValue = second;
            result = 1;
        }
        double third = *(double*)((byte*)pts + 16);
        if (third > maxValue)
        {
            maxValue = third;
            result = 2;
        }
        if (*(double*)((byte*)pts + 24) > maxValue)
        {
            result = 3;
        }
        return result;
    }

    /// <summary>
    /// The attribute lets this method observe corrupted-state exceptions raised while native
    /// resources are released.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // The finally block makes the base form dispose even if Destroy throws.
            try
            {
                Destroy();
            }
            finally
            {
                base.Dispose(true);
            }
        }
        else
        {
            base.Dispose(false);
        }
    }
}
