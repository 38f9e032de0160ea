/*
 * Describes an accessor that connects a client to the license server, reports whether it is ready,
 * and answers seat, license-section, enforcement, expiry and quota queries. The parent window is a
 * settable property here rather than a per-call argument.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Valnenix.CLM.CLS;
using Valnenix.CLM.CLS.Definitions;
using Valnenix.CLM.CLS.Interfaces;
using Valnenix.CLM.SharedTypes.Rules;

namespace Valnenix.CLM.Interfaces
{
    /// <summary>
    /// None is the default value (0); the other members distinguish a missing server, a missing
    /// license service, an invalid identity and a general failure.
    /// </summary>
    public enum ClsAccessorState
    {
        None,
        ReadyForChecks,            
        NoServer,
        NoLicenseService,
        InvalidIdentity,
        Fail
    }

    public interface IClsAccessor: IDisposable
    {
        bool IsReadyForChecks { get;}
        ClientIdentifier ClientIdentifier { get;}
        void ConnectAndGetReady();
        bool DoesClientHaveSeat(out int seatsRemaining, out int totalSeats);
        ReadOnlyCollection<string> GetLicenseSection(string sectionTitle, bool encrypted);
        ReadOnlyCollection<string> GetLicenseSection(string sectionTitle, bool encrypted, bool performValidation);
        string GetLicenseValue(string sectionTitle, string valuePrefix, bool encrypted, bool optional);
        Enforcements Enforcement { get;}
        void GetDaysRemaining(out double daysRemaining, out bool unlimited);
        IWin32Window ParentWindow { get; set; }
        string ServerAddress { get; }
        void Disconnect();
        bool IsSharePointQuotaLicensingEnabled { get;}
        /// <summary>
        /// Quota operations come in query and add pairs: databases are identified by name and Guid,
        /// servers by name only, and the queries also return vacant slots.
        /// </summary>
        QuotaErrorCode IsDatabaseQuotaLicensed(string databaseName, Guid identifier, out int vacantSlots);
        QuotaErrorCode AddDatabaseToQuotaLicense(string databaseName, Guid identifier);
        bool IsConnectedToServer { get;}
        bool IsExchangeQuotaLicensingEnabled { get; }
        QuotaErrorCode IsServerQuotaLicensed(string serverName, out int vacantSlots);
        QuotaErrorCode AddServerToQuotaLicense(string serverName);
    }
}
