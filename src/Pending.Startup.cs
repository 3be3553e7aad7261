using System;

// Start-up job (issue 3): not written yet.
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
