/*
 * Shows a four-step onboarding walkthrough as one shared form. Previous and Forward step an index
 * from 0 to 3 and refresh the step image and other controls for that index. A Setup Whiteboard
 * click sets a completion flag, read through isOnboardingComplete, and closes the form. The window
 * procedure passes the form's handle to AppModel and drops message 274 when its WParam is 61488.
 * Step images held in m_WizardControl are disposed with the form.
 */
using System;

using System.Drawing;
using System.Windows.Forms;


public partial class AppOnboardingWizard : AppForm
{
    /// <summary>
    /// Holds the shared wizard. InitVars sets it during construction, so calling the constructor
    /// directly also replaces it.
    /// </summary>
    static AppOnboardingWizard m_Instance = null;
    AppController m_AppController;
    AppView m_AppView;

    PictureBox      m_BackgroundPictureBox;

    Label           m_PreviousTextBoxButton;          // Previous button

    ControlEx       m_SetupWhiteboardButton;          // Setup Whiteboard button
    ControlEx       m_ForwardButton;                  // Forward button

                                
    Label           m_Heading_TextButton;
    Label           m_HeadingContent_TextButton;  

    UInt32          m_hWnd;


    Image[] m_WizardControl = null;                             
    /// <summary>
    /// Current step index, kept within 0..3 by the Previous and Forward handlers.
    /// </summary>
    int             m_ActiveOnboardingWizard;
    bool            m_IsOnboardingComplete;


    public AppOnboardingWizard(AppView appView, AppController appController) : base()
	{
        m_AppView = appView;
        m_AppController = appController;

        InitVars();
        InitUI();
	}

    protected override void Dispose (bool disposing)
	{
        // Images are released only when disposing. The finally block makes sure the base form is
        // still disposed if releasing an image throws.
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


    // get is global to get the single wizard instance
    public static AppOnboardingWizard get(AppView appView, AppController appController)
    {
        // The arguments are used only on the first call; later calls return the existing form and
        // ignore them.
        if (m_Instance == null)
        {
            m_Instance = new AppOnboardingWizard(appView, appController);
        }

        return m_Instance;
    }


    public bool isOnboardingComplete()
    {
        return m_IsOnboardingComplete;
    }

    protected override void WndProc(ref Message wndMsg)
    {
        int msg = wndMsg.Msg;
        // For message 1 the base handler runs first, and then the handle is converted to UInt32
        // and registered with AppModel. Message 274 with WParam 61488 never reaches the base
        // handler; every other message passes through.
        if (msg == 1)
        {
            base.WndProc (ref wndMsg);
            m_hWnd = ((uint)wndMsg.HWnd.ToInt32());
            AppModel.get().SetAppActiveHWND(m_hWnd);

        }
        else if (msg != 274 || wndMsg.WParam.ToInt32() != 61488)
        {
            base.WndProc (ref wndMsg);
        }
    }



    // Button Event handler functions
    protected void onPreviousButtonClick(object sender, EventArgs args)
    {
        // This guard keeps the index from wrapping below zero. From step 2, (2 - 1 + 4) % 4 = 1;
        // at step 0 nothing happens.
        if (m_ActiveOnboardingWizard > 0)
        {
            int wizardCount = 4;
            int nCurrWizard = (m_ActiveOnboardingWizard - 1 + wizardCount) % wizardCount;
            m_ActiveOnboardingWizard = nCurrWizard;
            UpdateWizardImage(nCurrWizard);
            UpdateOtherControls(m_ActiveOnboardingWizard);
        }
    }


    protected void onNextButtonClick(object sender, EventArgs args)
    {
        // This guard stops at the last step, index 3. From step 2, (2 + 1 + 4) % 4 = 3; at step 3
        // nothing happens, so the modulo never wraps back to 0.
        if (m_ActiveOnboardingWizard < (4-1))
        {
            int wizardCount = 4;
            int nCurrWizard = (m_ActiveOnboardingWizard + 1 + wizardCount) % wizardCount;
            m_ActiveOnboardingWizard = nCurrWizard;
            UpdateWizardImage(nCurrWizard);
            UpdateOtherControls(m_ActiveOnboardingWizard);
        }
    }


    protected void onSetupWhiteboardClick(object sender, EventArgs args)
    {
        m_IsOnboardingComplete = true;
        Close();
    }

    protected void onPreviousBtnMouseEnter(object sender, EventArgs args)
    {
        m_PreviousTextBoxButton.ForeColor = AppUIControls.get().lightGrayColor;
    }

    protected void onPreviousBtnMouseLeave(object sender, EventArgs args)
    {
        m_PreviousTextBoxButton.ForeColor = AppUIControls.get().whiteColor;
    }
    // Misc private functions
    void InitVars()
    {
        m_Instance = this;
        m_BackgroundPictureBox = null;
        m_PreviousTextBoxButton = null;

        m_SetupWhiteboardButton = null;
        m_ForwardButton = null;
        
        m_Heading_TextButton = null;
        m_HeadingContent_TextButton = null;

        m_hWnd                  = 0;
        m_WizardControl = null;
        m_ActiveOnboardingWizard = 0;
        m_IsOnboardingComplete = false;
    }


    void Cleanup()
    {
        int wizardCount = 4;
        // The null check is part of the loop condition, so an unloaded image array skips the loop.
        // Otherwise the first four slots are disposed and cleared before the array is dropped.
        for (int i = 0; m_WizardControl != null && i < wizardCount; ++i)
        {
            if (m_WizardControl[i] != null)
            {
                m_WizardControl[i].Dispose();
                m_WizardControl[i] = null;
            }
        }
        m_WizardControl = null;

    }
}
