using System;
using System.Collections.ObjectModel;
using Valnenix.CLM.SharedTypes.Rules;

namespace Valnenix.CLM.CLS.Interfaces
{
    /// <summary>
    /// Raw access to one license source (file, key or server): its sections and values, its
    /// enforcements and its state. Nothing in it may be trusted unless IsHealthy.
    /// </summary>
    public interface ILicenseDataProvider : IDisposable
    {
        ReadOnlyCollection<string> GetSection(string sectionTitle, bool encrypted);
        ReadOnlyCollection<string> GetSection(string sectionTitle, bool encrypted, bool performValidation);
        string GetValue(string sectionTitle, string valuePrefix, bool encrypted, bool optional);
        Enforcements Enforcement { get; }
        bool IsHealthy { get; }
        LicenseDataProviderState Status { get; }
        ReadOnlyCollection<string> VersionCompatibility { get; }
        string Checksum { get; }
        IOemValidAgentChecker OemValidAgentChecker { get; }
        EncryptionDictionary EncryptionMap { get; }
        string ProductName { get; }
        string LicenseString { get; }
    }
}
