/*
 * Reads configuration, localized text and value limits once and exposes them as static readonly
 * fields, then writes session state back when asked. The static constructor copies entries from
 * Settings, Setup, Values and Resources, adds separators, ellipses and unit suffixes to many
 * labels, builds file-dialog filters, parses colors from hex strings and creates fonts through
 * LoadFonts. Because the fields are readonly and set only in that constructor, each one holds the
 * value present when the class was first touched, for the rest of the process. SaveSettings copies
 * the current window, language and connection choices into Setup and persists them, so they feed
 * the next start. ResetSettings returns Setup to its defaults.
 */
using System.Drawing;
using Resources = VAEM.Properties.Resources;
using Settings = VAEM.Properties.Settings;
using Setup = VAEM.Properties.Setup;
using Values = VAEM.Properties.Values;

namespace VAEM
{
    /// <summary>
    /// Holds no instance state. Apart from the readonly fields, pfc is its only mutable field, and
    /// it is set once by the first LoadFonts call.
    /// </summary>
    public static class PropertyHelper
    {
        /// <summary>
        /// Both integers are copied from Settings.Default as stored and are not range-checked here.
        /// </summary>
        public static readonly int SPACE;
        public static readonly int VALVES;

        /// <summary>
        /// ELA_ACCEPTED comes from Setup, the per-user store that SaveSettings and ResetSettings
        /// write. The other three flags come from Settings.
        /// </summary>
        public static readonly bool BACKGROUND_IMAGE;
        public static readonly bool DEV_MODE;
        public static readonly bool ELA_ACCEPTED;
        public static readonly bool SHOW_VALUES;

        /// <summary>
        /// ACT_VERSION, GUI_LANG and the *_LAST_SELECTED strings are the values SaveSettings wrote
        /// on an earlier save. SaveSettings does not refresh these fields, so they keep their
        /// startup values during the run.
        /// </summary>
        public static readonly string ACT_VERSION;
        public static readonly string APPLICATION_NAME;
        public static readonly string APPLICATION_NAME_SHORT;
        public static readonly string COM_PORT_LAST_SELECTED;
        public static readonly string CONNECTION_LAST_SELECTED;
        public static readonly string GUI_LANG;
        public static readonly string IP_PORT_LAST_SELECTED;
        public static readonly string MODBUS_PORT_LAST_SELECTED;
        public static readonly string RELEASE_NUMBER;
        /// <summary>
        /// Always ends with a directory separator, so file names are appended to it directly.
        /// </summary>
        public static readonly string RESOURCE_PATH;
        public static readonly string TAB_ANALYZE;
        public static readonly string TAB_CONNECT;
        public static readonly string TAB_CONTROL;
        public static readonly string TAB_DEVELOP;
        public static readonly string TAB_ETHERNET;
        public static readonly string TAB_STATUSWORD;
        public static readonly string TAB_SYSTEMINFO;

        /// <summary>
        /// SCREEN_RESOLUTION and WINDOW_POSITION come from the previous SaveSettings call.
        /// SIZE_CONTROL and SIZE_WINDOW are read from Settings.
        /// </summary>
        public static readonly Size SCREEN_RESOLUTION;
        public static readonly Size SIZE_CONTROL;
        public static readonly Size SIZE_WINDOW;
        public static readonly Point WINDOW_POSITION;

        public static readonly string FILE_BOOTLOADER_EXTENSION;
        public static readonly string FILE_BOOTLOADER_NAME;
        public static readonly string FILE_DATA_EXTENSION;
        public static readonly string FILE_DATA_NAME;
        public static readonly string FILE_DATA_PREFIX;
        public static readonly string FILE_FIRMWARE_EXTENSION;
        public static readonly string FILE_FIRMWARE_NAME;
        /// <summary>
        /// Composed from the FILE_* name and extension pairs in the "description|pattern" form used
        /// by Windows Forms file dialog filters. The extension appears both in the shown text and
        /// as the match pattern.
        /// </summary>
        public static readonly string FILTER_BOOTLOADER;
        public static readonly string FILTER_DATA;
        public static readonly string FILTER_FIRMWARE;

        /// <summary>
        /// All six fonts use the first family of the private font collection and differ only in
        /// size and style, as mapped in LoadFonts.
        /// </summary>
        public static readonly Font FONT_BOLD;
        public static readonly Font FONT_HEADING;
        public static readonly Font FONT_ITALIC;
        public static readonly Font FONT_NORMAL;
        public static readonly Font FONT_SMALL;
        public static readonly Font FONT_TOPIC;

        /// <summary>
        /// Parsed from hex strings in Settings that are stored without the leading "#".
        /// </summary>
        public static readonly Color COLOR_AREA;
        public static readonly Color COLOR_BACKGROUND;
        public static readonly Color COLOR_BORDER;
        public static readonly Color COLOR_CURSOR;
        public static readonly Color COLOR_ERROR;
        public static readonly Color COLOR_GRID;
        public static readonly Color COLOR_HIGHLIGHT;
        public static readonly Color COLOR_INACTIVE;
        public static readonly Color COLOR_INVERSE;
        public static readonly Color COLOR_MENU;
        public static readonly Color COLOR_NORMAL;
        public static readonly Color COLOR_PROGRESS;
        public static readonly Color COLOR_SEPARATOR;
        public static readonly Color COLOR_TEXT;

