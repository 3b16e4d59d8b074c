/*
 * Checks the rules under the jobs that need no device or display: the CRC, the size read from an
 * S-record firmware file, MAC and IP conversions, and the bit view of a status word. The last two
 * tests start a Modbus TCP server for a device on a free loopback port. They then read it through
 * the example program and through the library's own connection. Each server lives in a using
 * block, so the port is released when the test ends.
 */
using System;
using System.IO;
using System.Net;
using Xunit;
using Zallevia;

namespace VAEM.Tests
{
    /// <summary>The rules the jobs rest on that need neither a device nor a display.</summary>
    public class RuleTests
    {
        [Fact]
        public void CrcIsCcittFalseAndRestartsOnReset()
        {
            // "123456789" is the standard check input for CRC-16/CCITT-FALSE, and 0x29B1 is that
            // variant's check value, so this pins both the polynomial and the initial value.
            CRC_Calculation crc = new CRC_Calculation();
            foreach (char c in "123456789") crc.CRC_AddByte((byte)c);
            Assert.Equal(0x29B1, crc.CRC_GetValue());

            // Reset must bring the register back to its initial value; otherwise the second
            // comparison would carry over the first string's CRC.
            crc.CRC_Reset();
            crc.CRC_AddByte(0x45);
            // Comparing against the bytes 00 00 80 00 shows that CRC_AddLong feeds its four bytes
            // most significant first.
            crc.CRC_AddLong(0x00008000);
            Assert.Equal(VAEMDevice.Device.Crc(new byte[] { 0x45, 0x00, 0x00, 0x80, 0x00 }), crc.CRC_GetValue());
        }

        [Fact]
        public void FirmwareSizeSpansFirstToLastRecordAndRejectsOtherFiles()
        {
            string file = Path.GetTempFileName();
            // A valid file gives the span from the first data record's address to the end of the
            // last one, so the gap between the records counts toward the size.
            File.WriteAllLines(file, new[] { "S00600004844521B", "S3150000800000000000000000000000000000000000006A", "S3150000900000000000000000000000000000000000005A", "S5030002FA" });
            Assert.Equal(0x1000u + 16, new Zallevia.VAEM().GetFirmwareSize(file));

            // This file's final record does not agree with its data records, and GetFirmwareSize
            // returns uint.MaxValue as its rejection value instead of throwing.
            File.WriteAllLines(file, new[] { "S3150000800000000000000000000000000000000000006A", "S5030001FB" });
            Assert.Equal(uint.MaxValue, new Zallevia.VAEM().GetFirmwareSize(file));
            File.Delete(file);
        }

        [Fact]
        public void MacAndIpConversions()
        {
            // The six low bytes of the ulong become the MAC from the highest byte down, for
            // example 0x0002A2000001 gives 00:02:A2:00:00:01.
            Assert.Equal("00:02:A2:00:00:01", Utils.ULongToMAC(0x0002A2000001));
            Assert.Equal(0xC0A80005u, Utils.ConvertFromIpAddressToInteger(IPAddress.Parse("192.168.0.5")));
            Assert.Equal("192.168.0.5", Utils.ConvertFromIntegerToIpAddress(0xC0A80005).ToString());
        }

        [Fact]
        public void StatuswordBitsAndText()
        {
            // 0x0119 is binary 0000 0001 0001 1001, so bits 0, 3, 4 and 8 are set.
            Statusword sw = new Statusword(0x0119);
            Assert.True(sw.bit[0] && sw.bit[3] && sw.bit[4] && sw.bit[8]);
            Assert.False(sw.bit[1] || sw.bit[9] || sw.bit[15]);
            // ToString writes bit 15 first, so the string reads like the binary literal.
            Assert.Equal("0000000100011001", sw.ToString());
        }

        [Fact]
        public void LibraryExampleReadsTheDevice()
        {
            VAEMDevice.Device device = new VAEMDevice.Device(IPAddress.Loopback, VAEM.Tests.Gui.FreePort(), new int[0]);
            using (new VAEMDevice.ModbusServer(device))
            {
                StringWriter output = new StringWriter();
                TextWriter console = Console.Out;
                // Main writes to the console, so its output is captured here; the finally block
                // restores the real writer even if Main throws, so later tests still print.
                Console.SetOut(output);
                try
                {
                    ZalleviaExample.Program.Main(new[] { "127.0.0.1", device.Port.ToString() });
                }
                finally
                {
                    Console.SetOut(console);
                }
                Assert.Contains("Info: VAEM-V-S8EPRS2 V1.2.3", output.ToString());
                Assert.Contains("rated voltage 24000 mV, inrush current 300 mA, holding current 100 mA, actuation time 500", output.ToString());
                Assert.Contains("Status word: 0x0310", output.ToString());
            }
        }

        [Fact]
        public void DeviceErrorCodeIsReported()
        {
            VAEMDevice.Device device = new VAEMDevice.Device(IPAddress.Loopback, VAEM.Tests.Gui.FreePort(), new int[0]);
            using (new VAEMDevice.ModbusServer(device))
            {
                Zallevia.VAEM vaem = new Zallevia.VAEM(new Zallevia.Communication.Device_ModbusTCP());
                vaem.Connect(IPAddress.Loopback, device.Port);
                // The device answers this index with an error code, and the library raises a plain
                // Exception whose message carries that code.
                Exception e = Assert.Throws<Exception>(() => vaem.GetValueUint32(0x99, 0));
                Assert.Contains("Feedback of VAEM: E2", e.Message);
                vaem.Disconnect();
            }
        }
    }
}
