using System;
using System.Drawing;
using System.Windows.Forms;

public partial class AppForm
{
    // the borderless dark frame every dialog shares: title bar with logo, name, minimize,
    // maximize (disabled) and close
    private void InitUI()
    {
        this.FormBorderStyle = FormBorderStyle.None;
        this.Size = new Size(1000, 600);
        this.BackColor = AppUIControls.get().darkGrayColor;
        this.ForeColor = AppUIControls.get().pureWhiteColor;
        this.StartPosition = FormStartPosition.CenterScreen;
        this.MaximizeBox = false;
        this.Text = "CaldaLio";

        InitFormControls();
    }
}
