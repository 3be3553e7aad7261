/*
 * Builds one shared set of fonts, colors, a tooltip and a slider thumb image on the first call to
 * get(). Factory methods each create a WinForms control, style it from their arguments, attach the
 * given handler and add it to the parent. The two slider factories also create a value label
 * beside the control. That label is styled from the shared instance and handed back through a ref
 * parameter so the caller can keep it in sync.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

public class AppUIControls : IDisposable
{
    /// <summary>
    /// Created lazily by get() and reused on every later call.
    /// </summary>
    static AppUIControls m_Instance = null;

    public ToolTip _toolTip;

    public Font _GN_Regular_Font_Small;
    public Font _GN_Regular_Font_Default;
    public Font _GN_Regular_Font_Medium;
    public Font _GN_Regular_Font_Custom;
    public Font _GN_Regular_Font_Big;
    public Font _GN_Light_Font_Heading;

    public Color pureWhiteColor;
    public Color whiteColor;
    public Color blackColor;
    public Color greenColor;
    public Color yellowColor;
    public Color lightGrayColor;
    public Color darkGrayColor;
    public Color darkGrayColor_2;
    public Color darkGrayColor_3;
    public Color darkGrayColor_4;
    public Color darkGrayColor_5;
    public Color lavenderGray;

    public Image m_ThumbImage;

    public AppUIControls()
    {
        _toolTip = AddToolTip();

        // Sizes are in points, from 9 for small text up to 32 for the light heading font.
        _GN_Regular_Font_Small = new Font("GN Elliot", 9.0f, FontStyle.Regular);
        _GN_Regular_Font_Default = new Font("GN Elliot", 10.0f, FontStyle.Regular);
        _GN_Regular_Font_Medium = new Font("GN Elliot", 11.0f, FontStyle.Regular);
        _GN_Regular_Font_Custom = new Font("GN Elliot", 14.0f, FontStyle.Regular);
        _GN_Regular_Font_Big = new Font("GN Elliot", 15.0f, FontStyle.Regular);
        _GN_Light_Font_Heading = new Font("GN Elliot Light", 32.0f, FontStyle.Regular);

        // The three-argument FromArgb gives an opaque color. The four-argument form takes alpha
        // first, so whiteColor and blackColor at alpha 0x99 (153 of 255, about 60%) are partly
        // transparent, while the colors with 0xFF alpha are opaque.
        pureWhiteColor = Color.FromArgb((int)(0xFF), (int)(0xFF), (int)(0xFF));
        whiteColor = Color.FromArgb((int)(0x99), (int)(0xF4), (int)(0xF4), (int)(0xF4));
        blackColor = Color.FromArgb((int)(0x99), (int)(0x0), (int)(0x0), (int)(0x0));
        greenColor = Color.FromArgb((int)(0x29), (int)(0xBD), (int)(0x29));
        yellowColor = Color.FromArgb((int)(0xFF), (int)(0xFF), (int)(0xDA), (int)(0x33));
        lightGrayColor = Color.FromArgb((int)(0xFF), (int)(0xA6), (int)(0xA9), (int)(0xAC));
        darkGrayColor = Color.FromArgb((int)(0xFF), (int)(0x31), (int)(0x39), (int)(0x40));
        darkGrayColor_2 = Color.FromArgb((int)(0xFF), (int)(0x3D), (int)(0x45), (int)(0x4C));
        darkGrayColor_3 = Color.FromArgb((int)(0x23), (int)(0x2D), (int)(0x35));
        darkGrayColor_4 = Color.FromArgb((int)(0x43), (int)(0x4F), (int)(0x58));
        darkGrayColor_5 = Color.FromArgb((int)(0xFF), (int)(0x5E), (int)(0x65), (int)(0x6A));
        lavenderGray = Color.FromArgb((int)(0xC8), (int)(0xCD), (int)(0xD1));

        // Loaded once and assigned to every slider built by AddFenlarioSlider. If the file is
        // missing, Image.FromFile throws, so the constructor and get() throw too.
        m_ThumbImage = System.Drawing.Image.FromFile(imagePath("thumb"));
    }

    /// <summary>
    /// The factory methods below call get() for shared styling, so they use the shared instance
    /// even when called on another instance.
    /// </summary>
    public static AppUIControls get()
    {
        if (m_Instance == null) {
            m_Instance = new AppUIControls();
        }

        return m_Instance;
    }

    /// <summary>
    /// Subscribing a null evtHandler leaves Click with no handler. The slider factories rely on
    /// this when they create their value labels.
    /// </summary>
    public Label AddLabelControl(Control parent, int x, int y, int width, int height, String controlText, ContentAlignment contentAlignment, Font controlFont ,Color backColor, Color foreColor, EventHandler evtHandler, bool autoSize, bool enabled, bool readOnly) {
        Label label = new Label();

        label.AutoSize = autoSize;

        label.Location = new Point(x, y);
        label.Size = new Size(width, height);

        // A fixed-size label cannot shrink below width by height. An autosized label grows with
        // its text, but the MaximumSize below still limits it to that box.
        if (!(autoSize))
        {
            label.MinimumSize = new Size(width, height);
        }

        label.MaximumSize = new Size(width, height);

        label.Text = controlText;
        label.Font = controlFont;
        label.BackColor = backColor;
        label.ForeColor = foreColor;
        label.BorderStyle = BorderStyle.None;
        label.TextAlign = contentAlignment;
        label.Enabled = enabled;
        label.TabStop = false;
        label.Click += evtHandler;

        parent.Controls.Add(label);

        return label;
    }

    /// <summary>
    /// The handler is attached after Text is set, so the initial text does not raise TextChanged,
    /// while later edits and code assignments do.
    /// </summary>
    public TextBox AddTextBoxControl(Control parent, int x, int y, int width, int height, String controlText, HorizontalAlignment horizontalAlignment, Font controlFont, Color backColor, Color foreColor, EventHandler evtHandler, bool autoSize, bool wordWrap, bool readOnly)
    {
        TextBox textBox = new TextBox();

        textBox.BorderStyle = BorderStyle.FixedSingle;
        textBox.AutoSize = autoSize;
        textBox.Location = new Point(x, y);
        textBox.Size = new Size(width, height);
        textBox.Text = controlText;
        textBox.TextAlign = horizontalAlignment;
        // The box is always enabled, and readOnly alone decides whether the user can edit it.
        textBox.Enabled = true;
        textBox.TabStop = false;
        textBox.MaxLength = 65535;
        textBox.ReadOnly = readOnly;
        // wordWrap also switches Multiline, since a single-line TextBox does not wrap.
        textBox.Multiline = wordWrap;
        textBox.WordWrap = wordWrap;
        textBox.BackColor = backColor;
        textBox.ForeColor = foreColor;
        textBox.Font = controlFont;
        textBox.TextChanged += evtHandler;

        parent.Controls.Add(textBox);

        return textBox;
    }

    public PictureBox AddPictureControl(Control parent, int x, int y, int width, int height, AnchorStyles anchorStyle, EventHandler evtHandler, bool autoSize)
    {
        PictureBox pictureBox = new PictureBox();
        pictureBox.Parent = parent;
        pictureBox.BorderStyle = BorderStyle.None;
        pictureBox.AutoSize = autoSize;
        pictureBox.Click += evtHandler;
        pictureBox.Location = new Point(x,y);
        pictureBox.Width = width;
        pictureBox.Height = height;

        // With None, the default top-left Anchor is kept.
        if (anchorStyle != AnchorStyles.None)
        {
            pictureBox.Anchor = anchorStyle;
        }

        parent.Controls.Add(pictureBox);

        return pictureBox;
    }

    public ProgressBar AddProgressBar(Control parent, int x, int y, int width, int height, Color backColor, Color foreColor, int initialValue, bool autoSize)
    {
        ProgressBar progressBar = new ProgressBar();
        progressBar.Parent = parent;
        progressBar.AutoSize = autoSize;
        progressBar.Location = new Point(x,y);
        progressBar.Size = new Size(width, height);
        progressBar.MinimumSize = new Size(width,height);
        progressBar.Width = width;
        progressBar.Height = height;
        progressBar.BackColor = backColor;
        progressBar.ForeColor = foreColor;
        // Value must lie within Minimum and Maximum, which stay at their defaults of 0 and 100. An
        // initialValue such as 150 throws ArgumentOutOfRangeException.
        progressBar.Value = initialValue;

        parent.Controls.Add(progressBar);

        return progressBar;
    }

    public TrackBar AddTrackbarControl(Control parent, int x, int y, int minVal, int maxVal, int defaultVal, String controlName, String controlText, ContentAlignment contentAlignment, Font controlFont , Color backColor, Color foreColor, EventHandler evtHandler, ref Label ctrlValueLabel) {
        TrackBar trackBar = new TrackBar();

        trackBar.AutoSize = false;
        // The bar is fixed at 150 by 25 pixels, and width and height are not taken from the
        // caller.
        trackBar.Size = new Size(150, 25);
        trackBar.Location = new Point(x, y);
        trackBar.BackColor = backColor;
        trackBar.ForeColor = foreColor;

        trackBar.Orientation = Orientation.Horizontal;
        trackBar.TickFrequency = 10;
        trackBar.TickStyle = TickStyle.None;

        trackBar.Name = controlName;
        // The range is set before Value, so defaultVal is checked against minVal..maxVal, and a
        // default outside it throws.
        trackBar.Minimum = minVal;
        trackBar.Maximum = maxVal;

        trackBar.Enabled = true;
        trackBar.TabStop = true;
        trackBar.Value = defaultVal;
        trackBar.Scroll += evtHandler;

        // The label sits at x + 170, a 20 pixel gap after the 150 pixel bar, and one pixel lower.
        // It shows defaultVal as its starting text.
        Label vButton = AddLabelControl(parent, x + 170, y + 1, 55, 20, defaultVal.ToString(), ContentAlignment.MiddleLeft, get()._GN_Regular_Font_Default, get().darkGrayColor_3, get().lightGrayColor, null, true, true, true);
        vButton.BringToFront();
        // Handed back through ref. This method never updates the label, so the caller must write
        // new values into it, for example from its Scroll handler.
        ctrlValueLabel = vButton;

        parent.Controls.Add(trackBar);
        parent.Controls.Add(vButton);

        return trackBar;
    }

    /// <summary>
    /// Uses the same layout and value label as AddTrackbarControl, but builds a ColorSlider whose
    /// range and value are decimals and whose handler listens to ValueChanged.
    /// </summary>
    public FenlarioUIComponents.ColorSlider AddFenlarioSlider(Control parent, int x, int y, int minVal, int maxVal, int defaultVal, String controlName, String controlText, ContentAlignment contentAlignment, Font controlFont , Color backColor, Color foreColor, EventHandler evtHandler, ref Label ctrlValueLabel) {

        FenlarioUIComponents.ColorSlider colorSlider = new FenlarioUIComponents.ColorSlider();
        colorSlider.AutoSize = false;
        colorSlider.Size = new Size(150, 25);
        colorSlider.Location = new Point(x, y);
        colorSlider.BackColor = backColor;
        colorSlider.ForeColor = foreColor;

        colorSlider.BarInnerColor = Color.FromArgb((int)(0x3D), (int)(0x4F), (int)(0x42));
        colorSlider.BarPenColorBottom = Color.FromArgb((int)(0x57), (int)(0x5E), (int)(0x6E));
        colorSlider.BarPenColorTop = Color.FromArgb((int)(0x37), (int)(0x3C), (int)(0x4A));
        colorSlider.BorderRoundRectSize = new Size(8, 8);
        colorSlider.ElapsedInnerColor = Color.Yellow;
        colorSlider.ElapsedPenColorBottom = Color.Yellow;
        colorSlider.ElapsedPenColorTop = Color.Yellow;
        colorSlider.Font = controlFont;
        colorSlider.ThumbImage = get().m_ThumbImage;

        colorSlider.Orientation = Orientation.Horizontal;

        colorSlider.Name = controlName;
        colorSlider.Minimum = (decimal)minVal;
        colorSlider.Maximum = (decimal)maxVal;

        colorSlider.Enabled = true;
        colorSlider.TabStop = true;
        colorSlider.Value = (decimal)defaultVal;
        // Subscribed after Value is set, so assigning the default does not call evtHandler.
        colorSlider.ValueChanged += evtHandler;

        Label vButton = AddLabelControl(parent, x + 170, y + 1, 55, 20, defaultVal.ToString(), ContentAlignment.MiddleLeft, get()._GN_Regular_Font_Default, get().darkGrayColor_3, get().lightGrayColor, null, true, true, true);
        vButton.BringToFront();
        ctrlValueLabel = vButton;

        parent.Controls.Add(colorSlider);
        parent.Controls.Add(vButton);

        return colorSlider;
    }

    public FenlarioUIComponents.FenlarioToggleCheckBox AddToggleCheckBox(Control parent, int x, int y, int width, int height, String controlName, String controlText, EventHandler evtHandler)
    {
        FenlarioUIComponents.FenlarioToggleCheckBox fenlarioCheckBox = new FenlarioUIComponents.FenlarioToggleCheckBox();
        fenlarioCheckBox.Location = new System.Drawing.Point(x, y);
        fenlarioCheckBox.BackColor = darkGrayColor_3;
        fenlarioCheckBox.Name = controlName;
        fenlarioCheckBox.Padding = new System.Windows.Forms.Padding(5);
        fenlarioCheckBox.Size = new System.Drawing.Size(width, height);
        fenlarioCheckBox.Text = controlText;
        fenlarioCheckBox.UseVisualStyleBackColor = true;
        fenlarioCheckBox.CheckedChanged += evtHandler;

        parent.Controls.Add(fenlarioCheckBox);

        // Brought to front after being added so it draws above any overlapping sibling.
        fenlarioCheckBox.BringToFront();

        return fenlarioCheckBox;
    }

    private ToolTip AddToolTip()
    {
        ToolTip toolTip = new ToolTip();
        // Tooltips appear with no delay, stay for 5000 ms, and show even when the owning form is
        // not active.
        toolTip.AutoPopDelay = 5000;
        toolTip.InitialDelay = 0;
        toolTip.ReshowDelay = 0;
        toolTip.ShowAlways = true;

        return toolTip;
    }

    private String imagePath(String imageName)
    {
        // Concatenates with no separator added, so getAppPath must end in one. For "thumb", this
        // gives the app path followed by Resources/thumb.PNG.
        return AppGlobals.getAppPath()+"Resources/" + imageName + ".PNG";
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            Cleanup();
        }
    }

    private void Cleanup() {
    }

    public void Dispose()
    {
        // Runs the disposing path, then tells the garbage collector that this object needs no
        // finalization.
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
