/*
 * Static helpers for the UI: label lists for choice boxes, and conversions between numbers and
 * binary, hex, MAC and IPv4 text. It also builds data file names and keeps a table of application
 * languages. LoadAvailableApplicationLanguages fills two lists of pairs, name to display name and
 * the reverse, which the other language methods read, so it must run before them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Resources;
using System.Text.RegularExpressions;

namespace VAEM
{
    internal static class Utils
    {
        #region STATIC FIELDS
        /// <summary>
        /// Maps culture name to display name, with an empty name for the System entry;
        /// cultureDisplayName holds the same pairs reversed.
        /// </summary>
        private static List<KeyValuePair<String, String>> cultureName = new List<KeyValuePair<string, string>>();
        private static List<KeyValuePair<String, String>> cultureDisplayName = new List<KeyValuePair<string, string>>();
        #endregion

        #region METHODS
        public static string[] GetPortNames()
        {
            return SerialPort.GetPortNames();
        }

        public static string[] GetOperationModes()
        {
            return new string[] { PropertyHelper.LABEL_INTERNAL_START, PropertyHelper.LABEL_EXTERNAL_START, PropertyHelper.LABEL_MANUAL_TRIGGER };
        }

        public static string[] GetErrorHandlingStates()
        {
            return new string[] { PropertyHelper.LABEL_ENABLED, PropertyHelper.LABEL_DISABLED };
        }

        public static string[] GetDataTypes()
        {
            return new string[] { PropertyHelper.LABEL_UINT08, PropertyHelper.LABEL_UINT16, PropertyHelper.LABEL_UINT32, PropertyHelper.LABEL_UINT64 };
        }

        public static string[] GetTraceValves()
        {
            string[] traceValves = new string[PropertyHelper.VALVES];
            for (int i = 0; i < PropertyHelper.VALVES; i++)
            {
                traceValves[i] = PropertyHelper.LABEL_VALVE + " " + (i + 1);
            }
            return traceValves;
        }

        public static bool CheckForActiveValves()
        {
            Statusword sw = Controller.GetStatusword();

            // Only bits 8 to 15 are tested, and any one of them set gives true.
            for (int i = 8; i < 16; i++)
            {
                if (sw.bit[i])
                {
                    return true;
                }
            }
            return false;
        }

        public static string ByteToBinary(byte value)
        {
            // Pads to eight digits, so 5 becomes 00000101; UInt16ToBinary pads to sixteen.
            return Convert.ToString(value, 2).PadLeft(8, '0');
        }

        public static byte BinaryToByte(string value)
        {
            // Convert.ToByte throws FormatException for digits other than 0 and 1, and
            // OverflowException for more than eight significant digits.
            return Convert.ToByte(value, 2);
        }

        public static string UInt16ToBinary(ushort value)
        {
            return Convert.ToString(value, 2).PadLeft(16, '0');
        }

        public static ushort BinaryToUInt16(string value)
        {
            return Convert.ToUInt16(value, 2);
        }

        public static byte[] HexToBytes(string value)
        {
            // An odd length gets a leading zero, so ABC becomes 0ABC and yields 0x0A, 0xBC; an
            // empty string gives an empty array.
            if (value.Length % 2 > 0)
            {
                value = "0" + value;
            }

            byte[] result = new byte[value.Length / 2];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = Convert.ToByte(value.Substring(2 * i, 2), 16);
            }
            return result;
        }

        public static string ULongToMAC(ulong address)
        {
            // x12 pads to at least twelve hex digits, so 0x0011223344AA becomes 00:11:22:33:44:AA;
            // any digits beyond twelve stay without colons after the sixth pair.
            string hexAddress = string.Format("{0:x12}", address);
            string pattern = "(.{2})(.{2})(.{2})(.{2})(.{2})(.{2})";
            string replacement = "$1:$2:$3:$4:$5:$6";
            return Regex.Replace(hexAddress, pattern, replacement).ToUpper();
        }
        
        public static string CreateFDFFilename(bool withExtension)
        {
            string filename = PropertyHelper.FILE_DATA_PREFIX + DateTime.Now.ToString("yyyyMMddHHmmssffff");
            if (withExtension)
            {
                // The extension is appended without its first character.
                filename += PropertyHelper.FILE_DATA_EXTENSION.Substring(1);
            }
            return filename;
        }

        public static void LoadAvailableApplicationLanguages()
        {
            ResourceManager manager = new ResourceManager(typeof(Properties.Resources));
            CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.AllCultures);
            // Clearing first lets this run again without adding duplicate entries.
            cultureName.Clear();
            cultureDisplayName.Clear();

            // add "System" entries
            cultureName.Add(new KeyValuePair<String, String>("", PropertyHelper.LABEL_LANG_SYSTEM)); // used as key for our dictionary
            cultureDisplayName.Add(new KeyValuePair<String, String>(PropertyHelper.LABEL_LANG_SYSTEM, "")); // this is just used as a check if the string already exists

            foreach (CultureInfo culture in cultures)
            {
                try
                {
                    // The invariant culture would match the neutral resources and show up as a
                    // language, so it is skipped.
                    if (culture.Equals(CultureInfo.InvariantCulture))
                    {
                        continue; //do not use "==", won't work
                    }

                    // With tryParents false, a culture is added only if it has its own resource
                    // set; one whose resources would come from a parent culture gets null.
                    ResourceSet rs = manager.GetResourceSet(culture, true, false);
                    if (rs != null)
                    {
                        cultureName.Add(new KeyValuePair<String, String>(culture.Name, culture.DisplayName));
                        cultureDisplayName.Add(new KeyValuePair<String, String>(culture.DisplayName, culture.Name));
                    }
                }
                catch (System.Globalization.CultureNotFoundException)
                {
                }
            }
        }

        public static string[] GetAvailableApplicationLanguages()
        {
            return cultureDisplayName.Select(kvp => kvp.Key).Distinct().ToArray();
        }

        public static string GetApplicationLanguageShort(string lang)
        {
            var temp = (from kvp in cultureDisplayName where kvp.Key.Equals(lang) select kvp.Value).ToList();
            // Maps a display name back to its culture name, and the System label to an empty
            // string; an unknown name throws ArgumentOutOfRangeException.
            return temp[0];
        }
        public static string GetApplicationLanguageLong(string lang)
        {
            var temp = (from kvp in cultureName where kvp.Key.Equals(lang) select kvp.Value).ToList();
            return temp[0];
        }

        public static bool IsLanguageSupported(string lang)
        {
            // The empty name of the System entry also counts as supported.
            var temp = (from kvp in cultureName where kvp.Key.Equals(lang) select kvp.Value).ToList();
            if (temp.Count > 0)
            {
                return true;
            }
            return false;
        }

        public static UInt32 ConvertFromIpAddressToInteger(IPAddress address)
        {
            byte[] byteIP = address.GetAddressBytes();
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(byteIP);
            }
            return BitConverter.ToUInt32(byteIP, 0);
        }

        public static IPAddress ConvertFromIntegerToIpAddress(uint value)
        {
            byte[] byteIP = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(byteIP);
            }
            return new IPAddress(byteIP);
        }
        #endregion
    }
}
