using System;

// Start-up job (issue 3): not written yet.
public class AppModel : IDisposable
{
    public static AppModel get() => throw new NotImplementedException("start-up: AppModel");
    public unsafe HWND__* GetAppHWND() => throw new NotImplementedException("start-up: AppModel.GetAppHWND");
    public void SetAppActiveHWND(uint hWnd) => throw new NotImplementedException("start-up: AppModel.SetAppActiveHWND");
    public void Dispose() => throw new NotImplementedException("start-up: AppModel.Dispose");
}

public class AppView : IDisposable
{
    public void Exit() => throw new NotImplementedException("start-up: AppView.Exit");
    public AppWBSelectionDlg getAppWBSelectionDlg() => throw new NotImplementedException("whiteboard setup: AppView.getAppWBSelectionDlg");
    public void ShowWhiteboardReSetup() => throw new NotImplementedException("whiteboard setup: AppView.ShowWhiteboardReSetup");
    public void OnPostWhiteboardClose() => throw new NotImplementedException("whiteboard view: AppView.OnPostWhiteboardClose");
    public void Dispose() => throw new NotImplementedException("start-up: AppView.Dispose");
}

public class AppController : IDisposable
{
    public void HandlePowerStateChange(uint powerEvent, int data) => throw new NotImplementedException("camera: AppController.HandlePowerStateChange");
    public void Dispose() => throw new NotImplementedException("start-up: AppController.Dispose");
}

partial class ApplicationMain
{
    public int Run() => throw new NotImplementedException("start-up: ApplicationMain.Run");
    void InitLogger() { }
}

public partial class AppForm
{
    void InitUI() => throw new NotImplementedException("start-up: AppForm.InitUI");
}

public partial class AppOnboardingWizard
{
    void InitUI() => throw new NotImplementedException("start-up: AppOnboardingWizard.InitUI");
    void UpdateWizardImage(int wizardIndex) => throw new NotImplementedException("start-up: AppOnboardingWizard.UpdateWizardImage");
    void UpdateOtherControls(int wizardIndex) => throw new NotImplementedException("start-up: AppOnboardingWizard.UpdateOtherControls");
}
