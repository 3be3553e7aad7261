using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;


public partial class AppWBVideoDlg
{
	/***************************************************************************
	 * @brief    OnCreateWindow
	 *
	 * @details  the window exists: the engine's boards come to this window, the
	 *           no-camera background shows until the first one, the status
	 *           message shown before gets its close timer
	 *
	 * @param    
	 *
	 * @return   void
	 *
	 ***************************************************************************/
	unsafe void OnCreateWindow()
	{
		m_wndCreated = true;
		if (Module1.m_AppWhiteboard != null)
		{
			// Boards come only once the window exists; OnFrameReceived also drops them until
			// m_wndCreated is set.
			Module1.SetFrameListener(Module1.m_AppWhiteboard, m_AppController.GetAppHelper().ShowWBVideo);
		}

		m_BackgroundNoCameraPictureCtrl.Visible = true;
		m_BackgroundNoCameraPictureCtrl.BringToFront();
		m_StatusTextBoxButton.BringToFront();
		if (m_StatusTextBoxButton.Visible)
		{
			// A message shown before the window existed gets its close timer only now.
			StartStatusUpdateTimer();
		}

		// the scroll bar of the configuration dialog, for short display devices
		m_vScrollBar = new VScrollBar();
		m_vScrollBar.Visible = false;
		m_vScrollBar.Scroll += new ScrollEventHandler(onVScroll);
		this.Controls.Add(m_vScrollBar);
		// Showing or hiding the dialog recomputes the scroll bar through OnLocationChanged.
		m_AppConfigurationDlg.VisibleChanged += new EventHandler(OnLocationChanged);
	} // end of OnCreateWindow()

	/***************************************************************************
	 * @brief    OnFrameReceived
	 *
	 * @details  called by the engine's thread with the straightened board
	 *           (B,G,R rows); paints it into the picture control on the window's
	 *           thread
	 *
	 * @param    frameData, dataLength, width, height
	 *
	 * @return   void
	 *
	 ***************************************************************************/
	public unsafe void OnFrameReceived(void* frameData, uint dataLength, uint width, uint height)
	{
		// Frames are dropped while closed, before creation, while moving or off the screen. No
		// bitmap is made for them.
		if (m_isClosed || !m_wndCreated || m_IsWindowMoving || m_IsWindowOutOfScreen)
		{
			return;
		}

		Bitmap frame = Module1.CreateBitmap((byte*)frameData, (int)width, (int)height);
		try
		{
			// ShowFrame owns the bitmap from here; if BeginInvoke throws, it is disposed below.
			BeginInvoke(new Action<Bitmap>(ShowFrame), frame);
		}
		catch (InvalidOperationException)
		{
			// the window closed meanwhile
			frame.Dispose();
		}
	} // end of OnFrameReceived()

	/***************************************************************************
	 * @brief    ShowFrame
	 *
	 * @details  shows a board in the picture control; the first one while the
	 *           camera is connected hides the no-camera background
	 *
	 * @param    frame
	 *
	 * @return   void
	 *
	 ***************************************************************************/
	void ShowFrame(Bitmap frame)
	{
		if (!m_isFirstFrameReceived && m_connectionStatus)
		{
			m_isFirstFrameReceived = true;
			m_BackgroundNoCameraPictureCtrl.Visible = false;
			m_pictureCtrl.BringToFront();
		}

		// The old image is disposed only after the control holds the new one, so the control never
		// paints a disposed image.
		Image previous = m_pictureCtrl.Image;
		m_pictureCtrl.Image = frame;
		if (previous != null)
		{
			previous.Dispose();
		}
	} // end of ShowFrame()

	/***************************************************************************
	 * @brief    LostFocus event handler
	 *
	 * @details  a window move ends when the window loses the focus
	 *
	 * @param    sender
	 * @param    args
	 *
	 * @return   void
	 *
	 ***************************************************************************/
	void onLostFocus(object sender, EventArgs args)
	{
		// Frames dropped while the window moves show again from here.
		m_IsWindowMoving = false;
	} // end of onLostFocus()

	/***************************************************************************
	 * @brief    LocationChanged event handler
	 *
	 * @details  no painting while the window is off the screen; the scroll bar
	 *           shows where the screen cuts off the configuration dialog
	 *
	 * @param    sender
	 * @param    args
	 *
	 * @return   void
	 *
	 ***************************************************************************/
	void OnLocationChanged(object sender, EventArgs args)
	{
		// Set before the scroll bar check, so it holds from the first move on.
		m_IsWindowOutOfScreen = !Screen.FromRectangle(this.Bounds).WorkingArea.IntersectsWith(this.Bounds);
		if (m_vScrollBar == null)
		{
			return;
		}

		// Example: working area bottom 1040, window top 600, client height 700, dialog top 40 and
		// height 560. These give screenBottom 440, visibleHeight 400 and hiddenHeight 160.
		int screenBottom = Screen.FromRectangle(this.Bounds).WorkingArea.Bottom - this.Top;
		int visibleHeight = Math.Min(this.ClientSize.Height, screenBottom) - m_AppConfigurationDlg.Top;
		int hiddenHeight = m_AppConfigurationDlg.Height - visibleHeight;
		if (m_AppConfigurationDlg.Visible && hiddenHeight > 0 && visibleHeight > 0)
		{
			m_vScrollBar.SetBounds(m_AppConfigurationDlg.Right - m_vScrollBar.Width, m_AppConfigurationDlg.Top, m_vScrollBar.Width, visibleHeight);
			m_vScrollBar.LargeChange = visibleHeight;
			// Maximum 559 with LargeChange 400 lets Value reach 559-400+1 = 160, the hidden
			// height.
			m_vScrollBar.Maximum = hiddenHeight + visibleHeight - 1;
			m_vScrollBar.Visible = true;
			m_vScrollBar.BringToFront();
		}
		else
		{
			m_vScrollBar.Visible = false;
			m_vScrollBar.Value = 0;
			// Back to offset 0, so the dialog's controls return to their places.
			m_AppConfigurationDlg.AutoScrollPosition = new Point(0, 0);
		}
	} // end of OnLocationChanged()

	/***************************************************************************
	 * @brief    Snapshot Button Click event handler
	 *
	 * @details  saves the straightened board as an image file in the snapshot
	 *           folder (setting "SnapshotFolder", by default CaldaLio in the
	 *           user's pictures) and names the file in the status message
	 *
	 * @param    sender
	 * @param    args
	 *
	 * @return   void
	 *
	 ***************************************************************************/
	unsafe void onSnapShotButtonClick(object sender, EventArgs args)
	{
		string folder = AppModel.get().GetSetting("SnapshotFolder", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), "CaldaLio"));
		IntPtr location = Marshal.StringToHGlobalAnsi(folder);
		if (Module1.DirectoryExists((sbyte*)location) == 0)
		{
			Module1.CreateDirectory((sbyte*)location, null);
		}
		if (Module1.m_AppWhiteboard != null)
		{
			Module1.SetSnapshotLocation(Module1.m_AppWhiteboard, (sbyte*)location);
		}
		Marshal.FreeHGlobal(location);

		m_AppController.GetAppHelper().SaveSnapshot();
		string fileName = Module1.GetSnapshotName(Module1.m_AppWhiteboard);
		// An empty name from GetSnapshotName reports that nothing was saved.
		OnStartStatusUpdateMessage(fileName.Length > 0 ? "Snapshot saved: " + Path.Combine(folder, fileName) : "No whiteboard picture to save yet");
	} // end of onSnapShotButtonClick()
}
