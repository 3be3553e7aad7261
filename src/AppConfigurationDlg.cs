using System;
using System.Drawing;
using System.Windows.Forms;

using FenlarioUIComponents;


// The configuration dialog of the whiteboard view: the camera's brightness and contrast,
// the board's brightness and contrast enhancements and the whiteboard re-setup.
public class AppConfigurationDlg : ScrollableControl
{
	// the sliders' camera properties
	const int PROPERTY_BRIGHTNESS = 0;
	/// <summary>
	/// The two ids index m_Sliders and m_ValueLabels and are passed to Module1 as property ids, so
	/// they must stay 0 and 1, in this order.
	/// </summary>
	const int PROPERTY_CONTRAST   = 1;

	AppWBVideoDlg           m_Parent;
	AppController           m_AppController;

	ColorSlider[]           m_Sliders;
	Label[]                 m_ValueLabels;
	FenlarioToggleCheckBox  m_BrightnessEnhancementToggle;
	FenlarioToggleCheckBox  m_ContrastEnhancementToggle;
	FenlarioButton          m_WhiteboardResetupButton;

	/// <summary>
	/// Set while UpdateBrightnessAndContrastValues changes the sliders, so that
	/// onSliderValueChanged does not write those changes back to the camera.
	/// </summary>
	bool                    m_isUpdatingSliders;
	int                     m_scrollOffset;

	public AppConfigurationDlg (AppWBVideoDlg parent, AppController appController)
	{
		m_Parent = parent;
		m_AppController = appController;

		InitVars();
		InitUI();
	}

	/***************************************************************************
	 * @brief    AutoScrollPosition
	 *
	 * @details  scrolled by the view's scroll bar: the controls move up by the
	 *           position
	 *
	 ***************************************************************************/
	public new Point AutoScrollPosition
	{
		// Returned negated, as ScrollableControl reports it; the setter takes the offset as a
		// positive Y.
		get
		{
			return new Point(0, -m_scrollOffset);
		}
		set
		{
			// Each control moves by the difference to the last offset, so the layout keeps its
			// shape. From 0 to 100 the controls move up 100; back to 40 they move down 60.
			foreach (Control control in this.Controls)
			{
				control.Top -= value.Y - m_scrollOffset;
			}
			m_scrollOffset = value.Y;
		}
	} // end of AutoScrollPosition

	/***************************************************************************
	 * @brief    UpdateBrightnessAndContrastValues
	 *
	 * @details  reads the sliders from the camera and/or writes them to it;
	 *           without a device manager the sliders keep their values
	 *
	 * @param    readFromCamera
	 * @param    writeToCamera
	 *
	 * @return   void
	 *
	 ***************************************************************************/
	public unsafe void UpdateBrightnessAndContrastValues (bool readFromCamera, bool writeToCamera)
	{
		AppDeviceManager* deviceManager = m_AppController.GetDeviceManager();
		m_isUpdatingSliders = true;
		for (int property = PROPERTY_BRIGHTNESS; property <= PROPERTY_CONTRAST; property++)
		{
			int currentVal, minVal, maxVal, defaultVal;
			// A failed read leaves the slider's range and value as they are. With writeToCamera
			// the slider's value is still written.
			if (deviceManager != null && readFromCamera &&
				Module1.GetDeviceProperty(deviceManager, property, &currentVal, &minVal, &maxVal, &defaultVal))
			{
				// The range is set before the value so that the camera's value falls inside it.
				m_Sliders[property].Minimum = minVal;
				m_Sliders[property].Maximum = maxVal;
				m_Sliders[property].Value = currentVal;
			}
			if (deviceManager != null && writeToCamera)
			{
				Module1.SetDeviceProperty(deviceManager, property, (int)m_Sliders[property].Value);
			}
			// The label follows the slider on every path, also without a device manager.
			m_ValueLabels[property].Text = m_Sliders[property].Value.ToString();
		}
		m_isUpdatingSliders = false;
	} // end of UpdateBrightnessAndContrastValues()

	/***************************************************************************
	 * @brief    UpdateBrightnessContrastSliders
	 *
	 * @details  update brightness and contrast sliders with the camera's values
	 *
	 * @param    
	 *
	 * @return   void
	 *
	 ***************************************************************************/
	public void UpdateBrightnessContrastSliders ()
	{
		UpdateBrightnessAndContrastValues(true, false);
	} // end of UpdateBrightnessContrastSliders()

	/***************************************************************************
	 * @brief    Slider ValueChanged event handler
	 *
	 * @details  the camera takes the sliders' values
	 *
	 ***************************************************************************/
	void onSliderValueChanged (object sender, EventArgs args)
	{
		if (!m_isUpdatingSliders)
		{
			UpdateBrightnessAndContrastValues(false, true);
		}
	} // end of onSliderValueChanged()

