using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using VAEM.Controls;
using VAEM.Forms;
using VAEM.Source;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VAEM.Tests
{
    /// <summary>The device jobs over Ethernet, through the GUI's own handlers, against the stand-in.</summary>
    [Collection("Gui")]
    public class EthernetJobTests
    {
        static CValve Row(byte id)
        {
            return Controller.GetValve(id).cValve;
        }

        [Fact]
        public void ConnectFillsTheValveRowsAndRejectsBadInputOrNoDevice()
        {
            using (TcpDevice device = new TcpDevice())
            {
                device.Connect();
                Assert.Equal("24000", Gui.Get(() => Row(0).cRatedVoltage.Text));
                Assert.True(Gui.Get(() => Row(1).cCheck.Checked));
                Assert.False(Gui.Get(() => Row(2).cCheck.Checked));
            }
            // The using block has ended, so Dispose has already disconnected before the failure
            // cases are tried.
            TcpDevice.SetAddress("127.0.0.1", "");
            // The handler is posted rather than invoked because it opens a modal dialog, and
            // Invoke would not return until that dialog closed.
            Gui.PostHandler("OnSwitchConnectDevice");
            Assert.Contains(PropertyHelper.MSG_INVALID_TCP_DATA, Gui.Dialog<CError>());

            // FreePort returns a loopback port whose listener was just stopped, so nothing answers
            // there and the connect finds no device.
            TcpDevice.SetAddress("127.0.0.1", Gui.FreePort().ToString());
            Gui.PostHandler("OnSwitchConnectDevice");
            Assert.Contains(PropertyHelper.MSG_NO_TCP_DEVICE_FOUND, Gui.Dialog<CInfo>());
            Assert.False(Controller.IsConnected());
        }

        [Fact]
        public void NetworkScanListsTheDeviceAndFillsAddressAndPort()
        {
            using (TcpDevice device = new TcpDevice())
            {
                // The fields are emptied so that the asserted address and port can only have come
                // from the scan reply.
                TcpDevice.SetAddress("", "");
                Gui.Handler("OnScanNetwork");
                Assert.Equal("00:02:A2:00:00:01", Gui.Get(() => Gui.Field<CComboBox>(Gui.Canvas, "comboAddresses").GetSelectedItem()));
                Assert.Equal("127.0.0.1", Gui.Get(() => Gui.Field<CAddressBox>(Gui.Canvas, "aboxIpAddress").GetIPAddress().ToString()));
                Assert.Equal(device.Device.Port, Gui.Get(() => Gui.Field<CPortBox>(Gui.Canvas, "pboxPort").GetValue()));
            }
        }

        [Fact]
        public void DisconnectWithUnsavedValuesAsksAndDiscards()
        {
            using (TcpDevice device = new TcpDevice().Connect())
            {
                // Setting SelectedIndex fires the change handler just as a user choice would, and
                // that handler marks the values as unsaved.
                Gui.Do(() => Gui.Field<CComboBox>(Gui.Canvas, "comboOperationMode").SelectedIndex = 1);
                Assert.True(ActionEvents.valueChanged);
                Gui.PostHandler("OnSwitchConnectDevice");
                // Passing LABEL_DISCARD makes Gui.Dialog click that button instead of just closing
                // the warning.
                Gui.Dialog<CWarning>(PropertyHelper.LABEL_DISCARD);
                // The disconnect finishes on the UI thread only after the warning closes, so the
                // state is polled rather than checked at once.
                Gui.WaitFor(() => !Controller.IsConnected());
                Assert.Equal("", Gui.Get(() => Row(0).cRatedVoltage.Text));
            }
        }

        [Fact]
        public void ControlPageActivatesChecksWritesAndResets()
        {
            using (TcpDevice device = new TcpDevice().Connect())
            {
                Gui.Click(Row(2).cCheck);
                Assert.Equal(0x07u, device.Read(0x13));
                Gui.Do(() => Controller.GetValve(2).SetStatus(Controller.GetValve(2).STATUS_ERR));
                Assert.Equal(Controller.GetValve(2).STATUS_ERR, Controller.GetValve(2).GetStatus());

                // Edit posts the leave step, so the write happens later and is polled with
                // WaitFor.
                Gui.Edit(Row(0).cHoldingCurrent, "250");
                Gui.WaitFor(() => device.Read(0x06, 0) == 250);

                // The value is out of range, so it is refused with a dialog, and the box is
                // expected to show 300 again afterwards.
                Gui.Edit(Row(0).cInrushCurrent, "99999");
                Assert.Contains(PropertyHelper.MSG_PARAMETER_VALUE, Gui.Dialog<CError>());
                Gui.WaitFor(() => Gui.Get(() => Row(0).cInrushCurrent.Text) == "300");

                // Saving with the flag set and valid fields is expected to clear the flag.
                Gui.Do(() => { ActionEvents.valueChanged = true; ActionEvents.SaveSettings(); });
                Assert.False(ActionEvents.valueChanged);
                Gui.Do(() => Row(0).cTau.Text = "");
                // An empty tau box makes the save fail with an error dialog, so the save is
                // posted.
                Gui.Post(() => { ActionEvents.valueChanged = true; ActionEvents.SaveSettings(); });
                Assert.Contains(PropertyHelper.MSG_PARAMETER_VALUE, Gui.Dialog<CError>());
                // The test waits until the status bar ends a text with the connected label before
                // it resets.
                Gui.WaitFor(() => Gui.Get(() => Gui.Texts(Gui.Window.cStatusBar).Any(t => t.EndsWith(PropertyHelper.LABEL_CONNECTED))));
                Gui.Do(ActionEvents.ResetSettings);
                // After the reset, the box shows 100 rather than the 250 written earlier.
                Assert.Equal("100", Gui.Get(() => Row(0).cHoldingCurrent.Text));
                Gui.Do(ActionEvents.RefreshData);
                Assert.Equal(0x07u, device.Read(0x13));
            }
        }

        [Fact]
        public void OperationModeIsWrittenAndDecidesTheStartButtons()
        {
            using (TcpDevice device = new TcpDevice().Connect())
            {
                Button start = Gui.Field<Button>(Gui.Canvas, "buttonStartValves1");
                Assert.True(Gui.Get(() => start.Enabled));
                // Index 2 is expected to reach object 0x0C as the value 2 and to swap which start
                // and stop buttons are enabled.
                Gui.Do(() => Gui.Field<CComboBox>(Gui.Canvas, "comboOperationMode").SelectedIndex = 2);
                Assert.Equal(2u, device.Read(0x0C));
                Assert.False(Gui.Get(() => start.Enabled));
                Assert.True(Gui.Get(() => Gui.Field<Button>(Gui.Canvas, "buttonStopValves1").Enabled));
            }
        }

        [Fact]
        public void StartMakesTheDeviceBusyAndTheTraceIsChartedWhenItEnds()
        {
            using (TcpDevice device = new TcpDevice().Connect())
            {
                Gui.Click(Gui.Field<Button>(Gui.Canvas, "buttonStartValves1"));
                Gui.WaitFor(() => (device.Read(0x02) & 1) == 1 || Controller.isBusy);
                Gui.WaitFor(() => Gui.Get(() => Gui.Field<Control>(Gui.Canvas, "chartTracing").Enabled));
                ushort[] trace = Gui.Field<ushort[]>(Gui.Canvas, "traceData");
                Assert.Equal(500, trace.Length);
                Assert.Equal(300, trace[0]);
                Assert.Equal(100, trace[499]);

                Gui.Do(ActionEvents.StartValves);
                Gui.Do(ActionEvents.StopValves);
                // A stop right after a start is expected to leave bit 0 of object 0x02 cleared.
                Assert.Equal(0u, device.Read(0x02) & 1);
            }
        }

        [Fact]
        public void AnalyzePageSelectsTheTracedValveAndStoresItsParameters()
        {
            using (TcpDevice device = new TcpDevice().Connect())
            {
                // Choosing valve 3 as the traced valve is expected to set subindex 3 of object
                // 0x2B to 1 and leave subindex 0 at 0.
                Gui.Do(() => Gui.Field<CComboBox>(Gui.Canvas, "comboTraceValve").SelectedIndex = 3);
                Assert.Equal(1u, device.Read(0x2B, 3));
                Assert.Equal(0u, device.Read(0x2B, 0));
                Gui.Do(() =>
                {
                    Gui.Field<TextBox>(Gui.Canvas, "boxActuationTime").Text = "700";
                    Gui.Canvas.StoreParameters();
                });
                Assert.Equal("700", Gui.Get(() => Row(3).cActuationTime.Text));
                Assert.Equal(700u, device.Read(0x09, 3));
            }
        }

        [Fact]
        public void StatuswordPageAndObjectAnalyzer()
        {
            using (TcpDevice device = new TcpDevice().Connect())
            {
                // The statusword is shown in the status bar as a string of binary digits.
                Gui.WaitFor(() => Gui.Get(() => Gui.Texts(Gui.Window.cStatusBar).Any(t => t.Contains("0000001100010000"))));
                Gui.Do(() =>
                {
                    Gui.Field<ComboBox>(Gui.Canvas, "comboDataTypes").SelectedIndex = 2;
                    // The analyzer boxes take decimal numbers, so index 37 here is object 0x25.
                    Gui.Field<TextBox>(Gui.Canvas, "boxIndex").Text = "37";
                    Gui.Field<TextBox>(Gui.Canvas, "boxSubindex").Text = "0";
                });
                Gui.Handler("OnReadObject");
                Assert.Equal("1000001", Gui.Get(() => Gui.Field<TextBox>(Gui.Canvas, "boxValue").Text));
                // Index 12 decimal is object 0x0C, the same object the operation-mode test reads.
                Gui.Do(() => { Gui.Field<TextBox>(Gui.Canvas, "boxIndex").Text = "12"; Gui.Field<TextBox>(Gui.Canvas, "boxValue").Text = "1"; });
                Gui.Handler("OnWriteObject");
                Assert.Equal(1u, device.Read(0x0C));

                // 99999 is above the 65535 limit of an index. Index 200 below fits in that range
                // but is still expected to give the same dialog.
                Gui.Do(() => Gui.Field<TextBox>(Gui.Canvas, "boxIndex").Text = "99999");
                Gui.PostHandler("OnReadObject");
                Assert.Contains(PropertyHelper.MSG_INVALID_VALUE, Gui.Dialog<CInfo>());
                Gui.Do(() => Gui.Field<TextBox>(Gui.Canvas, "boxIndex").Text = "200");
                Gui.PostHandler("OnReadObject");
                Assert.Contains(PropertyHelper.MSG_INVALID_VALUE, Gui.Dialog<CInfo>());
            }
        }

        [Fact]
        public void DataFileRoundTripsAndABadFileIsRefused()
        {
            // The path is declared outside the using block so the file can be deleted after the
            // device is disposed.
            string file;
            using (TcpDevice device = new TcpDevice().Connect())
            {
                file = Path.Combine(Path.GetTempPath(), Utils.CreateFDFFilename(true));
                Gui.Do(() => Controller.SaveData(file, false));
                device.Device.Write(0x04, 5, 12000);
                device.Device.Write(0x13, 0, 0x81);
                Gui.Do(() => Controller.LoadData(file, false));
                Assert.Equal(24000u, device.Read(0x04, 5));
                Assert.Equal(0x03u, device.Read(0x13));

                File.WriteAllLines(file, new[] { "header", "* Rated voltage (mV)", "1;2;" });
                // LoadData is called on the test thread, not through Gui.Do.
                // Assert.Throws<Exception> passes only when the thrown type is exactly Exception,
                // not a subclass.
                Assert.Throws<Exception>(() => Controller.LoadData(file, false));
            }
            File.Delete(file);
        }

        [Fact]
        public void SystemInfoShowsTheDeviceInformation()
        {
            using (TcpDevice device = new TcpDevice().Connect())
            {
                string info = Gui.Get(() => Gui.Field<Label>(Gui.Canvas, "labelInfo2").Text);
                Assert.StartsWith("VAEM-V-S8EPRS2 V1.2.3", info);
                // The same value appears as the object the analyzer test reads at index 37.
                Assert.Contains("1000001", info);
                Assert.Contains("PK-0000-0001", info);
            }
        }

        [Fact]
        public void EthernetPageChecksWritesAndRestartsAtTheNewPort()
        {
            using (TcpDevice device = new TcpDevice().Connect())
            {
                int newPort = Gui.FreePort();
                Gui.Do(() =>
                {
                    // The flag is set by hand alongside the text.
                    ActionEvents.addressChanged = true;
                    Gui.Field<Control>(Gui.Canvas, "aboxIpAddressNew").Text = "127.0.0.1";
                });
                Gui.PostHandler("OnSetIp");
                Assert.Contains(PropertyHelper.MSG_INVALID_IP_ADDRESS, Gui.Dialog<CError>());

                Gui.Do(() =>
                {
                    ActionEvents.addressChanged = true;
                    Gui.Field<Control>(Gui.Canvas, "aboxIpAddressNew").Text = "10.0.0.9";
                    Gui.Field<TextBox>(Gui.Canvas, "pboxPortNew").Text = newPort.ToString();
                    Gui.Field<TextBox>(Gui.Canvas, "pboxTcpTimeout").Text = "2000";
                });
                Gui.PostHandler("OnSetIp");
                // Choosing restart-later leaves the new settings written but the device still
                // running at the old port.
                Gui.Dialog<CDialog>(PropertyHelper.LABEL_RESTART_LATER);
                Assert.Equal((ulong)newPort, device.Read(0x36));
                Assert.Equal(2000u, device.Read(0x38));
                device.Device.Write(0x3C, 0, 0x7F000001);

                // RestartDevice runs on its own thread with the argument true, and Join bounds it
                // at 40 s. On a restart, the ModbusServer closes, waits one second and listens
                // again at device.Port, so a reconnect can only succeed at the new port.
                Thread restart = new Thread(ActionEvents.RestartDevice);
                restart.Start(true);
                Assert.True(restart.Join(40000));
                Assert.True(Controller.IsConnected());
                Assert.Equal(newPort, device.Device.Port);
                Assert.Equal(newPort, Controller.GetTcpPortIst());
            }
        }

        [Fact]
        public void DevelopmentPageWritesErrorHandling()
        {
            using (TcpDevice device = new TcpDevice().Connect())
            {
                Gui.Do(() => Gui.Field<CComboBox>(Gui.Canvas, "comboErrorHandling").SelectedIndex = 1);
                // Index 1 of the combo is expected to reach object 0x2D as the value 1.
                Assert.Equal(1u, device.Read(0x2D));
            }
        }

        [Fact]
        public void FaultRaisesTheValveErrorAndALostConnectionCloses()
        {
            // The argument goes straight to Device, which takes zero-based valve numbers (Program
            // subtracts 1 from --absent). So 2 marks Row(2)'s valve as not present.
            using (TcpDevice device = new TcpDevice(2).Connect())
            {
                Gui.Click(Row(2).cCheck);
                Gui.Do(ActionEvents.StartValves);
                Assert.Contains(PropertyHelper.MSG_VALVE_ERROR, Gui.Dialog<CInfo>());
                Gui.WaitFor(() => Controller.GetValve(2).GetStatus() == Controller.GetValve(2).STATUS_ERR);
                Assert.Equal(Controller.GetValve(0).STATUS_OK, Controller.GetValve(0).GetStatus());
                Gui.Do(ActionEvents.ResetError);
                // Bit 3 (mask 8) of object 0x02 is expected to be cleared by the reset.
                Assert.Equal(0u, device.Read(0x02) & 8);

                // Stop disposes only the Modbus server, which closes the listener and every client
                // connection, so the program's next request fails.
                device.Stop();
                // The wait is 60 s instead of the default 30 s, since noticing the lost connection
                // can take longer.
                Assert.Contains(PropertyHelper.MSG_CONNECTION_CLOSED, Gui.Dialog<CError>(null, 60));
                Assert.False(Controller.IsConnected());
            }
        }
    }
}