        /// <summary>
        /// Each label is either copied from Resources as is or decorated with ": ", "...", "© " or
        /// a unit line in the static constructor. Where one resource serves two purposes, an _ALT
        /// or shorter-named variant holds the second form.
        /// </summary>
        public static readonly string LABEL_ACTIVATED;
        public static readonly string LABEL_ACTUATION_TIME;
        public static readonly string LABEL_AGREE;
        public static readonly string LABEL_BAUDRATE;
        public static readonly string LABEL_BIT;
        public static readonly string LABEL_BOOTLOADER_MODE;
        public static readonly string LABEL_BUSY;
        public static readonly string LABEL_BYTES;
        public static readonly string LABEL_COM_PORT;
        public static readonly string LABEL_CONNECT;
        public static readonly string LABEL_CONNECT_OVER;
        public static readonly string LABEL_CONNECTED;
        public static readonly string LABEL_CONNECTING;
        public static readonly string LABEL_CONNECTION_TYPE_COM;
        public static readonly string LABEL_CONNECTION_TYPE_IP;
        public static readonly string LABEL_COPYRIGHT;
        public static readonly string LABEL_CURRENT;
        public static readonly string LABEL_CURRENT_ALT;
        public static readonly string LABEL_DATATYPE;
        public static readonly string LABEL_DELAY_TIME;
        public static readonly string LABEL_DEVELOP_SETTINGS;
        public static readonly string LABEL_DEVICE_INFO;
        public static readonly string LABEL_DISABLED;
        public static readonly string LABEL_DISCARD;
        public static readonly string LABEL_DISCONNECT;
        public static readonly string LABEL_DISCONNECTING;
        public static readonly string LABEL_DOWNLOADED;
        public static readonly string LABEL_ENABLED;
        public static readonly string LABEL_ERROR;
        public static readonly string LABEL_ERROR_HANDLING;
        public static readonly string LABEL_ETHERNET;
        public static readonly string LABEL_ETHERNET_INFO;
        public static readonly string LABEL_EXTERNAL_START;
        public static readonly string LABEL_FACTOR;
        public static readonly string LABEL_FAULT;
        public static readonly string LABEL_FIRMWARE_INFO;
        public static readonly string LABEL_GUI_LANGUAGE;
        public static readonly string LABEL_HOLDING_CURRENT;
        public static readonly string LABEL_INDEX;
        public static readonly string LABEL_INRUSH_CURRENT;
        public static readonly string LABEL_INRUSH_TIME;
        public static readonly string LABEL_INTERNAL_START;
        public static readonly string LABEL_IP_ADDRESS;
        public static readonly string LABEL_LANG_SYSTEM;
        public static readonly string LABEL_LOAD_DATA;
        public static readonly string LABEL_LOAD_FIRMWARE;
        public static readonly string LABEL_LOADING_DATA;
        public static readonly string LABEL_MAC_ADDRESS;
        public static readonly string LABEL_MAC_ADDRESSES;
        public static readonly string LABEL_MANUAL_TRIGGER;
        public static readonly string LABEL_MANUFACTURER_NAME;
        public static readonly string LABEL_MAX_VALUE;
        public static readonly string LABEL_MILLIAMPERE;
        public static readonly string LABEL_MILLISECONDS;
        public static readonly string LABEL_MILLIVOLT;
        public static readonly string LABEL_MILLIWATT;
        public static readonly string LABEL_MIN_VALUE;
        public static readonly string LABEL_NETWORK_SCAN;
        public static readonly string LABEL_NETWORK_SCANNING;
        public static readonly string LABEL_NEW_IP_ADDRESS;
        public static readonly string LABEL_NOT_CONNECTED;
        public static readonly string LABEL_OF;
        public static readonly string LABEL_OK;
        public static readonly string LABEL_OPERATION_MODE;
        public static readonly string LABEL_OP_MODE;
        public static readonly string LABEL_PART_NUMBER;
        public static readonly string LABEL_PRODUCT_CODE;
        public static readonly string LABEL_PRODUCT_KEY;
        public static readonly string LABEL_PRODUCT_TYPE;
        public static readonly string LABEL_RATED_VOLTAGE;
        public static readonly string LABEL_READ;
        public static readonly string LABEL_READING_DEFAULTS;
        public static readonly string LABEL_READY;
        public static readonly string LABEL_REFRESH_DATA;
        public static readonly string LABEL_REFRESHING;
        public static readonly string LABEL_RESERVED;
        public static readonly string LABEL_RESET_ERROR;
        public static readonly string LABEL_RESET_SETTINGS;
        public static readonly string LABEL_RESTART_DEVICE;
        public static readonly string LABEL_RESTART_LATER;
        public static readonly string LABEL_RESTART_NOW;
        public static readonly string LABEL_RESTARTING;
        public static readonly string LABEL_RESTORE_BACKUP;
        public static readonly string LABEL_RS232;
        public static readonly string LABEL_SAVE;
        public static readonly string LABEL_SAVE_BACKUP;
        public static readonly string LABEL_SAVE_DATA;
        public static readonly string LABEL_SAVE_FLASH;
        public static readonly string LABEL_SAVING_DATA;
        public static readonly string LABEL_SAVING_FLASH;
        public static readonly string LABEL_SELECTED_VALVE;
        public static readonly string LABEL_SET_IP;
        public static readonly string LABEL_START_VALVES;
        public static readonly string LABEL_STATUS;
        public static readonly string LABEL_STATUSWORD;
        public static readonly string LABEL_STOP_VALVES;
        public static readonly string LABEL_SUBINDEX;
        public static readonly string LABEL_TAU;
        public static readonly string LABEL_TCP_PORT;
        public static readonly string LABEL_TCP_TIMEOUT;
        public static readonly string LABEL_TIME;
        public static readonly string LABEL_TIME_ALT;
        public static readonly string LABEL_TRACE;
        public static readonly string LABEL_TRACE_GRAPH;
        public static readonly string LABEL_UINT08;
        public static readonly string LABEL_UINT16;
        public static readonly string LABEL_UINT32;
        public static readonly string LABEL_UINT64;
        public static readonly string LABEL_UPDATE_FIRMWARE;
        public static readonly string LABEL_VALUE;
        public static readonly string LABEL_VALVE;
        public static readonly string LABEL_VERSION;
        public static readonly string LABEL_WRITE;

