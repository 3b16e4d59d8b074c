/*
 * Gives read-only minimum and maximum pairs, one pair per input, through the shared
 * Values.Default. The limits come from the configuration file or, when it has no entry, from the
 * default text. Each limit is a uint, so none can be negative. Every minimum here defaults to zero
 * except those for the TCP port and timeout.
 */
using System.Configuration;

namespace VAEM.Properties
{
    /// <summary>
    /// Input limits of the valve parameters (currents in mA, voltage in mV, times in steps of
    /// 0.2 ms) and of the TCP settings.
    /// </summary>
    internal sealed class Values : ApplicationSettingsBase
    {
        /// <summary>
        /// This is the same single, synchronized shared-instance pattern used in the other settings
        /// classes.
        /// </summary>
        private static readonly Values defaultInstance = (Values)Synchronized(new Values());

        public static Values Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// 50000 steps of 0.2 ms give 10 s.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("50000")]
        public uint ACTUATION_TIME_MAX
        {
            get { return (uint)this["ACTUATION_TIME_MAX"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("0")]
        public uint ACTUATION_TIME_MIN
        {
            get { return (uint)this["ACTUATION_TIME_MIN"]; }
        }

        /// <summary>
        /// 327 steps of 0.2 ms give 65.4 ms.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("327")]
        public uint DELAY_TIME_MAX
        {
            get { return (uint)this["DELAY_TIME_MAX"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("0")]
        public uint DELAY_TIME_MIN
        {
            get { return (uint)this["DELAY_TIME_MIN"]; }
        }

        /// <summary>
        /// 20000 mA is 20 A, the same ceiling as for the inrush current.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("20000")]
        public uint HOLDING_CURRENT_MAX
        {
            get { return (uint)this["HOLDING_CURRENT_MAX"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("0")]
        public uint HOLDING_CURRENT_MIN
        {
            get { return (uint)this["HOLDING_CURRENT_MIN"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("20000")]
        public uint INRUSH_CURRENT_MAX
        {
            get { return (uint)this["INRUSH_CURRENT_MAX"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("0")]
        public uint INRUSH_CURRENT_MIN
        {
            get { return (uint)this["INRUSH_CURRENT_MIN"]; }
        }

        /// <summary>
        /// 20480 steps of 0.2 ms give 4096 ms.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("20480")]
        public uint INRUSH_TIME_MAX
        {
            get { return (uint)this["INRUSH_TIME_MAX"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("0")]
        public uint INRUSH_TIME_MIN
        {
            get { return (uint)this["INRUSH_TIME_MIN"]; }
        }

        /// <summary>
        /// 60000 mV is 60 V.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("60000")]
        public uint RATED_VOLTAGE_MAX
        {
            get { return (uint)this["RATED_VOLTAGE_MAX"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("0")]
        public uint RATED_VOLTAGE_MIN
        {
            get { return (uint)this["RATED_VOLTAGE_MIN"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("950")]
        public uint TAU_MAX
        {
            get { return (uint)this["TAU_MAX"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("0")]
        public uint TAU_MIN
        {
            get { return (uint)this["TAU_MIN"]; }
        }

        /// <summary>
        /// The minimum of 1 leaves out port 0. 65535 is the largest 16-bit port number.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("65535")]
        public uint TCP_PORT_MAX
        {
            get { return (uint)this["TCP_PORT_MAX"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("1")]
        public uint TCP_PORT_MIN
        {
            get { return (uint)this["TCP_PORT_MIN"]; }
        }

        /// <summary>
        /// The timeout range runs from 100 to 65535, the largest 16-bit value.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("65535")]
        public uint TCP_TIMEOUT_MAX
        {
            get { return (uint)this["TCP_TIMEOUT_MAX"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("100")]
        public uint TCP_TIMEOUT_MIN
        {
            get { return (uint)this["TCP_TIMEOUT_MIN"]; }
        }
    }
}
