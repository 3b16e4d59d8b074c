/*
 * Drives the RS232 connection and the firmware update through the shared window against a device
 * served on a pseudo-terminal. The tests cover baud-rate discovery, a port with no device, a
 * device already in the bootloader, a full update with its parameter backup, and an update that
 * fails mid-download. Each SerialDevice is disposed at the end of its test. The update runs on its
 * own thread, because it raises dialogs that the test must answer from this thread while the
 * update waits.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using VAEM.Forms;
using VAEM.Source;
using Xunit;

namespace VAEM.Tests
{
    /// <summary>The jobs over RS232 and the firmware update, against the stand-in on a pseudo-terminal.</summary>
    [Collection("Gui")]
    public class SerialJobTests
    {
        static string Data(string name)
        {
            // Test files are looked up under data beside the test assembly, not in the working
            // directory.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", name);
        }

        [Fact]
        public void ConnectFindsTheBaudRateAndShowsComPortInSystemInfo()
        {
            using (SerialDevice device = new SerialDevice().Connect())
            {
                Assert.Equal(115200, Controller.GetBaudrate());
                Assert.Equal("24000", Gui.Get(() => Controller.GetValve(0).cValve.cRatedVoltage.Text));
                string info = Gui.Get(() => Gui.Field<Label>(Gui.Canvas, "labelInfo2").Text);
                Assert.Contains(device.Port, info);
                Assert.Contains("115200", info);
                // Besides the port and the found baud rate, the System info label must show this
                // value read from the device.
                Assert.Contains("1000001", info);
            }
        }

        [Fact]
        public void APortWithNothingOnItConnectsToNothing()
        {
            Gui.Do(() => Controller.SwitchConnectionType(false));
            Gui.Post(() => ActionEvents.SwitchConnect("/tmp/vaem-no-such-port"));
            Assert.Contains(PropertyHelper.MSG_NO_COM_DEVICE_FOUND, Gui.Dialog<CInfo>());
            Assert.False(Controller.IsConnected());
            Gui.Do(() => Controller.SwitchConnectionType(true));
        }

        [Fact]
        public void ADeviceInTheBootloaderOffersOnlySystemInfo()
        {
            using (SerialDevice device = new SerialDevice())
            {
                device.EnterBootloader();
                device.Connect();
                Assert.True(ActionEvents.isBootloader);
                // In the bootloader the connection jumps to tab 4 and disables the other tab page,
                // so only System info is reachable.
                Assert.Equal(4, Gui.Get(() => Gui.Window.cMenuBar.cTabControl.SelectedIndex));
                Assert.False(Gui.Get(() => Gui.Field<TabPage>(Gui.Window.cMenuBar.cTabControl, "tabControl").Enabled));
                Assert.Contains("BL", Gui.Get(() => Gui.Field<Label>(Gui.Canvas, "labelInfo2").Text));
            }
        }

        [Fact]
        public void FirmwareUpdateDownloadsTheFileAndRestoresTheBackup()
        {
            using (SerialDevice device = new SerialDevice().Connect())
            {
                // A non-default value is written to this parameter before the update, so the test
                // can show that the backup taken before the download is written back afterwards.
                device.Device.Write(0x04, 5, 12000);
                Exception error = null;
                // The exception is caught into a local because an unhandled exception on a worker
                // thread would end the whole test process instead of failing this test.
                Thread update = new Thread(() => { try { ActionEvents.FirmwareUpdate(Data("firmware.s37")); } catch (Exception e) { error = e; } });
                update.Start();
                Assert.True(update.Join(120000));
                Assert.Null(error);

                string[] records = File.ReadAllLines(Data("firmware.s37")).Where(l => l.StartsWith("S3")).ToArray();
                // Each record the device received is rebuilt as an S3 line: the count is data
                // length plus 5 (four address bytes and the checksum), then the address and data
                // in hex. The rest of the file's own line, which is its checksum, is appended, so
                // the comparison checks order, addresses and data without recomputing checksums.
                Assert.Equal(records, device.Device.Written.Select(r => "S3" + (r.Value.Length + 5).ToString("X2") + r.Key.ToString("X8") + BitConverter.ToString(r.Value).Replace("-", "")).Select((r, i) => r + records[i].Substring(r.Length)));
                Assert.False(device.Device.Bootloader);
                // The download count is expected to be the number of data bytes sent, 10000 for
                // this file.
                Assert.Equal(10000u, Controller.GetFirmwareDownloadCount());
                Assert.True(Controller.IsConnected());
                ulong voltage;
                device.Device.Read(0x04, 5, out voltage);
                Assert.Equal(12000u, voltage);

                // A box that does not convert stops the update before the bootloader.
                Gui.Do(() => { Controller.GetValve(0).cValve.cTau.Text = ""; ActionEvents.valueChanged = true; });
                update = new Thread(() => { try { ActionEvents.FirmwareUpdate(Data("firmware.s37")); } catch (Exception e) { error = e; } });
                update.Start();
                Assert.Contains(PropertyHelper.MSG_PARAMETER_VALUE, Gui.Dialog<CError>());
                Assert.True(update.Join(10000));
                Assert.False(device.Device.Bootloader);
                // Reading the flash refills the emptied box, and clearing the flag keeps the next
                // update from saving again.
                Gui.Do(() => { ActionEvents.ReadFlash(); ActionEvents.valueChanged = false; });

                // A firmware under 100 bytes.
                Gui.Do(() => Gui.Window.cMenuBar.cTabControl.SelectedIndex = 4);
                string small = Path.GetTempFileName();
                File.WriteAllLines(small, new[] { "S00700005641454DCF", "S3150000800000000000000000000000000000000000006A", "S5030001FB" });
                update = new Thread(() => { try { ActionEvents.FirmwareUpdate(small); } catch (Exception e) { error = e; } });
                update.Start();
                Assert.True(update.Join(120000));
                Assert.Null(error);
                // One 16-byte data record gives a download count of 16.
                Assert.Equal(16u, Controller.GetFirmwareDownloadCount());
                // The progress thread lives to hide the progress on the System info page again.
                Gui.WaitFor(() => !Gui.Get(() => Gui.Field<Panel>(Gui.Canvas, "panelFirmware").Visible));
                File.Delete(small);
            }
        }

        [Fact]
        public void ARecordPastTheFlashEndsTheUpdateWithItsMessage()
        {
            using (SerialDevice device = new SerialDevice().Connect())
            {
                // The parameterized thread start passes the file path straight to FirmwareUpdate.
                Thread update = new Thread(ActionEvents.FirmwareUpdate);
                update.Start(Data("firmware-past-flash.s37"));
                Assert.Contains(PropertyHelper.MSG_FAIL_FIRMWARE, Gui.Dialog<CError>(null, 120));
                Assert.True(update.Join(10000));
                // After a failed download the tool drops the connection and the device stays in
                // the bootloader, so a later update can retry.
                Assert.False(Controller.IsConnected());
                Assert.True(device.Device.Bootloader);
            }
        }
    }
}
