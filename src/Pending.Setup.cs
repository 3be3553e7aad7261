using System;
using System.Windows.Forms;

// Whiteboard setup job (issue 5): not written yet.
internal partial class Module1
{
    internal unsafe static bool ewl(MapDZ.mapDeepZoom* map) => throw new NotImplementedException("whiteboard setup");
    internal unsafe static void exr(MapDZ.mapDeepZoom* map) => throw new NotImplementedException("whiteboard setup");
    internal unsafe static void dtv(WhiteboardContext* context) => throw new NotImplementedException("whiteboard setup");
    internal unsafe static void dtx(WhiteboardContext* context, AppWBSelectionDlg dialog, PictureBox pictureBox, int x, int y) => throw new NotImplementedException("whiteboard setup");
    internal unsafe static void dty(WhiteboardContext* context, AppWBSelectionDlg dialog, PictureBox pictureBox, int x, int y) => throw new NotImplementedException("whiteboard setup");
}

public partial class AppWBSelectionDlg
{
    void InitVars() => throw new NotImplementedException("whiteboard setup: AppWBSelectionDlg.InitVars");
    void InitUI() => throw new NotImplementedException("whiteboard setup: AppWBSelectionDlg.InitUI");
    bool IsQuadInMultipleRegions() => throw new NotImplementedException("whiteboard setup: AppWBSelectionDlg.IsQuadInMultipleRegions");
    // until the whiteboard setup job: the dialog ignores the camera
    public void OnConnectionChanged(bool connected) { }
    public unsafe void OnPreviewFrame(byte* frame, uint frameSize, uint frameWidth, uint frameHeight) { }
}
