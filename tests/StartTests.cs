/*
 * Covers the licence dialog, closing the main window, and the interface language. These are the
 * settings saved through Properties.Setup, checked by reloading them from disk. Most tests work on
 * the shared window through Gui, posting calls that open modal dialogs so that the test thread can
 * answer them. The declining test instead starts a separate program under an empty home directory.
 * It closes the licence window through X11, as a window manager does, and expects a zero exit
 * code.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using VAEM.Controls;
using VAEM.Forms;
using Xunit;

namespace VAEM.Tests
{
    /// <summary>The licence agreement and the interface language (jobs 1 and 2).</summary>
    [Collection("Gui")]
    public class StartTests
    {
        [Fact]
        public void LicenceAcceptedAfterScrollingIsKeptAcrossAReload()
        {
            Assert.NotNull(Gui.Window);
            Properties.Setup.Default.ELA_ACCEPTED = false;
            // ShowDialog blocks the UI thread, so it is posted and the form is found afterwards
            // among the visible open forms.
            Gui.Post(() => new CAgreement().ShowDialog());
            CAgreement agreement = null;
            Gui.WaitFor(() => (agreement = Gui.Get(() => Application.OpenForms.OfType<CAgreement>().FirstOrDefault(f => f.Visible))) != null);
            Gui.Do(() =>
            {
                CRichBox text = Gui.Controls(agreement).OfType<CRichBox>().Single();
                CheckBox check = Gui.Controls(agreement).OfType<CheckBox>().Single();
                // The accept box stays disabled until the text has been scrolled.
                Assert.False(check.Enabled);
                // Only the <//> markers break lines; the file's own line breaks become spaces.
                Assert.DoesNotContain("\n\n", text.Text);
                // 0x0115 is WM_VSCROLL. WndProc is protected, so reflection delivers the message
                // as if the user had scrolled.
                Message scroll = Message.Create(text.Handle, 0x0115, IntPtr.Zero, IntPtr.Zero);
                typeof(CRichBox).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(text, new object[] { scroll });
                Assert.True(check.Enabled);
            });
            Gui.Click(Gui.Controls(agreement).OfType<CheckBox>().Single());
            Gui.Do(() => Gui.Controls(agreement).OfType<CButton>().Single(b => b.Text == PropertyHelper.LABEL_OK).PerformClick());
            Gui.WaitFor(() => !Gui.Get(() => agreement.Visible));

            // Reload reads the settings back from disk, so the assertion proves the acceptance was
            // saved and not only held in memory.
            Properties.Setup.Default.Reload();
            Assert.True(Properties.Setup.Default.ELA_ACCEPTED);
            Assert.True(Gui.Get(() => Gui.Window.Visible));
        }

        [DllImport("libX11")] static extern IntPtr XOpenDisplay(IntPtr name);
        [DllImport("libX11")] static extern IntPtr XInternAtom(IntPtr display, string name, bool onlyIfExists);
        [DllImport("libX11")] static extern int XSendEvent(IntPtr display, IntPtr window, bool propagate, IntPtr mask, byte[] xevent);
        [DllImport("libX11")] static extern int XFlush(IntPtr display);
        [DllImport("libX11")] static extern int XCloseDisplay(IntPtr display);

        [Fact]
        public void DecliningTheLicenceEndsTheProgram()
        {
            // A fresh home directory gives the child process no saved settings of its own, so it
            // starts without the licence accepted.
            string home = Path.Combine(Path.GetTempPath(), "vaem-home-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            ProcessStartInfo start = new ProcessStartInfo("mono", "VAEM.exe") { WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory, UseShellExecute = false, RedirectStandardError = true };
            start.EnvironmentVariables["HOME"] = home;
            // Windows that already exist are noted, so only windows opened by the new process are
            // searched.
            string[] before = Windows();
            using (Process program = Process.Start(start))
            {
                // The licence window is the program's new window smaller than the main one (three
                // quarters of it); it is closed as a window manager closes it, unticked.
                string window = null;
                // The loop polls every 100 ms for up to 30 seconds. The licence window is picked
                // out by a geometry line starting with 8, and the failure message shows the
                // program's error output if it exited early.
                for (int i = 0; i < 300 && window == null; i++)
                {
                    Thread.Sleep(100);
                    window = Windows().Except(before).FirstOrDefault(w => Xdotool("getwindowgeometry " + w).Contains("Geometry: 8"));
                }
                Assert.True(window != null && !program.HasExited, program.HasExited ? program.StandardError.ReadToEnd() : "no licence window");
                IntPtr display = XOpenDisplay(IntPtr.Zero);
                long id = long.Parse(window);
                // This is a 64-bit Xlib XClientMessageEvent inside a 192-byte XEvent. Type 33 is
                // ClientMessage, the window id is at 32, message_type WM_PROTOCOLS at 40, format
                // 32 at 48, and the first data long, WM_DELETE_WINDOW, at 56.
                byte[] close = new byte[192];
                BitConverter.GetBytes(33).CopyTo(close, 0);
                BitConverter.GetBytes(id).CopyTo(close, 32);
                BitConverter.GetBytes((long)XInternAtom(display, "WM_PROTOCOLS", false)).CopyTo(close, 40);
                BitConverter.GetBytes(32).CopyTo(close, 48);
                BitConverter.GetBytes((long)XInternAtom(display, "WM_DELETE_WINDOW", false)).CopyTo(close, 56);
                // The close request is sent again each second, up to 30 times, in case the window
                // does not handle the protocol yet when the first one arrives.
                for (int i = 0; i < 30 && !program.HasExited; i++)
                {
                    XSendEvent(display, (IntPtr)id, false, IntPtr.Zero, close);
                    XFlush(display);
                    program.WaitForExit(1000);
                }
                XCloseDisplay(display);
                Assert.True(program.WaitForExit(30000));
                // Declining must end the program normally, with exit code 0.
                Assert.Equal(0, program.ExitCode);
            }
            Directory.Delete(home, true);
        }

        static string Xdotool(string arguments)
        {
            Process xdotool = Process.Start(new ProcessStartInfo("xdotool", arguments) { UseShellExecute = false, RedirectStandardOutput = true });
            // Output is read to the end before waiting, so a full pipe cannot block xdotool while
            // the test waits for it to exit.
            string output = xdotool.StandardOutput.ReadToEnd();
            xdotool.WaitForExit();
            return output;
        }

        static string[] Windows()
        {
            // Each line of xdotool's output is one id of a window whose name starts with VAEM.
            return Xdotool("search --name ^VAEM").Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }

        [Fact]
        public void ClosingAsksForUnsavedValuesThenDisconnectsAndSavesTheConnection()
        {
            using (TcpDevice device = new TcpDevice().Connect())
            {
                // Both window handlers are private, so they are called through reflection with the
                // arguments the form events would pass.
                MethodInfo closing = typeof(CWindow).GetMethod("ClosingWindow", BindingFlags.NonPublic | BindingFlags.Instance);
                MethodInfo closed = typeof(CWindow).GetMethod("CloseWindow", BindingFlags.NonPublic | BindingFlags.Instance);
                FormClosingEventArgs close = new FormClosingEventArgs(CloseReason.UserClosing, false);
                // Marking values as changed makes closing ask whether to save, and the posted call
                // lets the test answer that warning with Discard.
                Gui.Do(() => Source.ActionEvents.valueChanged = true);
                Gui.Post(() => closing.Invoke(Gui.Window, new object[] { Gui.Window, close }));
                Assert.Contains(PropertyHelper.MSG_SAVE_VALUES, Gui.Dialog<CWarning>(PropertyHelper.LABEL_DISCARD));
                Gui.WaitFor(() => !Gui.Get(() => Application.OpenForms.OfType<CWarning>().Any()));
                // Discarding must let the close go on, not cancel it.
                Assert.False(close.Cancel);

                Gui.Do(() => closed.Invoke(Gui.Window, new object[] { Gui.Window, EventArgs.Empty }));
                // The flag is cleared again after the closed handler so that the shared window
                // keeps serving the following tests.
                Source.ActionEvents.isClosing = false;
                Assert.False(Controller.IsConnected());
                Properties.Setup.Default.Reload();
                // Closing saves the last TCP port and the connection type, so the next start
                // offers the same connection.
                Assert.Equal(device.Device.Port.ToString(), Properties.Setup.Default.MODBUS_PORT_LAST_SELECTED);
                Assert.Equal(PropertyHelper.LABEL_CONNECTION_TYPE_IP, Properties.Setup.Default.CONNECTION_LAST_SELECTED);
                Assert.Equal(Properties.Settings.Default.RELEASE_NUMBER, Properties.Setup.Default.ACT_VERSION);
            }
        }

        [Fact]
        public void ChosenLanguageIsSavedAndReadBack()
        {
            CComboBox languages = Gui.Field<CComboBox>(Gui.Canvas, "comboAvailableLanguages");
            // The list holds the system-language entry followed by each language the program
            // ships, here only English (United States).
            Assert.Equal(new[] { PropertyHelper.LABEL_LANG_SYSTEM, "English (United States)" }, Gui.Get(() => languages.Items.Cast<string>().ToArray()));
            // Changing the selection opens an information dialog, so it is posted and answered
            // before the new language is checked.
            Gui.Post(() => languages.SelectedIndex = 1);
            Assert.Contains(PropertyHelper.MSG_CHANGE_GUI_LANG, Gui.Dialog<CInfo>());
            Gui.WaitFor(() => Controller.UILang == "en-US");
            Gui.Do(PropertyHelper.SaveSettings);
            Properties.Setup.Default.Reload();
            Assert.Equal("en-US", Properties.Setup.Default.GUI_LANG);
            // Selecting the system entry and saving again leaves the settings as they were for
            // later tests and runs.
            Gui.Do(() => languages.SelectedIndex = 0);
            Gui.Do(PropertyHelper.SaveSettings);
        }
    }
}
