/*
 * Builds a custom title bar on a WinForms form and drags the window by hand. It adds minimize,
 * maximize and close push buttons, a logo picture and a title label. Mouse-down on the form, logo
 * or label records a grab offset. Mouse-move then moves the form while the drag flag is set, and
 * mouse-up or mouse-leave clears the flag. A posted WM_USER+1 message restores and activates the
 * form, and disposal frees the logo image loaded from disk.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

public partial class AppForm : System.Windows.Forms.Form
{
    /// <summary>
    /// Title-bar button wrappers, created in InitFormControls; each exposes its WinForms control
    /// through GetPushButton.
    /// </summary>
    ControlEx m_MinimizeButton;
    ControlEx m_MaximizeButton;
    ControlEx m_CloseButton;

    PictureBox m_LogoButton;
    Label m_ApplicationNameLabel;
    /// <summary>
    /// Loaded from a file and owned by this form, so Cleanup disposes it; the picture control only
    /// borrows it.
    /// </summary>
    Image m_LogoImage;

    /// <summary>
    /// Drag state shared by the mouse handlers: set on mouse-down, cleared on mouse-up or
    /// mouse-leave.
    /// </summary>
    private bool m_isDragging;
    private Point m_MouseDragStartPoint;

    public AppForm()
    {
        // Create controls accessory
        try
        {
            // InitVars runs first so every field starts null or false before any control is built.
            InitVars();
            InitUI();
        }
        catch
        {
            // If setup throws partway, any logo image already loaded and the base form's resources
            // are released before the original exception is rethrown unchanged.
            Dispose(true);
            throw;
        }
    }

    protected override CreateParams CreateParams
    {
        get {
            CreateParams cp = base.CreateParams;
            cp.Style &= ~0x02000000;  // disable WS_CLIPCHILDREN
            return cp;
        }
    }

    /// <summary>
    /// Expects a pointer to a zero-terminated byte string, which the string(sbyte*) constructor
    /// decodes with the system's default ANSI code page.
    /// </summary>
    public unsafe void setTitle(SByte* title)
    {
        string titleString = new string((sbyte*)title);

        var titleLabel = m_ApplicationNameLabel; 
        // Before the UI is built the label is null, so the title is dropped rather than stored.
        if (titleLabel != null)
        {
            titleLabel.Text = titleString;
        }
    }

    private void InitVars()
    {
        m_MinimizeButton = null;
        m_MaximizeButton = null;
        m_CloseButton = null;

        m_LogoButton = null;
        m_ApplicationNameLabel = null;
        m_LogoImage = null;

        m_isDragging = false;
        m_MouseDragStartPoint = new System.Drawing.Point(0,0);
    }

    private void Cleanup()
    {
        var logoImage = m_LogoImage;
        if (logoImage != null) {
            logoImage.Dispose();
            m_LogoImage = null;
        }
    }

    private void InitFormControls()
    {
        this.DoubleClick += new EventHandler(this.onDoubleClick);
        this.MouseDown += new MouseEventHandler(this.onMouseDown);
        this.MouseUp += new MouseEventHandler(this.onMouseUp);
        this.MouseMove += new MouseEventHandler(this.onMouseMove);
        this.MouseLeave += new EventHandler(this.onMouseLeave);

        m_CloseButton = new ControlEx();
        string closeNormalResourceName = "form_close_button";
        string closeDisabledResourceName = "";
        // The three buttons sit 38 px apart at x 971, 933 and 895, each 28x28 at y 1. Their
        // Top|Right anchor keeps that distance from the right edge when the form resizes.
        m_CloseButton.CreatePushButton(this, null, 971, 1, 28, 28, "Close", closeDisabledResourceName, closeNormalResourceName, closeNormalResourceName, "form_close_button_hover", closeDisabledResourceName, new MouseEventCallback(onCloseButtonClick), null, null);
        m_CloseButton.GetPushButton().Anchor = (AnchorStyles.Top | AnchorStyles.Right);
        m_CloseButton.GetPushButton().BackColor = AppUIControls.get().darkGrayColor;
        m_CloseButton.GetPushButton().BringToFront();

        m_MaximizeButton = new ControlEx();
        string maxButtonResourceName = "form_maximize_button";
        m_MaximizeButton.CreatePushButton(this, null, 933, 1, 28, 28, "Maximize", "", maxButtonResourceName, maxButtonResourceName, "form_maximize_button_hover", "form_maximize_button_disabled", new MouseEventCallback(onMaximizeButtonClick), null, null);
        m_MaximizeButton.GetPushButton().Anchor = (AnchorStyles.Top | AnchorStyles.Right);
        m_MaximizeButton.GetPushButton().BackColor = AppUIControls.get().darkGrayColor;
        // The button is turned off both on the WinForms control and through the wrapper's own
        // setEnabled.
        m_MaximizeButton.GetPushButton().Enabled = false;
        m_MaximizeButton.GetPushButton().BringToFront();
        m_MaximizeButton.setEnabled(false);

        m_MinimizeButton = new ControlEx();
        string minimizeNormalResourceName = "";
        string minimizeHoverResourceName = "form_minimize_button";
        string minimizeDisabledResourceName = "";
        m_MinimizeButton.CreatePushButton(this, null, 895, 1, 28, 28, "Minimize", minimizeNormalResourceName, minimizeHoverResourceName, minimizeHoverResourceName, "form_minimize_button_hover", minimizeDisabledResourceName, new MouseEventCallback(onMinimizeButtonClick), null, null);
        m_MinimizeButton.GetPushButton().Anchor = (AnchorStyles.Top | AnchorStyles.Right);
        m_MinimizeButton.GetPushButton().BackColor = AppUIControls.get().darkGrayColor;
        m_MinimizeButton.GetPushButton().BringToFront();

        // The path is the application path with the resource name appended, so getAppPath must end
        // in a separator.
        m_LogoImage = System.Drawing.Image.FromFile(AppGlobals.getAppPath()+"Resources/form_logo.PNG");
        // The picture control is sized to the image's own width and height, so the logo is not
        // scaled.
        m_LogoButton = AppUIControls.get().AddPictureControl(this, 16, 10, m_LogoImage.Width, m_LogoImage.Height, AnchorStyles.None, null, true);
        m_LogoButton.Image = m_LogoImage;
        m_LogoButton.BackColor = Color.Transparent;
        m_LogoButton.ForeColor = Color.Transparent;
        // The logo and the label forward their mouse events to the form's drag handlers, so the
        // window can be dragged by them too.
        m_LogoButton.MouseDown += new MouseEventHandler(this.onMouseDown);
        m_LogoButton.MouseUp += new MouseEventHandler(this.onMouseUp);
        m_LogoButton.MouseMove += new MouseEventHandler(this.onMouseMove);
        m_LogoButton.MouseLeave += new EventHandler(this.onMouseLeave);
        m_LogoButton.BringToFront();

        m_ApplicationNameLabel = AppUIControls.get().AddLabelControl(this, 36, 8, 200, 20, "CaldaLio", ContentAlignment.TopLeft, AppUIControls.get()._GN_Regular_Font_Default, AppUIControls.get().darkGrayColor, AppUIControls.get().pureWhiteColor, null, true, true, true);
        m_ApplicationNameLabel.MouseDown += new MouseEventHandler(this.onMouseDown);
        m_ApplicationNameLabel.MouseUp += new MouseEventHandler(this.onMouseUp);
        m_ApplicationNameLabel.MouseMove += new MouseEventHandler(this.onMouseMove);
        m_ApplicationNameLabel.MouseLeave += new EventHandler(this.onMouseLeave);
        m_ApplicationNameLabel.BringToFront();
    }

    protected void onMouseUp(object sender, MouseEventArgs args)
    {
        m_isDragging = false;
    }

    protected void onMouseDown(object sender, MouseEventArgs args)
    {
        m_isDragging = true;
        // The grab offset is stored in the coordinates of the control that raised the event.
        m_MouseDragStartPoint = new Point(args.X, args.Y);
    }

    protected void onMouseMove(object sender, MouseEventArgs args)
    {
        if (m_isDragging)
        {
            // New location = cursor screen position minus grab offset. For example, grabbed at
            // (40,10) with the cursor now at screen (500,300), the form moves to (460,290).
            System.Drawing.Point newPoint = new
            Point((this.PointToScreen(args.Location).X - m_MouseDragStartPoint.X), (this.PointToScreen(args.Location).Y - m_MouseDragStartPoint.Y));

            Location = newPoint;
        }
    }

    protected void onMouseLeave(object sender, EventArgs args)
    {
        m_isDragging = false;
    }

    protected void onDoubleClick(object sender, EventArgs args)
    {
        // A double-click only toggles maximize when the form's MaximizeBox property is true.
        if (this.MaximizeBox) {
            onMaximizeButtonClick(sender, args);
        }
    }

    protected void onMaximizeButtonClick(object sender, EventArgs args)
    {
        // Only Normal goes to Maximized. Maximized or Minimized both return to Normal.
        if((this.WindowState).ToString() == "Normal")
        {
            this.WindowState = FormWindowState.Maximized;
        }
        else
        {
            this.WindowState = FormWindowState.Normal;
        }
    }

    protected void onMinimizeButtonClick(object sender, EventArgs args)
    {
        this.WindowState = FormWindowState.Minimized;
    }

    protected void onCloseButtonClick(object sender, EventArgs args)
    {
        this.Close();
    }

    // WM_WHITEBOARD_ACTIVATE, posted by a second start: the window comes forward
    protected override void WndProc(ref Message m)
    {
        if (m.Msg == /*WM_WHITEBOARD_ACTIVATE*/0x0400 + 1)
        {
            // Show brings back a hidden form, Normal undoes a minimize, and Activate gives it
            // focus. Any other message goes to the base handler.
            this.Show();
            this.WindowState = FormWindowState.Normal;
            this.Activate();
        }
        else
        {
            base.WndProc(ref m);
        }
    }

    protected override void Dispose(bool disposing)
    {
        // Only managed cleanup runs here, because the logo image is a managed object.
        if (disposing)
        {
            Cleanup();
        }

        base.Dispose(disposing);
    }
}
