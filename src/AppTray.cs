/*
 * Runs the app as a notification-area icon. The constructor stores the view and controller, then
 * builds the icon. Clicking the icon restores the view's current window, and the menu's Exit item
 * asks the view to exit. Disposal hides and releases the icon and its menu.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

public class AppTray : System.Windows.Forms.ApplicationContext
{
    private System.Windows.Forms.NotifyIcon notifyIcon;

    AppView m_AppView;
    AppController m_AppController;

    public AppTray(AppView appView, AppController appController)
    {
        notifyIcon = new NotifyIcon();

        try
        {
            m_AppView = appView;
            m_AppController = appController;
            Init();
        }
        catch
        {
            // If setup throws, the icon created above is hidden and released before the exception
            // is rethrown, because the caller never receives an object to dispose. Errors inside
            // CreateTrayIcon are shown in a message box and not rethrown, so they do not reach
            // here.
            Dispose(true);
            throw;
        }
    }

    void Cleanup()
    {
        // Hiding first takes the icon out of the notification area before its resources are
        // released.
        notifyIcon.Visible = false;
        notifyIcon.Icon?.Dispose();
        notifyIcon.ContextMenu?.Dispose();
        notifyIcon.Dispose();
    }

    public void Init()
    {
        CreateTrayIcon();
    }

    public void CreateViewWindow()
    {
    }

    private void CreateTrayIcon()
    {
        String appIconPath;

        MenuItem exitMenuItem = new MenuItem("Exit", OnExitApplication);

        try
        {
            appIconPath = AppGlobals.getAppIconPath();
            notifyIcon.Icon = new Icon(appIconPath);
            // Single and double clicks both restore the window.
            notifyIcon.DoubleClick += new EventHandler(OnRestoreMainWindow);
            notifyIcon.Click += new EventHandler(OnRestoreMainWindow);
            notifyIcon.ContextMenu = new ContextMenu();
            notifyIcon.ContextMenu.MenuItems.Add("-");
            notifyIcon.ContextMenu.MenuItems.Add(exitMenuItem);

            notifyIcon.BalloonTipTitle = "CaldaLio";
            notifyIcon.BalloonTipText = "CaldaLio";
            notifyIcon.Visible = true;
        }
        catch (System.Exception e)
        {
            System.Windows.Forms.MessageBox.Show(e.Message);
        }
    }

    private void OnExitApplication(object sender, EventArgs e)
    {
        var view = m_AppView;
        if (view != null)
        {
            view.Exit();
        }
    }

    private void OnRestoreMainWindow(object sender, EventArgs e)
    {
        Form currentWindow = m_AppView.GetCurrentWindow();
        if (currentWindow != null)
        {
            currentWindow.Show();
            // Show alone leaves a minimized window minimized. Setting Normal restores it, and
            // Activate then brings it to the foreground.
            currentWindow.WindowState = FormWindowState.Normal;
            currentWindow.Activate();
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            Cleanup();
        }

        base.Dispose(disposing);
    }
}
