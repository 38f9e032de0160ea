/*
 * Reads and writes named values under one subkey of a given registry root through the managed
 * Registry API. Writes open the subkey writable or create it. Reads open it read-only and treat a
 * missing subkey as the type's default.
 */
using Valnenix.BrandSpecificServices.Preferences;
using Valnenix.Diagnostics;
using System;
using System.Globalization;
using System.IO;
using System.Security;
using Microsoft.Win32;

namespace Valnenix.BrandSpecificServices.Services
{
    public class RegistryService : IRegistryService
    {
        private readonly string _registryRootPath;
        private readonly RegistryKey _rootKey;

        public RegistryService(string registryPath, RegistryKey rootKey)
        {
            _registryRootPath = registryPath;
            _rootKey = rootKey;
        }

        public void SaveData(string valueName, object data)
        {
            // Failing to open or create the key throws here, outside the try below, so those
            // errors reach the caller.
            using (var key = GetRegistryKeyForSave())
            {
                try
                {
                    key.SetValue(valueName, data);
                    return;
                }
                catch (IOException ioException)
                {
                    // IO, access and security errors from SetValue are only logged, and the caller
                    // is not told that the write failed.
                    Logger.Write(string.Format(CultureInfo.InvariantCulture, "Failed to write registry value: {0}", ioException.Message), System.Diagnostics.TraceLevel.Error);
                }
                catch (UnauthorizedAccessException unauthorizedAccessException)
                {
                    Logger.Write(string.Format(CultureInfo.InvariantCulture, "Failed to write registry value: {0}", unauthorizedAccessException.Message), System.Diagnostics.TraceLevel.Error);
                }
                catch (SecurityException securityException)
                {
                    Logger.Write(string.Format(CultureInfo.InvariantCulture, "Failed to write registry value: {0}", securityException.Message), System.Diagnostics.TraceLevel.Error);
                }
            }
        }

        private RegistryKey GetRegistryKeyForSave()
        {
            return _rootKey.OpenSubKey(_registryRootPath, true) ?? _rootKey.CreateSubKey(_registryRootPath);
        }

        public T ReadData<T>(string valueName)
        {
            using (var key = _rootKey.OpenSubKey(_registryRootPath, false))
            {
                // A missing value comes back null from GetValue. A stored value of another type
                // throws InvalidCastException in the cast.
                return key != null ? (T)key.GetValue(valueName) : default(T);
            }
        }

        public void DeleteData(string valueName)
        {
            // CreateSubKey creates the subkey if it is absent, and DeleteValue with false ignores
            // a missing value, so deleting something not stored does nothing.
            using (var key = _rootKey.CreateSubKey(_registryRootPath))
            {
                key.DeleteValue(valueName, false);
            }
        }

        public int CountValues()
        {
            // Counting also creates the subkey when it is absent, and returns 0 for it.
            using (var key = _rootKey.CreateSubKey(_registryRootPath))
            {
                return key.ValueCount;
            }
        }
    }
}
