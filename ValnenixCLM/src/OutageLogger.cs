using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.Linq;
using Valnenix.CLM.Interfaces;
using Valnenix.Diagnostics;

namespace Valnenix.CLM
{
    /// <summary>
    /// A low level way of storing the outage in the registry.
    /// </summary>
    public class OutageLogger : IOutageLogger
    {
        /// <summary>
        /// Both fields are set only by the constructor; the key path is opened under
        /// HKEY_CURRENT_USER on every read and write.
        /// </summary>
        private string registryKeyPath = "";
        private string registryVariable = "";

        public OutageLogger (string path, string keyName)
        {
            if (string.IsNullOrEmpty(path) && !path.StartsWith("HKEY_CURRENT_USER"))
            {
                throw new ArgumentException("Registry path is invalid");
            }

            // The value name must be non-empty, because it is the name of the registry value read
            // and written.
            if (string.IsNullOrEmpty(keyName))
            {
                throw new ArgumentException("Registry key is invalid");
            }
            registryKeyPath = path;
            registryVariable = keyName;
        }


        /// <summary>
        /// Reads the UTC DateTime, which has the format "o", as a string.
        /// </summary>
        private string ReadOutageString()
        {
            // Stays empty when opening or reading fails, because the exception is caught below. A
            // missing value gives null instead.
            string lastOutage = "";
            try
            {
                // note: the parameter true is required so that we can write to the registry
                using (RegistryKey prefsKey = Registry.CurrentUser.OpenSubKey(registryKeyPath, true))
                {
                    CheckRegistryKeyExists(prefsKey);
                    lastOutage = (string)prefsKey.GetValue(registryVariable);
                }
            }
            catch (Exception e)
            {
                Logger.Fail(e.Message, true);
            }

            return lastOutage;
        }

        /// <summary>
        /// Throws an exception when the registry key is not present or is unaccessible.
        /// </summary>
        private void CheckRegistryKeyExists(RegistryKey regKey)
        {
            // OpenSubKey returns null for a missing key. Throwing here gives a logged error
            // instead of a null dereference.
            if (regKey == null)
            {
                Logger.Write("Registry key not found: " + registryKeyPath, TraceLevel.Error);
                throw new ArgumentException("Registry key not found: " + registryKeyPath);
            }
        }

        /// <summary>
        /// Reads the UTC DateTime from the registry. 
        /// If the string is not correctly formatted an exception occurs.
        /// </summary>
        public DateTime ReadOutage()
        {
            // After ClearLog, or when the value is missing, the string is empty or null and Parse
            // throws. Call CheckOutageOccured first.
            return DateTime.Parse(ReadOutageString()).ToUniversalTime();
        }

        /// <summary>
        /// Returns true if an outage has occured before.
        /// </summary>
        public bool CheckOutageOccured()
        {
            bool outageOccured = false;

            // Both null (value never written) and empty (cleared) count as no outage.
            if (!string.IsNullOrEmpty(ReadOutageString()))
            {
                outageOccured = true;
            }
            return outageOccured;
        }

        /// <summary>
        /// Writes the DateTime to the registry in UTC standard, and in a format which is readable in SQL.
        /// </summary>
        /// <param name="outage"></param>
        public void WriteOutage(DateTime outage)
        {
            // The round-trip "o" format keeps the UTC kind, so ReadOutage gives back the same
            // instant.
            WriteOutageString(outage.ToUniversalTime().ToString("o"));
        }

        private void WriteOutageString(string lastOutage)
        {
            try
            {
                using (RegistryKey prefsKey = Registry.CurrentUser.OpenSubKey(registryKeyPath, true))
                {
                    CheckRegistryKeyExists(prefsKey);

                    prefsKey.SetValue(registryVariable, lastOutage);
                }
            }
            catch (Exception e)
            {
                Logger.Fail(e.Message, true);
            }
        }

        /// <summary>
        /// Method for clearing the outage log.
        /// </summary>
        public void ClearLog()
        {
            // Clearing writes an empty string rather than deleting the value, so the value still
            // exists but reads as no outage.
            WriteOutageString("");
        }
    }
}
