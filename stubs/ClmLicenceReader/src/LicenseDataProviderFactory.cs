// Stand-in for the license reading library's data providers. The license file and key format and
// their encryption are not available here, so no source is ever read as a valid license: a
// missing file or empty string is NotAccessible, an unreadable file a ReadError, and any other
// file or key a ContentFail.
using System;
using System.Collections.ObjectModel;
using System.IO;
using Valnenix.CLM.CLS.Interfaces;
using Valnenix.CLM.SharedTypes.Rules;
using Valnenix.Diagnostics;

namespace Valnenix.CLM.CLS
{
    public static class LicenseDataProviderFactory
    {
        /// <summary>
        /// licenseString is a license key when useKeyCode is set, else the path of a license file.
        /// </summary>
        public static ILicenseDataProvider GetDataProvider(bool useKeyCode, string licenseString, EncryptionDictionary encryptionMap, EnforcementDictionary enforcementMap)
        {
            return new UnlicensedDataProvider(licenseString ?? string.Empty, encryptionMap, StateOf(useKeyCode, licenseString));
        }

        private static LicenseDataProviderState StateOf(bool useKeyCode, string licenseString)
        {
            if (string.IsNullOrEmpty(licenseString) || string.IsNullOrEmpty(licenseString.Trim()))
            {
                return LicenseDataProviderState.NotAccessible;
            }

            if (useKeyCode)
            {
                return LicenseDataProviderState.ContentFail;
            }

            try
            {
                if (!File.Exists(licenseString))
                {
                    return LicenseDataProviderState.NotAccessible;
                }
                File.ReadAllBytes(licenseString);
                return LicenseDataProviderState.ContentFail;
            }
            catch (Exception e)
            {
                Logger.Write("License file could not be read: " + e.Message, System.Diagnostics.TraceLevel.Warning);
                return LicenseDataProviderState.ReadError;
            }
        }
    }

    /// <summary>
    /// A license source that holds no usable license: no sections, no values, no enforcements.
    /// </summary>
    internal sealed class UnlicensedDataProvider : ILicenseDataProvider
    {
        private static readonly ReadOnlyCollection<string> Empty = new ReadOnlyCollection<string>(new string[0]);
        private readonly EncryptionDictionary encryptionMap;

        internal UnlicensedDataProvider(string licenseString, EncryptionDictionary encryptionMap, LicenseDataProviderState status)
        {
            LicenseString = licenseString;
            this.encryptionMap = encryptionMap;
            Status = status;
        }

        public ReadOnlyCollection<string> GetSection(string sectionTitle, bool encrypted)
        {
            return Empty;
        }

        public ReadOnlyCollection<string> GetSection(string sectionTitle, bool encrypted, bool performValidation)
        {
            return Empty;
        }

        public string GetValue(string sectionTitle, string valuePrefix, bool encrypted, bool optional)
        {
            return string.Empty;
        }

        public Enforcements Enforcement
        {
            get { return Enforcements.None; }
        }

        public bool IsHealthy
        {
            get { return Status == LicenseDataProviderState.Healthy; }
        }

        public LicenseDataProviderState Status { get; private set; }

        public ReadOnlyCollection<string> VersionCompatibility
        {
            get { return Empty; }
        }

        public string Checksum
        {
            get { return string.Empty; }
        }

        public IOemValidAgentChecker OemValidAgentChecker
        {
            get { return null; }
        }

        public EncryptionDictionary EncryptionMap
        {
            get { return encryptionMap; }
        }

        public string ProductName
        {
            get { return string.Empty; }
        }

        public string LicenseString { get; private set; }

        public void Dispose()
        {
        }
    }
}