	/***************************************************************************
	 * @brief    Enhancement toggles CheckedChanged event handler
	 *
	 * @details  the engine's brightness and contrast enhancements on or off
	 *
	 ***************************************************************************/
	void onEnhancementToggleChanged (object sender, EventArgs args)
	{
		// Any other sender is taken as the contrast toggle.
		if (sender == m_BrightnessEnhancementToggle)
		{
			m_AppController.GetAppHelper().SetBrightnessEnhancement(m_BrightnessEnhancementToggle.Checked);
		}
		else
		{
			m_AppController.GetAppHelper().SetContrastEnhancement(m_ContrastEnhancementToggle.Checked);
		}
	} // end of onEnhancementToggleChanged()

	/***************************************************************************
	 * @brief    Whiteboard Re-Setup Button Click event handler
	 *
	 * @details  the view closes and the whiteboard setup opens again
	 *
	 ***************************************************************************/
	void onWhiteboardResetupButtonClick (object sender, EventArgs args)
	{
		m_Parent.OnWhiteboardResetup();
	} // end of onWhiteboardResetupButtonClick()

	/***************************************************************************
	 * @brief    InitVars
	 *
	 * @details  initialize private variables
	 *
	 ***************************************************************************/
	void InitVars ()
	{
		// One entry for each property id from PROPERTY_BRIGHTNESS to PROPERTY_CONTRAST.
		m_Sliders = new ColorSlider[2];
		m_ValueLabels = new Label[2];
		m_BrightnessEnhancementToggle = null;
		m_ContrastEnhancementToggle = null;
		m_WhiteboardResetupButton = null;
		m_isUpdatingSliders = false;
		m_scrollOffset = 0;
	} // end of InitVars()

	/***************************************************************************
	 * @brief    InitUI
	 *
	 * @details  initialize the dialog's controls
	 *
	 ***************************************************************************/
	unsafe void InitUI ()
	{
		AppUIControls controls = AppUIControls.get();
		this.SuspendLayout();
		this.Size = new Size(320, 560);
		this.BackColor = controls.darkGrayColor_3;
		this.ForeColor = controls.pureWhiteColor;
		this.Font = controls._GN_Regular_Font_Default;
		// Starts hidden. The view listens to VisibleChanged to place its scroll bar.
		this.Visible = false;

		// camera brightness and contrast, their values beside them
		string[] names = { "Brightness", "Contrast" };
		for (int property = PROPERTY_BRIGHTNESS; property <= PROPERTY_CONTRAST; property++)
		{
			int currentVal, minVal, maxVal, defaultVal;
			// The starting range and value come from GetPropertyRange without a device manager. A
			// successful camera read in UpdateBrightnessAndContrastValues replaces them.
			Module1.GetPropertyRange(null, property, &currentVal, &minVal, &maxVal, &defaultVal);
			// Rows are 70 apart: label at 20 and slider at 45, then 90 and 115.
			controls.AddLabelControl(this, 20, 20 + property * 70, 200, 20, names[property], ContentAlignment.MiddleLeft,
				controls._GN_Regular_Font_Medium, controls.darkGrayColor_3, controls.pureWhiteColor, null, false, true, true);
			// The value label comes back through the ref argument. It is the label that
			// UpdateBrightnessAndContrastValues writes.
			m_Sliders[property] = controls.AddFenlarioSlider(this, 20, 45 + property * 70, minVal, maxVal, currentVal, names[property], names[property], ContentAlignment.MiddleLeft,
				controls._GN_Regular_Font_Default, controls.darkGrayColor_3, controls.pureWhiteColor, onSliderValueChanged, ref m_ValueLabels[property]);
		}

		// enhancements of the board
		m_BrightnessEnhancementToggle = controls.AddToggleCheckBox(this, 20, 170, 280, 30, "BrightnessEnhancement", "Brightness Enhancement", onEnhancementToggleChanged);
		m_ContrastEnhancementToggle = controls.AddToggleCheckBox(this, 20, 210, 280, 30, "ContrastEnhancement", "Contrast Enhancement", onEnhancementToggleChanged);

		// whiteboard re-setup
		m_WhiteboardResetupButton = new FenlarioButton();
		m_WhiteboardResetupButton.Name = "WhiteboardResetup";
		m_WhiteboardResetupButton.Text = "Whiteboard Re-Setup";
		m_WhiteboardResetupButton.FlatStyle = FlatStyle.Flat;
		m_WhiteboardResetupButton.BackColor = controls.greenColor;
		m_WhiteboardResetupButton.Location = new Point(20, 270);
		m_WhiteboardResetupButton.Size = new Size(200, 36);
		m_WhiteboardResetupButton.TabStop = false;
		m_WhiteboardResetupButton.Click += new EventHandler(onWhiteboardResetupButtonClick);
		this.Controls.Add(m_WhiteboardResetupButton);

		this.ResumeLayout();
	} // end of InitUI()
}
