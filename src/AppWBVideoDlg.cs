using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using OmniDeviceApp;
using FenlarioUIComponents;


public partial class AppWBVideoDlg : AppForm
{		
	/// <summary>
	/// StdCall signature for a callback passed to native code; the argument types must match the
	/// native callback exactly.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.StdCall)]
	delegate void OnAutoUpdateNotificationDelegate (uint updateNotificationType, uint dwParam ); 

	protected delegate void onStartStatusUpdateMessageDelegate (string message);
	
	delegate void autoUpdateNotificationDelegate (uint updateNotificationType, uint dwParam );

	// window messages
	const int WM_CREATE            = 0x0001;
	const int WM_MOVE              = 0x0003;
	const int WM_CLOSE             = 0x0010;
	const int WM_WINDOWPOSCHANGING = 0x0046;
	const int WM_WINDOWPOSCHANGED  = 0x0047;
	const int WM_SYSCOMMAND        = 0x0112;
	const int WM_TIMER             = 0x0113;
	const int WM_POWERBROADCAST    = 0x0218;
	const int SC_MAXIMIZE          = 0xF030;

	// timer ids
	const int SET_TIMER_ID_STATUS_UPDATE_CONTROL        = 1;
	/// <summary>
	/// These ids come back as wParam of WM_TIMER and are dispatched in WndProc, so they must stay
	/// distinct; a timer fires only on the window it was set on.
	/// </summary>
	const int SET_TIMER_ID_AUTO_UPDATE_PROGRESS_CONTROL = 2;
	const int SET_TIMER_ID_WBUICONTROLS_UPDATE          = 3;

	// internal members
	public AppController    	m_AppController;
	public AppView			m_AppView;

	/// <summary>
	/// One shared instance; get() uses its arguments only on the call that creates it.
	/// </summary>
	public static AppWBVideoDlg m_Instance = null;

	protected VScrollBar 		 	m_vScrollBar;
	/// <summary>
	/// A delegate marshalled to a native function pointer is only callable while the delegate
	/// object is reachable, so it is kept in a field alongside the pointer.
	/// </summary>
	OnAutoUpdateNotificationDelegate m_onAutoUpdateNotificationDelegate;
	IntPtr                      	 m_onAutoUpdateNotificationPtr;
	
	PictureBox		m_ConfigurationPictureCtrl;
	Label    		m_StatusTextBoxButton;
	Image    		m_ConfigurationImage;
	Image    		m_WizardImage;
	ControlEx		m_ConfigurationButton;
	ControlEx		m_SnapShotButton;
	FenlarioButton		m_ConfigurationButtonHandle;
	FenlarioButton		m_SnapShotButtonHandle;
	PictureBox 		m_BackgroundNoCameraPictureCtrl;
	PictureBox 		m_BackgroundPictureCtrl;
	PictureBox 		m_pictureCtrl;

	AppConfigurationDlg     m_AppConfigurationDlg;
	AppUpdateProgressDlg    m_AppUpdateProgressDlg;

	unsafe AppAutoUpdate    *m_AutoUpdate;

	unsafe HWND__   *m_hWnd;
	bool    		m_wndCreated;
	bool   	        m_isClosed;
	bool			m_whiteboardResetup;
	bool			m_isFirstFrameReceived;

	bool			m_IsShowingUpdateDialog;

	bool   	        m_connectionStatus;

	uint			m_statusUpdateCloseTimer;

	unsafe HDC__    *m_hDCMemBmp;
	unsafe HDC__    *m_hDCPictureBox;

	uint  			m_NumBitmapBits;
	uint			m_ControlsUpdateTimerID;
	bool			m_IsWindowMoving;
	bool			m_IsWindowOutOfScreen;
	bool 			m_isHidingControls;
	
	// external interface members
	public AppWBVideoDlg (AppView parent, AppController appController)
	{
		// If InitVars, InitUI or initAutoUpdate throws, the finally disposes the half-built form
		// and the exception still propagates. It calls base.Dispose directly, so Cleanup does not
		// run for a partly built object.
		bool  bInitialized = false;
		try
		{		
			m_AppController = appController;
			m_AppView = parent;
			
			// InitVars reads m_AppController, so the controller must be assigned first. InitVars
			// must also run before InitUI, because it nulls the control fields that InitUI fills.
			InitVars();
			InitUI();
			initAutoUpdate();
			
			bInitialized = true;
		}
		finally
		{
			if (!bInitialized)
			{
				base.Dispose(true);
			}
		}
    }

	void ReleaseResources ()
	{
		Cleanup();
	} // end of ReleaseResources()

