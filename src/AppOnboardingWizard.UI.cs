/*
 * Sets up the onboarding wizard's four pages and shows the active one. InitUI loads one picture
 * per page from the Resources folder, then adds the heading and body labels, a Previous label and
 * two bottom-right buttons. It finally calls UpdateWizardImage and UpdateOtherControls for
 * m_ActiveOnboardingWizard, so that field must be set before InitUI runs. Moving to another page
 * calls those two methods again with the new index.
 */
using System;

using System.Drawing;
using System.Windows.Forms;


public partial class AppOnboardingWizard
{
    /// <summary>
    /// Indexed by page number 0 to 3, in step with m_WizardContents and the picture files;
    /// UpdateOtherControls reads one entry of each array for the current page.
    /// </summary>
    static readonly string[] m_WizardHeadings =
    {
        "Welcome to CaldaLio",
        "Place the camera",
        "Mark the board's corners",
        "Use the whiteboard view"
    };

    static readonly string[] m_WizardContents =
    {
        "CaldaLio films your whiteboard and shows it straight-on and enhanced, so everyone can read it. A few steps get you started.",
        "Mount the camera facing the whiteboard so that the whole board is in view, and connect it to this computer.",
        "In the whiteboard setup, click the four corners of the board in the camera picture. CaldaLio keeps them for the next start.",
        "The whiteboard view shows the board straight-on. Take snapshots, and set brightness and contrast in the settings panel."
    };

    void InitUI()
    {
        this.SuspendLayout();

        // the pictures of the four pages
        int wizardCount = 4;
        m_WizardControl = new Image[wizardCount];
        for (int i = 0; i < wizardCount; ++i)
        {
            // The file names count from 1, so page i loads onboarding_wizard_(i+1).PNG; for
            // example, page 0 loads onboarding_wizard_1.PNG.
            m_WizardControl[i] = Image.FromFile(AppGlobals.getAppPath() + "Resources/onboarding_wizard_" + (i + 1) + ".PNG");
        }
        // The picture box takes the size of the first picture and starts 32 pixels down, so all
        // the pictures should share that size.
        m_BackgroundPictureBox = AppUIControls.get().AddPictureControl(this, 0, 32, m_WizardControl[0].Width, m_WizardControl[0].Height, AnchorStyles.None, null, false);
        m_BackgroundPictureBox.BackColor = AppUIControls.get().darkGrayColor;

        m_Heading_TextButton = AppUIControls.get().AddLabelControl(this, 0, 376, 1000, 56, "", ContentAlignment.MiddleCenter, AppUIControls.get()._GN_Light_Font_Heading, AppUIControls.get().darkGrayColor, AppUIControls.get().pureWhiteColor, null, false, true, true);
        m_HeadingContent_TextButton = AppUIControls.get().AddLabelControl(this, 150, 440, 700, 64, "", ContentAlignment.TopCenter, AppUIControls.get()._GN_Regular_Font_Medium, AppUIControls.get().darkGrayColor, AppUIControls.get().lightGrayColor, null, false, true, true);

        // Previous is a label that takes clicks, with its own hover handlers, not a push button.
        m_PreviousTextBoxButton = AppUIControls.get().AddLabelControl(this, 40, 540, 100, 24, "Previous", ContentAlignment.MiddleLeft, AppUIControls.get()._GN_Regular_Font_Medium, AppUIControls.get().darkGrayColor, AppUIControls.get().whiteColor, onPreviousButtonClick, false, true, true);
        m_PreviousTextBoxButton.MouseEnter += new EventHandler(onPreviousBtnMouseEnter);
        m_PreviousTextBoxButton.MouseLeave += new EventHandler(onPreviousBtnMouseLeave);

        m_ForwardButton = new ControlEx();
        // Forward and Setup Whiteboard share the bottom-right corner; UpdateOtherControls keeps at
        // most one of them visible.
        m_ForwardButton.CreatePushButton(this, AppUIControls.get()._toolTip, 904, 524, 56, 56, "Forward", "Forward", "onboarding_forward_button", "onboarding_forward_button", "onboarding_forward_button_hover", "", new MouseEventCallback(onNextButtonClick), null, null);

        m_SetupWhiteboardButton = new ControlEx();
        m_SetupWhiteboardButton.CreatePushButton(this, AppUIControls.get()._toolTip, 760, 528, 200, 48, "Setup Whiteboard", "Setup Whiteboard", "setup_whiteboard_button", "setup_whiteboard_button", "setup_whiteboard_button_hover", "", new MouseEventCallback(onSetupWhiteboardClick), null, null);

        UpdateWizardImage(m_ActiveOnboardingWizard);
        UpdateOtherControls(m_ActiveOnboardingWizard);

        this.ResumeLayout();
    }

    void UpdateWizardImage(int wizardIndex)
    {
        m_BackgroundPictureBox.Image = m_WizardControl[wizardIndex];
    }

    // heading and text of the page; Previous from the second page on, Forward up to the last
    // page, Setup Whiteboard on the last
    void UpdateOtherControls(int wizardIndex)
    {
        // Four pages give a last index of 3. Index 3 hides Forward and shows Setup Whiteboard, and
        // index 0 hides Previous.
        int lastWizard = 4 - 1;
        m_Heading_TextButton.Text = m_WizardHeadings[wizardIndex];
        m_HeadingContent_TextButton.Text = m_WizardContents[wizardIndex];
        m_PreviousTextBoxButton.Visible = wizardIndex > 0;
        m_ForwardButton.setVisible(wizardIndex < lastWizard);
        m_SetupWhiteboardButton.setVisible(wizardIndex == lastWizard);
    }
}