        /// <summary>
        /// Message texts are copied verbatim from Resources, with no added punctuation.
        /// </summary>
        public static readonly string MSG_CHANGE_GUI_LANG;
        public static readonly string MSG_CONNECTION_CLOSED;
        public static readonly string MSG_FAIL_FIRMWARE;
        public static readonly string MSG_FAIL_RESTORE_BACKUP;
        public static readonly string MSG_FIRMWARE_UPDATE_DISABLED;
        public static readonly string MSG_INVALID_FILE;
        public static readonly string MSG_INVALID_IP_ADDRESS;
        public static readonly string MSG_INVALID_TCP_DATA;
        public static readonly string MSG_INVALID_VALUE;
        public static readonly string MSG_IP_SET;
        public static readonly string MSG_NO_COM_DEVICE_FOUND;
        public static readonly string MSG_NO_TCP_DEVICE_FOUND;
        public static readonly string MSG_PARAMETER_VALUE;
        public static readonly string MSG_SAVE_VALUES;
        public static readonly string MSG_VALVE_ERROR;

        /// <summary>
        /// Tooltip texts are copied verbatim from Resources.
        /// </summary>
        public static readonly string TIP_ACTUATION_TIME;
        public static readonly string TIP_DELAY_TIME;
        public static readonly string TIP_HOLDING_CURRENT;
        public static readonly string TIP_INRUSH_CURRENT;
        public static readonly string TIP_INRUSH_TIME;
        public static readonly string TIP_LICENSE_AGREEMENT;
        public static readonly string TIP_RATED_VOLTAGE;
        public static readonly string TIP_START_VALVES;
        public static readonly string TIP_TAU;
        public static readonly string TIP_VALVE_CONNECTION;

        /// <summary>
        /// Minimum and maximum pairs are copied unchanged from Values.Default. This class does not
        /// compare or clamp them.
        /// </summary>
        public static readonly uint ACTUATION_TIME_MAX;
        public static readonly uint ACTUATION_TIME_MIN;
        public static readonly uint DELAY_TIME_MAX;
        public static readonly uint DELAY_TIME_MIN;
        public static readonly uint HOLDING_CURRENT_MAX;
        public static readonly uint HOLDING_CURRENT_MIN;
        public static readonly uint INRUSH_CURRENT_MAX;
        public static readonly uint INRUSH_CURRENT_MIN;
        public static readonly uint INRUSH_TIME_MAX;
        public static readonly uint INRUSH_TIME_MIN;
        public static readonly uint RATED_VOLTAGE_MAX;
        public static readonly uint RATED_VOLTAGE_MIN;
        public static readonly uint TAU_MAX;
        public static readonly uint TAU_MIN;
        public static readonly uint TCP_PORT_MAX;
        public static readonly uint TCP_PORT_MIN;
        public static readonly uint TCP_TIMEOUT_MAX;
        public static readonly uint TCP_TIMEOUT_MIN;

        #region INIT

