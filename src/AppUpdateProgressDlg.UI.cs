/*
 * Builds the download dialog's label, progress bar and Cancel button, then refreshes them from the
 * byte counts the caller passes in.
 */
using System.Drawing;
using System.Windows.Forms;

internal partial class AppUpdateProgressDlg
{
    void InitUI()
    {
        this.SuspendLayout();
        this.ClientSize = new Size(420, 160);
        this.StartPosition = FormStartPosition.CenterScreen;
        this.ShowInTaskbar = false;

        m_progressLabel = AppUIControls.get().AddLabelControl(this, 20, 44, 380, 24, "Downloading the update", ContentAlignment.MiddleLeft,
            AppUIControls.get()._GN_Regular_Font_Default, AppUIControls.get().darkGrayColor, AppUIControls.get().pureWhiteColor, null, false, true, true);
        m_progressBar = AppUIControls.get().AddProgressBar(this, 20, 76, 380, 20, AppUIControls.get().darkGrayColor, AppUIControls.get().greenColor, 0, false);

        m_CancelButton = new ControlEx();
        m_hCancelButton = m_CancelButton.CreatePushButton(this, null, 300, 114, 100, 30, "Cancel", "", "cancel_button", "cancel_button", "", "", new MouseEventCallback(onBtnClick), null, null);
        m_hCancelButton.Text = "Cancel";
        m_hCancelButton.ForeColor = AppUIControls.get().pureWhiteColor;
        this.ResumeLayout();
    }

    // called by the view's download timer; close ends the dialog
    public void UpdateProgress(int total, int received, int speed, bool close)
    {
        // close takes precedence: when it is set, the counts are ignored.
        if (close)
        {
            Close();
        }
        else
        {
            // The product is taken in long because received * 100 would overflow int for files
            // above about 21 MB. For example, 5,000,000 received of 20,000,000 gives 25. A total
            // of 0 or less leaves the bar at 0.
            m_progressBar.Value = total > 0 ? (int)((long)received * 100 / total) : 0;
            // Integer division shows whole KB, so 1,536,000 bytes reads as 1,500 KB. N0 groups the
            // thousands by the current culture.
            m_progressLabel.Text = string.Format("Downloading the update: {0:N0} of {1:N0} KB, {2:N0} KB/s", received / 1024, total / 1024, speed / 1024);
        }
    }
}
