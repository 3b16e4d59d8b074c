using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using VAEM.Controls;
using VAEMDevice;
using Xunit;

namespace VAEM.Tests
{
    /// <summary>
    /// The program's main window on its own UI thread, as Program.Main runs it. Tests begin behind
    /// the licence: this setup accepts it, nothing in the program does.
    /// </summary>
    internal static class Gui
    {
        static CWindow window;
        static readonly object started = new object();

        public static CWindow Window
        {
            get
            {
                lock (started)
                {
                    if (window == null) Start();
                    return window;
                }
            }
        }

        static void Start()
        {
            // The program is started from its own folder, where its resources lie.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            Properties.Setup.Default.Reload();
            Properties.Setup.Default.ELA_ACCEPTED = true;
            Properties.Setup.Default.ACT_VERSION = Properties.Settings.Default.RELEASE_NUMBER;
            Properties.Setup.Default.GUI_LANG = "";
            Properties.Setup.Default.Save();
            Properties.Settings.Default["NETWORK_SCAN_ADDRESS"] = "127.0.0.1";
            Utils.LoadAvailableApplicationLanguages();
            ManualResetEvent shown = new ManualResetEvent(false);
            Exception failure = null;
            Thread ui = new Thread(() =>
            {
                try
                {
                    Application.ThreadException += (s, e) => { failure = e.Exception; shown.Set(); };
                    Application.EnableVisualStyles();
                    CWindow window = CWindow.GetInstance();
                    window.Load += (s, e) => shown.Set();
                    Application.Run(window);
                }
                catch (Exception e)
                {
                    failure = e;
                    shown.Set();
                }
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            Assert.True(shown.WaitOne(60000), "main window not shown");
            Assert.True(failure == null, failure?.ToString());
            CWindow main = CWindow.GetInstance();
            WaitFor(() => main.IsHandleCreated && main.Visible);
            window = main;
        }

        public static CTabCanvas Canvas
        {
            get { return Window.cTabCanvas; }
        }

        public static void Do(Action action)
        {
            Window.Invoke(action);
        }

        public static T Get<T>(Func<T> func)
        {
            return (T)Window.Invoke(func);
        }

        /// <summary>Starts an action on the UI thread without waiting, for one that opens a dialog.</summary>
        public static void Post(Action action)
        {
            Window.BeginInvoke(action);
        }

        /// <summary>A private field of the program's object.</summary>
        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(owner);
        }

        /// <summary>A click on a control, as the mouse gives it (a check box toggles first).</summary>
        public static void Click(Control control)
        {
            Do(() => typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty }));
        }