        /// <summary>
        /// Runs once, before any static member is first used. Order matters in two places:
        /// RESOURCE_PATH must be set before the LoadFonts calls, and the FILE_* fields before the
        /// FILTER_* fields that read them. Any exception thrown here, for example from a font file
        /// or an unparsable color string, surfaces as a TypeInitializationException on every later
        /// access to PropertyHelper.
        /// </summary>
        static PropertyHelper()
        {
            // Setup holds what SaveSettings last persisted, or its defaults after ResetSettings.
            ACT_VERSION = Setup.Default.ACT_VERSION;
            APPLICATION_NAME = Resources.APPLICATION_NAME;
            APPLICATION_NAME_SHORT = Resources.APPLICATION_NAME_SHORT;
            BACKGROUND_IMAGE = Settings.Default.BACKGROUND_IMAGE;
            COM_PORT_LAST_SELECTED = Setup.Default.COM_PORT_LAST_SELECTED;
            CONNECTION_LAST_SELECTED = Setup.Default.CONNECTION_LAST_SELECTED;
            DEV_MODE = Settings.Default.DEV_MODE;
            ELA_ACCEPTED = Setup.Default.ELA_ACCEPTED;
            GUI_LANG = Setup.Default.GUI_LANG;
            IP_PORT_LAST_SELECTED = Setup.Default.IP_PORT_LAST_SELECTED;
            MODBUS_PORT_LAST_SELECTED = Setup.Default.MODBUS_PORT_LAST_SELECTED;
            // SaveSettings stamps this value into Setup.ACT_VERSION. So if ACT_VERSION and
            // RELEASE_NUMBER differ at startup, the stored setup was last saved under another
            // release number or still holds its default.
            RELEASE_NUMBER = Settings.Default.RELEASE_NUMBER;
            // A directory separator is appended so file names can be joined directly, as LoadFonts
            // does.
            // This must stay above the font loading further down. If it ran later, RESOURCE_PATH
            // would still be null, and the font files would be looked up relative to the working
            // directory.
            RESOURCE_PATH = Settings.Default.RESOURCE_PATH + System.IO.Path.DirectorySeparatorChar;
            // The primary screen size recorded by the last SaveSettings call, stored next to
            // WINDOW_POSITION.
            SCREEN_RESOLUTION = Setup.Default.SCREEN_RESOLUTION;
            SHOW_VALUES = Settings.Default.SHOW_VALUES;
            SPACE = Settings.Default.SPACE;
            VALVES = Settings.Default.VALVES;
            WINDOW_POSITION = Setup.Default.WINDOW_POSITION;

            // The "\n" splits the text over two lines in the control, with the valve text on the
            // first line and the activated text on the second.
            LABEL_ACTIVATED = Resources.LABEL_VALVE + "\n" + Resources.LABEL_ACTIVATED;
            // Yields "<actuation time>\n(* <factor><milliseconds>)": a unit line in parentheses
            // that starts with "* ", with factor and unit joined without a space. The delay time,
            // inrush time and tau labels use the same form.
            LABEL_ACTUATION_TIME = Resources.LABEL_ACTUATION_TIME + "\n(* " + Resources.LABEL_FACTOR + Resources.LABEL_MILLISECONDS + ")";
            LABEL_AGREE = Resources.LABEL_AGREE;
            // Field labels with a value after them get ": " appended, so callers concatenate the
            // value directly.
            LABEL_BAUDRATE = Resources.LABEL_BAUDRATE + ": ";
            LABEL_BIT = Resources.LABEL_BIT;
            LABEL_BOOTLOADER_MODE = Resources.LABEL_BOOTLOADER_MODE;
            LABEL_BUSY = Resources.LABEL_BUSY;
            LABEL_BYTES = Resources.LABEL_BYTES;
            LABEL_COM_PORT = Resources.LABEL_COM_PORT + ": ";
            LABEL_CONNECT = Resources.LABEL_CONNECT;
            LABEL_CONNECT_OVER = Resources.LABEL_CONNECT_OVER;
            LABEL_CONNECTED = Resources.LABEL_CONNECTED;
            // Progress and busy states end in "...", as do the action labels for backup, restore
            // and firmware update.
            LABEL_CONNECTING = Resources.LABEL_CONNECTING + "...";
            LABEL_CONNECTION_TYPE_COM = Resources.LABEL_CONNECTION_TYPE_COM;
            LABEL_CONNECTION_TYPE_IP = Resources.LABEL_CONNECTION_TYPE_IP;
            LABEL_COPYRIGHT = "© " + Resources.LABEL_COPYRIGHT;
            // Built from the LABEL_ACTUATION_CURRENT resource, not LABEL_CURRENT.
            // LABEL_CURRENT_ALT is the one built from Resources.LABEL_CURRENT.
            LABEL_CURRENT = Resources.LABEL_ACTUATION_CURRENT + " (" + Resources.LABEL_MILLIAMPERE + ")";
            LABEL_CURRENT_ALT = Resources.LABEL_CURRENT + ": ";
            LABEL_DATATYPE = Resources.LABEL_DATATYPE + ": ";
            LABEL_DELAY_TIME = Resources.LABEL_DELAY_TIME + "\n(* " + Resources.LABEL_FACTOR + Resources.LABEL_MILLISECONDS + ")";
            LABEL_DEVELOP_SETTINGS = Resources.LABEL_DEVELOP_SETTINGS;
            LABEL_DEVICE_INFO = Resources.LABEL_DEVICE_INFO;
            LABEL_DISABLED = Resources.LABEL_DISABLED;
            LABEL_DISCARD = Resources.LABEL_DISCARD;
            LABEL_DISCONNECT = Resources.LABEL_DISCONNECT;
            LABEL_DISCONNECTING = Resources.LABEL_DISCONNECTING + "...";
            LABEL_DOWNLOADED = Resources.LABEL_DOWNLOADED;
            LABEL_ENABLED = Resources.LABEL_ENABLED;
            LABEL_ERROR = Resources.LABEL_ERROR;
            LABEL_ERROR_HANDLING = Resources.LABEL_ERROR_HANDLING + ": ";
            LABEL_ETHERNET = Resources.LABEL_ETHERNET;
            LABEL_ETHERNET_INFO = Resources.LABEL_ETHERNET_INFO;
            LABEL_EXTERNAL_START = Resources.LABEL_EXTERNAL_START;
            LABEL_FACTOR = Resources.LABEL_FACTOR;
            LABEL_FAULT = Resources.LABEL_FAULT;
            LABEL_FIRMWARE_INFO = Resources.LABEL_FIRMWARE_INFO + ": ";
            LABEL_GUI_LANGUAGE = Resources.LABEL_GUI_LANGUAGE + ": ";
            // Current and voltage labels put their unit on a second line in parentheses, without
            // the "* factor" prefix used by the time labels.
            LABEL_HOLDING_CURRENT = Resources.LABEL_HOLDING_CURRENT + "\n(" + Resources.LABEL_MILLIAMPERE + ")";
            LABEL_INDEX = Resources.LABEL_INDEX + ": ";
            LABEL_INRUSH_CURRENT = Resources.LABEL_INRUSH_CURRENT + "\n(" + Resources.LABEL_MILLIAMPERE + ")";
            LABEL_INRUSH_TIME = Resources.LABEL_INRUSH_TIME + "\n(* " + Resources.LABEL_FACTOR + Resources.LABEL_MILLISECONDS + ")";
            LABEL_INTERNAL_START = Resources.LABEL_INTERNAL_START;
            LABEL_IP_ADDRESS = Resources.LABEL_IP_ADDRESS + ": ";
            LABEL_LANG_SYSTEM = Resources.LABEL_LANG_SYSTEM;
            LABEL_LOAD_DATA = Resources.LABEL_LOAD_DATA;
            LABEL_LOAD_FIRMWARE = Resources.LABEL_LOAD_FIRMWARE;
            LABEL_LOADING_DATA = Resources.LABEL_LOADING_DATA + "...";
            LABEL_MAC_ADDRESS = Resources.LABEL_MAC_ADDRESS + ": ";
            LABEL_MAC_ADDRESSES = Resources.LABEL_MAC_ADDRESSES + ": ";
            LABEL_MANUAL_TRIGGER = Resources.LABEL_MANUAL_TRIGGER;
            LABEL_MANUFACTURER_NAME = Resources.LABEL_MANUFACTURER_NAME + ": ";
            LABEL_MAX_VALUE = Resources.LABEL_MAX_VALUE + ": ";
            LABEL_MILLIAMPERE = Resources.LABEL_MILLIAMPERE;
            LABEL_MILLISECONDS = Resources.LABEL_MILLISECONDS;
            LABEL_MIN_VALUE = Resources.LABEL_MIN_VALUE + ": ";
            LABEL_NETWORK_SCAN = Resources.LABEL_NETWORK_SCAN;
            LABEL_NETWORK_SCANNING = Resources.LABEL_NETWORK_SCANNING + "...";
            LABEL_NEW_IP_ADDRESS = Resources.LABEL_NEW_IP_ADDRESS + ": ";
            LABEL_NOT_CONNECTED = Resources.LABEL_NOT_CONNECTED;
            LABEL_OF = Resources.LABEL_OF;
            LABEL_OK = Resources.LABEL_OK;
            // Both operation-mode fields come from the same resource. LABEL_OPERATION_MODE carries
            // ": ", while LABEL_OP_MODE is the bare text.
            LABEL_OPERATION_MODE = Resources.LABEL_OPERATION_MODE + ": ";
            LABEL_OP_MODE = Resources.LABEL_OPERATION_MODE;
            LABEL_PART_NUMBER = Resources.LABEL_PART_NUMBER + ": ";
            LABEL_PRODUCT_CODE = Resources.LABEL_PRODUCT_CODE + ": ";
            LABEL_PRODUCT_KEY = Resources.LABEL_PRODUCT_KEY + ": ";
            LABEL_PRODUCT_TYPE = Resources.LABEL_PRODUCT_TYPE + ": ";
            LABEL_RATED_VOLTAGE = Resources.LABEL_RATED_VOLTAGE + "\n(" + Resources.LABEL_MILLIVOLT + ")";
            LABEL_READ = Resources.LABEL_READ;
            LABEL_READING_DEFAULTS = Resources.LABEL_READING_DEFAULTS + "...";
            LABEL_READY = Resources.LABEL_READY;
            LABEL_REFRESH_DATA = Resources.LABEL_REFRESH_DATA;
            LABEL_REFRESHING = Resources.LABEL_REFRESHING + "...";
            LABEL_RESERVED = Resources.LABEL_RESERVED;
            LABEL_RESET_ERROR = Resources.LABEL_RESET_ERROR;
            LABEL_RESET_SETTINGS = Resources.LABEL_RESET_SETTINGS;
            LABEL_RESTART_DEVICE = Resources.LABEL_RESTART_DEVICE;
            LABEL_RESTART_LATER = Resources.LABEL_RESTART_LATER;
            LABEL_RESTART_NOW = Resources.LABEL_RESTART_NOW;
            LABEL_RESTARTING = Resources.LABEL_RESTARTING + "...";
            LABEL_RESTORE_BACKUP = Resources.LABEL_RESTORE_BACKUP + "...";
            LABEL_RS232 = Resources.LABEL_RS232;
            LABEL_SAVE = Resources.LABEL_SAVE;
            LABEL_SAVE_BACKUP = Resources.LABEL_SAVE_BACKUP + "...";
            LABEL_SAVE_DATA = Resources.LABEL_SAVE_DATA;
            LABEL_SAVING_DATA = Resources.LABEL_SAVING_DATA + "...";
            LABEL_SAVE_FLASH = Resources.LABEL_SAVE_FLASH;
            // Built from the LABEL_SAVE_FLASH resource with "..." appended.
            LABEL_SAVING_FLASH = Resources.LABEL_SAVE_FLASH + "...";
            LABEL_SELECTED_VALVE = Resources.LABEL_SELECTED_VALVE;
            LABEL_START_VALVES = Resources.LABEL_START_VALVES;
            LABEL_SET_IP = Resources.LABEL_SET_IP;
            LABEL_STATUS = Resources.LABEL_STATUS + ": ";
            LABEL_STATUSWORD = Resources.LABEL_STATUSWORD + ": ";
            LABEL_STOP_VALVES = Resources.LABEL_STOP_VALVES;
            LABEL_SUBINDEX = Resources.LABEL_SUBINDEX + ": ";
            LABEL_TAU = Resources.LABEL_TAU + "\n(* " + Resources.LABEL_FACTOR + Resources.LABEL_MILLISECONDS + ")";
            LABEL_TCP_PORT = Resources.LABEL_TCP_PORT + ": ";
            // Ends with "):", unlike LABEL_TIME below, which closes the parenthesis with no colon.
            LABEL_TCP_TIMEOUT = Resources.LABEL_TCP_TIMEOUT + " (" + Resources.LABEL_MILLISECONDS + "):";
            LABEL_TIME = Resources.LABEL_TIME + " (" + Resources.LABEL_MILLISECONDS + ")";
            // Shares its resource with LABEL_TIME, but takes ": " instead of the milliseconds
            // suffix.
            LABEL_TIME_ALT = Resources.LABEL_TIME + ": ";
            LABEL_TRACE = Resources.LABEL_TRACE + ": ";
            LABEL_TRACE_GRAPH = Resources.LABEL_TRACE_GRAPH;
            LABEL_UINT08 = Resources.LABEL_UINT08;
            LABEL_UINT16 = Resources.LABEL_UINT16;
            LABEL_UINT32 = Resources.LABEL_UINT32;
            LABEL_UINT64 = Resources.LABEL_UINT64;
            LABEL_UPDATE_FIRMWARE = Resources.LABEL_UPDATE_FIRMWARE + "...";
            LABEL_VALUE = Resources.LABEL_VALUE + ": ";
            LABEL_VALVE = Resources.LABEL_VALVE;
            LABEL_VERSION = Resources.LABEL_VERSION;
            LABEL_WRITE = Resources.LABEL_WRITE;

            MSG_CHANGE_GUI_LANG = Resources.MSG_CHANGE_GUI_LANG;
            MSG_CONNECTION_CLOSED = Resources.MSG_CONNECTION_CLOSED;
            MSG_FAIL_FIRMWARE = Resources.MSG_FAIL_FIRMWARE;
            MSG_FAIL_RESTORE_BACKUP = Resources.MSG_FAIL_RESTORE_BACKUP;
            MSG_FIRMWARE_UPDATE_DISABLED = Resources.MSG_FIRMWARE_UPDATE_DISABLED;
            MSG_INVALID_FILE = Resources.MSG_INVALID_FILE;
            MSG_INVALID_IP_ADDRESS = Resources.MSG_INVALID_IP_ADDRESS;
            MSG_INVALID_TCP_DATA = Resources.MSG_INVALID_TCP_DATA;
            MSG_INVALID_VALUE = Resources.MSG_INVALID_VALUE;
            MSG_IP_SET = Resources.MSG_IP_SET;
            MSG_NO_COM_DEVICE_FOUND = Resources.MSG_NO_COM_DEVICE_FOUND;
            MSG_NO_TCP_DEVICE_FOUND = Resources.MSG_NO_TCP_DEVICE_FOUND;
            MSG_PARAMETER_VALUE = Resources.MSG_PARAMETER_VALUE;
            MSG_SAVE_VALUES = Resources.MSG_SAVE_VALUES;
            MSG_VALVE_ERROR = Resources.MSG_VALVE_ERROR;

            TIP_ACTUATION_TIME = Resources.TIP_ACTUATION_TIME;
            TIP_DELAY_TIME = Resources.TIP_DELAY_TIME;
            TIP_HOLDING_CURRENT = Resources.TIP_HOLDING_CURRENT;
            TIP_INRUSH_CURRENT = Resources.TIP_INRUSH_CURRENT;
            TIP_INRUSH_TIME = Resources.TIP_INRUSH_TIME;
            TIP_LICENSE_AGREEMENT = Resources.TIP_LICENSE_AGREEMENT;
            TIP_RATED_VOLTAGE = Resources.TIP_RATED_VOLTAGE;
            TIP_START_VALVES = Resources.TIP_START_VALVES;
            TIP_TAU = Resources.TIP_TAU;
            TIP_VALVE_CONNECTION = Resources.TIP_VALVE_CONNECTION;

            TAB_ANALYZE = Resources.TAB_ANALYZE;
            TAB_CONNECT = Resources.TAB_CONNECT;
            TAB_CONTROL = Resources.TAB_CONTROL;
            TAB_DEVELOP = Resources.TAB_DEVELOP;
            TAB_ETHERNET = Resources.TAB_ETHERNET;
            TAB_STATUSWORD = Resources.TAB_STATUSWORD;
            TAB_SYSTEMINFO = Resources.TAB_SYSTEMINFO;

            // Window and control sizes come from Settings and are not written back by
            // SaveSettings.
            SIZE_WINDOW = Settings.Default.SIZE_WINDOW;
            SIZE_CONTROL = Settings.Default.SIZE_CONTROL;

            FILE_BOOTLOADER_EXTENSION = Settings.Default.FILE_BOOTLOADER_EXTENSION;
            FILE_BOOTLOADER_NAME = Settings.Default.FILE_BOOTLOADER_NAME;
            FILE_DATA_EXTENSION = Settings.Default.FILE_DATA_EXTENSION;
            FILE_DATA_NAME = Settings.Default.FILE_DATA_NAME;
            FILE_DATA_PREFIX = Settings.Default.FILE_DATA_PREFIX;
            FILE_FIRMWARE_EXTENSION = Settings.Default.FILE_FIRMWARE_EXTENSION;
            FILE_FIRMWARE_NAME = Settings.Default.FILE_FIRMWARE_NAME;

            // With, for example, a name of "Firmware" and an extension of "*.bin", this yields
            // "Firmware (*.bin)|*.bin".
            FILTER_BOOTLOADER = FILE_BOOTLOADER_NAME + " (" + FILE_BOOTLOADER_EXTENSION + ")|" + FILE_BOOTLOADER_EXTENSION;
            FILTER_DATA = FILE_DATA_NAME + " (" + FILE_DATA_EXTENSION + ")|" + FILE_DATA_EXTENSION;
            FILTER_FIRMWARE = FILE_FIRMWARE_NAME + " (" + FILE_FIRMWARE_EXTENSION + ")|" + FILE_FIRMWARE_EXTENSION;

            // The first of these calls creates the font collection, and each call returns a new
            // Font object that the field keeps for the life of the process.
            FONT_BOLD = LoadFonts("BOLD");
            FONT_HEADING = LoadFonts("HEADING");
            FONT_ITALIC = LoadFonts("ITALIC");
            FONT_NORMAL = LoadFonts("NORMAL");
            FONT_SMALL = LoadFonts("SMALL");
            FONT_TOPIC = LoadFonts("TOPIC");

            // For example, a setting of "1E90FF" becomes "#1E90FF", which gives red 0x1E, green
            // 0x90 and blue 0xFF.
            COLOR_AREA = ColorTranslator.FromHtml("#" + Settings.Default.COLOR_AREA);
            COLOR_BACKGROUND = ColorTranslator.FromHtml("#" + Settings.Default.COLOR_BACKGROUND);
            COLOR_BORDER = ColorTranslator.FromHtml("#" + Settings.Default.COLOR_BORDER);
            COLOR_CURSOR = ColorTranslator.FromHtml("#" + Settings.Default.COLOR_CURSOR);
            COLOR_ERROR = ColorTranslator.FromHtml("#" + Settings.Default.COLOR_ERROR);
            COLOR_GRID = ColorTranslator.FromHtml("#" + Settings.Default.COLOR_GRID);
            COLOR_HIGHLIGHT = ColorTranslator.FromHtml("#" + Settings.Default.COLOR_HIGHLIGHT);
            COLOR_INACTIVE = ColorTranslator.FromHtml("#" + Settings.Default.COLOR_INACTIVE);
            COLOR_INVERSE = ColorTranslator.FromHtml("#" + Settings.Default.COLOR_INVERSE);
            COLOR_MENU = ColorTranslator.FromHtml("#" + Settings.Default.COLOR_MENU);
            COLOR_NORMAL = ColorTranslator.FromHtml("#" + Settings.Default.COLOR_NORMAL);
            COLOR_PROGRESS = ColorTranslator.FromHtml("#" + Settings.Default.COLOR_PROGRESS);
            COLOR_SEPARATOR = ColorTranslator.FromHtml("#" + Settings.Default.COLOR_SEPARATOR);
            COLOR_TEXT = ColorTranslator.FromHtml("#" + Settings.Default.COLOR_TEXT);

            // Copied in the same order as the field declarations, with no conversion.
            ACTUATION_TIME_MAX = Values.Default.ACTUATION_TIME_MAX;
            ACTUATION_TIME_MIN = Values.Default.ACTUATION_TIME_MIN;
            DELAY_TIME_MAX = Values.Default.DELAY_TIME_MAX;
            DELAY_TIME_MIN = Values.Default.DELAY_TIME_MIN;
            HOLDING_CURRENT_MAX = Values.Default.HOLDING_CURRENT_MAX;
            HOLDING_CURRENT_MIN = Values.Default.HOLDING_CURRENT_MIN;
            INRUSH_CURRENT_MAX = Values.Default.INRUSH_CURRENT_MAX;
            INRUSH_CURRENT_MIN = Values.Default.INRUSH_CURRENT_MIN;
            INRUSH_TIME_MAX = Values.Default.INRUSH_TIME_MAX;
            INRUSH_TIME_MIN = Values.Default.INRUSH_TIME_MIN;
            RATED_VOLTAGE_MAX = Values.Default.RATED_VOLTAGE_MAX;
            RATED_VOLTAGE_MIN = Values.Default.RATED_VOLTAGE_MIN;
            TAU_MAX = Values.Default.TAU_MAX;
            TAU_MIN = Values.Default.TAU_MIN;
            TCP_PORT_MAX = Values.Default.TCP_PORT_MAX;
            TCP_PORT_MIN = Values.Default.TCP_PORT_MIN;
            TCP_TIMEOUT_MAX = Values.Default.TCP_TIMEOUT_MAX;
            TCP_TIMEOUT_MIN = Values.Default.TCP_TIMEOUT_MIN;
        }

