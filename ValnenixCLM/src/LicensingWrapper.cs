/*
 * Exposes the licensing operations of IClmLicensing by forwarding each call to one shared
 * Licensing object, which the constructor creates and Dispose releases. Most forwarding methods
 * log entry and exit through Logger and take a lock on that object, so calls from different
 * threads reach it one at a time. A few methods add translation: LicensingException becomes an
 * error code or a Cancel result, enforcement types become ClientErrorCode values, and expiration
 * data becomes a file time. Button and dropdown visibility queries go to a separate
 * ConfigFeaturesReader without locking. Dispose must be the last call, because it nulls the field
 * that the other locked methods lock on.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using Valnenix.CLM.CLS;
using Valnenix.CLM.CLS.Exceptions;
using Valnenix.CLM.Interfaces;
using Valnenix.CLM.SharedTypes.ClientErrorCodes;
using Valnenix.CLM.SharedTypes.PowerControlsAgents;
using Valnenix.Diagnostics;

namespace Valnenix.CLM
{
    /// <summary>
    /// Holds no state beyond the two collaborators below. Every result comes from them or from
    /// brand resources.
    /// </summary>
    class LicensingWrapper : IClmLicensing, IDisposable
    {
        /// <summary>
        /// Shared licensing engine and lock object for every licensing call. It becomes null after
        /// Dispose, and lock on a null reference throws ArgumentNullException.
        /// </summary>
        private Licensing _licensing;
        /// <summary>
        /// Source of configuration-driven UI feature flags. It is used without the licensing lock.
        /// </summary>
        private IConfigFeaturesReader _featuresReader;

        /// <summary>
        /// The parentWindow argument is only logged here and is not handed to Licensing. Later
        /// calls pass their own window.
        /// </summary>
        internal LicensingWrapper(ClientIdentifier clientIdentifier, OasConnectInfo oasConnectInfo, IWin32Window parentWindow, string executableDirectoryPath, EncryptionDictionary encryptionMap, EnforcementDictionary flagMap, Valnenix.CLM.CLS.Interfaces.IAgentNameProvider agentNameProvider)
        {
            string methodName = "LicensingWrapper::LicensingWrapper";
            Logger.MethodStart(methodName, clientIdentifier, parentWindow, executableDirectoryPath);

            // The registry root path provider is keyed by the client's ApplicationId, so each
            // application gets its own registry root.
            _licensing = new Licensing(
                clientIdentifier,
                oasConnectInfo,
                executableDirectoryPath,
                encryptionMap,
                flagMap,
                agentNameProvider,
                new RegistryRootPathProvider(clientIdentifier.ApplicationId));

            _featuresReader = new ConfigFeaturesReader();

            Logger.MethodEnd(methodName);
        }

        public DialogResult ShowLicenseDialog(IWin32Window parentWindow, out ClientErrorCode oasAgentStateOnExit, out bool licenseHasChanged)
        {
            string methodName = "LicensingWrapper::ShowLicenseDialog";
            Logger.MethodStart(methodName, parentWindow);

            // Serializes dialog display with every other locked call on the same Licensing
            // instance.
            lock (_licensing)
            {
                // Preset so that the catch path returns Cancel when Licensing throws before
                // producing a result.
                DialogResult result = DialogResult.Cancel;
                try
                {
                    // Normal path: the dialog result and both out values come straight from
                    // Licensing.
                    result = _licensing.ShowLicenseDialog(parentWindow, out oasAgentStateOnExit, out licenseHasChanged);

                    Logger.MethodEnd(methodName, result);
                    return result;
                }
                catch (LicensingException e)
                {
                    Logger.Write(e.Message);
                    // The exception's integer error code is cast into ClientErrorCode, so the
                    // caller still learns the agent state. C# requires both out parameters to be
                    // assigned on this path too, hence licenseHasChanged is forced to false.
                    oasAgentStateOnExit = (ClientErrorCode)e.ErrorCode;
                    licenseHasChanged = false;
                    return result;
                }
            }
        }

        /// <summary>
        /// Convenience overload for callers that do not need the agent state: it discards that
        /// value and returns the same dialog result.
        /// </summary>
        public DialogResult ShowLicenseDialog(IWin32Window parentWindow, out bool licenseHasChanged)
        {
            ClientErrorCode oasAgentStateOnExit;
            return ShowLicenseDialog(parentWindow, out oasAgentStateOnExit, out licenseHasChanged);
        }

        /// <summary>
        /// Shows the privacy disclosure dialog. On LicensingException the caller gets Cancel and no
        /// error detail, since the message only goes to the log.
        /// </summary>
        public DialogResult ShowRequestLicenseDialog(IWin32Window parentWindow)
        {
            string methodName = "LicensingWrapper::ShowLicenseRequestDialog";
            Logger.MethodStart(methodName, parentWindow);

            lock (_licensing)
            {
                DialogResult result = DialogResult.Cancel;
                try
                {
                    result = _licensing.ShowLicensePrivacyDisclosureDialog(parentWindow);

                    Logger.MethodEnd(methodName, result);
                    return result;
                }
                catch (LicensingException e)
                {
                    Logger.Write(e.Message);
                    return result;
                }
            }
        }

        /// <summary>
        /// Plain locked pass-through with no logging. The error code and message come unchanged
        /// from Licensing.
        /// </summary>
        public ClientErrorCode IsAValidOEMPath(IWin32Window parentWindow, string sourcePath, out string errorMessage)
        {
            lock (_licensing)
            {
                return _licensing.IsAValidOemPath(parentWindow, sourcePath, out errorMessage);
            }
        }

        /// <summary>
        /// Feature-flag queries like this one read the features reader directly and take no lock.
        /// </summary>
        public bool ShouldBuyNowButtonBeVisible()
        {
            return _featuresReader.ShouldBuyNowButtonBeVisible();
        }

        /// <summary>
        /// Served from brand-specific text resources rather than from Licensing or the features
        /// reader.
        /// </summary>
        public string GetPrivacyDisclosureText()
        {
            return BrandConfig.BrandResourceWrapper.BrandSpecific.Texts.IDS_PRIVACY_POLICY_TEXT;
        }

        public bool ShouldRequestLicenseButtonBeVisible()
        {
            return _featuresReader.ShouldRequestLicenseButtonBeVisible();
        }

        public bool UseLicenseKeyCode()
        {
            return _featuresReader.UseLicenseKeyCode();
        }

        public bool ShouldLocationDropDownBeVisible()
        {
            return _featuresReader.ShouldLocationDropDownBeVisible();
        }

        /// <summary>
        /// Locked pass-through: isFreeTrial and the return code both come from Licensing.
        /// </summary>
        public ClientErrorCode FreeTrialModeCheck(IWin32Window parentWindow, out bool isFreeTrial)
        {
            string methodName = "LicensingWrapper.FreeTrialModeCheck";
            Logger.MethodStart(methodName, parentWindow);
            lock (_licensing)
            {
                ClientErrorCode returnValue = _licensing.FreeTrialModeCheck(parentWindow, out isFreeTrial);
                Logger.MethodEnd(methodName, returnValue);
                return returnValue;
            }
        }

        /// <summary>
        /// Locked pass-through that logs the error code Licensing returns.
        /// </summary>
        public ClientErrorCode GeneralLicenseCheck(IWin32Window parentWindow)
        {
            string methodName = "LicensingWrapper::GeneralLicenseCheck";
            Logger.MethodStart(methodName, parentWindow);
            lock (_licensing)
            {
                ClientErrorCode returnValue = _licensing.GeneralLicenseCheck(parentWindow);
                Logger.MethodEnd(methodName, returnValue);
                return returnValue;
            }
        }

        public ClientErrorCode GetProductEdition(IWin32Window parentWindow, out string edition)
        {
            string methodName = "LicensingWrapper::GetProductEdition";
            Logger.MethodStart(methodName);

            // Preset so the out parameter is assigned when the catch below returns early with
            // Fail.
            edition = "";

            lock (_licensing)
            {
                try
                {
                    edition = _licensing.GetProductEdition(parentWindow);
                }
                catch (LicensingException e)
                {
                    Logger.MethodEnd(methodName, e);
                    // Every LicensingException collapses to Fail; the specific error
                    // code is only written to the log.
                    return ClientErrorCode.Fail;
                }
            }

            // Reached only when Licensing returned an edition without throwing.
            Logger.MethodEnd(methodName, edition);
            return ClientErrorCode.Pass;
        }

        public ClientErrorCode GetMailboxLimit(IWin32Window parentWindow, out int mailboxLimit, out bool enforced)
        {
            string methodName = "LicensingWrapper::GetMailboxLimit";
            Logger.MethodStart(methodName);

            lock (_licensing)
            {
                // Default for any enforcement type other than the two tested below. For example,
                // Local maps to Pass, Online maps to OnlineMailboxEnforcement, and anything else
                // stays NoMailboxLicenseModule. The out values are returned whatever the mapping.
                ClientErrorCode returnValue = ClientErrorCode.NoMailboxLicenseModule;
                MailboxEnforcementType mailboxEnforcementType = _licensing.GetMailboxLimit(parentWindow, out mailboxLimit, out enforced);
                if (MailboxEnforcementType.LocalMailboxEnforcement == mailboxEnforcementType) returnValue = ClientErrorCode.Pass;
                else if (MailboxEnforcementType.OnlineMailboxEnforcement == mailboxEnforcementType) returnValue = ClientErrorCode.OnlineMailboxEnforcement;

                // Invariant culture keeps the logged number free of locale-specific digit
                // grouping.
                Logger.Write(string.Format("mailboxLimit={0}, enforced={1}", mailboxLimit.ToString(CultureInfo.InvariantCulture), enforced));
                Logger.MethodEnd(methodName, mailboxLimit);
                return returnValue;
            }
        }

        public ClientErrorCode GetTerabyteLimit(IWin32Window parentWindow, out decimal terabyteLimit, out bool enforced)
        {
            string methodName = "LicensingWrapper::GetTerabyteLimit";
            Logger.MethodStart(methodName);

            lock (_licensing)
            {
                // Uses the same NoMailboxLicenseModule default as the mailbox variant when the
                // enforcement type is neither local nor online terabyte enforcement.
                ClientErrorCode returnValue = ClientErrorCode.NoMailboxLicenseModule;
                TerabyteEnforcementType terabyteEnforcementType = _licensing.GetTerabyteLimit(parentWindow, out terabyteLimit, out enforced);
                if (TerabyteEnforcementType.LocalTerabyteEnforcement == terabyteEnforcementType) returnValue = ClientErrorCode.Pass;
                else if (TerabyteEnforcementType.OnlineTerabyteEnforcement == terabyteEnforcementType) returnValue = ClientErrorCode.OnlineTerabyteEnforcement;

                // Invariant culture makes a decimal limit such as 1.5 log as "1.5" rather than a
                // locale form like "1,5".
                Logger.Write(string.Format("terabyteLimit={0}, enforced={1}", terabyteLimit.ToString(CultureInfo.InvariantCulture), enforced));
                Logger.MethodEnd(methodName, terabyteLimit);
                return returnValue;
            }
        }

        /// <summary>
        /// Looks up the display name for an agent key. The name is logged at Info level whatever
        /// the return code.
        /// </summary>
        public ClientErrorCode GetAgentNameByKey(IWin32Window parentWindow, PowerControlsAgent agentKey, out string agentName)
        {
            string methodName = "LicensingWrapper::GetAgentNameByKey";
            Logger.MethodStart(methodName, parentWindow, agentKey);

            lock (_licensing)
            {
                ClientErrorCode returnValue = _licensing.GetAgentNameByKey(parentWindow, agentKey, out agentName);
                Logger.Write(agentName, System.Diagnostics.TraceLevel.Info);
                Logger.MethodEnd(methodName, returnValue);
                return returnValue;
            }
        }

        /// <summary>
        /// Locked pass-through that checks a single agent key and logs the code Licensing returns.
        /// </summary>
        public ClientErrorCode CheckAgentKey(IWin32Window parentWindow, PowerControlsAgent agentKey)
        {
            string methodName = "LicensingWrapper::CheckAgentKey";
            Logger.MethodStart(methodName, parentWindow, agentKey);

            lock (_licensing)
            {
                ClientErrorCode returnValue = _licensing.CheckAgentKey(parentWindow, agentKey);
                Logger.MethodEnd(methodName, returnValue);
                return returnValue;
            }
        }

        /// <summary>
        /// Reduces Licensing's expiration details to one value in Windows file-time format
        /// (100-nanosecond ticks since 1601, UTC) plus a no-expiration flag.
        /// </summary>
        public ClientErrorCode GetExpirationDate(IWin32Window parentWindow, out long expirationDate, out bool noExpiration)
        {
            string methodName = "LicensingWrapper::GetExpirationDate";
            Logger.MethodStart(methodName, parentWindow);

            // Preset so that a non-Pass result leaves expirationDate at 0 and noExpiration at
            // false.
            expirationDate = 0;
            noExpiration = false;

            lock (_licensing)
            {
                double daysRemaining;
                bool unlimited, defaultLicense, hasActualExpirationDate;
                DateTime? lastTimeStamp;
                DateTime? expirationDateOffAgentKey;

                ClientErrorCode returnValue = _licensing.GetExpirationInfo(parentWindow, out daysRemaining, out lastTimeStamp, out expirationDateOffAgentKey, out unlimited, out defaultLicense, out hasActualExpirationDate);
                if (ClientErrorCode.Pass == returnValue)
                {
                    // Unlimited and default licenses both report no expiration. In that case
                    // expirationDate stays 0.
                    if (unlimited || defaultLicense)
                    {
                        noExpiration = true;
                    }
                    else if (hasActualExpirationDate)
                    {
                        // An expiration date carried by the agent key takes priority over the day
                        // count. This relies on expirationDateOffAgentKey being non-null whenever
                        // hasActualExpirationDate is true.
                        expirationDate = expirationDateOffAgentKey.Value.ToFileTime();
                    }
                    else
                    {
                        // Otherwise the date is estimated from the current local time plus the
                        // fractional day count. For example, a call at noon with daysRemaining 2.5
                        // yields midnight three days later. Each call therefore returns a slightly
                        // different value.
                        DateTime tempDate = DateTime.Now.AddDays(daysRemaining);
                        expirationDate = tempDate.ToFileTime();
                    }
                }
                Logger.MethodEnd(methodName, returnValue);
                return returnValue;
            }
        }

        /// <summary>
        /// Makes the same GetExpirationInfo call as GetExpirationDate but returns only the day
        /// count and the two flags. The timestamp, key date and hasActualExpirationDate results are
        /// discarded.
        /// </summary>
        public ClientErrorCode GetDaysRemaining(IWin32Window parentWindow, out double daysRemaining, out bool unlimited, out bool defaultLicense)
        {
            string methodName = "LicensingWrapper::GetDaysRemaining";
            Logger.MethodStart(methodName, parentWindow);
            lock (_licensing)
            {
                bool hasActualExpirationDate;
                DateTime? lastBreadcrumbCheckTime;
                DateTime? expirationDateOffAgentKey;
                ClientErrorCode returnValue = _licensing.GetExpirationInfo(parentWindow, out daysRemaining, out lastBreadcrumbCheckTime, out expirationDateOffAgentKey, out unlimited, out defaultLicense, out hasActualExpirationDate);

                Logger.MethodEnd(methodName, returnValue);
                return returnValue;
            }
        }

        /// <summary>
        /// Locked pass-through. The displayConfirmationDialog flag is handed to Licensing
        /// unchanged.
        /// </summary>
        public ClientErrorCode ActivateLicense(IWin32Window parentWindow, bool displayConfirmationDialog)
        {
            string methodName = "LicensingWrapper::ActivateLicense";
            Logger.MethodStart(methodName, parentWindow);

            lock (_licensing)
            {
                ClientErrorCode returnValue = _licensing.ActivateLicense(parentWindow, displayConfirmationDialog);
                Logger.MethodEnd(methodName, returnValue);
                return returnValue;
            }
        }

        /// <summary>
        /// Locked pass-through that checks a SharePoint database by name and identifier. Both are
        /// logged.
        /// </summary>
        public ClientErrorCode CheckSharePointDatabase(IWin32Window parentWindow, string databaseName, Guid identifier)
        {
            string methodName = "LicensingWrapper::CheckSharePointDatabase";
            Logger.MethodStart(methodName, parentWindow, databaseName, identifier);

            lock (_licensing)
            {
                ClientErrorCode returnValue = _licensing.CheckSharePointDatabase(parentWindow, databaseName, identifier);
                Logger.MethodEnd(methodName, returnValue);
                return returnValue;
            }
        }

        /// <summary>
        /// Locked pass-through that checks an Exchange server name. The name is logged.
        /// </summary>
        public ClientErrorCode CheckExchangeServerName(IWin32Window parentWindow, string serverName)
        {
            string methodName = "LicensingWrapper::CheckExchangeServerName";
            Logger.MethodStart(methodName, parentWindow, serverName);

            lock (_licensing)
            {
                ClientErrorCode returnValue = _licensing.CheckExchangeServerName(parentWindow, serverName);
                Logger.MethodEnd(methodName, returnValue);
                return returnValue;
            }
        }

        /// <summary>
        /// Locked pass-through. The readFromHasp flag and the returned id come straight from
        /// Licensing.
        /// </summary>
        public bool GetHaspKeyId(bool readFromHasp, out string id)
        {
            string methodName = "LicensingWrapper::GetHaspKeyId";
            Logger.MethodStart(methodName, readFromHasp);
            lock (_licensing)
            {
                bool returnValue = _licensing.GetHaspKeyId(readFromHasp, out id);
                Logger.MethodEnd(methodName, returnValue);
                return returnValue;
            }
        }

        /// <summary>
        /// Locked pass-through that logs only whether a license string was found, not the string
        /// itself.
        /// </summary>
        public bool GetLicenseStringFromRegistry(out string licenseString)
        {
            string methodName = "LicensingWrapper::GetLicenseStringFromRegistry";
            Logger.MethodStart(methodName);

            lock (_licensing)
            {
                bool returnValue = _licensing.GetLicenseStringFromRegistry(out licenseString);
                Logger.MethodEnd(methodName, returnValue);
                return returnValue;
            }
        }

        /// <summary>
        /// Locked pass-through that logs the file path and the boolean result.
        /// </summary>
        public bool TestLicenseFile(string filePath)
        {
            string methodName = "LicensingWrapper::TestLicenseFile";
            Logger.MethodStart(methodName, filePath);

            lock (_licensing)
            {
                bool returnValue = _licensing.TestLicenseFile(filePath);
                Logger.MethodEnd(methodName, returnValue);
                return returnValue;
            }
        }

        /// <summary>
        /// Property getters also take the lock, so reading state cannot interleave with a running
        /// licensing call.
        /// </summary>
        public bool IsConnectedToServer
        {

            get
            {
                string methodName = "LicensingWrapper::IsConnectedToServer.get";
                Logger.MethodStart(methodName);

                lock (_licensing)
                {
                    bool returnValue = _licensing.IsConnectedToServer;
                    Logger.MethodEnd(methodName, returnValue);
                    return returnValue;
                }
            }
        }

        /// <summary>
        /// Locked read of the Exchange quota licensing flag, logged on exit.
        /// </summary>
        public bool IsExchangeQuotaLicensingEnabled
        {
            get
            {
                string methodName = "LicensingWrapper::IsExchangeQuotaLicensingEnabled.get";
                Logger.MethodStart(methodName);

                lock (_licensing)
                {
                    bool returnValue = _licensing.IsExchangeQuotaLicensingEnabled;
                    Logger.MethodEnd(methodName, returnValue);
                    return returnValue;
                }
            }
        }

        /// <summary>
        /// Locked read of the SharePoint quota licensing flag, logged on exit.
        /// </summary>
        public bool IsSharePointQuotaLicensingEnabled
        {
            get
            {
                string methodName = "LicensingWrapper::IsSharePointQuotaLicensingEnabled";
                Logger.MethodStart(methodName);

                lock (_licensing)
                {
                    bool returnValue = _licensing.IsSharePointQuotaLicensingEnabled;
                    Logger.MethodEnd(methodName, returnValue);
                    return returnValue;
                }
            }
        }

        /// <summary>
        /// Locked pass-through that logs the returned code.
        /// </summary>
        public ClientErrorCode CheckOnlineActivation(IWin32Window parentWindow)
        {
            string methodName = "LicensingWrapper::CheckOnlineActivation";
            Logger.MethodStart(methodName);

            lock (_licensing)
            {
                ClientErrorCode result = _licensing.CheckOnlineActivation(parentWindow);
                Logger.MethodEnd(methodName, result);
                return result;
            }
        }

        /// <summary>
        /// Adds a derived count to the Licensing call. numberOfUnlicensedMailboxes is the size of
        /// the returned unlicensed list, or 0 when the list is null; for example, three unlicensed
        /// GUIDs give 3.
        /// </summary>
        public ClientErrorCode CheckOnlineMailboxLimit(IWin32Window parentWindow, System.Collections.Generic.List<Guid> mailboxIds, out bool isEnforcementActivated, out int maxMailboxesForLicense, out int currentUsedLicenses, out int numberOfUnlicensedMailboxes, out System.Collections.Generic.List<Guid> unlicensedMailboxIds)
        {
            string methodName = "LicensingWrapper::CheckOnlineMailboxLimit";
            Logger.MethodStart(methodName);
            lock (_licensing)
            {
                var result = _licensing.CheckOnlineMailboxLimit(parentWindow, mailboxIds, out isEnforcementActivated, out maxMailboxesForLicense, out currentUsedLicenses, out unlicensedMailboxIds);
                if (unlicensedMailboxIds != null)
                {
                    numberOfUnlicensedMailboxes = unlicensedMailboxIds.Count;
                }
                else
                {
                    numberOfUnlicensedMailboxes = 0;
                }
                // The exit log records no result for this call.
                Logger.MethodEnd(methodName);
                return result;
            }
        }

        /// <summary>
        /// Locked pass-through. The license totals come from Licensing after it registers the
        /// listed mailboxes.
        /// </summary>
        public ClientErrorCode RegisterOnlineMailboxes(IWin32Window parentWindow, System.Collections.Generic.List<Guid> unlicensedMailboxIds, out int maxMailboxesForLicense, out int currentUsedLicenses)
        {
            string methodName = "LicensingWrapper::RegisterOnlineMailboxes";
            Logger.MethodStart(methodName);

            lock (_licensing)
            {
                ClientErrorCode result = _licensing.RegisterOnlineMailboxes(parentWindow, unlicensedMailboxIds, out maxMailboxesForLicense, out currentUsedLicenses);
                Logger.MethodEnd(methodName);
                return result;
            }
        }

        /// <summary>
        /// The grace-period methods log only their start and return directly from inside the lock.
        /// The lock is still released on return or on an exception.
        /// </summary>
        public ClientErrorCode GetGracePeriodStartDateAsString(IWin32Window parentWindow, out string startDateString)
        {
            Logger.MethodStart("LicensingWrapper::GetGracePeriodStartDateAsString");
            lock (_licensing)
            {
                return _licensing.GetGracePeriodStartDateAsString(parentWindow, out startDateString);
            }
        }

        /// <summary>
        /// Total grace period length, unchanged from Licensing.
        /// </summary>
        public ClientErrorCode GetGracePeriodTotalLength(IWin32Window parentWindow, out int gracePeriodTotalLength)
        {
            Logger.MethodStart("LicensingWrapper::GetGracePeriodTotalLength");
            lock (_licensing)
            {
                return _licensing.GetGracePeriodTotalLength(parentWindow, out gracePeriodTotalLength);
            }
        }

        /// <summary>
        /// Remaining grace days as a fractional count, unchanged from Licensing.
        /// </summary>
        public ClientErrorCode GetGracePeriodRemainingDaysCount(IWin32Window parentWindow, out double gracePeriodRemainingDaysCount)
        {
            Logger.MethodStart("LicensingWrapper::GetGracePeriodRemainingDaysCount");
            lock (_licensing)
            {
                return _licensing.GetGracePeriodRemainingDaysCount(parentWindow, out gracePeriodRemainingDaysCount);
            }
        }

        /// <summary>
        /// The grace period state is expressed solely through the returned code.
        /// </summary>
        public ClientErrorCode GetGracePeriodStatus(IWin32Window parentWindow)
        {
            Logger.MethodStart("LicensingWrapper::GetGracePeriodStatus");
            lock (_licensing)
            {
                return _licensing.GetGracePeriodStatus(parentWindow);
            }
        }

        /// <summary>
        /// Combines the three separate grace-period queries into one locked call to Licensing.
        /// </summary>
        public ClientErrorCode GetGracePeriodFullInformation(IWin32Window parentWindow, out int gracePeriodLength, out double remainingGracePeriod, out string startDateString)
        {
            Logger.MethodStart("LicensingWrapper::GetGracePeriodFullInformation");
            lock (_licensing)
            {
                return _licensing.GetGracePeriodFullInformation(parentWindow, out gracePeriodLength, out remainingGracePeriod, out startDateString);
            }
        }

        /// <summary>
        /// Locked pass-through. The return code and the enforced flag come unchanged from
        /// Licensing.
        /// </summary>
        public ClientErrorCode CheckIfLicenseIsOnline(IWin32Window parentWindow, out bool enforced)
        {
            Logger.MethodStart("LicensingWrapper::GetGracePeriodFullInformation");
            lock (_licensing)
            {
                return _licensing.CheckIfLicenseIsOnline(parentWindow, out enforced);
            }
        }

        /// <summary>
        /// Locked pass-through that checks a database size against the terabyte limit. The GUID and
        /// size are logged.
        /// </summary>
        public ClientErrorCode CheckTerabyteLimit(IWin32Window parentWindow, Guid databaseGuid, ulong databaseSize)
        {
            string methodName = "LicensingWrapper.CheckTerabyteLimit";
            Logger.MethodStart(methodName, databaseGuid, databaseSize);
            lock (_licensing)
            {
                ClientErrorCode result = _licensing.CheckTerabyteLimit(parentWindow, databaseGuid, databaseSize);
                Logger.MethodEnd(methodName, result);
                return result;
            }
        }

        /// <summary>
        /// Locked pass-through. The three capacity figures come back in SizeFormat from Licensing.
        /// </summary>
        public ClientErrorCode CheckSPDatabase(IWin32Window parentWindow, Guid databaseId, ulong databaseSize, out SizeFormat totalCapacity, out SizeFormat currentlyUsedCapacity, out SizeFormat additionalNeededCapacity)
        {
            string methodName = "LicensingWrapper.CheckSPDatabase";
            Logger.MethodStart(methodName, databaseId, databaseSize);
            lock (_licensing)
            {
                ClientErrorCode result = _licensing.CheckSpDatabase(parentWindow, databaseId, databaseSize, out totalCapacity, out currentlyUsedCapacity, out additionalNeededCapacity);
                Logger.MethodEnd(methodName, result);

                return result;
            }
        }

        /// <summary>
        /// Locked pass-through for processing a SharePoint database by id and size.
        /// </summary>
        public ClientErrorCode ProcessSPDatabase(IWin32Window parentWindow, Guid databaseId, ulong databaseSize)
        {
            string methodName = "LicensingWrapper.ProcessSPDatabase";
            Logger.MethodStart(methodName, databaseId, databaseSize);
            lock (_licensing)
            {
                ClientErrorCode result = _licensing.ProcessSpDatabase(parentWindow, databaseId, databaseSize);
                Logger.MethodEnd(methodName, result);
                return result;
            }
        }

        /// <summary>
        /// Locked pass-through that switches the heartbeat on or off as isEnabled requests.
        /// </summary>
        public ClientErrorCode ToggleHeartBeat(IWin32Window parentWindow, bool isEnabled)
        {
            string methodName = "LicensingWrapper::ToggleHeartBeat";
            Logger.MethodStart(methodName, parentWindow, isEnabled);
            lock (_licensing)
            {
                ClientErrorCode result = _licensing.ToggleHeartBeat(parentWindow, isEnabled);
                Logger.MethodEnd(methodName, result);
                return result;
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Releases the Licensing object once. A repeated call takes the null branch, logs an error
        /// and changes nothing.
        /// </summary>
        public void Dispose()
        {
            string methodName = "LicensingWrapper::Dispose";
            Logger.MethodStart(methodName);

            // Falls back to locking on this when the field is already null, because lock cannot
            // take a null reference.
            lock ((object)_licensing ?? this)
            {
                if (_licensing == null)
                {
                    Logger.Write("Attempted to dispose of null LicensingWrapper", System.Diagnostics.TraceLevel.Error);
                }
                else
                {
                    _licensing.Dispose();
                    // Nulling the field marks the wrapper disposed, so a second Dispose takes the
                    // error branch instead of disposing again.
                    _licensing = null;
                    // Tells the runtime not to run a finalizer for this object.
                    GC.SuppressFinalize(this);
                }
            }

            Logger.MethodEnd(methodName);
        }

        #endregion
    }
}