        /// <summary>Enters a value in a parameter box as the user does: focus, text, leave.</summary>
        public static void Edit(CTextBox box, string text)
        {
            Do(() =>
            {
                box.GetType().GetMethod("OnGotFocus", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(object), typeof(EventArgs) }, null).Invoke(box, new object[] { box, EventArgs.Empty });
                box.Text = text;
            });
            Post(() => box.GetType().GetMethod("OnLostFocus", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(object), typeof(EventArgs) }, null).Invoke(box, new object[] { box, EventArgs.Empty }));
        }

        /// <summary>Calls a private event handler of the canvas on the UI thread.</summary>
        public static void Handler(string name)
        {
            Do(() => Canvas.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Canvas, new object[] { null, EventArgs.Empty }));
        }

        public static void PostHandler(string name)
        {
            Post(() => Canvas.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Canvas, new object[] { null, EventArgs.Empty }));
        }

        /// <summary>
        /// Waits for a dialog of type T, returns its text and closes it with the button of that
        /// caption, or plainly when none is named.
        /// </summary>
        public static string Dialog<T>(string button = null, int seconds = 30) where T : Form
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < end)
            {
                T form = Get(() => Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible));
                if (form != null)
                {
                    string text = null;
                    form.Invoke((Action)(() =>
                    {
                        text = string.Join("\n", Texts(form));
                        Button target = button == null ? null : Controls(form).OfType<Button>().First(b => b.Text == button);
                        if (target != null) target.PerformClick(); else form.Close();
                    }));
                    return text;
                }
                Thread.Sleep(100);
            }
            throw new TimeoutException("no " + typeof(T).Name + " dialog");
        }

        public static IEnumerable<Control> Controls(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control d in Controls(c)) yield return d;
            }
        }

        public static IEnumerable<string> Texts(Control parent)
        {
            return Controls(parent).Select(c => c.Text).Where(t => !string.IsNullOrEmpty(t));
        }

        public static void WaitFor(Func<bool> condition, int seconds = 20)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "condition not reached");
                Thread.Sleep(100);
            }
        }

        public static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }
    }

    /// <summary>The device stand-in on a free loopback port, and the program connected to it over Ethernet.</summary>
    internal sealed class TcpDevice : IDisposable
    {
        public readonly Device Device;
        readonly ModbusServer server;
        readonly ScanResponder scan;

        public TcpDevice(params int[] absentValves)
        {
            Assert.NotNull(Gui.Window);
            Device = new Device(IPAddress.Loopback, Gui.FreePort(), absentValves);
            server = new ModbusServer(Device);
            scan = new ScanResponder(Device);
        }

        /// <summary>Connects as the Connect page does, with the address and port in its fields.</summary>
        public TcpDevice Connect()
        {
            SetAddress(Device.Address.ToString(), Device.Port.ToString());
            Gui.Handler("OnSwitchConnectDevice");
            Assert.True(Controller.IsConnected());
            return this;
        }

        public static void SetAddress(string address, string port)
        {
            Gui.Do(() =>
            {
                Gui.Field<RadioButton>(Gui.Canvas, "rbuttonEthernet").Checked = true;
                Controller.SwitchConnectionType(true);
                Gui.Field<CAddressBox>(Gui.Canvas, "aboxIpAddress").Text = address;
                Gui.Field<CPortBox>(Gui.Canvas, "pboxPort").Text = port;
            });
        }

        /// <summary>The stand-in stops answering, as when it is ended.</summary>
        public void Stop()
        {
            server.Dispose();
        }

        public ulong Read(ushort index, byte subindex = 0)
        {
            ulong value;
            Assert.True(Device.Read(index, subindex, out value));
            return value;
        }

        public void Dispose()
        {
            Gui.Do(() =>
            {
                Source.ActionEvents.valueChanged = false;
                if (Controller.IsConnected()) Source.ActionEvents.DisconnectDevice();
            });
            scan.Dispose();
            server.Dispose();
        }
    }

    /// <summary>The device stand-in on a pseudo-terminal, and the program connected to it over RS232.</summary>
    internal sealed class SerialDevice : IDisposable
    {
        public readonly Device Device;
        public readonly string Port = "/tmp/vaem-test-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        readonly SerialSide serial;

        public SerialDevice()
        {
            Assert.NotNull(Gui.Window);
            Device = new Device(IPAddress.Loopback, 502, new int[0]);
            serial = new SerialSide(Device, Port);
        }

        /// <summary>Connects as the Connect page does with this port chosen in the COM port combo.</summary>
        public SerialDevice Connect()
        {
            Gui.Do(() =>
            {
                Controller.SwitchConnectionType(false);
                Source.ActionEvents.SwitchConnect(Port);
            });
            Assert.True(Controller.IsConnected());
            return this;
        }

        public void EnterBootloader()
        {
            Device.Write(0x10, 0, 0x81);
            Device.Write(0x11, 0, 1);
            Device.RestartIfRequested();
        }

        public void Dispose()
        {
            Gui.Do(() =>
            {
                Source.ActionEvents.valueChanged = false;
                if (Controller.IsConnected()) Source.ActionEvents.DisconnectDevice();
                Controller.SwitchConnectionType(true);
            });
            serial.Dispose();
        }
    }

    [CollectionDefinition("Gui", DisableParallelization = true)]
    public class GuiCollection
    {
    }
}