        #endregion INIT

        #region UTILITIES

        /// <summary>
        /// The bundled font files, loaded once by the first LoadFonts call.
        /// </summary>
        private static System.Drawing.Text.PrivateFontCollection pfc;

        /// <summary>
        /// Builds a font from the bundled font files. Only the first family in the collection is
        /// used for every style.
        /// </summary>
        public static Font LoadFonts(string fontType)
        {
            // The static constructor's first LoadFonts call runs before any outside code can reach
            // this method, so outside callers always find pfc already built.
            if (pfc == null)
            {
                pfc = new System.Drawing.Text.PrivateFontCollection();
                // Both font files must exist under RESOURCE_PATH, which already ends with a
                // separator, so plain concatenation forms the full path.
                pfc.AddFontFile(RESOURCE_PATH + "Meplfb_.ttf");
                pfc.AddFontFile(RESOURCE_PATH + "Meplfr_.ttf");
            }

            // Matching is exact and case-sensitive. For example, "bold" in lower case matches no
            // case and falls through to the default 9-point regular font.
            switch (fontType)
            {
                // Sizes are in points: 7 for SMALL, 9 for BOLD, NORMAL and ITALIC, 13 for TOPIC
                // and 18 for HEADING. Only BOLD and ITALIC change the style.
                case "BOLD": return new Font(pfc.Families[0].Name, 9, FontStyle.Bold, GraphicsUnit.Point);
                case "SMALL": return new Font(pfc.Families[0].Name, 7, FontStyle.Regular, GraphicsUnit.Point);
                case "NORMAL": return new Font(pfc.Families[0].Name, 9, FontStyle.Regular, GraphicsUnit.Point);
                case "ITALIC": return new Font(pfc.Families[0].Name, 9, FontStyle.Italic, GraphicsUnit.Point);
                case "TOPIC": return new Font(pfc.Families[0].Name, 13, FontStyle.Regular, GraphicsUnit.Point);
                case "HEADING": return new Font(pfc.Families[0].Name, 18, FontStyle.Regular, GraphicsUnit.Point);
            }

            // Any unknown fontType, including null, gets the same font as NORMAL.
            return new Font(pfc.Families[0].Name, 9, FontStyle.Regular, GraphicsUnit.Point);
        }

