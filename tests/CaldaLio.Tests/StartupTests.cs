/*
 * Starts the whole program on the test thread, steers it from inside its message loop with a
 * timer, and then checks what it leaves behind. Each test gets fresh settings, its own
 * single-instance mutex name and a cleared wizard instance, so every run behaves like a first
 * program start. The tests cover the onboarding wizard opening or not, its paging and completion,
 * and the tray's Exit tearing everything down and freeing the lock. They also cover a second start
 * that only restores the running window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Xunit;

public class StartupTests
{
    public StartupTests()
    {
        TestSupport.UseFreshSettings();
        // A unique name keeps the tests and any running copy of the program from finding each
        // other's lock.
        ApplicationMain.SingleInstanceMutexName = "CaldaLioTests" + Guid.NewGuid().ToString("N");
        // the wizard is a single instance of the process; each start here is a new program start
        typeof(AppOnboardingWizard).GetField("m_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    static T Field<T>(object owner, string name)
    {
        return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
    }

    static unsafe uint TakeLock()
    {
        fixed (byte* name = Encoding.ASCII.GetBytes(ApplicationMain.SingleInstanceMutexName + "\0"))
        {
            uint mutex = (uint)(nint)Module1.CreateMutexA(null, 0, (sbyte*)name);
            // CreateMutexA sets ERROR_ALREADY_EXISTS when the named mutex already exists, so a
            // last error of zero proves nothing else had it open. The caller owns the returned
            // handle and must close it.
            Assert.Equal(0u, Module1.GetLastError());
            return mutex;
        }
    }

    static AppOnboardingWizard OpenWizard()
    {
        // Only a visible wizard counts, so one that is created but not shown is ignored.
        return Application.OpenForms.OfType<AppOnboardingWizard>().FirstOrDefault(wizard => wizard.Visible);
    }

    // the user's Exit in the tray menu
    static void TrayExit(ApplicationMain application)
    {
        // This clicks the menu item a user would pick; Single fails the test unless there is
        // exactly one Exit entry.
        Field<NotifyIcon>(Field<AppTray>(application, "m_AppTray"), "notifyIcon").ContextMenu.MenuItems.Cast<MenuItem>().Single(item => item.Text == "Exit").PerformClick();
    }

    // runs the program on this thread; step runs inside its message loop until it returns true
    static int RunDriven(ApplicationMain application, Func<bool> step)
    {
        Exception error = null;
        DateTime end = DateTime.Now.AddSeconds(30);
        // A WinForms timer ticks on this thread inside the loop run by application.Run, so each
        // step can touch the forms directly.
        using (Timer timer = new Timer { Interval = 100 })
        {
            timer.Tick += (sender, args) =>
            {
                try
                {
                    if (step() || DateTime.Now > end)
                    {
                        timer.Stop();
                    }
                }
                catch (Exception e)
                {
                    // The exception is kept and the loop is ended with ExitThread, so Run returns
                    // and the Assert.Null below fails the test with it.
                    error = e;
                    timer.Stop();
                    Application.ExitThread();
                }
            };
            timer.Start();
            int exitCode = application.Run();
            Assert.Null(error);
            return exitCode;
        }
    }

    [Fact]
    public void FirstStartOpensTheWizardAndTrayExitEndsTheLoopAndFreesAll()
    {
        using (ApplicationMain application = new ApplicationMain(null))
        {
            AppOnboardingWizard wizard = null;
            int exitCode = RunDriven(application, () =>
            {
                wizard = OpenWizard();
                if (wizard != null)
                {
                    TrayExit(application);
                }
                return wizard != null;
            });

            Assert.Equal(0, exitCode);
            Assert.NotNull(wizard);
            Assert.True(wizard.IsDisposed);
            wizard.Dispose(); // an explicit Dispose after the close
            Assert.Empty(Application.OpenForms);
            Assert.Null(Field<AppTray>(application, "m_AppTray"));
            Assert.Null(Field<AppView>(application, "m_AppView"));
            Assert.Null(Field<AppController>(application, "m_AppController"));
            // Creating the mutex again with no last error shows the program released its lock on
            // exit.
            Module1.CloseHandle(TakeLock());
        }
    }

    [Fact]
    public void WithOnboardingCompleteTheWizardDoesNotOpen()
    {
        AppModel.get().SetOnboardingComplete();
        bool sawWizard = false;
        using (ApplicationMain application = new ApplicationMain(null))
        {
            RunDriven(application, () =>
            {
                sawWizard = OpenWizard() != null;
                TrayExit(application);
                // Returning true on the first tick means the wizard check sees only what the start
                // had opened by then.
                return true;
            });
        }
        Assert.False(sawWizard);
        Assert.Empty(Application.OpenForms.OfType<AppOnboardingWizard>());
    }

    [Fact]
    public void WizardPagingStaysWithinItsFourPagesAndSetupCompletesOnboarding()
    {
        var headings = new HashSet<string>();
        bool[] lastPage = null, firstPage = null;
        // viewExiting starts true and completed starts false, so the asserts fail if the step
        // never reaches the code that sets them.
        bool completed = false, viewExiting = true;
        using (ApplicationMain application = new ApplicationMain(null))
        {
            RunDriven(application, () =>
            {
                AppOnboardingWizard wizard = OpenWizard();
                if (wizard == null)
                {
                    return false;
                }
                ControlEx forward = Field<ControlEx>(wizard, "m_ForwardButton");
                ControlEx setup = Field<ControlEx>(wizard, "m_SetupWhiteboardButton");
                Label previous = Field<Label>(wizard, "m_PreviousTextBoxButton");
                Label heading = Field<Label>(wizard, "m_Heading_TextButton");
                Func<bool[]> controls = () => new[] { previous.Visible, forward.GetPushButton().Visible, setup.GetPushButton().Visible };
                // Six forward clicks, more than the four pages, collect every heading and must
                // stop on the last page rather than go past it.
                for (int i = 0; i < 6; i++)
                {
                    headings.Add(heading.Text);
                    forward.onMouseClick(forward.GetPushButton(), EventArgs.Empty);
                }
                lastPage = controls();
                for (int i = 0; i < 6; i++)
                {
                    // Label has no PerformClick, so the protected OnClick is invoked to raise its
                    // Click event.
                    typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(previous, new object[] { EventArgs.Empty });
                }
                firstPage = controls();

                // Setup must close the wizard and mark onboarding complete while the view stays
                // running rather than starting to exit.
                setup.onMouseClick(setup.GetPushButton(), EventArgs.Empty);
                completed = wizard.IsDisposed && AppModel.get().IsOnboardingComplete();
                viewExiting = Field<bool>(Field<AppView>(application, "m_AppView"), "m_isExiting");
                TrayExit(application);
                return true;
            });
        }
        Assert.Equal(4, headings.Count);
        Assert.Equal(new[] { true, false, true }, lastPage);
        Assert.Equal(new[] { false, true, false }, firstPage);
        Assert.True(completed);
        Assert.False(viewExiting);
        Assert.True(AppModel.get().IsOnboardingComplete());
    }

    [Fact]
    public void SecondStartWhileTheLockIsHeldBringsTheMinimizedWindowBackWithoutAWindowOfItsOwn()
    {
        uint mutex = TakeLock();
        // minimized out of sight (without a window manager a shown window can't be minimized)
        using (AppForm runningWindow = new AppForm { WindowState = FormWindowState.Minimized })
        {
            // The window is registered as the running instance's active window, which the second
            // start must bring back to normal and visible.
            AppModel.get().SetAppActiveHWND((uint)runningWindow.Handle.ToInt32());
            // With the lock held, this start must return 0 without opening any form of its own.
            int exitCode = new ApplicationMain(null).Run();

            Assert.Equal(0, exitCode);
            Assert.Empty(Application.OpenForms);
            Assert.True(TestSupport.PumpUntil(() => runningWindow.Visible && runningWindow.WindowState == FormWindowState.Normal));
        }
        Module1.CloseHandle(mutex);
    }
}
