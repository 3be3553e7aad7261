using System;
using System.Windows.Forms;

// Whiteboard view job (issue 6): not written yet.
internal partial class Module1
{
    internal unsafe static AppWhiteboard* m_AppWhiteboard;
    internal unsafe static AppWhiteboard* ejo(AppWhiteboard* whiteboard) => throw new NotImplementedException("whiteboard view");
    internal unsafe static void exa(CWDT* engine) => throw new NotImplementedException("whiteboard view");
    internal unsafe static void exc(uint engine) => throw new NotImplementedException("whiteboard view");
    internal unsafe static void exd(uint engine, bool start) => throw new NotImplementedException("whiteboard view");
    internal unsafe static void exe(uint engine) => throw new NotImplementedException("whiteboard view");
    internal unsafe static void exg(uint engine, void* frameData, uint frameSize, int frameWidth, int frameHeight, long frameTimeStamp) => throw new NotImplementedException("whiteboard view");
    internal unsafe static void exh(uint engine, bool enable) => throw new NotImplementedException("whiteboard view");
    internal unsafe static void exi(uint engine, bool enable) => throw new NotImplementedException("whiteboard view");
    internal unsafe static void exj(uint engine, sbyte* snapShotLocation) => throw new NotImplementedException("whiteboard view");
    internal unsafe static void exk(uint engine) => throw new NotImplementedException("whiteboard view");
}

public partial class AppWBVideoDlg
{
    void OnCreateWindow() => throw new NotImplementedException("whiteboard view: AppWBVideoDlg.OnCreateWindow");
    public unsafe void OnFrameReceived(void* frameData, uint dataLength, uint width, uint height) => throw new NotImplementedException("whiteboard view: AppWBVideoDlg.OnFrameReceived");
    void onLostFocus(object sender, EventArgs args) => throw new NotImplementedException("whiteboard view: AppWBVideoDlg.onLostFocus");
    void OnLocationChanged(object sender, EventArgs args) => throw new NotImplementedException("whiteboard view: AppWBVideoDlg.OnLocationChanged");
    void onSnapShotButtonClick(object sender, EventArgs args) => throw new NotImplementedException("whiteboard view: AppWBVideoDlg.onSnapShotButtonClick");
}

public class AppConfigurationDlg : ScrollableControl
{
    public AppConfigurationDlg(AppWBVideoDlg parent, AppController appController) => throw new NotImplementedException("whiteboard view: AppConfigurationDlg");
    public void UpdateBrightnessAndContrastValues(bool readFromCamera, bool writeToCamera) => throw new NotImplementedException("whiteboard view: AppConfigurationDlg");
    public void UpdateBrightnessContrastSliders() => throw new NotImplementedException("whiteboard view: AppConfigurationDlg");
}
