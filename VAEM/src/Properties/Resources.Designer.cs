namespace VAEM.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("VAEM.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string APPLICATION_NAME {
            get {
                return ResourceManager.GetString("APPLICATION_NAME", resourceCulture);
            }
        }
        
        internal static string APPLICATION_NAME_SHORT {
            get {
                return ResourceManager.GetString("APPLICATION_NAME_SHORT", resourceCulture);
            }
        }

        internal static string LABEL_ACTIVATED {
            get {
                return ResourceManager.GetString("LABEL_ACTIVATED", resourceCulture);
            }
        }
        
        internal static string LABEL_ACTUATION_CURRENT {
            get {
                return ResourceManager.GetString("LABEL_ACTUATION_CURRENT", resourceCulture);
            }
        }
        
        internal static string LABEL_ACTUATION_TIME {
            get {
                return ResourceManager.GetString("LABEL_ACTUATION_TIME", resourceCulture);
            }
        }
        
        internal static string LABEL_AGREE {
            get {
                return ResourceManager.GetString("LABEL_AGREE", resourceCulture);
            }
        }
        
        internal static string LABEL_BAUDRATE {
            get {
                return ResourceManager.GetString("LABEL_BAUDRATE", resourceCulture);
            }
        }
        
        internal static string LABEL_BIT {
            get {
                return ResourceManager.GetString("LABEL_BIT", resourceCulture);
            }
        }
        
        internal static string LABEL_BOOTLOADER_MODE {
            get {
                return ResourceManager.GetString("LABEL_BOOTLOADER_MODE", resourceCulture);
            }
        }
        
        internal static string LABEL_BUSY {
            get {
                return ResourceManager.GetString("LABEL_BUSY", resourceCulture);
            }
        }
        
        internal static string LABEL_BYTES {
            get {
                return ResourceManager.GetString("LABEL_BYTES", resourceCulture);
            }
        }
        
        internal static string LABEL_COM_PORT {
            get {
                return ResourceManager.GetString("LABEL_COM_PORT", resourceCulture);
            }
        }
        
        internal static string LABEL_CONNECT {
            get {
                return ResourceManager.GetString("LABEL_CONNECT", resourceCulture);
            }
        }
        
        internal static string LABEL_CONNECT_OVER {
            get {
                return ResourceManager.GetString("LABEL_CONNECT_OVER", resourceCulture);
            }
        }
        
        internal static string LABEL_CONNECTED {
            get {
                return ResourceManager.GetString("LABEL_CONNECTED", resourceCulture);
            }
        }
        
        internal static string LABEL_CONNECTING {
            get {
                return ResourceManager.GetString("LABEL_CONNECTING", resourceCulture);
            }
        }
        
        internal static string LABEL_CONNECTION_TYPE_COM {
            get {
                return ResourceManager.GetString("LABEL_CONNECTION_TYPE_COM", resourceCulture);
            }
        }
        
        internal static string LABEL_CONNECTION_TYPE_IP {
            get {
                return ResourceManager.GetString("LABEL_CONNECTION_TYPE_IP", resourceCulture);
            }
        }
        
        internal static string LABEL_COPYRIGHT {
            get {
                return ResourceManager.GetString("LABEL_COPYRIGHT", resourceCulture);
            }
        }
        
        internal static string LABEL_CURRENT {
            get {
                return ResourceManager.GetString("LABEL_CURRENT", resourceCulture);
            }
        }
        
        internal static string LABEL_DATATYPE {
            get {
                return ResourceManager.GetString("LABEL_DATATYPE", resourceCulture);
            }
        }
        
        internal static string LABEL_DELAY_TIME {
            get {
                return ResourceManager.GetString("LABEL_DELAY_TIME", resourceCulture);
            }
        }
        
        internal static string LABEL_DEVELOP_SETTINGS {
            get {
                return ResourceManager.GetString("LABEL_DEVELOP_SETTINGS", resourceCulture);
            }
        }
        
        internal static string LABEL_DEVICE_INFO {
            get {
                return ResourceManager.GetString("LABEL_DEVICE_INFO", resourceCulture);
            }
        }
        
        internal static string LABEL_DISABLED {
            get {
                return ResourceManager.GetString("LABEL_DISABLED", resourceCulture);
            }
        }
        
        internal static string LABEL_DISCARD {
            get {
                return ResourceManager.GetString("LABEL_DISCARD", resourceCulture);
            }
        }
        
        internal static string LABEL_DISCONNECT {
            get {
                return ResourceManager.GetString("LABEL_DISCONNECT", resourceCulture);
            }
        }
        
        internal static string LABEL_DISCONNECTING {
            get {
                return ResourceManager.GetString("LABEL_DISCONNECTING", resourceCulture);
            }
        }
        
        internal static string LABEL_DOWNLOADED {
            get {
                return ResourceManager.GetString("LABEL_DOWNLOADED", resourceCulture);
            }
        }
        
        internal static string LABEL_ENABLED {
            get {
                return ResourceManager.GetString("LABEL_ENABLED", resourceCulture);
            }
        }
        
        internal static string LABEL_ERROR {
            get {
                return ResourceManager.GetString("LABEL_ERROR", resourceCulture);
            }
        }
        
        internal static string LABEL_ERROR_HANDLING {
            get {
                return ResourceManager.GetString("LABEL_ERROR_HANDLING", resourceCulture);
            }
        }
        
        internal static string LABEL_ETHERNET {
            get {
                return ResourceManager.GetString("LABEL_ETHERNET", resourceCulture);
            }
        }
        
        internal static string LABEL_ETHERNET_INFO {
            get {
                return ResourceManager.GetString("LABEL_ETHERNET_INFO", resourceCulture);
            }
        }
        
        internal static string LABEL_EXTERNAL_START {
            get {
                return ResourceManager.GetString("LABEL_EXTERNAL_START", resourceCulture);
            }
        }
        
        internal static string LABEL_FACTOR {
            get {
                return ResourceManager.GetString("LABEL_FACTOR", resourceCulture);
            }
        }
        
        internal static string LABEL_FAULT {
            get {
                return ResourceManager.GetString("LABEL_FAULT", resourceCulture);
            }
        }
        
        internal static string LABEL_FIRMWARE_INFO {
            get {
                return ResourceManager.GetString("LABEL_FIRMWARE_INFO", resourceCulture);
            }
        }
        
        internal static string LABEL_GUI_LANGUAGE {
            get {
                return ResourceManager.GetString("LABEL_GUI_LANGUAGE", resourceCulture);
            }
        }
        
        internal static string LABEL_HOLDING_CURRENT {
            get {
                return ResourceManager.GetString("LABEL_HOLDING_CURRENT", resourceCulture);
            }
        }
        
        internal static string LABEL_INDEX {
            get {
                return ResourceManager.GetString("LABEL_INDEX", resourceCulture);
            }
        }
        
        internal static string LABEL_INRUSH_CURRENT {
            get {
                return ResourceManager.GetString("LABEL_INRUSH_CURRENT", resourceCulture);
            }
        }
        
        internal static string LABEL_INRUSH_TIME {
            get {
                return ResourceManager.GetString("LABEL_INRUSH_TIME", resourceCulture);
            }
        }
        
        internal static string LABEL_INTERNAL_START {
            get {
                return ResourceManager.GetString("LABEL_INTERNAL_START", resourceCulture);
            }
        }
        
        internal static string LABEL_IP_ADDRESS {
            get {
                return ResourceManager.GetString("LABEL_IP_ADDRESS", resourceCulture);
            }
        }
        
        internal static string LABEL_LANG_SYSTEM {
            get {
                return ResourceManager.GetString("LABEL_LANG_SYSTEM", resourceCulture);
            }
        }
        
        internal static string LABEL_LOAD_DATA {
            get {
                return ResourceManager.GetString("LABEL_LOAD_DATA", resourceCulture);
            }
        }
        
        internal static string LABEL_LOAD_FIRMWARE {
            get {
                return ResourceManager.GetString("LABEL_LOAD_FIRMWARE", resourceCulture);
            }
        }
        
        internal static string LABEL_LOADING_DATA {
            get {
                return ResourceManager.GetString("LABEL_LOADING_DATA", resourceCulture);
            }
        }
        
        internal static string LABEL_MAC_ADDRESS {
            get {
                return ResourceManager.GetString("LABEL_MAC_ADDRESS", resourceCulture);
            }
        }
        
        internal static string LABEL_MAC_ADDRESSES {
            get {
                return ResourceManager.GetString("LABEL_MAC_ADDRESSES", resourceCulture);
            }
        }
        
        internal static string LABEL_MANUAL_TRIGGER {
            get {
                return ResourceManager.GetString("LABEL_MANUAL_TRIGGER", resourceCulture);
            }
        }
        
        internal static string LABEL_MANUFACTURER_NAME {
            get {
                return ResourceManager.GetString("LABEL_MANUFACTURER_NAME", resourceCulture);
            }
        }
        
        internal static string LABEL_MAX_VALUE {
            get {
                return ResourceManager.GetString("LABEL_MAX_VALUE", resourceCulture);
            }
        }
        
        internal static string LABEL_MILLIAMPERE {
            get {
                return ResourceManager.GetString("LABEL_MILLIAMPERE", resourceCulture);
            }
        }
        
        internal static string LABEL_MILLISECONDS {
            get {
                return ResourceManager.GetString("LABEL_MILLISECONDS", resourceCulture);
            }
        }
        
        internal static string LABEL_MILLIVOLT {
            get {
                return ResourceManager.GetString("LABEL_MILLIVOLT", resourceCulture);
            }
        }
        
        internal static string LABEL_MILLIWATT {
            get {
                return ResourceManager.GetString("LABEL_MILLIWATT", resourceCulture);
            }
        }
        
        internal static string LABEL_MIN_VALUE {
            get {
                return ResourceManager.GetString("LABEL_MIN_VALUE", resourceCulture);
            }
        }
        
        internal static string LABEL_NETWORK_SCAN {
            get {
                return ResourceManager.GetString("LABEL_NETWORK_SCAN", resourceCulture);
            }
        }
        
        internal static string LABEL_NETWORK_SCANNING {
            get {
                return ResourceManager.GetString("LABEL_NETWORK_SCANNING", resourceCulture);
            }
        }
        
        internal static string LABEL_NEW_IP_ADDRESS {
            get {
                return ResourceManager.GetString("LABEL_NEW_IP_ADDRESS", resourceCulture);
            }
        }
        
        internal static string LABEL_NOT_CONNECTED {
            get {
                return ResourceManager.GetString("LABEL_NOT_CONNECTED", resourceCulture);
            }
        }
        
        internal static string LABEL_OF {
            get {
                return ResourceManager.GetString("LABEL_OF", resourceCulture);
            }
        }
        
        internal static string LABEL_OK {
            get {
                return ResourceManager.GetString("LABEL_OK", resourceCulture);
            }
        }
        
        internal static string LABEL_OPERATION_MODE {
            get {
                return ResourceManager.GetString("LABEL_OPERATION_MODE", resourceCulture);
            }
        }
        
        internal static string LABEL_PART_NUMBER {
            get {
                return ResourceManager.GetString("LABEL_PART_NUMBER", resourceCulture);
            }
        }
        
        internal static string LABEL_PRODUCT_CODE {
            get {
                return ResourceManager.GetString("LABEL_PRODUCT_CODE", resourceCulture);
            }
        }
        
        internal static string LABEL_PRODUCT_KEY {
            get {
                return ResourceManager.GetString("LABEL_PRODUCT_KEY", resourceCulture);
            }
        }
        
        internal static string LABEL_PRODUCT_TYPE {
            get {
                return ResourceManager.GetString("LABEL_PRODUCT_TYPE", resourceCulture);
            }
        }
        
        internal static string LABEL_RATED_VOLTAGE {
            get {
                return ResourceManager.GetString("LABEL_RATED_VOLTAGE", resourceCulture);
            }
        }
        
        internal static string LABEL_READ {
            get {
                return ResourceManager.GetString("LABEL_READ", resourceCulture);
            }
        }
        
        internal static string LABEL_READING_DEFAULTS {
            get {
                return ResourceManager.GetString("LABEL_READING_DEFAULTS", resourceCulture);
            }
        }
        
        internal static string LABEL_READY {
            get {
                return ResourceManager.GetString("LABEL_READY", resourceCulture);
            }
        }
        
        internal static string LABEL_REFRESH_DATA {
            get {
                return ResourceManager.GetString("LABEL_REFRESH_DATA", resourceCulture);
            }
        }
        
        internal static string LABEL_REFRESHING {
            get {
                return ResourceManager.GetString("LABEL_REFRESHING", resourceCulture);
            }
        }
        
        internal static string LABEL_RESERVED {
            get {
                return ResourceManager.GetString("LABEL_RESERVED", resourceCulture);
            }
        }
        
        internal static string LABEL_RESET_ERROR {
            get {
                return ResourceManager.GetString("LABEL_RESET_ERROR", resourceCulture);
            }
        }
        
        internal static string LABEL_RESET_SETTINGS {
            get {
                return ResourceManager.GetString("LABEL_RESET_SETTINGS", resourceCulture);
            }
        }
        
        internal static string LABEL_RESTART_DEVICE {
            get {
                return ResourceManager.GetString("LABEL_RESTART_DEVICE", resourceCulture);
            }
        }
        
        internal static string LABEL_RESTART_LATER {
            get {
                return ResourceManager.GetString("LABEL_RESTART_LATER", resourceCulture);
            }
        }
        
        internal static string LABEL_RESTART_NOW {
            get {
                return ResourceManager.GetString("LABEL_RESTART_NOW", resourceCulture);
            }
        }
        
        internal static string LABEL_RESTARTING {
            get {
                return ResourceManager.GetString("LABEL_RESTARTING", resourceCulture);
            }
        }
        
        internal static string LABEL_RESTORE_BACKUP {
            get {
                return ResourceManager.GetString("LABEL_RESTORE_BACKUP", resourceCulture);
            }
        }
        
        internal static string LABEL_RS232 {
            get {
                return ResourceManager.GetString("LABEL_RS232", resourceCulture);
            }
        }
        
        internal static string LABEL_SAVE {
            get {
                return ResourceManager.GetString("LABEL_SAVE", resourceCulture);
            }
        }
        
        internal static string LABEL_SAVE_BACKUP {
            get {
                return ResourceManager.GetString("LABEL_SAVE_BACKUP", resourceCulture);
            }
        }
        
        internal static string LABEL_SAVE_DATA {
            get {
                return ResourceManager.GetString("LABEL_SAVE_DATA", resourceCulture);
            }
        }
        
        internal static string LABEL_SAVE_FLASH {
            get {
                return ResourceManager.GetString("LABEL_SAVE_FLASH", resourceCulture);
            }
        }
        
        internal static string LABEL_SAVING_DATA {
            get {
                return ResourceManager.GetString("LABEL_SAVING_DATA", resourceCulture);
            }
        }
        
        internal static string LABEL_SAVING_FLASH {
            get {
                return ResourceManager.GetString("LABEL_SAVING_FLASH", resourceCulture);
            }
        }
        
        internal static string LABEL_SELECTED_VALVE {
            get {
                return ResourceManager.GetString("LABEL_SELECTED_VALVE", resourceCulture);
            }
        }
        
        internal static string LABEL_SET_IP {
            get {
                return ResourceManager.GetString("LABEL_SET_IP", resourceCulture);
            }
        }
        
        internal static string LABEL_START_VALVES {
            get {
                return ResourceManager.GetString("LABEL_START_VALVES", resourceCulture);
            }
        }
        
        internal static string LABEL_STATUS {
            get {
                return ResourceManager.GetString("LABEL_STATUS", resourceCulture);
            }
        }
        
        internal static string LABEL_STATUSWORD {
            get {
                return ResourceManager.GetString("LABEL_STATUSWORD", resourceCulture);
            }
        }
        
        internal static string LABEL_STOP_VALVES {
            get {
                return ResourceManager.GetString("LABEL_STOP_VALVES", resourceCulture);
            }
        }
        
        internal static string LABEL_SUBINDEX {
            get {
                return ResourceManager.GetString("LABEL_SUBINDEX", resourceCulture);
            }
        }
        
        internal static string LABEL_TAU {
            get {
                return ResourceManager.GetString("LABEL_TAU", resourceCulture);
            }
        }
        
        internal static string LABEL_TCP_PORT {
            get {
                return ResourceManager.GetString("LABEL_TCP_PORT", resourceCulture);
            }
        }
        
        internal static string LABEL_TCP_TIMEOUT {
            get {
                return ResourceManager.GetString("LABEL_TCP_TIMEOUT", resourceCulture);
            }
        }
        
        internal static string LABEL_TIME {
            get {
                return ResourceManager.GetString("LABEL_TIME", resourceCulture);
            }
        }
        
        internal static string LABEL_TRACE {
            get {
                return ResourceManager.GetString("LABEL_TRACE", resourceCulture);
            }
        }
        
        internal static string LABEL_TRACE_GRAPH {
            get {
                return ResourceManager.GetString("LABEL_TRACE_GRAPH", resourceCulture);
            }
        }
        
        internal static string LABEL_UINT08 {
            get {
                return ResourceManager.GetString("LABEL_UINT08", resourceCulture);
            }
        }
        
        internal static string LABEL_UINT16 {
            get {
                return ResourceManager.GetString("LABEL_UINT16", resourceCulture);
            }
        }
        
        internal static string LABEL_UINT32 {
            get {
                return ResourceManager.GetString("LABEL_UINT32", resourceCulture);
            }
        }
        
        internal static string LABEL_UINT64 {
            get {
                return ResourceManager.GetString("LABEL_UINT64", resourceCulture);
            }
        }
        
        internal static string LABEL_UPDATE_FIRMWARE {
            get {
                return ResourceManager.GetString("LABEL_UPDATE_FIRMWARE", resourceCulture);
            }
        }
        
        internal static string LABEL_VALUE {
            get {
                return ResourceManager.GetString("LABEL_VALUE", resourceCulture);
            }
        }
        
        internal static string LABEL_VALVE {
            get {
                return ResourceManager.GetString("LABEL_VALVE", resourceCulture);
            }
        }
        
        internal static string LABEL_VERSION {
            get {
                return ResourceManager.GetString("LABEL_VERSION", resourceCulture);
            }
        }
        
        internal static string LABEL_WRITE {
            get {
                return ResourceManager.GetString("LABEL_WRITE", resourceCulture);
            }
        }
        
        internal static string MSG_CHANGE_GUI_LANG {
            get {
                return ResourceManager.GetString("MSG_CHANGE_GUI_LANG", resourceCulture);
            }
        }
        
        internal static string MSG_CONNECTION_CLOSED {
            get {
                return ResourceManager.GetString("MSG_CONNECTION_CLOSED", resourceCulture);
            }
        }
        
        internal static string MSG_FAIL_FIRMWARE {
            get {
                return ResourceManager.GetString("MSG_FAIL_FIRMWARE", resourceCulture);
            }
        }
        
        internal static string MSG_FAIL_RESTORE_BACKUP {
            get {
                return ResourceManager.GetString("MSG_FAIL_RESTORE_BACKUP", resourceCulture);
            }
        }
        
        internal static string MSG_FIRMWARE_UPDATE_DISABLED {
            get {
                return ResourceManager.GetString("MSG_FIRMWARE_UPDATE_DISABLED", resourceCulture);
            }
        }
        
        internal static string MSG_INVALID_FILE {
            get {
                return ResourceManager.GetString("MSG_INVALID_FILE", resourceCulture);
            }
        }
        
        internal static string MSG_INVALID_IP_ADDRESS {
            get {
                return ResourceManager.GetString("MSG_INVALID_IP_ADDRESS", resourceCulture);
            }
        }
        
        internal static string MSG_INVALID_TCP_DATA {
            get {
                return ResourceManager.GetString("MSG_INVALID_TCP_DATA", resourceCulture);
            }
        }
        
        internal static string MSG_INVALID_VALUE {
            get {
                return ResourceManager.GetString("MSG_INVALID_VALUE", resourceCulture);
            }
        }
        
        internal static string MSG_IP_SET {
            get {
                return ResourceManager.GetString("MSG_IP_SET", resourceCulture);
            }
        }
        
        internal static string MSG_NO_COM_DEVICE_FOUND {
            get {
                return ResourceManager.GetString("MSG_NO_COM_DEVICE_FOUND", resourceCulture);
            }
        }
        
        internal static string MSG_NO_TCP_DEVICE_FOUND {
            get {
                return ResourceManager.GetString("MSG_NO_TCP_DEVICE_FOUND", resourceCulture);
            }
        }

        internal static string MSG_PARAMETER_VALUE {
            get {
                return ResourceManager.GetString("MSG_PARAMETER_VALUE", resourceCulture);
            }
        }
        
        internal static string MSG_SAVE_VALUES {
            get {
                return ResourceManager.GetString("MSG_SAVE_VALUES", resourceCulture);
            }
        }
        
        internal static string MSG_VALVE_ERROR {
            get {
                return ResourceManager.GetString("MSG_VALVE_ERROR", resourceCulture);
            }
        }
        
        internal static string TAB_ANALYZE {
            get {
                return ResourceManager.GetString("TAB_ANALYZE", resourceCulture);
            }
        }
        
        internal static string TAB_CONNECT {
            get {
                return ResourceManager.GetString("TAB_CONNECT", resourceCulture);
            }
        }
        
        internal static string TAB_CONTROL {
            get {
                return ResourceManager.GetString("TAB_CONTROL", resourceCulture);
            }
        }
        
        internal static string TAB_DEVELOP {
            get {
                return ResourceManager.GetString("TAB_DEVELOP", resourceCulture);
            }
        }
        
        internal static string TAB_ETHERNET {
            get {
                return ResourceManager.GetString("TAB_ETHERNET", resourceCulture);
            }
        }
        
        internal static string TAB_STATUSWORD {
            get {
                return ResourceManager.GetString("TAB_STATUSWORD", resourceCulture);
            }
        }
        
        internal static string TAB_SYSTEMINFO {
            get {
                return ResourceManager.GetString("TAB_SYSTEMINFO", resourceCulture);
            }
        }
        
        internal static string TIP_ACTUATION_TIME {
            get {
                return ResourceManager.GetString("TIP_ACTUATION_TIME", resourceCulture);
            }
        }
        
        internal static string TIP_DELAY_TIME {
            get {
                return ResourceManager.GetString("TIP_DELAY_TIME", resourceCulture);
            }
        }
        
        internal static string TIP_HOLDING_CURRENT {
            get {
                return ResourceManager.GetString("TIP_HOLDING_CURRENT", resourceCulture);
            }
        }
        
        internal static string TIP_INRUSH_CURRENT {
            get {
                return ResourceManager.GetString("TIP_INRUSH_CURRENT", resourceCulture);
            }
        }
        
        internal static string TIP_INRUSH_TIME {
            get {
                return ResourceManager.GetString("TIP_INRUSH_TIME", resourceCulture);
            }
        }
        
        internal static string TIP_LICENSE_AGREEMENT {
            get {
                return ResourceManager.GetString("TIP_LICENSE_AGREEMENT", resourceCulture);
            }
        }
        
        internal static string TIP_RATED_VOLTAGE {
            get {
                return ResourceManager.GetString("TIP_RATED_VOLTAGE", resourceCulture);
            }
        }
        
        internal static string TIP_START_VALVES {
            get {
                return ResourceManager.GetString("TIP_START_VALVES", resourceCulture);
            }
        }
        
        internal static string TIP_TAU {
            get {
                return ResourceManager.GetString("TIP_TAU", resourceCulture);
            }
        }
        
        internal static string TIP_VALVE_CONNECTION {
            get {
                return ResourceManager.GetString("TIP_VALVE_CONNECTION", resourceCulture);
            }
        }
    }
}
