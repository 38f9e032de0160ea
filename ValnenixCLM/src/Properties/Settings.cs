using System.Configuration;

namespace Valnenix.CLM.Properties
{
    /// <summary>
    /// Settings of the licensing module; a program's configuration file may override the defaults
    /// (section Valnenix.CLM.Properties.Settings).
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Milliseconds between heartbeats to the online license service (at least one minute is
        /// used).
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("3600000")]
        public int OutageHeartBeatInterval
        {
            get { return (int)this["OutageHeartBeatInterval"]; }
        }

        /// <summary>
        /// Address of the online license service; {0} is the customer's region (ServerLocation).
        /// It points at this machine, where no license service runs.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("http://localhost:8733/{0}/LicensorService.svc")]
        public string LicensorServiceAddress
        {
            get { return (string)this["LicensorServiceAddress"]; }
        }
    }
}
