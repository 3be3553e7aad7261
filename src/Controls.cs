/*
 * ControlEx wraps one button of three kinds: a standard push button, a FenlarioButton push button
 * or a toggle button. It loads the button's state images from the application's Resources folder
 * and swaps its background image as mouse events change its state. Clicks and mouse up/down are
 * forwarded to caller callbacks. A Create method must run before setEnabled, setTop, setVisible or
 * SetButtonImage, because those act on the field chosen by m_controlType without a null check.
 * AppUpdateProgressDlg is a form that closes with Cancel or OK depending on which button was
 * clicked.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using FenlarioUIComponents;



internal class ControlEx : IDisposable
{
    /// <summary>
    /// Images for each visual state. When no hover or disabled name is given, those fields refer to
    /// the same Image object as m_upImage.
    /// </summary>
    Image m_upImage;
    Image m_downImage;
    Image m_disabledImage;
    Image m_hoverImage;
    /// <summary>
    /// Current mouse state, used by the push kinds; toggle buttons ignore it and draw from
    /// m_Checked.
    /// </summary>
    ControlState m_state;
    /// <summary>
    /// Selects which of the three button fields setImage and the setters act on.
    /// </summary>
    ControlType m_controlType;

    Button m_pushButton;
    Button m_toggleButton;
    FenlarioButton m_fenlarioPushButton;
    MouseEventCallback m_mouseClickCallback;
    MouseUpDownEventCallback m_mouseUpCallback;
    MouseUpDownEventCallback m_mouseDownCallback;
    MouseEventCallback m_mouseEnterCallback;
    MouseEventCallback m_mouseLeaveCallback;

    /// <summary>
    /// Starts true in the constructor, so a new toggle button shows its down image until setChecked
    /// is called.
    /// </summary>
    bool m_Checked;
    bool m_hoverSupported;

    /// <summary>
    /// No separator is added after the application path. For example, "ok" becomes the app path
    /// followed by "Resources/ok.PNG".
    /// </summary>
    string imagePath(string imageName)
    {
        return (Module1.getAppPath() + "Resources/" + imageName) + ".PNG";
    }

    /// <summary>
    /// For push kinds with hover support, a disabled button gets the disabled image, otherwise the
    /// image for m_state. Without hover support, UP shows the up image and any other state, HOVER
    /// included, shows the down image. Toggle buttons show the down image when checked and the up
    /// image otherwise. Invalidate(true) followed by Update repaints the button and its children
    /// immediately.
    /// </summary>
    void setImage()
    {
        if (m_controlType == ControlType.PUSH_BUTTON)
        {
            if (m_pushButton != null)
            {
                if (m_hoverSupported)
                {
                    if (m_pushButton.Enabled == false)
                        m_pushButton.BackgroundImage = m_disabledImage;
                    else
                    {
                        switch (m_state)
                        {
                            case ControlState.UP: m_pushButton.BackgroundImage = m_upImage; break;
                            case ControlState.HOVER: m_pushButton.BackgroundImage = m_hoverImage; break;
                            case ControlState.DOWN: m_pushButton.BackgroundImage = m_downImage; break;
                        }
                    }
                }
                else
                {
                    m_pushButton.BackgroundImage = (m_state == ControlState.UP ? m_upImage : m_downImage);
                }
                m_pushButton.Invalidate(true);
                m_pushButton.Update();
            }
        }
        else if (m_controlType == ControlType.FENLARIO_BUTTON)
        {
            if (m_fenlarioPushButton != null)
            {
                if (m_hoverSupported)
                {
                    if (m_fenlarioPushButton.Enabled == false)
                        m_fenlarioPushButton.BackgroundImage = m_disabledImage;
                    else
                    {
                        switch (m_state)
                        {
                            case ControlState.UP: m_fenlarioPushButton.BackgroundImage = m_upImage; break;
                            case ControlState.HOVER: m_fenlarioPushButton.BackgroundImage = m_hoverImage; break;
                            case ControlState.DOWN: m_fenlarioPushButton.BackgroundImage = m_downImage; break;
                        }
                    }
                }
                else
                {
                    m_fenlarioPushButton.BackgroundImage = (m_state == ControlState.UP ? m_upImage : m_downImage);
                }
                m_fenlarioPushButton.Invalidate(true);
                m_fenlarioPushButton.Update();
            }
        }
        else if (m_controlType == ControlType.TOGGLE_BUTTON)
        {
            if (m_toggleButton != null)
            {
                m_toggleButton.BackgroundImage = (m_Checked == true ? m_downImage : m_upImage);
                m_toggleButton.Invalidate(true);
                m_toggleButton.Update();
            }
        }
    }

    public ControlEx()
    {
        m_upImage = null;
        m_downImage = null;
        m_disabledImage = null;
        m_hoverImage = null;
        m_state = ControlState.UP;
        m_controlType = ControlType.PUSH_BUTTON;

        m_pushButton = null;
        m_toggleButton = null;
        m_mouseClickCallback = null;
        m_mouseUpCallback = null;
        m_mouseDownCallback = null;
        m_mouseLeaveCallback = null;

        m_Checked = true;
        m_hoverSupported = true;

    }

    void Cleanup()
    {
        if (m_upImage != null)
        {
            m_upImage.Dispose();
            m_upImage = null;
        }

        if (m_downImage != null)
        {
            m_downImage.Dispose();
            m_downImage = null;
        }

        if (m_disabledImage != null)
        {
            m_disabledImage.Dispose();
            m_disabledImage = null;
        }

        if (m_hoverImage != null)
        {
            m_hoverImage.Dispose();
            m_hoverImage = null;
        }
    }

    /// <summary>
    /// Repaints at once; only the toggle kind's image depends on this value.
    /// </summary>
    public void setChecked(bool @checked)
    {
        m_Checked = @checked;
        setImage();
    }

    public bool getChecked()
    {
        return m_Checked;
    }

    /// <summary>
    /// Takes effect on the next mouse event or setImage call; nothing is repainted here.
    /// </summary>
    public void supportHover(bool hoverSupported)
    {
        m_hoverSupported = hoverSupported;

    }

    /// <summary>
    /// Changes only which field later calls use. No button is created, so pair it with the matching
    /// Create method.
    /// </summary>
    public void setControlType(ControlType ctrlType)
    {
        m_controlType = ctrlType;
    }

    public void setEnabled(bool enableButton)
    {
        if (m_controlType == ControlType.PUSH_BUTTON)
            m_pushButton.Enabled = enableButton;
        else if (m_controlType == ControlType.FENLARIO_BUTTON)
            m_fenlarioPushButton.Enabled = enableButton;
        else if (m_controlType == ControlType.TOGGLE_BUTTON)
            m_toggleButton.Enabled = enableButton;
        // Repaints so a push kind switches to or from its disabled image; the toggle image does
        // not depend on Enabled.
        setImage();
    }


    public void setTop(int top)
    {
        if (m_controlType == ControlType.PUSH_BUTTON)
            m_pushButton.Top = top;
        else if (m_controlType == ControlType.FENLARIO_BUTTON)
            m_fenlarioPushButton.Top = top;
        else if (m_controlType == ControlType.TOGGLE_BUTTON)
            m_toggleButton.Top = top;
    }


    public void setVisible(bool enableButton)
    {
        if (m_controlType == ControlType.PUSH_BUTTON)
            m_pushButton.Visible = enableButton;
        else if (m_controlType == ControlType.FENLARIO_BUTTON)
            m_fenlarioPushButton.Visible = enableButton;
        else if (m_controlType == ControlType.TOGGLE_BUTTON)
            m_toggleButton.Visible = enableButton;
    }


    /// <summary>
    /// Each image name must be non-null because its Length is read, and an empty name means no
    /// image. With an up image the button is flat, borderless and transparent, so only the
    /// stretched image shows. Mouse events go through this object's handlers. The button is added
    /// to the parent's Controls before it is stored and returned.
    /// </summary>
    public FenlarioButton CreateFenlarioPushButton(Control parent, ToolTip toolTip, int x, int y, int width, int height, string controlText, string toolTipText, string upImage, string downImage, string hoverImage, string disabledImage, MouseEventCallback mouseClickCallback, MouseUpDownEventCallback mouseUpCallback, MouseUpDownEventCallback mouseDownCallback)
    {
        // Hover and disabled fall back to the up image, which is itself null when upImage is
        // empty.
        m_upImage = upImage.Length > 0 ? Image.FromFile(imagePath(upImage)) : null;
        m_downImage = downImage.Length > 0 ? Image.FromFile(imagePath(downImage)) : null;
        if (hoverImage.Length > 0)
        {
            m_hoverImage = Image.FromFile(imagePath(hoverImage));
        }
        else
        {
            m_hoverImage = m_upImage;
        }
        if (disabledImage.Length > 0)
        {
            m_disabledImage = Image.FromFile(imagePath(disabledImage));
        }
        else
        {
            m_disabledImage = m_upImage;
        }

        m_state = ControlState.UP;
        m_controlType = ControlType.FENLARIO_BUTTON;
        m_mouseClickCallback = mouseClickCallback;
        m_mouseUpCallback = mouseUpCallback;
        m_mouseDownCallback = mouseDownCallback;

        FenlarioButton button = new FenlarioButton();

        // Added if condition to support text for fenlarioPushButton.
        if (upImage.Length > 0)
        {
            button.FlatStyle = FlatStyle.Flat;
            button.FlatAppearance.BorderSize = 0;
            button.FlatAppearance.BorderColor = AppUIControls.get().lightGrayColor;
            button.BackgroundImage = m_upImage;
            button.BackgroundImageLayout = ImageLayout.Stretch;
            button.BackColor = Color.Transparent;
            button.ForeColor = Color.Transparent;
            // Transparent mouse-over and mouse-down colours stop the flat style from painting its
            // own highlight over the state images.
            button.FlatAppearance.MouseOverBackColor = Color.Transparent;
            button.FlatAppearance.MouseDownBackColor = Color.Transparent;
            button.Text = "";
        }
        else
        {
            button.Text = controlText;
        }

        button.AutoSize = false;

        Point p = new Point(x, y);

        button.Location = p;

        Size s = new Size(width, height);

        button.Size = s;
        button.Enabled = true;
        button.TabStop = false;

        button.Click += new EventHandler(onMouseClick);
        button.MouseUp += new MouseEventHandler(onMouseUp);
        button.MouseDown += new MouseEventHandler(onMouseDown);
        button.MouseEnter += new EventHandler(onMouseEnter);
        button.MouseLeave += new EventHandler(onMouseLeave);

        // The tooltip is optional and is skipped when toolTip is null or toolTipText is empty.
        if (toolTip != null && toolTipText.Length > 0)
            toolTip.SetToolTip(button, toolTipText);
        parent.Controls.Add(button);

        m_fenlarioPushButton = button;

        return button;
    }

    /// <summary>
    /// Works like CreateFenlarioPushButton, but builds a standard Button and centres the image
    /// instead of stretching it.
    /// </summary>
    public Button CreatePushButton(Control parent, ToolTip toolTip, int x, int y, int width, int height, string controlText, string toolTipText, string upImage, string downImage, string hoverImage, string disabledImage, MouseEventCallback mouseClickCallback, MouseUpDownEventCallback mouseUpCallback, MouseUpDownEventCallback mouseDownCallback)
    {
        m_upImage = upImage.Length > 0 ? Image.FromFile(imagePath(upImage)) : null;
        m_downImage = downImage.Length > 0 ? Image.FromFile(imagePath(downImage)) : null;
        if (hoverImage.Length > 0)
        {
            m_hoverImage = Image.FromFile(imagePath(hoverImage));
        }
        else
        {
            m_hoverImage = m_upImage;
        }
        if (disabledImage.Length > 0)
        {
            m_disabledImage = Image.FromFile(imagePath(disabledImage));
        }
        else
        {
            m_disabledImage = m_upImage;
        }

        m_state = ControlState.UP;
        m_controlType = ControlType.PUSH_BUTTON;
        m_mouseClickCallback = mouseClickCallback;
        m_mouseUpCallback = mouseUpCallback;
        m_mouseDownCallback = mouseDownCallback;

        Button button = new Button();

        // Added if condition to support text for pushBotton.
        if (upImage.Length > 0)
        {
            button.FlatStyle = FlatStyle.Flat;
            button.FlatAppearance.BorderSize = 0;
            button.FlatAppearance.BorderColor = AppUIControls.get().lightGrayColor;
            button.BackgroundImage = m_upImage;
            button.BackgroundImageLayout = ImageLayout.Center;
            button.BackColor = Color.Transparent;
            button.ForeColor = Color.Transparent;
            button.FlatAppearance.MouseOverBackColor = Color.Transparent;
            button.FlatAppearance.MouseDownBackColor = Color.Transparent;
            button.Text = "";
        }
        else
        {
            button.Text = controlText;
        }

        button.AutoSize = false;

        Point p = new Point(x, y);

        button.Location = p;

        Size s = new Size(width, height);

        button.Size = s;
        button.Enabled = true;
        button.TabStop = false;

        button.Click += new EventHandler(onMouseClick);
        button.MouseUp += new MouseEventHandler(onMouseUp);
        button.MouseDown += new MouseEventHandler(onMouseDown);
        button.MouseEnter += new EventHandler(onMouseEnter);
        button.MouseLeave += new EventHandler(onMouseLeave);

        if (toolTip != null && toolTipText.Length > 0)
            toolTip.SetToolTip(button, toolTipText);
        parent.Controls.Add(button);

        m_pushButton = button;

        return button;
    }

    /// <summary>
    /// Loads only up and down images. The first picture follows m_Checked, so with its default of
    /// true the down image shows first. Unlike the push variants, toolTip must be non-null and the
    /// button joins the tab order. Mouse up, down, enter and leave are still wired, but setImage
    /// draws toggles from m_Checked alone, so those events do not change the picture.
    /// </summary>
    public Button CreateToggleButton(Control parent, ToolTip toolTip, int x, int y, int width, int height, string controlText, string toolTipText, string upImage, string downImage, MouseEventCallback mouseClickCallback)
    {
        m_upImage = upImage.Length > 0 ? Image.FromFile(imagePath(upImage)) : null;
        m_downImage = downImage.Length > 0 ? Image.FromFile(imagePath(downImage)) : null;

        m_state = ControlState.UP;
        m_controlType = ControlType.TOGGLE_BUTTON;
        m_mouseClickCallback = mouseClickCallback;

        Button button = new Button();

        // Added if condition to support text for toggleButton.
        if (upImage.Length > 0)
        {
            button.FlatStyle = FlatStyle.Flat;
            button.FlatAppearance.BorderSize = 0;
            // An alpha of 0 makes the flat border fully transparent.
            button.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(0, 255, 255, 255);
            button.BackgroundImage = (m_Checked == true ? m_downImage : m_upImage);
            button.BackgroundImageLayout = ImageLayout.Stretch;
            button.BackColor = Color.Transparent;
            button.ForeColor = Color.Transparent;
            button.Text = "";
        }
        else
        {
            button.Text = controlText;
        }

        button.AutoSize = false;

        Point p = new Point(x, y);

        button.Location = p;

        Size s = new Size(width, height);

        button.Size = s;
        button.Enabled = true;
        button.TabStop = true;

        button.Click += new EventHandler(onMouseClick);
        button.MouseUp += new MouseEventHandler(onMouseUp);
        button.MouseDown += new MouseEventHandler(onMouseDown);
        button.MouseEnter += new EventHandler(onMouseEnter);
        button.MouseLeave += new EventHandler(onMouseLeave);

        toolTip.SetToolTip(button, toolTipText);

        parent.Controls.Add(button);

        m_toggleButton = button;

        return button;
    }

    /// <summary>
    /// Returns null until CreatePushButton has run; the two getters below behave the same for their
    /// own Create methods.
    /// </summary>
    public Button GetPushButton()
    {
        return m_pushButton;
    }

    public Button GetFenlarioPushButton()
    {
        return m_fenlarioPushButton;
    }

    public Button GetToggleButton()
    {
        return m_toggleButton;
    }

    public void updateImage(string upImageName, string downImageName, string hoverImage, string disabledImage)
    {
        // The old images are disposed before reloading. Up and down are always loaded from file
        // with no empty-name fallback, while hover and disabled fall back to the new up image.
        Cleanup();
        m_upImage = Image.FromFile(imagePath(upImageName));
        m_downImage = Image.FromFile(imagePath(downImageName));
        if (hoverImage.Length > 0)
        {
            m_hoverImage = Image.FromFile(imagePath(hoverImage));
        }
        else
        {
            m_hoverImage = m_upImage;
        }
        if (disabledImage.Length > 0)
        {
            m_disabledImage = Image.FromFile(imagePath(disabledImage));
        }
        else
        {
            m_disabledImage = m_upImage;
        }

        setImage();
    }


    /// <summary>
    /// Draws the same way as the toggle branch of setImage but without checking the kind, so
    /// CreateToggleButton must have run.
    /// </summary>
    public void SetButtonImage()
    {
        m_toggleButton.BackgroundImage = (m_Checked == true ? m_downImage : m_upImage);
        m_toggleButton.Invalidate(true);
        m_toggleButton.Update();
    }


    /// <summary>
    /// A toggle flips m_Checked before the callback, so the callback reads the new value. Nothing
    /// is repainted here; the picture changes on the next setImage or SetButtonImage call.
    /// </summary>
    public void onMouseClick(object sender, EventArgs args)
    {
        if (m_controlType == ControlType.TOGGLE_BUTTON)
            m_Checked = !m_Checked;

        if (m_mouseClickCallback != null)
            m_mouseClickCallback(sender, args);
    }

    /// <summary>
    /// The new state is drawn before the caller's callback runs.
    /// </summary>
    public void onMouseDown(object sender, MouseEventArgs args)
    {
        m_state = ControlState.DOWN;

        setImage();

        if (m_mouseDownCallback != null)
            m_mouseDownCallback(sender, args);
    }

    public void onMouseUp(object sender, MouseEventArgs args)
    {
        m_state = ControlState.UP;

        setImage();

        if (m_mouseUpCallback != null)
            m_mouseUpCallback(sender, args);
    }

    /// <summary>
    /// Without hover support the state is left as it was, so the button keeps its current image.
    /// </summary>
    public void onMouseEnter(object sender, EventArgs args)
    {
        if (m_hoverSupported)
        {
            m_state = ControlState.HOVER;

            setImage();
        }
    }

    /// <summary>
    /// Always returns to UP, even without hover support, which also clears a DOWN state when the
    /// pointer leaves a pressed button.
    /// </summary>
    public void onMouseLeave(object sender, EventArgs args)
    {
        m_state = ControlState.UP;

        setImage();

        if (m_mouseLeaveCallback != null)
            m_mouseLeaveCallback(sender, args);
    }


    /// <summary>
    /// Only the loaded images are released; with disposing false nothing happens.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            Cleanup();
        }
    }

    /// <summary>
    /// The button controls are not disposed here; they are left to the parent they were added to.
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}




internal partial class AppUpdateProgressDlg : AppForm
{
    Button m_okBtn;
    ControlEx m_CancelButton;
    Button m_hCancelButton;

    ProgressBar m_progressBar;

    Label m_progressLabel;


    public AppUpdateProgressDlg()
        : base()
    {

        InitVars();
        InitUI();
    }

    /// <summary>
    /// Cleanup runs only when disposing, and the finally block still disposes the base form if
    /// Cleanup throws.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            try
            {
                Cleanup();
            }
            finally
            { base.Dispose(true); }
        }
        else
        {
            base.Dispose(false);
        }
    }

    protected void onBtnClick(object sender, EventArgs args)
    {
        // A click from the inner push button of m_CancelButton closes with Cancel; a click from
        // any other control closes with OK. m_CancelButton is read on every click, so it must
        // already hold a created push button.
        if (sender == m_CancelButton.GetPushButton())
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
        else
        {
            DialogResult = DialogResult.OK;
            Close();

        }
    }

    void InitVars()
    {
        m_okBtn = null;
        m_CancelButton = null;

        m_progressBar = null;
        m_progressLabel = null;
    }

    void Cleanup()
    {

    }

}
