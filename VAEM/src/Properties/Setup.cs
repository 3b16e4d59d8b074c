/*
 * Holds per-user values that the program can change and keep between starts, again through one
 * shared, synchronized instance, Setup.Default. Setters only change the values in memory. The
 * values reach the user's settings store when Save is called.
 */
using System.Configuration;
using System.Drawing;

namespace VAEM.Properties
{
    /// <summary>
    /// Per-user settings kept between starts: the accepted licence, the interface language, the
    /// last connection and the window position.
    /// </summary>
    internal sealed class Setup : ApplicationSettingsBase
    {
        private static readonly Setup defaultInstance = (Setup)Synchronized(new Setup());

        public static Setup Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// User-scoped, so each user has a separate stored copy and a setter is allowed. An empty
        /// default means nothing has been stored yet.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ACT_VERSION
        {
            get { return (string)this["ACT_VERSION"]; }
            set { this["ACT_VERSION"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string COM_PORT_LAST_SELECTED
        {
            get { return (string)this["COM_PORT_LAST_SELECTED"]; }
            set { this["COM_PORT_LAST_SELECTED"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string CONNECTION_LAST_SELECTED
        {
            get { return (string)this["CONNECTION_LAST_SELECTED"]; }
            set { this["CONNECTION_LAST_SELECTED"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool ELA_ACCEPTED
        {
            get { return (bool)this["ELA_ACCEPTED"]; }
            set { this["ELA_ACCEPTED"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string GUI_LANG
        {
            get { return (string)this["GUI_LANG"]; }
            set { this["GUI_LANG"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("127.0.0.1")]
        public string IP_PORT_LAST_SELECTED
        {
            get { return (string)this["IP_PORT_LAST_SELECTED"]; }
            set { this["IP_PORT_LAST_SELECTED"] = value; }
        }

        /// <summary>
        /// The port is held as text, not as a number. 502 is the registered Modbus TCP port.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("502")]
        public string MODBUS_PORT_LAST_SELECTED
        {
            get { return (string)this["MODBUS_PORT_LAST_SELECTED"]; }
            set { this["MODBUS_PORT_LAST_SELECTED"] = value; }
        }

        /// <summary>
        /// Size and Point are stored as "x, y" text. The "0, 0" defaults read as a zero size and
        /// the origin point.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0, 0")]
        public Size SCREEN_RESOLUTION
        {
            get { return (Size)this["SCREEN_RESOLUTION"]; }
            set { this["SCREEN_RESOLUTION"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0, 0")]
        public Point WINDOW_POSITION
        {
            get { return (Point)this["WINDOW_POSITION"]; }
            set { this["WINDOW_POSITION"] = value; }
        }

        /// <summary>
        /// Assigns every value to itself before saving, so that values still at their defaults are
        /// written as they are instead of empty.
        /// </summary>
        public override void Save()
        {
            foreach (SettingsProperty property in Properties)
            {
                // Assigning through the indexer marks the value as changed even when it is equal,
                // and that mark is what makes the base class write it.
                this[property.Name] = this[property.Name];
            }
            // Runs only after the loop, so every value is already marked when the store is
            // written.
            base.Save();
        }
    }
}
