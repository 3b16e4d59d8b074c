/*
 * Exposes read-only, application-scoped settings through one shared instance, Settings.Default.
 * Each property reads its entry by name through the base-class indexer and casts the result to its
 * declared type. The value comes from the program's configuration file. When the file has no
 * entry, the DefaultSettingValue text is converted to that type instead. No property has a setter,
 * so changing a value at run time means editing the configuration file.
 */
using System.Configuration;
using System.Drawing;

namespace VAEM.Properties
{
    /// <summary>
    /// Application-wide settings: colours as six hex digits, file names and patterns, sizes and
    /// the address the network scan is sent to. Read from the program's configuration file.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized marks the instance for thread-safe access, so the same Default can be read
        /// from any thread. It is built once, when the class is first used.
        /// </summary>
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// The default text "False" becomes the bool false. The string passed to the indexer must
        /// match a declared setting name exactly, or the lookup throws instead of returning a
        /// value.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("False")]
        public bool BACKGROUND_IMAGE
        {
            get { return (bool)this["BACKGROUND_IMAGE"]; }
        }

        /// <summary>
        /// Colours are kept as text, not as Color, so every reader has to turn the six hex digits
        /// into a colour itself. The string carries no leading '#'.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("3C8CC8")]
        public string COLOR_AREA
        {
            get { return (string)this["COLOR_AREA"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("FFFFFF")]
        public string COLOR_BACKGROUND
        {
            get { return (string)this["COLOR_BACKGROUND"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("1E64A0")]
        public string COLOR_BORDER
        {
            get { return (string)this["COLOR_BORDER"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("E67800")]
        public string COLOR_CURSOR
        {
            get { return (string)this["COLOR_CURSOR"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("F0A0A0")]
        public string COLOR_ERROR
        {
            get { return (string)this["COLOR_ERROR"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("C8C8C8")]
        public string COLOR_GRID
        {
            get { return (string)this["COLOR_GRID"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("0064B4")]
        public string COLOR_HIGHLIGHT
        {
            get { return (string)this["COLOR_HIGHLIGHT"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("A0A0A0")]
        public string COLOR_INACTIVE
        {
            get { return (string)this["COLOR_INACTIVE"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("FFFFFF")]
        public string COLOR_INVERSE
        {
            get { return (string)this["COLOR_INVERSE"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("E6E6E6")]
        public string COLOR_MENU
        {
            get { return (string)this["COLOR_MENU"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("0064B4")]
        public string COLOR_NORMAL
        {
            get { return (string)this["COLOR_NORMAL"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("00A050")]
        public string COLOR_PROGRESS
        {
            get { return (string)this["COLOR_PROGRESS"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("B4B4B4")]
        public string COLOR_SEPARATOR
        {
            get { return (string)this["COLOR_SEPARATOR"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("202020")]
        public string COLOR_TEXT
        {
            get { return (string)this["COLOR_TEXT"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("False")]
        public bool DEV_MODE
        {
            get { return (bool)this["DEV_MODE"]; }
        }

        /// <summary>
        /// Kept as a wildcard pattern with the leading "*.", not as a bare extension, so it can be
        /// matched against file names as it stands.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("*.srec")]
        public string FILE_BOOTLOADER_EXTENSION
        {
            get { return (string)this["FILE_BOOTLOADER_EXTENSION"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("Bootloader")]
        public string FILE_BOOTLOADER_NAME
        {
            get { return (string)this["FILE_BOOTLOADER_NAME"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("*.fdf")]
        public string FILE_DATA_EXTENSION
        {
            get { return (string)this["FILE_DATA_EXTENSION"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("Data file")]
        public string FILE_DATA_NAME
        {
            get { return (string)this["FILE_DATA_NAME"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("VAEM_")]
        public string FILE_DATA_PREFIX
        {
            get { return (string)this["FILE_DATA_PREFIX"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("*.s37")]
        public string FILE_FIRMWARE_EXTENSION
        {
            get { return (string)this["FILE_FIRMWARE_EXTENSION"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("Firmware")]
        public string FILE_FIRMWARE_NAME
        {
            get { return (string)this["FILE_FIRMWARE_NAME"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("255.255.255.255")]
        public string NETWORK_SCAN_ADDRESS
        {
            get { return (string)this["NETWORK_SCAN_ADDRESS"]; }
        }

        /// <summary>
        /// Because this is application-scoped, a value in an existing configuration file wins over
        /// this default. Changing only the attribute does not change what an installed program
        /// reports.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("1.0.0")]
        public string RELEASE_NUMBER
        {
            get { return (string)this["RELEASE_NUMBER"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("Resources")]
        public string RESOURCE_PATH
        {
            get { return (string)this["RESOURCE_PATH"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("True")]
        public bool SHOW_VALUES
        {
            get { return (bool)this["SHOW_VALUES"]; }
        }

        /// <summary>
        /// Converted from "width, height" text, so this is 120 wide and 26 high.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("120, 26")]
        public Size SIZE_CONTROL
        {
            get { return (Size)this["SIZE_CONTROL"]; }
        }

        /// <summary>
        /// Same format: 1200 wide and 940 high.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("1200, 940")]
        public Size SIZE_WINDOW
        {
            get { return (Size)this["SIZE_WINDOW"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("10")]
        public int SPACE
        {
            get { return (int)this["SPACE"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("8")]
        public int VALVES
        {
            get { return (int)this["VALVES"]; }
        }
    }
}
