using System;
using System.Windows.Forms;

// Owns the program's windows: the onboarding wizard, the whiteboard setup dialog and the
// whiteboard view (through AppHelper); opens the first one and the next.
public class AppView : IDisposable
{
    AppModel m_AppModel;
    AppController m_AppController;
    AppOnboardingWizard m_OnboardingWizard;
    AppWBSelectionDlg m_WBSelectionDlg;
    bool m_isExiting;

    public AppView(AppModel appModel, AppController appController)
    {
        m_AppModel = appModel;
        m_AppController = appController;
    }

    // the first window: the wizard until onboarding is complete, then the setup, or the view
    // when a board is already set up
    public void ShowFirstWindow()
    {
        if (!m_AppModel.IsOnboardingComplete())
        {
            ShowOnboardingWizard();
        }
        else if (m_AppModel.GetWhiteboardQuad() == null)
        {
            BeginShow(ShowWhiteboardSetup);
        }
        else
        {
            ShowWhiteboardView();
        }
    }

    public void ShowOnboardingWizard()
    {
        m_OnboardingWizard = AppOnboardingWizard.get(this, m_AppController);
        m_OnboardingWizard.FormClosed += OnOnboardingWizardClosed;
        m_OnboardingWizard.Show();
    }

    void OnOnboardingWizardClosed(object sender, FormClosedEventArgs args)
    {
        bool isOnboardingComplete = m_OnboardingWizard.isOnboardingComplete();
        m_OnboardingWizard = null;
        if (isOnboardingComplete)
        {
            m_AppModel.SetOnboardingComplete();
            BeginShow(ShowWhiteboardSetup);
        }
        else if (!m_isExiting)
        {
            Exit();
        }
    }

    // opens a window once the current event is over
    void BeginShow(Action show)
    {
        EventHandler onIdle = null;
        onIdle = (sender, args) =>
        {
            Application.Idle -= onIdle;
            if (!m_isExiting)
            {
                show();
            }
        };
        Application.Idle += onIdle;
    }

    public AppWBSelectionDlg getAppWBSelectionDlg()
    {
        if (m_WBSelectionDlg == null || m_WBSelectionDlg.IsDisposed)
        {
            AppWBSelectionDlg.m_Instance = null;
            m_WBSelectionDlg = AppWBSelectionDlg.get(this, m_AppController);
        }
        return m_WBSelectionDlg;
    }

    // the setup dialog is modal; closing it without Finish ends the program, and an Exit
    // during it ends the outer message loop once the dialog's own loop is over
    public void ShowWhiteboardSetup()
    {
        AppWBSelectionDlg selectionDlg = getAppWBSelectionDlg();
        selectionDlg.ShowDlg();
        if (selectionDlg.DialogResult != DialogResult.OK || m_isExiting)
        {
            Exit();
        }
    }

    public void ShowWhiteboardView()
    {
        AppHelper appHelper = m_AppController.GetAppHelper();
        appHelper.InitWBDetectionLib();
        appHelper.ReadAlignmentData();
        appHelper.doWhiteboardDetection();
        appHelper.ShowWBVideoDlg();
    }

    // the view was closed by its re-setup button: the setup dialog again, with the kept corners
    public void ShowWhiteboardReSetup()
    {
        AppHelper appHelper = m_AppController.GetAppHelper();
        appHelper.stopWhiteboardDetection();
        appHelper.CloseWBDetectionLib();
        BeginShow(ShowWhiteboardSetup);
    }

    public void OnPostWhiteboardClose()
    {
        if (!m_isExiting)
        {
            Exit();
        }
    }

    public Form GetCurrentWindow()
    {
        if (m_OnboardingWizard != null && !m_OnboardingWizard.IsDisposed)
        {
            return m_OnboardingWizard;
        }
        if (m_WBSelectionDlg != null && !m_WBSelectionDlg.IsDisposed && m_WBSelectionDlg.Visible)
        {
            return m_WBSelectionDlg;
        }
        AppWBVideoDlg videoDlg = m_AppController.GetAppHelper()?.GetWBVideoDlg();
        return videoDlg != null && !videoDlg.IsDisposed ? videoDlg : null;
    }

    public void OnConnectionChanged(bool connected)
    {
        AppWBSelectionDlg selectionDlg = m_WBSelectionDlg;
        if (selectionDlg != null && !selectionDlg.IsDisposed)
        {
            selectionDlg.OnConnectionChanged(connected);
        }
    }

    public unsafe void OnPreviewFrame(byte* frame, uint frameSize, uint frameWidth, uint frameHeight)
    {
        AppWBSelectionDlg selectionDlg = m_WBSelectionDlg;
        if (selectionDlg != null && !selectionDlg.IsDisposed && selectionDlg.Visible)
        {
            selectionDlg.OnPreviewFrame(frame, frameSize, frameWidth, frameHeight);
        }
    }

    // closes the open windows, stops the controller's threads and ends the message loop;
    // ApplicationMain.Run then frees the rest
    public void Exit()
    {
        m_isExiting = true;
        m_OnboardingWizard?.Close();
        m_WBSelectionDlg?.Close();
        m_AppController.GetAppHelper()?.GetWBVideoDlg()?.Close();
        m_AppController.Stop();
        Application.ExitThread();
    }

    public void Dispose()
    {
        m_isExiting = true;
        if (m_WBSelectionDlg != null)
        {
            m_WBSelectionDlg.Dispose();
            m_WBSelectionDlg = null;
            AppWBSelectionDlg.m_Instance = null;
        }
        if (m_OnboardingWizard != null)
        {
            m_OnboardingWizard.Dispose();
            m_OnboardingWizard = null;
        }
    }
}