        /// <summary>
        /// Collects the live window, language and connection state into Setup.Default and then
        /// persists it with one Save call. The readonly fields of this class are left unchanged, so
        /// they still show the startup values until the next run.
        /// </summary>
        public static void SaveSettings()
        {
            // The primary screen's size is recorded alongside the window location, so the next run
            // reads both through SCREEN_RESOLUTION and WINDOW_POSITION.
            Setup.Default.SCREEN_RESOLUTION = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Size;
            Setup.Default.WINDOW_POSITION = Controls.CWindow.GetInstance().Location;

            // Stamps the running release into the stored setup, which is later read back as
            // ACT_VERSION.
            Setup.Default.ACT_VERSION = Settings.Default.RELEASE_NUMBER;
            Setup.Default.GUI_LANG = Controller.UILang;
            // The connection type is stored as the resource text itself. This is the same text
            // held by LABEL_CONNECTION_TYPE_IP or LABEL_CONNECTION_TYPE_COM, and it is read back
            // as CONNECTION_LAST_SELECTED.
            Setup.Default.CONNECTION_LAST_SELECTED = Controller.IsTcp() ? Resources.LABEL_CONNECTION_TYPE_IP : Resources.LABEL_CONNECTION_TYPE_COM;
            // On null, the previously stored value is kept rather than overwritten. The same null
            // check guards the IP address and Modbus port below.
            if (Controller.GetComPort() != null) Setup.Default.COM_PORT_LAST_SELECTED = Controller.GetComPort();
            if (Controller.GetIpAddressLastConnected() != null) Setup.Default.IP_PORT_LAST_SELECTED = Controller.GetIpAddressLastConnected();
            if (Controller.GetModbusPortLastConnected() != null) Setup.Default.MODBUS_PORT_LAST_SELECTED = Controller.GetModbusPortLastConnected();

            // Nothing reaches the persisted store until this call, so all the assignments above
            // are written together.
            Setup.Default.Save();
        }

        /// <summary>
        /// Affects only Setup. Settings, Values and the readonly fields already loaded stay as they
        /// are in this process.
        /// </summary>
        public static void ResetSettings()
        {
            // Save follows Reset so that the default values are written out as the stored setup.
            Setup.Default.Reset();
            Setup.Default.Save();
        }

        #endregion UTILITIES
    }
}
