/*
 * Turns replies from an ILicensorService into ClientErrorCode or TbEnforcementResults values for
 * the client. It covers license status, activation, mailbox checks and registration, database byte
 * capacity, grace period, subscription period, version, SQL instance, agent and enforcement
 * information. Each request wraps the licensor kept since construction in a new
 * LicensorServiceCertificateDecorator. Most methods check the reply's IsSuccessful flag before
 * copying values into out parameters, which are given defaults such as 0, -1, an empty string or
 * null beforehand. Every service-calling method except RequestLicense catches exceptions, logs the
 * message and reports a no-communication code instead of throwing. CheckOnlineMailboxLicenseStatus
 * makes a second request through IsEnforced and TryGetEnforcementsInformation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using Valnenix.CLM.Interfaces;
using Valnenix.CLM.LicensorService;
using Valnenix.CLM.SharedTypes.ClientErrorCodes;
using Valnenix.CLM.SharedTypes.Rules;
using Valnenix.Diagnostics;
using PeriodEnforcementType = Valnenix.CLM.LicensorService.PeriodEnforcementType;

namespace Valnenix.CLM
{
    /// <summary>
    /// Holds no state besides the licensor, and each method builds its own decorator per call, so
    /// nothing carries over from one call to the next.
    /// </summary>
    internal class OnlineLicenseService
    {
        /// <summary>
        /// Set once in the constructor and never reassigned; every service request, including the
        /// one reached through IsEnforced, goes through this instance wrapped in a new
        /// LicensorServiceCertificateDecorator.
        /// </summary>
        private readonly ILicensorService _licensor;
        
        /// <summary>
        /// Rejects a null licensor up front, because the methods below pass the field straight to
        /// the decorator without checking it.
        /// </summary>
        public OnlineLicenseService(ILicensorService licensor)
        {
            if (licensor == null)
            {
                throw new ArgumentNullException("licensor");
            }
            _licensor = licensor;
        }

        /// <summary>
        /// Unlike the other service methods, this one has no try block, logging or result mapping:
        /// the decorator's response is returned as it is and any exception reaches the caller.
        /// </summary>
        public RequestLicenseResponse RequestLicense(LicenseRequestData requestData)
        {
            return new LicensorServiceCertificateDecorator(_licensor).RequestLicense(requestData);
        }

        /// <summary>
        /// Maps the service's license status to a ClientErrorCode: Inactive becomes
        /// OnlineLicenseDeactivated and NotExists becomes OnlineLicenseNotExists. The license
        /// string is passed unchanged to the service and to the method-start log call.
        /// </summary>
        public ClientErrorCode CheckStatus(string license)
        {
            Logger.MethodStart("OnlineLicenseService.CheckStatus", license);
            // This value is returned when the status is null, unrecognised, or the call throws.
            // Only Active gives Pass.
            var result = ClientErrorCode.OnlineLicenseNoCommunication;
            try
            {
                // Only the Status part of the license information is requested; LicenseStatus is
                // nullable, so its Value is read only after the null check below.
                var serviceLicenseStatus = 
                    new LicensorServiceCertificateDecorator(_licensor).GetLicenseInformation(license, LicenseInformationFlags.Status).LicenseStatus;

                // A null status is logged as unknown to the service and keeps OnlineLicenseNoCommunication.
                if (serviceLicenseStatus != null)
                {
                    switch (serviceLicenseStatus.Value)
                    {
                        case LicenseStatus.Active:
                            result = ClientErrorCode.Pass;
                            break;
                        case LicenseStatus.Inactive:
                            result = ClientErrorCode.OnlineLicenseDeactivated;
                            break;
                        case LicenseStatus.NotExists:
                            result = ClientErrorCode.OnlineLicenseNotExists;
                            break;
                        default:
                            Logger.Write(string.Format("{0} - Unexpected return value from license service: {1}", "OnlineLicenseService.CheckStatus", serviceLicenseStatus), TraceLevel.Error);
                            break;
                    }
                }
                else
                {
                    Logger.Write(string.Format("{0} - The license {1} is uknown to LAS.", "OnlineLicenseService.CheckStatus", license), TraceLevel.Error);
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed; result still holds its initial value
                // because every assignment to it comes after the service call returns.
                Logger.Write(string.Format("{0} - Exception was caught: {1}", "OnlineLicenseService.CheckStatus", ex.Message), TraceLevel.Error);
            }
            // The catch does not return, so this single exit runs the end-of-method log on every
            // path.
            Logger.MethodEnd("OnlineLicenseService.CheckStatus");
            return result;
        }

        /// <summary>
        /// Asks the service which of the given mailboxes are licensed. On success it fills four
        /// outputs and also looks up whether mailbox enforcement is on, which costs a second
        /// request. On an unsuccessful reply or an exception the outputs keep their defaults:
        /// false, 0, 0 and null.
        /// </summary>
        public ClientErrorCode CheckOnlineMailboxLicenseStatus(string license, List<Guid> mailboxIds,
            out bool isEnforcementActivated, out int maxMailboxesForLicense, out int currentUsedLicenses,
            out List<Guid> unlicensedMailboxIds)
        {
            Logger.MethodStart("OnlineLicenseService.CheckMailboxLicenseStatus");
            var result = ClientErrorCode.OnlineLicenseNoCommunication;

            // Outputs are assigned before the try so that they are definitely set on every path,
            // as C# requires for out parameters, including the exception path.
            maxMailboxesForLicense = 0;
            currentUsedLicenses = 0;
            isEnforcementActivated = false;
            unlicensedMailboxIds = null;

            try
            {
                // CheckMailboxes receives the license and the mailbox list; its reply carries
                // IsSuccessful, both counts and the list of unlicensed mailboxes.
                var ret = new LicensorServiceCertificateDecorator(_licensor).CheckMailboxes(license, mailboxIds);

                if (ret.IsSuccessful)
                {
                    result = ClientErrorCode.Pass;
                    // IsEnforced makes its own GetLicenseInformation request. If that request
                    // fails, IsEnforced treats every flag as set, so isEnforcementActivated comes
                    // back true while result stays Pass.
                    isEnforcementActivated = IsEnforced(license, Enforcements.Mailbox);
                    // A missing count becomes 0. For example, a reply with LicensedMailboxCount
                    // null and CurrentLicensedMailboxCount 12 yields maxMailboxesForLicense 0 and
                    // currentUsedLicenses 12.
                    maxMailboxesForLicense = ret.LicensedMailboxCount ?? 0;
                    currentUsedLicenses = ret.CurrentLicensedMailboxCount ?? 0;
                    // The list reference from the reply is handed out as it is, so it can be null
                    // if the reply carries none.
                    unlicensedMailboxIds = ret.UnlicensedMailboxes;
                }
                else
                {
                    Logger.Write(string.Format("{0} - CheckMailboxes serivce call finished with no success", "OnlineLicenseService.CheckMailboxLicenseStatus"), TraceLevel.Error);
                    result = ClientErrorCode.OnlineLicenseNoCommunication;
                }
            }
            catch (Exception ex)
            {
                Logger.Write(string.Format("{0} - Exception was caught: {1}", "OnlineLicenseService.CheckMailboxLicenseStatus", ex.Message), TraceLevel.Error);
            }
            // Unlike CheckStatus, the result is also passed to the end-of-method log call.
            Logger.MethodEnd("OnlineLicenseService.CheckMailboxLicenseStatus", result);
            return result;
        }

        /// <summary>
        /// Registers the given mailboxes against the license. Besides the two codes from a
        /// successful reply, an unsuccessful reply or an exception gives
        /// OnlineLicenseNoCommunication with both counts at 0.
        /// </summary>
        public ClientErrorCode RegisterOnlineMailboxes(string license, List<Guid> unlicensedMailboxIds,
            out int maxMailboxesForLicense, out int currentUsedLicenses)
        {
            Logger.MethodStart("OnlineLicenseService.RegisterOnlineMailboxes");
            var result = ClientErrorCode.OnlineLicenseNoCommunication;

            maxMailboxesForLicense = 0;
            currentUsedLicenses = 0;

            try
            {
                // The list is passed straight through; this method does not inspect it, so an
                // empty or null list reaches the service as it is.
                var ret = new LicensorServiceCertificateDecorator(_licensor).RegisterMailboxes(license, unlicensedMailboxIds);

                if (ret.IsSuccessful)
                {
                    // When registration is rejected for too many mailboxes, both counts stay 0.
                    // They are filled only on Pass.
                    if (ret.AreTooManyMailboxes)
                    {
                        result = ClientErrorCode.OnlineTooManyMailboxes;
                    }
                    else
                    {
                        result = ClientErrorCode.Pass;
                        // Same null-to-0 rule as the mailbox check: a reply with
                        // LicensedMailboxCount 50 and CurrentLicensedMailboxCount null gives 50
                        // and 0.
                        maxMailboxesForLicense = ret.LicensedMailboxCount.HasValue ? ret.LicensedMailboxCount.Value : 0;
                        currentUsedLicenses = ret.CurrentLicensedMailboxCount.HasValue ? ret.CurrentLicensedMailboxCount.Value : 0;
                    }
                }
                else
                {
                    Logger.Write(string.Format("{0} - RegisterMailboxes service call finished with no success", "OnlineLicenseService.RegisterOnlineMailboxes"), TraceLevel.Error);
                    result = ClientErrorCode.OnlineLicenseNoCommunication;
                }
            }
            catch (Exception ex)
            {
                Logger.Write(string.Format("{0} - Exception was caught: {1}", "OnlineLicenseService.RegisterOnlineMailboxes", ex.Message), TraceLevel.Error);
            }
            Logger.MethodEnd("OnlineLicenseService.RegisterOnlineMailboxes", result);
            return result;
        }

        /// <summary>
        /// Fetches the grace-period part of the license information and returns its start date as a
        /// short date string. Pass with an empty string means the service succeeded but sent no
        /// start date.
        /// </summary>
        public ClientErrorCode GetGracePeriodStartDateAsString(string licenseId, out string startDateString)
        {
            Logger.MethodStart("OnlineLicenseService.GetGracePeriodStartDateAsString");
            var resultErrorCode = ClientErrorCode.Fail;
            startDateString = string.Empty;
            try
            {
                // Only the GracePeriod part of the reply is kept, so the outer reply's own success
                // flag is not consulted, unlike TryGetOnlineTerabyteEnforcementInformation, which
                // checks both levels.
                var response = new LicensorServiceCertificateDecorator(_licensor).GetLicenseInformation(licenseId, LicenseInformationFlags.GracePeriodInformation).GracePeriod;
                
                if (response.IsSuccessful)
                {
                    // ToShortDateString formats with the current thread culture, so the same date
                    // can come back as different strings on differently configured machines.
                    startDateString = response.StartDate.HasValue ? response.StartDate.Value.ToShortDateString() : string.Empty;
                    resultErrorCode = ClientErrorCode.Pass;
                }
                else
                {
                    Logger.Write(string.Format("{0} - GetLicenseInformation service call finished with no success", "OnlineLicenseService.GetGracePeriodStartDateAsString"), TraceLevel.Error);
                    resultErrorCode = ClientErrorCode.OnlineLicenseNoCommunication;
                }
                // Returning from inside try still runs the finally block, so MethodEnd is logged
                // on success, failure and exception alike.
                return resultErrorCode;
            }
            catch (Exception ex)
            {
                Logger.Write(string.Format("{0} - Exception was caught: {1}", "OnlineLicenseService.GetGracePeriodStartDateAsString", ex.Message), TraceLevel.Error);
                return ClientErrorCode.OnlineLicenseNoCommunication;
            }
            finally { Logger.MethodEnd("OnlineLicenseService.GetGracePeriodStartDateAsString"); }
        }

        /// <summary>
        /// Returns the total grace-period length from the same GracePeriodInformation request. The
        /// value -1 marks "no length": it is the default before the call and the fallback when a
        /// successful reply has no GracePeriod, so Pass with -1 means the service sent none.
        /// </summary>
        public ClientErrorCode GetGracePeriodTotalLength(string licenseId, out int gracePeriodTotalLength)
        {
            Logger.MethodStart("OnlineLicenseService.GetGracePeriodTotalLength");
            var resultErrorCode = ClientErrorCode.Fail;
            gracePeriodTotalLength = -1;
            try
            {
                var response = new LicensorServiceCertificateDecorator(_licensor).GetLicenseInformation(licenseId, LicenseInformationFlags.GracePeriodInformation).GracePeriod;

                if (response.IsSuccessful)
                {
                    gracePeriodTotalLength = response.GracePeriod.HasValue ? response.GracePeriod.Value : -1;
                    resultErrorCode = ClientErrorCode.Pass;
                }
                else
                {
                    Logger.Write(string.Format("{0} - GetLicenseInformation service call finished with no success", "OnlineLicenseService.GetGracePeriodTotalLength"), TraceLevel.Error);
                    resultErrorCode = ClientErrorCode.OnlineLicenseNoCommunication;
                }
                return resultErrorCode;
            }
            catch (Exception ex)
            {
                Logger.Write(string.Format("{0} - Exception was caught: {1}", "OnlineLicenseService.GetGracePeriodTotalLength", ex.Message), TraceLevel.Error);
                return ClientErrorCode.OnlineLicenseNoCommunication;
            }
            finally { Logger.MethodEnd("OnlineLicenseService.GetGracePeriodTotalLength"); }
        }

        /// <summary>
        /// Same pattern for the remaining grace-period days, returned as a double. A reply carrying
        /// 2.5 gives 2.5; a missing value gives -1 even on Pass.
        /// </summary>
        public ClientErrorCode GetGracePeriodRemainingDaysCount(string licenseId, out double gracePeriodRemainingDaysCount)
        {
            Logger.MethodStart("OnlineLicenseService.GetGracePeriodRemainingDaysCount");
            var resultErrorCode = ClientErrorCode.Fail;
            gracePeriodRemainingDaysCount = -1;
            try
            {
                var response = new LicensorServiceCertificateDecorator(_licensor).GetLicenseInformation(licenseId, LicenseInformationFlags.GracePeriodInformation).GracePeriod;

                if (response.IsSuccessful)
                {
                    gracePeriodRemainingDaysCount = response.RemainingGracePeriod.HasValue ? response.RemainingGracePeriod.Value : -1;
                    resultErrorCode = ClientErrorCode.Pass;
                    
                }
                else
                {
                    Logger.Write(string.Format("{0} - GetLicenseInformation service call finished with no success", "OnlineLicenseService.GetGracePeriodRemainingDaysCount"), TraceLevel.Error);
                    resultErrorCode = ClientErrorCode.OnlineLicenseNoCommunication;
                }
                return resultErrorCode;
            }
            catch (Exception ex)
            {
                Logger.Write(string.Format("{0} - Exception was caught: {1}", "OnlineLicenseService.GetGracePeriodRemainingDaysCount", ex.Message), TraceLevel.Error);
                return ClientErrorCode.OnlineLicenseNoCommunication;
            }
            finally { Logger.MethodEnd("OnlineLicenseService.GetGracePeriodRemainingDaysCount"); }
        }

        /// <summary>
        /// Returns the grace-period status itself as the ClientErrorCode rather than through an out
        /// parameter. The four known statuses map through GracePeriodStatusToClientErrorCode, and
        /// an unknown one comes back as Fail.
        /// </summary>
        public ClientErrorCode GetGracePeriodStatus(string licenseId)
        {
            Logger.MethodStart("OnlineLicenseService.GetGracePeriodStatus");
            var resultErrorCode = ClientErrorCode.Fail;
            try
            {
                var response = new LicensorServiceCertificateDecorator(_licensor).GetLicenseInformation(licenseId, LicenseInformationFlags.GracePeriodInformation).GracePeriod;

                if (response.IsSuccessful)
                {
                    // A successful reply with no status maps to GracePeriodNotExists
                    // rather than to an error code.
                    resultErrorCode = response.Status.HasValue
                        ? GracePeriodStatusToClientErrorCode(response.Status.Value)
                        : ClientErrorCode.GracePeriodNotExists;
                }
                else
                {
                    Logger.Write(string.Format("{0} - GetLicenseInformation service call finished with no success", "OnlineLicenseService.GetGracePeriodStatus"), TraceLevel.Error);
                    resultErrorCode = ClientErrorCode.OnlineLicenseNoCommunication;
                }
                return resultErrorCode;
            }
            catch (Exception ex)
            {
                Logger.Write(string.Format("{0} - Exception was caught: {1}", "OnlineLicenseService.GetGracePeriodStatus", ex.Message), TraceLevel.Error);
                return ClientErrorCode.OnlineLicenseNoCommunication;
            }
            finally { Logger.MethodEnd("OnlineLicenseService.GetGracePeriodStatus"); }
        }

        /// <summary>
        /// Converts the service's grace-period status into the client error code that names it. Any
        /// value outside the four known ones becomes Fail.
        /// </summary>
        private ClientErrorCode GracePeriodStatusToClientErrorCode(GracePeriodStatus status)
        {
            ClientErrorCode result;
            switch (status)
            {
                case GracePeriodStatus.Active:
                    result = ClientErrorCode.GracePeriodActive;
                    break;
                case GracePeriodStatus.Expired:
                    result = ClientErrorCode.GracePeriodExpired;
                    break;
                case GracePeriodStatus.NotExists:
                    result = ClientErrorCode.GracePeriodNotExists;
                    break;
                case GracePeriodStatus.NotStarted:
                    result = ClientErrorCode.GracePeriodNotStarted;
                    break;
                default:
                    result = ClientErrorCode.Fail;
                    break;
            }
            return result;
        }


        /// <summary>
        /// Registers a database and its size against the license's byte capacity. Only Success
        /// fills the three byte figures; NotEnoughCapacity and DatabaseAlreadyRegistered return
        /// their own codes with all figures left at 0. Any other result value, an unsuccessful
        /// reply or an exception gives NoCommunication.
        /// </summary>
        public TbEnforcementResults TryRegisterOnlineSpDatabase(string license, Guid databaseId, ulong databaseSize, out ulong maxBytesForLicense, out ulong currentUsedBytes, out ulong remainingCapacity)
        {
            Logger.MethodStart("TryRegisterOnlineSPDatabase");
            TbEnforcementResults resultErrorCode = TbEnforcementResults.NoCommunication;
            maxBytesForLicense = 0;
            currentUsedBytes = 0;
            remainingCapacity = 0;

            try
            {
                // databaseSize is passed to the service unchanged; this method does no range check
                // on it.
                var response = new LicensorServiceCertificateDecorator(_licensor).RegisterSPDatabase(license, databaseId, databaseSize);
                
                if (response.IsSuccessful)
                {
                    // The Result enum is read only when IsSuccessful is true, so an unsuccessful
                    // reply never reaches this switch.
                    switch (response.Result)
                    {
                        case RegisterSPDatabaseResult.Success:
                            resultErrorCode = TbEnforcementResults.Success;
                            // A missing figure becomes 0 before the cast. For example,
                            // LicensedBytesCount 1000, CurrentLicensedBytesCount 400 and
                            // RemainingCapacity null give 1000, 400 and 0.
                            maxBytesForLicense = (ulong)(response.LicensedBytesResponse.LicensedBytesCount.HasValue ? response.LicensedBytesResponse.LicensedBytesCount.Value : 0);
                            currentUsedBytes = (ulong)(response.LicensedBytesResponse.CurrentLicensedBytesCount.HasValue ? response.LicensedBytesResponse.CurrentLicensedBytesCount.Value : 0);
                            remainingCapacity = (ulong)(response.LicensedBytesResponse.RemainingCapacity.HasValue ? response.LicensedBytesResponse.RemainingCapacity.Value : 0);
                            break;
                        case RegisterSPDatabaseResult.NotEnoughCapacity:
                            resultErrorCode = TbEnforcementResults.OnlineNotEnoughCapacity;
                            break;
                        case RegisterSPDatabaseResult.DatabaseAlreadyRegistered:
                            resultErrorCode = TbEnforcementResults.OnlineSpDatabaseAlreadyRegistered;
                            break;
                        default:
                            Logger.Write(string.Format("{0} - RegisterSPDatabase service call returned {1}", "TryRegisterOnlineSPDatabase", response.Result), TraceLevel.Error);
                            resultErrorCode = TbEnforcementResults.NoCommunication;
                            break;
                    }
                }
                else
                {
                    Logger.Write(string.Format("{0} - RegisterSPDatabase service call finished with no success", "TryRegisterOnlineSPDatabase"), TraceLevel.Error);
                    resultErrorCode = TbEnforcementResults.NoCommunication;
                }
            }
            catch (Exception ex)
            {
                Logger.Write(string.Format("{0} - Exception was caught: {1}", "TryRegisterOnlineSPDatabase", ex.Message), TraceLevel.Error);
            }
            Logger.MethodEnd("TryRegisterOnlineSPDatabase");
            return resultErrorCode;
        }

        /// <summary>
        /// Reads the license's byte capacity without registering anything. Success fills all three
        /// figures, with missing values as 0. Unlike TryGetOnlineTerabyteEnforcementInformation,
        /// which returns the same data as nullable values, this cannot tell a missing figure from a
        /// zero one.
        /// </summary>
        public TbEnforcementResults TryGetLicensedBytesInformation(string license, out ulong totalCapacity,
            out ulong currentUsedBytes, out ulong remainingCapacity)
        {
            Logger.MethodStart("TryGetSPDatabaseInformation");
            var resultErrorCode = TbEnforcementResults.NoCommunication;
            totalCapacity = 0;
            currentUsedBytes = 0;
            remainingCapacity = 0;

            try
            {
                var response = new LicensorServiceCertificateDecorator(_licensor).GetLicenseInformation(license, LicenseInformationFlags.TerabyteCountInformation).LicensedBytes;

                if (response.IsSuccessful)
                {
                    resultErrorCode = TbEnforcementResults.Success;
                    totalCapacity = (ulong)(response.LicensedBytesCount.HasValue ? response.LicensedBytesCount.Value : 0);
                    currentUsedBytes = (ulong)(response.CurrentLicensedBytesCount.HasValue ? response.CurrentLicensedBytesCount.Value : 0);
                    remainingCapacity = (ulong)(response.RemainingCapacity.HasValue ? response.RemainingCapacity.Value : 0);
                }
                else
                {
                    Logger.Write(string.Format("{0} - GetLicensedBytesInformation service call finished with no success", "TryGetSPDatabaseInformation"), TraceLevel.Error);
                    resultErrorCode = TbEnforcementResults.NoCommunication;
                }
            }
            catch (Exception ex)
            {
                Logger.Write(string.Format("{0} - Exception was caught: {1}", "TryGetSPDatabaseInformation", ex.Message), TraceLevel.Error);
            }
            Logger.MethodEnd("TryGetSPDatabaseInformation");
            return resultErrorCode;
        }

        /// <summary>
        /// Asks whether a database is registered and whether the given size exceeds its registered
        /// size. The outcomes are UnregisteredSpDatabase, RegisteredSpDatabase or
        /// RegisteredSpDatabaseButBigger, with NoCommunication on an unsuccessful reply or an
        /// exception; sizeDifference is set only for a registered database.
        /// </summary>
        public TbEnforcementResults TryCheckSpDatabase(string license, Guid databaseId, ulong databaseSize, out ulong? sizeDifference)
        {
            Logger.MethodStart("TryCheckSPDatabase");
            var resultErrorCode = TbEnforcementResults.NoCommunication;
            sizeDifference = null;

            try
            {
                var response = new LicensorServiceCertificateDecorator(_licensor).CheckSPDatabase(license, databaseId, databaseSize);

                if (response.IsSuccessful)
                {
                    if (response.IsDatabaseRegistered)
                    {
                        resultErrorCode = TbEnforcementResults.RegisteredSpDatabase;
                        // Because the checks are nested, a null or false
                        // IsRequestedDbLargerThanCurrentDb both leave RegisteredSpDatabase; only
                        // an explicit true upgrades it to RegisteredSpDatabaseButBigger.
                        if (response.IsRequestedDbLargerThanCurrentDb.HasValue)
                        {
                            if (response.IsRequestedDbLargerThanCurrentDb.Value)
                            {
                                resultErrorCode = TbEnforcementResults.RegisteredSpDatabaseButBigger;
                            }
                        }
                        // Copied as it is, so it can still be null for a registered database if
                        // the reply carries no difference.
                        sizeDifference = response.SizeDifference;
                    }
                    else
                    {
                        // sizeDifference stays null here, so callers get no difference for an
                        // unregistered database.
                        resultErrorCode = TbEnforcementResults.UnregisteredSpDatabase;
                    }
                }
                else
                {
                    Logger.Write(string.Format("{0} - CheckSPDatabase service call finished with no success", "TryCheckSPDatabase"), TraceLevel.Error);
                    resultErrorCode = TbEnforcementResults.NoCommunication;
                }
            }
            catch (Exception ex)
            {
                Logger.Write(string.Format("{0} - Exception was caught: {1}", "TryCheckSPDatabase", ex.Message), TraceLevel.Error);
            }
            Logger.MethodEnd("TryCheckSPDatabase");
            return resultErrorCode;
        }

        /// <summary>
        /// Returns the license's version as a one-element read-only list. On failure or exception
        /// the out value stays null, so callers must check the code before using the collection.
        /// </summary>
        internal ClientErrorCode GetVersionCompatibility(string licenseId, out ReadOnlyCollection<string> versionCompatibility)
        {
            Logger.MethodStart("OnlineLicenseService.GetVersionCompatibility");
            versionCompatibility = null;
            try
            {
                // Here the whole reply is kept and its top-level IsSuccessful decides, because the
                // Version string sits directly on it.
                var response = new LicensorServiceCertificateDecorator(_licensor).GetLicenseInformation(licenseId, LicenseInformationFlags.Version);
                if (response.IsSuccessful)
                {
                    // If Version is null, the list still has one element, and that element is
                    // null.
                    versionCompatibility = new ReadOnlyCollection<string>(new[] { response.Version });
                    return ClientErrorCode.Pass;
                }
                Logger.Write(string.Format("{0} - GetLicenseInformation service call finished with no success", "OnlineLicenseService.GetVersionCompatibility"), TraceLevel.Error);
                return ClientErrorCode.OnlineLicenseNoCommunication;
            }
            catch (Exception ex)
            {
                Logger.Write(string.Format("{0} - Exception was caught: {1}", "OnlineLicenseService.GetVersionCompatibility", ex.Message), TraceLevel.Error);
                return ClientErrorCode.OnlineLicenseNoCommunication;
            }
            finally { Logger.MethodEnd("OnlineLicenseService.GetVersionCompatibility"); }
        }

        /// <summary>
        /// Same shape as TryRegisterOnlineSpDatabase, but it updates the size of a database.
        /// NotEnoughCapacity here also fills the three figures, so the caller receives the current
        /// capacity along with the refusal.
        /// </summary>
        public TbEnforcementResults TryUpdateOnlineSpDatabase(string license, Guid databaseId, ulong databaseSize, out ulong maxBytesForLicense, out ulong currentUsedBytes, out ulong remainingCapacity)
        {
            Logger.MethodStart("TryUpdateOnlineSPDatabase");
            var resultErrorCode = TbEnforcementResults.NoCommunication;
            maxBytesForLicense = 0;
            currentUsedBytes = 0;
            remainingCapacity = 0;

            try
            {
                var response = new LicensorServiceCertificateDecorator(_licensor).UpdateSPDatabaseSize(license, databaseId, databaseSize);

                if (response.IsSuccessful)
                {
                    switch (response.Result)
                    {
                        case UpdateSPDatabaseSizeResult.Success:
                            resultErrorCode = TbEnforcementResults.Success;
                            maxBytesForLicense = (ulong)(response.LicensedBytesResponse.LicensedBytesCount.HasValue ? response.LicensedBytesResponse.LicensedBytesCount.Value : 0);
                            currentUsedBytes = (ulong)(response.LicensedBytesResponse.CurrentLicensedBytesCount.HasValue ? response.LicensedBytesResponse.CurrentLicensedBytesCount.Value : 0);
                            remainingCapacity = (ulong)(response.LicensedBytesResponse.RemainingCapacity.HasValue ? response.LicensedBytesResponse.RemainingCapacity.Value : 0);
                            break;
                        case UpdateSPDatabaseSizeResult.NotEnoughCapacity:
                            resultErrorCode = TbEnforcementResults.OnlineNotEnoughCapacity;
                            maxBytesForLicense = (ulong)(response.LicensedBytesResponse.LicensedBytesCount.HasValue ? response.LicensedBytesResponse.LicensedBytesCount.Value : 0);
                            currentUsedBytes = (ulong)(response.LicensedBytesResponse.CurrentLicensedBytesCount.HasValue ? response.LicensedBytesResponse.CurrentLicensedBytesCount.Value : 0);
                            remainingCapacity = (ulong)(response.LicensedBytesResponse.RemainingCapacity.HasValue ? response.LicensedBytesResponse.RemainingCapacity.Value : 0);
                            break;
                        // This outcome leaves all three figures at 0, so callers cannot read
                        // capacity from it.
                        case UpdateSPDatabaseSizeResult.SmallerThanMaxDbSize:
                            resultErrorCode = TbEnforcementResults.OnlineSpDatabaseSizeUpdateNotRequired;
                            break;
                        default:
                            Logger.Write(string.Format("{0} - UpdateSPDatabase service call returned {1}", "TryUpdateOnlineSPDatabase", response.Result), TraceLevel.Error);
                            resultErrorCode = TbEnforcementResults.NoCommunication;
                            break;
                    }
                }
                else
                {
                    Logger.Write(string.Format("{0} - UpdateSPDatabase service call finished with no success", "TryUpdateOnlineSPDatabase"), TraceLevel.Error);
                    resultErrorCode = TbEnforcementResults.NoCommunication;
                }
            }
            catch (Exception ex)
            {
                Logger.Write(string.Format("{0} - Exception was caught: {1}", "TryUpdateOnlineSPDatabase", ex.Message), TraceLevel.Error);
            }
            return resultErrorCode;
        }



        /// <summary>
        /// Returns general terabyte enforcement information from CLM LAS.
        /// </summary>
        public ClientErrorCode TryGetOnlineTerabyteEnforcementInformation(string licenseId, out ulong? totalCapacity, out ulong? currentUsedCapacity, out ulong? remainingCapacity)
        {
            Logger.MethodStart("OnlineLicenseService::TryGetOnlineTerabyteEnforcementInformation");

            totalCapacity = null;
            currentUsedCapacity = null;
            remainingCapacity = null;

            try
            {
                var ret = new LicensorServiceCertificateDecorator(_licensor).GetLicenseInformation(licenseId, LicenseInformationFlags.TerabyteCountInformation);
                if (ret.IsSuccessful)
                {
                    // Both the outer reply and its LicensedBytes part must report success. Either
                    // failure yields OnlineLicenseNoCommunication with all three outputs left null.
                    if (ret.LicensedBytes.IsSuccessful)
                    {
                        // Nullable values are copied without defaults, so a missing figure reaches
                        // the caller as null rather than 0.
                        totalCapacity = ret.LicensedBytes.LicensedBytesCount;
                        currentUsedCapacity = ret.LicensedBytes.CurrentLicensedBytesCount;
                        remainingCapacity = ret.LicensedBytes.RemainingCapacity;
                        return ClientErrorCode.Pass;
                    }
                    Logger.Write(string.Format("{0} - GetLicenseInformation service call finished with no success", "OnlineLicenseService::TryGetOnlineTerabyteEnforcementInformation"), TraceLevel.Error);
                    return ClientErrorCode.OnlineLicenseNoCommunication;
                }
                Logger.Write(string.Format("{0} - GetLicenseInformation service call finished with no success", "OnlineLicenseService::TryGetOnlineTerabyteEnforcementInformation"), TraceLevel.Error);
                return ClientErrorCode.OnlineLicenseNoCommunication;
            }
            catch (Exception ex)
            {
                Logger.Write(string.Format("{0} - Exception was caught: {1}", "OnlineLicenseService::TryGetOnlineTerabyteEnforcementInformation", ex.Message), TraceLevel.Error);
                return ClientErrorCode.OnlineLicenseNoCommunication;
            }
            finally { Logger.MethodEnd("OnlineLicenseService::TryGetOnlineTerabyteEnforcementInformation"); }
        }


        /// <summary>
        /// Returns general period enforcement information from CLM LAS.
        /// </summary>
        public ClientErrorCode TryGetOnlinePeriodEnforcementInformation(string licenseId, out double? remainingDays, out DateTime? startDate, out DateTime? expirationDate, out bool isLicenseUnlimited)
        {
            Logger.MethodStart("OnlineLicenseService::TryGetOnlinePeriodEnforcementInformation");

            remainingDays = null;
            startDate = null;
            expirationDate = null;
            isLicenseUnlimited = false;

            try
            {
                // Only the LicensedPeriod part is kept; its own IsSuccessful decides, and the
                // outer reply's flag is not read.
                var ret = new LicensorServiceCertificateDecorator(_licensor).GetLicenseInformation(licenseId, LicenseInformationFlags.PeriodInformation).LicensedPeriod;
                if (ret.IsSuccessful)
                {
                    // A license that activates on first use reports ActivationRequired. This check
                    // runs before any output is assigned, so remainingDays, startDate and
                    // expirationDate stay null and isLicenseUnlimited stays false.
                    if (ret.EnforcementType == PeriodEnforcementType.ActivationOnFirstUse)
                    {
                        return ClientErrorCode.ActivationRequired;
                    }

                    remainingDays = ret.RemainingDays;
                    expirationDate = ret.ExpirationDate;
                    // True only for enforcement type None; every other type that gets this far,
                    // including ActivationOnSpecificDate, gives false.
                    isLicenseUnlimited = ret.EnforcementType == PeriodEnforcementType.None;
                    if (expirationDate != null)
                    {
                        if (ret.SubscriptionLength.HasValue)
                        {
                            // startDate is derived, not read from the reply: a SubscriptionLength
                            // of 30 puts startDate 30 days before expirationDate. If either value
                            // is missing, startDate stays null.
                            startDate = expirationDate.Value.AddDays(-(ret.SubscriptionLength.Value));
                        }
                    }
                    // This check runs after the outputs are filled. So OnlineLicenseFutureActivation
                    // still comes back with remaining days, expiration date and start date set.
                    // Only an explicit false means "not activated"; a null IsLicenseActivated
                    // falls through to Pass.
                    if (ret.EnforcementType == PeriodEnforcementType.ActivationOnSpecificDate)
                    {
                        if (ret.IsLicenseActivated == false)
                        {
                            return ClientErrorCode.OnlineLicenseFutureActivation;
                        }
                    }
                    // Reached for every successful reply that is neither a first-use activation
                    // nor a specific-date license reported as not yet activated.
                    return ClientErrorCode.Pass;
                }
                Logger.Write(string.Format("{0} - GetLicenseInformation service call finished with no success", "OnlineLicenseService::TryGetOnlinePeriodEnforcementInformation"), TraceLevel.Error);
                return ClientErrorCode.OnlineLicenseNoCommunication;
            }
            catch (Exception ex)
            {
                Logger.Write(string.Format("{0} - Exception was caught: {1}", "OnlineLicenseService::TryGetOnlinePeriodEnforcementInformation", ex.Message), TraceLevel.Error);
                return ClientErrorCode.OnlineLicenseNoCommunication;
            }
            finally { Logger.MethodEnd("OnlineLicenseService::TryGetOnlinePeriodEnforcementInformation"); }
        }


        /// <summary>
        /// Returns general grace period information from CLM LAS.
        /// </summary>
        public ClientErrorCode TryGetOnlineGracePeriodInformation(string licenseId, out int? gracePeriodLength, out double? remainingGracePeriod, out DateTime? startDate)
        {
            // Fetches the grace-period part once and returns both its figures and its status.
            // Unlike the separate GetGracePeriod methods, missing values stay null here instead of
            // becoming -1 or an empty string.
            Logger.MethodStart("OnlineLicenseService.TryGetOnlineGracePeriodInformation");

            remainingGracePeriod = null;
            gracePeriodLength = null;
            startDate = null;

            try
            {
                var ret = new LicensorServiceCertificateDecorator(_licensor).GetLicenseInformation(licenseId, LicenseInformationFlags.GracePeriodInformation).GracePeriod;
                if (ret.IsSuccessful)
                {
                    // All three outputs are copied before the status is examined. Callers
                    // therefore get them for every status code, not only for Pass.
                    remainingGracePeriod = ret.RemainingGracePeriod;
                    gracePeriodLength = ret.GracePeriod;
                    startDate = ret.StartDate;
                    // Here a missing status is reported as OnlineLicenseNoCommunication. GetGracePeriodStatus
                    // treats the same missing status as GracePeriodNotExists, so the two
                    // methods disagree on purpose-neutral input and callers must not assume one
                    // mapping.
                    if (ret.Status != null)
                    {
                        switch (ret.Status)
                        {
                            case GracePeriodStatus.NotExists:
                                return ClientErrorCode.GracePeriodNotExists;
                            case GracePeriodStatus.NotStarted:
                                return ClientErrorCode.GracePeriodNotStarted;
                            case GracePeriodStatus.Active:
                                return ClientErrorCode.GracePeriodActive;
                            case GracePeriodStatus.Expired:
                                return ClientErrorCode.GracePeriodExpired;
                            // An unrecognised status gives OnlineLicenseNoCommunication here,
                            // whereas GracePeriodStatusToClientErrorCode maps the same case to
                            // Fail.
                            default:
                                Logger.Write(string.Format("{0} - TryGetOnlineGracePeriodInformation service call returned {1}", "OnlineLicenseService.TryGetOnlineGracePeriodInformation", ret.Status), TraceLevel.Error);
                                return ClientErrorCode.OnlineLicenseNoCommunication;
                        }
                    }
                    else
                    {
                        Logger.Write(string.Format("{0} - TryGetOnlineGracePeriodInformation service call returned {1}", "OnlineLicenseService.TryGetOnlineGracePeriodInformation", ret.Status), TraceLevel.Error);
                        return ClientErrorCode.OnlineLicenseNoCommunication;
                    }
                }
                Logger.Write(string.Format("{0} - GetLicenseInformation service call finished with no success", "OnlineLicenseService.TryGetOnlineGracePeriodInformation"), TraceLevel.Error);
                return ClientErrorCode.OnlineLicenseNoCommunication;
            }
            catch (Exception ex)
            {
                Logger.Write(string.Format("{0} - Exception was caught: {1}", "OnlineLicenseService.TryGetOnlineGracePeriodInformation", ex.Message), TraceLevel.Error);
                return ClientErrorCode.OnlineLicenseNoCommunication;
            }
            finally { Logger.MethodEnd("OnlineLicenseService.TryGetOnlineGracePeriodInformation"); }
        }


        /// <summary>
        /// Sends the encrypted license id unchanged and maps the activation status to a code. There
        /// are no out values to fill.
        /// </summary>
        public ClientErrorCode TryActivateLicense(string encryptedLicenseId)
        {
            Logger.MethodStart("OnlineLicenseService.TryActivateLicense");

            try
            {
                // Unlike the GetLicenseInformation calls, Activate returns the status enum
                // directly, so there is no IsSuccessful flag to check.
                var response = new LicensorServiceCertificateDecorator(_licensor).Activate(encryptedLicenseId);

                // A refused activation maps to Fail. Only unrecognised
                // statuses and exceptions give OnlineLicenseNoCommunication, which keeps the two cases apart.
                switch (response)
                {
                    case ActivationStatus.Activated:
                        return ClientErrorCode.Pass;
                    case ActivationStatus.NotActivated:
                        return ClientErrorCode.Fail;
                    default:
                        Logger.Write(string.Format("{0} - TryActivateLicense service call returned {1}", "OnlineLicenseService.TryActivateLicense", response), TraceLevel.Error);
                        return ClientErrorCode.OnlineLicenseNoCommunication;
                }
            }
            catch (Exception ex)
            {
                Logger.Write(string.Format("{0} - Exception was caught: {1}", "OnlineLicenseService.TryActivateLicense", ex.Message), TraceLevel.Error);
                return ClientErrorCode.OnlineLicenseNoCommunication;
            }
            finally { Logger.MethodEnd("OnlineLicenseService.TryActivateLicense"); }
        }


        /// <summary>
        /// Reads the count directly from the top-level reply, unlike the enforcement and agent
        /// lookups, which read a nested part.
        /// </summary>
        public ClientErrorCode TryGetLicensedSqlInstanceCount(string licenseId, out int? licensedSqlInstances)
        {
            Logger.MethodStart("OnlineLicenseService.TryGetLicensedSqlInstances");

            licensedSqlInstances = null;
            try
            {
                var ret = new LicensorServiceCertificateDecorator(_licensor).GetLicenseInformation(licenseId, LicenseInformationFlags.SqlInstancesCountInformation);
                if (ret.IsSuccessful)
                {
                    // The count may be null in a successful reply when the service sends none.
                    licensedSqlInstances = ret.LicensedSqlInstancesCount;
                    return ClientErrorCode.Pass;
                }
                Logger.Write(string.Format("{0} - GetLicenseInformation service call finished with no success", "OnlineLicenseService.TryGetLicensedSqlInstances"), TraceLevel.Error);
                return ClientErrorCode.OnlineLicenseNoCommunication;
            }
            catch (Exception ex)
            {
                Logger.Write(string.Format("{0} - Exception was caught: {1}", "OnlineLicenseService.TryGetLicensedSqlInstances", ex.Message), TraceLevel.Error);
                return ClientErrorCode.OnlineLicenseNoCommunication;
            }
            finally { Logger.MethodEnd("OnlineLicenseService.TryGetLicensedSqlInstances"); }
        }

        /// <summary>
        /// Decides whether one enforcement flag is on for the license. When the lookup fails or
        /// returns no value, enforcement is assumed to be on.
        /// </summary>
        private bool IsEnforced(string licenseId, Enforcements enforcement)
        {
            // Starts with every bit of a non-negative int set. If nothing replaces it, any flag in
            // the low 31 bits tests as set, so the method returns true.
            Enforcements enforcements = (Enforcements)Int32.MaxValue;

            int? enforcementValue;
            // Only a Pass that carries a value replaces the default; OnlineLicenseNoCommunication
            // and a null value both keep all bits set.
            if (TryGetEnforcementsInformation(licenseId, out enforcementValue) == ClientErrorCode.Pass)
            {
                if (enforcementValue != null)
                {
                    enforcements = (Enforcements)enforcementValue.Value;
                }
            }

            // Bitwise test of the requested flag. For example, a service value of 0 makes every
            // flag test false, while the all-bits default makes them test true.
            return (enforcements & enforcement) != 0;
        }

        /// <summary>
        /// Returns the raw enforcement flags as an int. IsEnforced relies on the difference between
        /// Pass with a value, Pass with null and a failure code.
        /// </summary>
        public ClientErrorCode TryGetEnforcementsInformation(string licenseId, out int? Enforcements)
        {
            Logger.MethodStart("OnlineLicenseService.TryGetEnforcementsInformation");

            Enforcements = null;
            try
            {
                // The Enforcements part is read only after the top-level success check. If that
                // part is missing, reading it throws, and the catch below turns that into
                // OnlineLicenseNoCommunication.
                var ret = new LicensorServiceCertificateDecorator(_licensor).GetLicenseInformation(licenseId, LicenseInformationFlags.Enforcements);
                if (ret.IsSuccessful)
                {
                    // A successful reply may still carry no flags, in which case this is null and
                    // the result is still Pass.
                    Enforcements = ret.Enforcements.Enforcements;
                    return ClientErrorCode.Pass;
                }
                Logger.Write(string.Format("{0} - GetLicenseInformation service call finished with no success", "OnlineLicenseService.TryGetEnforcementsInformation"), TraceLevel.Error);
                return ClientErrorCode.OnlineLicenseNoCommunication;
            }
            catch (Exception ex)
            {
                Logger.Write(string.Format("{0} - Exception was caught: {1}", "OnlineLicenseService.TryGetEnforcementsInformation", ex.Message), TraceLevel.Error);
                return ClientErrorCode.OnlineLicenseNoCommunication;
            }
            finally { Logger.MethodEnd("OnlineLicenseService.TryGetEnforcementsInformation"); }
        }

        /// <summary>
        /// Reads the agent count from the Agents part of the reply, with the same success check and
        /// exception handling as the enforcement lookup.
        /// </summary>
        public ClientErrorCode TryGetAgentsInformationFromLas(string licenseId, out int? agents)
        {
            Logger.MethodStart("TryGetAgentsInformation");

            agents = null;
            try
            {
                var ret = new LicensorServiceCertificateDecorator(_licensor).GetLicenseInformation(licenseId, LicenseInformationFlags.AgentsInformation);
                if (ret.IsSuccessful)
                {
                    // The count may be null in a successful reply when the service sends none.
                    agents = ret.Agents.Agents;
                    return ClientErrorCode.Pass;
                }
                Logger.Write(string.Format("{0} - GetLicenseInformation service call finished with no success", "TryGetAgentsInformation"), TraceLevel.Error);
                return ClientErrorCode.OnlineLicenseNoCommunication;
            }
            catch (Exception ex)
            {
                Logger.Write(string.Format("{0} - Exception was caught: {1}", "TryGetAgentsInformation", ex.Message), TraceLevel.Error);
                return ClientErrorCode.OnlineLicenseNoCommunication;
            }
            finally { Logger.MethodEnd("TryGetAgentsInformation"); }
        }
    }
}