	/// <summary>
	/// The native DCs are released only on an explicit Dispose or on WM_CLOSE; the finalizer path
	/// skips ReleaseResources. The finally still disposes the base form if Cleanup throws.
	/// </summary>
	protected override void Dispose (bool disposing)
	{
		if (disposing)
		{
			try
			{
				ReleaseResources();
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
	} // end of Dispose()

	/// <summary>
	/// Later calls return the existing instance and ignore both arguments.
	/// </summary>
	public static AppWBVideoDlg get (AppView parent, AppController appController) 
	{
		if( m_Instance == null ) {
			m_Instance = new AppWBVideoDlg (parent, appController);
		}		
		return( m_Instance );
	}
	
	/***************************************************************************
	 * @brief    Add Controller
	 *
	 * @details  Add Controller
	 *
	 * @param    
	 *
	 * @return   
	 *
	 ***************************************************************************/
   	public void AddListner (AppController appController)
	{
		m_AppController = appController;
	} // end of AddListner()

	/***************************************************************************
	 * @brief    Is Closed
	 *
	 * @details  Check if the window is closed 
	 *
	 * @param    
	 *
	 * @return   
	 *
	 ***************************************************************************/
	public bool IsClosed()
	{
		return m_isClosed;
	} // end of IsClosed()

	/***************************************************************************
	 * @brief    OnPostConfigurationClosed
	 *
	 * @details  Configuration call back when Configuration dialog is closed
	 *
	 * @param    
	 *
	 * @return   
	 *
	 ***************************************************************************/
   	public void OnPostConfigurationClosed (bool isWindowRefresh)
	{
		m_isHidingControls = true;

		// hide the black background
		m_BackgroundNoCameraPictureCtrl.Visible = false;

		// enable the configuration button
		m_ConfigurationButton.setVisible(true);
        m_SnapShotButton.setVisible(true);

		m_isHidingControls = false;
	} // end of OnPostConfigurationClosed()



	/***************************************************************************
	 * @brief    OnWhiteboardResetup
	 *
	 * @details  Event call back when Whiteboard Resetup button is pressed
	 *
	 * @param    
	 *
	 * @return   
	 *
	 ***************************************************************************/
	public void OnWhiteboardResetup ()
	{
		// Set this before Close: WM_CLOSE runs OnCloseWindow, which reads the flag to choose
		// between ShowWhiteboardReSetup and OnPostWhiteboardClose.
		m_whiteboardResetup = true;
		this.Visible = false;   // make it invisible in order to prevent the flicker
		this.Close();
	} // end of OnWhiteboardResetup()
	
	/***************************************************************************
	 * @brief    ShowDlg
	 *
	 * @details  show Whiteboard dialog 
	 *
	 * @param    
	 *
	 * @return   
	 *
	 ***************************************************************************/
	public void ShowDlg ()
	{
		// The message is posted before Show. If m_hWnd is still null at this point, no close timer
		// is set, and the label stays until it is clicked or replaced.
		OnStartStatusUpdateMessage("Whiteboard is getting prepared");
		this.Show();
	} // end of ShowDlg()
	
	/***************************************************************************
	 * @brief    RefreshVideoControls
	 *
	 * @details  Refresh Video 
	 *
	 * @param    
	 *
	 * @return   
	 *
	 ***************************************************************************/
	public void RefreshVideoControls (bool enable)
	{
		unsafe
		{
			// Only the latest state is recorded here; the UI change happens in
			// RefreshVideoControlsInternal on the next timer tick, on the window's thread. Calls
			// with false at 0 ms and true at 100 ms give one refresh at about 300 ms, using true.
			m_connectionStatus = enable;
			// A timer is armed only when none is pending; RefreshVideoControlsInternal clears the
			// id when it fires, so the next call can arm a new one. If this window has no handle
			// yet, the application window's handle is used.
			if (m_ControlsUpdateTimerID == 0)
			{
				if (m_hWnd == null)
				{
					m_hWnd = AppModel.get().GetAppHWND();
				}	
				m_ControlsUpdateTimerID = Module1.SetTimer(m_hWnd, SET_TIMER_ID_WBUICONTROLS_UPDATE, 300, 0);
			}
		}
	} // end of RefreshVideoControls()

	/***************************************************************************
	 * @brief    WndProc
	 *
	 * @details  override default WndProc function to handle windows message
	 *
	 * @param    
	 *
	 * @return   void
	 *
	 ***************************************************************************/
	protected override void WndProc(ref Message m)
	{
		switch (m.Msg)
		{
		case WM_CREATE:
			{
				// Let the base create the handle first, so the HWND is live before it is stored
				// for SetTimer/KillTimer and registered as the active window.
				base.WndProc(ref m);
				unsafe
				{
					m_hWnd = (HWND__*)m.HWnd.ToPointer();
					AppModel.get().SetAppActiveHWND((uint)m.HWnd.ToInt32());
					OnCreateWindow();
				}
			}
			break;
		case WM_MOVE:
			{
				m_IsWindowMoving = false;
				base.WndProc(ref m);
			}
			break;
		case WM_WINDOWPOSCHANGING:
			{
				// Moving is true from WM_WINDOWPOSCHANGING until the following WM_WINDOWPOSCHANGED
				// or WM_MOVE.
				m_IsWindowMoving = true;
				base.WndProc(ref m);
			}
			break;
		case WM_WINDOWPOSCHANGED:
			{
				m_IsWindowMoving = false;
				base.WndProc(ref m);
			}
			break;
		case WM_CLOSE:
			{
				unsafe
				{
					// This runs before the base handler, so the DCs are released and the view is
					// notified while the window handle still exists.
					OnCloseWindow();
					base.WndProc(ref m);
				}
			}
			break;
		case WM_TIMER:
			{
				// wParam carries the id passed to SetTimer; ids that are not listed fall through
				// to the base handler only.
				int nTimerID = (int)m.WParam;
				switch (nTimerID)
				{
				case SET_TIMER_ID_STATUS_UPDATE_CONTROL:
					{
                            OnCloseStatusUpdateMessage();
                       	} // end of the case block
					break;
				case SET_TIMER_ID_AUTO_UPDATE_PROGRESS_CONTROL:
                    {
                        UpdateAppDownloadProgress();
                	}
					break;
				case SET_TIMER_ID_WBUICONTROLS_UPDATE:
                    {
                        RefreshVideoControlsInternal(m_connectionStatus);
                	}
					break;
				default:
					break;
				}
				// Every WM_TIMER message, handled or not, is also passed to the base handler.
				base.WndProc(ref m);
			} // end of the case block
			break;
        case WM_POWERBROADCAST:
            unsafe
            {
                m_AppController.HandlePowerStateChange((uint)m.WParam.ToInt32(), m.LParam.ToInt32());
                base.WndProc(ref m);
            }
            break;
		// Windows uses the low four bits of wParam internally, so they are masked off before the
		// compare. SC_MAXIMIZE is swallowed without calling base, so the window never maximizes
		// from the caption button or the system menu.
		case WM_SYSCOMMAND:
			{
				// the window cannot be maximized
				if ((m.WParam.ToInt32() & 0xFFF0) != SC_MAXIMIZE)
				{
					base.WndProc(ref m);
				}
			}
			break;
		default:
			{
				base.WndProc(ref m);
			}
			break;
		}			
    } // end of WndProc
	
	/***************************************************************************
	 * @brief    OnAutoUpdateNotification
	 *
	 * @details  Call from Auto update to dispatch notifications
	 *
	 * @param    
	 *
	 * @return   void
	 *
	 ***************************************************************************/
	public void OnAutoUpdateNotification (uint updateNotificationType, uint dwParam)
	{
		if (InvokeRequired)
		{
            // Invoke is synchronous: the calling thread waits until the UI thread has run
            // processAutoUpdateNotification.
            autoUpdateNotificationDelegate d = new autoUpdateNotificationDelegate(processAutoUpdateNotification);
            Invoke( d, new object[] {updateNotificationType, dwParam});				
		}
		else
		{
			processAutoUpdateNotification(updateNotificationType, dwParam);
		}
	} // end of OnAutoUpdateNotification()

	/// <summary>
	/// The incoming notification type is ignored; this always dispatches UpgradePrompt with the
	/// given dwParam.
	/// </summary>
	public void OnAutoUpdateDownloadAvailable (uint updateNotificationType, uint dwParam)
	{
		if (InvokeRequired)
		{
            autoUpdateNotificationDelegate d = new autoUpdateNotificationDelegate(processAutoUpdateNotification);
            Invoke(d, new object[] {(uint)Lib.AppAutoUpdate_Notification.kAutoUpdate_Notification_UpgradePrompt, dwParam});				
		}
		else
		{
            processAutoUpdateNotification((uint)Lib.AppAutoUpdate_Notification.kAutoUpdate_Notification_UpgradePrompt, dwParam);
		}
	} // end of OnAutoUpdateDownloadAvailable()

	/***************************************************************************
	 * @brief    setAutoUpdatePtr
	 *
	 * @details  set autoupdate pointer
	 *
	 * @param    
	 *
	 * @return   void
	 *
	 ***************************************************************************/
	unsafe public void setAutoUpdatePtr(AppAutoUpdate *autoUpdatePtr)
	{
		// The native object is not owned here: cleanupAutoUpdate frees nothing, so the caller must
		// keep it valid for as long as this dialog may use it.
		m_AutoUpdate = autoUpdatePtr;
	} // end of setAutoUpdatePtr()
	
	// internal members

	/***************************************************************************
	 * @brief    Scroll on scroll bar event handler
	 *
	 * @details  Handles the vertical scroll bar display for short display devices
	 *
	 * @param    sender
	 * @param    args
	 *
	 * @return   void
	 *
	 ***************************************************************************/
	protected void onVScroll (object sender, ScrollEventArgs args) 
	{
		if (m_AppConfigurationDlg != null)
		{
			// The scroll bar value maps directly to the panel's vertical offset; a value of 120
			// shows the panel scrolled 120 px down.
			Point point = new Point(0, m_vScrollBar.Value);
			m_AppConfigurationDlg.AutoScrollPosition = point;
			// DoEvents pumps pending messages so the panel repaints while the thumb is dragged.
			// Handlers can re-enter during this call.
			Application.DoEvents();
		}
	} // end of onVScroll()
	
	/***************************************************************************
     * @brief    PictureControl MouseClick event handler
     *
     * @details  handles closing Control panel when clicking on the video preview
     *
     * @param    sender
     * @param    args
     *
     * @return   void
     *
     ***************************************************************************/
    protected void onPictureCtrlMouseClick (object sender, MouseEventArgs args)
    {        
		// Clicking the video closes the configuration panel, restores both buttons and dismisses
		// any status message. m_AppConfigurationDlg is created in InitUI before clicks can arrive.
		m_isHidingControls = true;
        if (m_AppConfigurationDlg.Visible)
        {
            m_AppConfigurationDlg.Visible = false;
            m_ConfigurationButton.setVisible(true);
            m_SnapShotButton.setVisible(true);
        }

		if (m_StatusTextBoxButton.Visible)
		{
			m_StatusTextBoxButton.Visible = false;
		}
		m_isHidingControls = false;
    } // end of onPictureCtrlMouseClick()

	/***************************************************************************
	 * @brief    StatusTextButton Click event handler
	 *
	 * @details  closes the status text window when the user clicks on it
	 *
	 * @param    sender
	 * @param    args
	 *
	 * @return   void
	 *
	 ***************************************************************************/
	protected void onStatusTextButtonClick (object sender, EventArgs args)
	{
		m_StatusTextBoxButton.Visible = false;
	} // end of onStatusTextButtonClick()

	/***************************************************************************
	 * @brief    Settings Button Click event handler
	 *
	 * @details  open the configuration dialog
	 *
	 * @param    sender
	 * @param    args
	 *
	 * @return   void
	 *
	 ***************************************************************************/
	protected void onSettingsButtonClick (object sender, EventArgs args)
	{
		m_isHidingControls = true;
		// The buttons are hidden while the panel is open, because the panel is stacked above them
		// and they return only in OnPostConfigurationClosed or on a video click.
		m_ConfigurationButton.setVisible(false);
        m_SnapShotButton.setVisible(false);

        m_AppConfigurationDlg.UpdateBrightnessAndContrastValues(true, false);
		// The panel is sized to the background picture so that it covers the whole video area
		// below the 32 px top offset.
		m_AppConfigurationDlg.Height = m_BackgroundPictureCtrl.Height;
		m_AppConfigurationDlg.Visible = true;
		m_isHidingControls = false;
	} // end of onSettingsButtonClick()

	/***************************************************************************
     * @brief    InitVars
     *
     * @details  initialize private variables
     *
     * @param    
     *
     * @return   void
     *
     ***************************************************************************/
    unsafe void InitVars()
    {
		m_hWnd = null;
		m_wndCreated = false;
		m_isClosed = false;
		m_IsWindowMoving = false;
		m_IsWindowOutOfScreen = false;
		m_whiteboardResetup = false;
		m_isFirstFrameReceived = false;
		m_IsShowingUpdateDialog = false;
		m_statusUpdateCloseTimer = 0;
		m_hDCMemBmp = null;
		m_hDCPictureBox = null;
		m_NumBitmapBits = 8;
		m_ControlsUpdateTimerID = 0;

		// The initial connection state comes from the controller, so RefreshVideoControls later
		// only needs to report changes.
		m_connectionStatus = m_AppController.IsCameraConnected();
		m_isHidingControls = false;

		m_AppConfigurationDlg = null;
		m_AppUpdateProgressDlg = null;

		m_AutoUpdate = null;

        m_ConfigurationPictureCtrl = null;
		m_StatusTextBoxButton = null;
		m_ConfigurationImage = null;
		m_WizardImage = null;
		m_ConfigurationButton = null;
		m_SnapShotButton = null;
		m_ConfigurationButtonHandle = null;
		m_SnapShotButtonHandle = null;
		m_BackgroundPictureCtrl = null;
		m_pictureCtrl = null;
		m_BackgroundNoCameraPictureCtrl = null;
    } // end of InitVars()
	
	/***************************************************************************
	 * @brief    Cleanup
	 *
	 * @details  destory all objects
	 *
	 * @param    
	 *
	 * @return   void
	 *
	 ***************************************************************************/
	unsafe void Cleanup()
	{
		cleanupAutoUpdate();

		// OnCloseWindow may already have deleted these; each pointer is nulled after DeleteDC, so
		// a second pass skips it.
		if (m_hDCMemBmp != null)
		{
			Module1.DeleteDC(m_hDCMemBmp);
			m_hDCMemBmp = null;
		}
		
		if (m_hDCPictureBox != null)
		{
			Module1.DeleteDC(m_hDCPictureBox);
			m_hDCPictureBox = null;
		}		
	}

 	/***************************************************************************
	 * @brief    InitUI
	 *
	 * @details  initialize AppDlg controls
	 *
	 * @param     
	 *
	 * @return   void
	 *
	 ***************************************************************************/
	void InitUI()
	{
		this.SuspendLayout();
		this.AutoSize = false;
		this.LostFocus += new EventHandler(onLostFocus);
		
        // create controls
        Label label;
        FenlarioButton configButtonHandle,exitButtonHandle;

		// Image.FromFile throws if the file is missing, and the constructor then disposes the
		// form. GDI+ keeps the file locked while the Image is alive.
		m_WizardImage = Image.FromFile(Module1.getAppPath() + "Resources/no_camera_background" + ".PNG");
		// The background sits at y 32 and is one pixel wider than the image; the no-camera overlay
		// below uses the same geometry.
		m_BackgroundPictureCtrl = AppUIControls.get().AddPictureControl(this,0,32,m_WizardImage.Width + 1, m_WizardImage.Height, AnchorStyles.None, null,false);
		m_BackgroundPictureCtrl.Visible = true;
		m_BackgroundPictureCtrl.BackColor = AppUIControls.get().darkGrayColor;

		// add black background  picture control
		m_BackgroundNoCameraPictureCtrl = AppUIControls.get().AddPictureControl(this,0,32,m_WizardImage.Width + 1, m_WizardImage.Height, AnchorStyles.None, null,false);
		m_BackgroundNoCameraPictureCtrl.Visible = true;
		m_BackgroundNoCameraPictureCtrl.BackColor = AppUIControls.get().darkGrayColor;
		m_BackgroundNoCameraPictureCtrl.Image = m_WizardImage;

		// Hidden at start; RefreshVideoControlsInternal shows it when the camera is disconnected.
		m_BackgroundNoCameraPictureCtrl.Visible = false;

		// The video control is a child of the background at its origin, capped at the image size
		// so the layout cannot stretch it.
		m_pictureCtrl = AppUIControls.get().AddPictureControl(m_BackgroundPictureCtrl,0,0,m_WizardImage.Width,
			                                                          m_WizardImage.Height,AnchorStyles.None,null,false);
		m_pictureCtrl.Visible = true;
		m_pictureCtrl.BackColor = AppUIControls.get().darkGrayColor;
		m_pictureCtrl.MaximumSize = new Size(m_WizardImage.Width,m_WizardImage.Height);
		m_pictureCtrl.MouseClick+= new MouseEventHandler(onPictureCtrlMouseClick);

		// add button controls
		string defaultObjectName = "CONFIGURATION_BUTTON";

		string tooltip = "Configuration";

		m_ConfigurationButton = new ControlEx();

		// 56x56 at (10,42), which is 10 px inside the 32 px top offset. The object name is used as
		// both the up and the down image; with no disabled image given, the disabled image falls
		// back to the up image.
		configButtonHandle = m_ConfigurationButton.CreateFenlarioPushButton(this, AppUIControls.get()._toolTip, 10, 42, 56, 56, tooltip, tooltip, defaultObjectName, defaultObjectName,
								 "configuration_button_hover", "", onSettingsButtonClick, null, null);

		m_ConfigurationButtonHandle = configButtonHandle;
		configButtonHandle.BringToFront();

		m_SnapShotButton = new ControlEx();
		
		defaultObjectName = "SNAPSHOT_BUTTON";
		tooltip = "Whiteboard Snapshot";
		// The x position depends on m_pictureCtrl, which must already exist. A 640 px wide picture
		// gives x 577, so the button's right edge sits at 633, 7 px in from the edge.
		exitButtonHandle = m_SnapShotButton.CreateFenlarioPushButton(this,AppUIControls.get()._toolTip, (m_pictureCtrl.Width - 63), 42, 56, 56, tooltip, tooltip, defaultObjectName, defaultObjectName,
								 "snapshot_button_hover", "", onSnapShotButtonClick, null, null);

		m_SnapShotButtonHandle = exitButtonHandle;
		exitButtonHandle.BringToFront();
		
		// add configuration dialog control
		m_AppConfigurationDlg = new AppConfigurationDlg(this, m_AppController); 
		// The panel shares the background's top (y 32). It is added after the buttons and brought
		// to front, so it covers them when visible.
		Point point = new Point(0, 32);
		m_AppConfigurationDlg.Location = point;
		m_AppConfigurationDlg.Anchor = AnchorStyles.Top | AnchorStyles.Left;
		this.Controls.Add(m_AppConfigurationDlg);
		m_AppConfigurationDlg.BringToFront();

		// The full-width 40 px status strip is brought to front last, so it lies above the buttons
		// and the panel.
		label = AppUIControls.get().AddLabelControl(this,0,32,m_pictureCtrl.Width,40,"",ContentAlignment.MiddleCenter, 
				AppUIControls.get()._GN_Regular_Font_Medium, AppUIControls.get().greenColor, AppUIControls.get().pureWhiteColor, onStatusTextButtonClick,false, true, true);
		m_StatusTextBoxButton = label;
		label.BringToFront();
		m_StatusTextBoxButton.Visible = false;

		// setup callback functions
		this.LocationChanged += new EventHandler(OnLocationChanged);
		this.ResumeLayout();
		this.PerformLayout();
	} // end of InitUI()

	/***************************************************************************
     * @brief    OnCloseWindow
     *
     * @details  closes Video application window
     *
     * @param    
     *
     * @return   void
     *
     ***************************************************************************/
    unsafe void OnCloseWindow()
    {
		// These fields are reset so that a window shown again starts from a clean frame and move
		// state.
		m_isClosed = true;
		m_IsWindowMoving = false;
		m_IsWindowOutOfScreen = false;
		m_isFirstFrameReceived = false;

		if (m_hDCMemBmp != null)
		{
			Module1.DeleteDC(m_hDCMemBmp);
			m_hDCMemBmp = null;
		}
		
		if (m_hDCPictureBox != null)
		{
			Module1.DeleteDC(m_hDCPictureBox);
			m_hDCPictureBox = null;
		}
	
        // Set by OnWhiteboardResetup before Close; this decides which follow-up the view shows.
        if (m_whiteboardResetup)
        {
            if (m_AppView != null)
            {
                m_AppView.ShowWhiteboardReSetup ();		
            }
        }
        else
        {
            if (m_AppView != null)
            {
				m_AppView.OnPostWhiteboardClose();
            }
        }
    } // end of OnCloseWindow()

	/***************************************************************************
	 * @brief    OnStartStatusUpdateMessage
	 *
	 * @details  Start a status message scroll
	 *
	 * @param    message
	 *
	 * @return   
	 *
	 ***************************************************************************/
	void OnStartStatusUpdateMessage(string message)
	{
		if (InvokeRequired)
		{
			onStartStatusUpdateMessageDelegate d = new onStartStatusUpdateMessageDelegate(OnStartStatusUpdateMessageInternal);
			Invoke(d, new object[] { message });

		}
		else
		{
			OnStartStatusUpdateMessageInternal(message);
		}
	} // end of OnStartStatusUpdateMessage()


	/***************************************************************************
	 * @brief    OnCloseStatusUpdateMessage
	 *
	 * @details  close status udpate message
	 *
	 * @param    
	 *
	 * @return   
	 *
	 ***************************************************************************/
	void OnCloseStatusUpdateMessage()
	{
        // The timer is killed first, so a pending tick cannot hide a message shown afterwards.
        CloseStatusUpdateTimer();
        m_StatusTextBoxButton.Visible = false;
	} // end of OnCloseStatusUpdateMessage()

	/***************************************************************************
	 * @brief    StartStatusUpdateTimer
	 *
	 * @details  start the status update close timer
	 *
	 * @param    
	 *
	 * @return   void
	 *
	 ***************************************************************************/
	unsafe void StartStatusUpdateTimer()
	{
		if (m_hWnd != null)
		{
			// Win32 timers repeat until killed; the tick handler calls CloseStatusUpdateTimer,
			// which makes this a single hide after about 4 s.
			m_statusUpdateCloseTimer = Module1.SetTimer(m_hWnd, SET_TIMER_ID_STATUS_UPDATE_CONTROL, 4000, 0);
		}
	} // end of StartStatusUpdateTimer()

	/***************************************************************************
	 * @brief    CloseStatusUpdateTimer
	 *
	 * @details  kill the status update timer
	 *
	 * @param    
	 *
	 * @return   void
	 *
	 ***************************************************************************/
	unsafe void CloseStatusUpdateTimer()
	{
				
		if (m_hWnd != null)
		{
			UInt32 tempTimer = m_statusUpdateCloseTimer;
			if (tempTimer != 0)
			{
				Module1.KillTimer(m_hWnd, tempTimer);
				m_statusUpdateCloseTimer = 0;
			}
		}
	} // end of CloseStatusUpdateTimer()

	/***************************************************************************
	 * @brief    OnStartStatusUpdateMessageInternal
	 *
	 * @details  internal implementation of start status message
	 *
	 * @param    message
	 *
	 * @return   
	 *
	 ***************************************************************************/
	void OnStartStatusUpdateMessageInternal(string message)
	{
		// if there is an existing status messege display, close it first
		OnCloseStatusUpdateMessage();
		
		// show the status message
		m_StatusTextBoxButton.Text = message;
		// Each new message restarts the 4 s period: message A at 0 s and B at 3 s leaves B visible
		// until about 7 s.
		m_StatusTextBoxButton.Visible = true;
		
		// schedule a close timer
		StartStatusUpdateTimer();	
	} // end of OnStartStatusUpdateMessageInternal()
	
	/***************************************************************************
	 * @brief    CloseConfigurationDialog
	 *
	 * @details  close the configuration dialog
	 *
	 * @param    
	 *
	 * @return   void
	 *
	 ***************************************************************************/
	void CloseConfigurationDialog()
	{
		// This acts only when the panel is open, so OnPostConfigurationClosed does not re-show
		// buttons unless the panel was showing.
		if (m_AppConfigurationDlg != null && m_AppConfigurationDlg.Visible)
		{
			m_AppConfigurationDlg.Visible = false;
			OnPostConfigurationClosed(true);
		}

	} // end of CloseConfigurationDialog()

	/***************************************************************************
	 * @brief    RefreshVideoControlsInternal
	 *
	 * @details  Refresh Controls 
	 *
	 * @param    
	 *
	 * @return   
	 *
	 ***************************************************************************/
	unsafe void RefreshVideoControlsInternal(bool enable)
	{
		// The timer is killed on its first tick, so it behaves as one-shot, and the id is cleared
		// so RefreshVideoControls can arm it again.
		if (m_ControlsUpdateTimerID != 0)
		{
			Module1.KillTimer(m_hWnd, m_ControlsUpdateTimerID);
			m_ControlsUpdateTimerID = 0;
		}
		
		if (enable)
		{
			// Show the video
			m_BackgroundNoCameraPictureCtrl.Visible = false;
			m_pictureCtrl.BringToFront();
			UpdateBrightnessContrastSliders();
		}
		else
		{
			// close configuration dialog
			CloseConfigurationDialog();
			
			// show camera not avaialble prompt
			m_BackgroundNoCameraPictureCtrl.Visible = true;
			// BringToFront puts the overlay above all its siblings on the form, including both
			// buttons and the status label.
			m_BackgroundNoCameraPictureCtrl.BringToFront();
		}
	} // end of RefreshVideoControlsInternal()

	/***************************************************************************
	 * @brief    UpdateBrightnessContrastSliders
	 *
	 * @details  update brightness and contrast sliders with current values
	 *
	 * @param    
	 *
	 * @return   void
	 *
	 ***************************************************************************/
	void UpdateBrightnessContrastSliders ()
	{
		if (m_AppConfigurationDlg != null && m_AppConfigurationDlg.Visible)
        {
            m_AppConfigurationDlg.UpdateBrightnessContrastSliders();
        }
	} // end of UpdateBrightnessContrastSliders()
	
	/***************************************************************************
	 * @brief    initAutoUpdate
	 *
	 * @details  enable auto update
	 *
	 * @param    
	 *
	 * @return   bool
	 *
	 ***************************************************************************/
	bool	initAutoUpdate()
	{		
		return true;

	} // end of initAutoUpdate()

	/***************************************************************************
	 * @brief    UpdateApplication
	 *
	 * @details  check for application update
	 *
	 * @param    
	 *
	 * @return   void
	 *
	 ***************************************************************************/
	unsafe bool	UpdateApplication()
	{
		if(m_AutoUpdate != null)
		{
			// The download starts before the progress timer is set; progress is polled every 300
			// ms through WM_TIMER on hWnd.
			Module1.gdAutoUpdate_startDownload(m_AutoUpdate);
		
			HWND__* hWnd = m_hWnd;
			
			if(hWnd == null)
			{
				hWnd = AppModel.get().GetAppHWND();
			}
			
			uint downloadTimer = Module1.SetTimer(hWnd, SET_TIMER_ID_AUTO_UPDATE_PROGRESS_CONTROL, 300, 0);
			
			if (m_AppUpdateProgressDlg != null)
			{
				// A previous progress dialog is told to finish (final flag true) before it is
				// replaced.
				m_AppUpdateProgressDlg.UpdateProgress(0, 0, 0, true);
			}
			
			m_AppUpdateProgressDlg = null;
			AppUpdateProgressDlg  progressDlg = new AppUpdateProgressDlg();
			m_AppUpdateProgressDlg = progressDlg;
			// ShowDialog blocks but pumps messages, so timer ticks and update notifications are
			// still handled here. A Complete notification sets OK first; Abort only calls Close,
			// which on a modal form leaves the result as Cancel and so takes this path.
			if (progressDlg.ShowDialog() == DialogResult.Cancel)
			{
				// kill the timer
				Module1.KillTimer(hWnd, downloadTimer);
				 
				// cancelling, so cleanup the turds
				Module1.gdAutoUpdate_cancelDownload(m_AutoUpdate);
				 
				// setting this to nil in case there was no update available
				m_AppUpdateProgressDlg = null;
				return true;
			}
			
			// On the non-cancel path the timer must still be stopped, or progress polling would
			// continue against a null dialog.
			Module1.KillTimer(hWnd, downloadTimer);

			m_AppUpdateProgressDlg = null;
		}

		return true;

	} // end of UpdateApplication()

	/***************************************************************************
	 * @brief    cleanupAutoUpdate
	 *
	 * @details  clean auto update object
	 *
	 * @param    
	 *
	 * @return   void
	 *
	 ***************************************************************************/
	void	cleanupAutoUpdate()
	{
	} // end of cleanupAutoUpdate()
	
	/***************************************************************************
     * @brief    UpdateAppDownloadProgress
     *
     * @details  update the download progress
     *
     * @param    
     *
     * @return   void
     *
     ***************************************************************************/
    unsafe void UpdateAppDownloadProgress()
    {
        if (m_AppUpdateProgressDlg != null)
        {	
            if (m_AutoUpdate != null)
            {
				// The native byte counts and speed are cast to int for the dialog.
				m_AppUpdateProgressDlg.UpdateProgress((int)Module1.gdAutoUpdate_getBytesTotal(m_AutoUpdate), (int)Module1.gdAutoUpdate_getBytesReceived(m_AutoUpdate), (int)Module1.gdAutoUpdate_getDownloadSpeed(m_AutoUpdate), false);
            }
        }
    } // end of UpdateAppDownloadProgress()

	/***************************************************************************
	 * @brief    processAutoUpdateNotification
	 *
	 * @details  process the auto update notifications
	 *
	 * @param    
	 *
	 * @return   void
	 *
	 ***************************************************************************/
	void processAutoUpdateNotification(uint updateNotificationType, uint dwParam)
    {
		// Notification types other than these three are ignored.
		if (updateNotificationType == (uint)Lib.AppAutoUpdate_Notification.kAutoUpdate_Notification_UpgradePrompt)
		{
			UpdateApplicationIcons();
		}
		else if (updateNotificationType == 
		                   (uint)Lib.AppAutoUpdate_Notification.kAutoUpdate_Notification_Complete)
		{
			if (m_AppUpdateProgressDlg != null)
			{         
				// a finished download: closing the dialog is not a cancel
				m_AppUpdateProgressDlg.DialogResult = DialogResult.OK;
				// The modal loop in UpdateApplication ends only after this handler returns.
				m_AppUpdateProgressDlg.Close();
			}
			// LaunchInstaller runs before ShowDialog in UpdateApplication has returned and before
			// the progress timer is killed.
			LaunchInstaller();
		}
		else if (updateNotificationType == (uint)Lib.AppAutoUpdate_Notification.kAutoUpdate_Notification_Abort)
		{
			if (m_AppUpdateProgressDlg != null)
			{
				// No DialogResult is set here, so the modal dialog closes as Cancel and
				// UpdateApplication cancels the native download.
				m_AppUpdateProgressDlg.Close();
			}
		}
    } // end of processAutoUpdateNotification


}// end of AppWBVideoDlg
