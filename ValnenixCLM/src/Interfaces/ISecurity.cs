/*
 * Defines the security layer beneath licensing: local license and HASP checks, status reporting,
 * limits and expiry, agent keys, online mailbox and terabyte enforcement, grace periods and
 * activation. Local queries mostly return a bool or an enforcement-type enum, while online
 * operations return a ClientErrorCode, with values delivered through out parameters. The enums
 * classify overall health, whether mailbox, terabyte and period limits are enforced locally,
 * online or not at all, and the outcomes of terabyte enforcement.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Valnenix.CLM.CLS.Interfaces;
using Valnenix.CLM.SharedTypes.ClientErrorCodes;
using Valnenix.CLM.SharedTypes.PowerControlsAgents;

namespace Valnenix.CLM.Interfaces
{
    /// <summary>
    /// None is the default (0) and Healthy is the last member; the Local values distinguish an
    /// inaccessible license, a checksum failure, a bad license and a HASP failure.
    /// </summary>
    public enum SecurityStatus
    {
        None,
        Fail,
        LocalLicenseNotAccessible,
        LocalLicenseChecksumFail,
        LocalLicenseBad,
        LocalHaspFail,
        ServerNotAccessible,
        Healthy
    }

    public enum MailboxEnforcementType
    {
        None,
        LocalMailboxEnforcement,
        OnlineMailboxEnforcement
    }

    public enum TerabyteEnforcementType
    {
        None,
        LocalTerabyteEnforcement,
        OnlineTerabyteEnforcement
    }
    
    /// <summary>
    /// The LicensorService namespace has its own internal PeriodEnforcementType with different
    /// members (None, ActivationOnFirstUse, ActivationOnSpecificDate), so the using directives in
    /// effect decide which one a bare name refers to.
    /// </summary>
    public enum PeriodEnforcementType
    {
        None,
        LocalPeriodEnforcement,
        OnlinePeriodEnforcement
    }

    /// <summary>
    /// Success is 0; several member names parallel the licensor service's RegisterSPDatabaseResult
    /// and UpdateSPDatabaseSizeResult values, such as NotEnoughCapacity and
    /// DatabaseAlreadyRegistered.
    /// </summary>
    public enum TbEnforcementResults
    {
        Success,
        GenericFailure,
        NoCommunication,
        OnlineNotEnoughCapacity,
        OnlineSpDatabaseSizeUpdateNotRequired,
        OnlineSpDatabaseAlreadyRegistered,

        /// <summary> Database is registered on the online server. Database size remains the same and no update has occurred</summary>
        RegisteredSpDatabase,

        /// <summary> Database is registered on the online server. Database size has increased in size and update occurred.</summary>
        RegisteredSpDatabaseButBigger,

        UnregisteredSpDatabase
    }

    public interface ISecurity : IDisposable
    {
        ILicenseReader LicenseReader { get; }
        bool IsLocalLicenseAbleToBeQueried { get; }
        bool IsClsEnabled { get; }
        string LicenseString { get; }
        bool CheckHaspMatchesLocalLicense(out int haspErrorCode);
        SecurityStatus Status { get; }
        string ErrorMessageWithCode { get; }
        string GetProductEdition();
        /// <summary>
        /// The returned enforcement type says whether the limit is enforced locally, online or not
        /// at all, and the limit and the enforced flag come back separately.
        /// </summary>
        MailboxEnforcementType GetMailboxLimit(out int mailboxLimit, out bool enforced);
        TerabyteEnforcementType GetTerabyteLimit(out decimal terabyteLimit, out bool enforced);

        /// <summary>
        /// GetDaysRemaining and GetExpirationDate share the same three flags after the value,
        /// including one for a trial license error, and both return bool.
        /// </summary>
        bool GetDaysRemaining(
           out double daysRemaining,
           out bool unlimited,
           out bool defaultLicense,
           out bool trialLicenseError);

        bool GetExpirationDate(
           out DateTime expirationDate,
           out bool unlimited,
           out bool defaultLicense,
           out bool trialLicenseError);

        /// <summary>
        /// Start and expiration dates are nullable, so either may be absent from the result.
        /// </summary>
        ClientErrorCode GetOnlineExpirationInfo(out double daysRemaining,
            out DateTime? startDate,
            out DateTime? expirationDate,
            out bool isLicenseUnlimited);

        ClientErrorCode GetLicensedSqlInstanceCount(out int? licensedSqlInstances);

        bool GetHaspKeyId(bool readFromHasp, out string id);
        string ServerAddress { get; }
        bool CheckAgentKey(PowerControlsAgent agentId, bool forceLocal);
        bool CheckSharePointDatabase(string databaseName, Guid identifier);
        bool CheckExchangeServerName(string serverName);
        void CheckSeat();

        bool GetAgentNameByKey(
            PowerControlsAgent agentKey,
            out string agentName);

        ReadOnlyCollection<string> GetPcexAgentsDetails();
        ClientErrorCode CheckOnlineActivation();

        ClientErrorCode CheckOnlineMailboxLimit(
            List<Guid> mailboxIds,
            out bool isEnforcementActivated,
            out int maxMailboxesForLicense,
            out int currentUsedLicenses,
            out List<Guid> unlicensedMailboxIds);

        ClientErrorCode RegisterOnlineMailboxes(
            List<Guid> unlicensedMailboxIds,
            out int maxMailboxesForLicense,
            out int currentUsedLicenses);

        ClientErrorCode GetGracePeriodStartDateAsString(out string startDateString);
        ClientErrorCode GetGracePeriodTotalLength(out int gracePeriodTotalLength);
        ClientErrorCode GetGracePeriodRemainingDaysCount(out double gracePeriodRemainingDaysCount);
        ClientErrorCode GetGracePeriodStatus();

        ClientErrorCode GetGracePeriodFullInformation(
            out int gracePeriodLength,
            out double remainingGracePeriod,
            out string startDateString);

        ClientErrorCode CheckIfLicenseIsOnline(out bool enforced);
        ClientErrorCode CheckTerabyteLimit(Guid databaseGuid, ulong databaseSize);
        ClientErrorCode GetOnlineTerabyteEnforcementInformation(out SizeFormat totalCapacity, out SizeFormat currentlyUsedCapacity, out SizeFormat remainingCapacity);

        ClientErrorCode CheckSpDatabase(
            Guid databaseId,
            ulong databaseSize,
            out SizeFormat totalCapacity,
            out SizeFormat currentlyUsedCapacity,
            out SizeFormat additionalNeededCapacity);

        ClientErrorCode ProcessSpDatabase(
            Guid databaseId,
            ulong databaseSize);

        ClientErrorCode ActivateLicense();

        bool IsFreeTrial();
    }
}
