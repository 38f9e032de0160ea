/*
 * Licensing reads the license key or file path from the current user's registry and builds a
 * security object for it in CreateSecurity. It then runs one check inside Run, which disposes the
 * object afterwards and turns a LicensingException into a ClientErrorCode. RunFeature puts the
 * whole-license Evaluate in front of agent, server, database and capacity checks. Two pieces of
 * state outlive single calls: a lazily created ClsAccessor shared by remote checks and the license
 * dialog, and an optional heartbeat. Dispose stops the heartbeat and releases the accessor.
 * RegistryHistoryProvider keeps the license dialog's history as one registry value.
 */
namespace Valnenix.CLM
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Diagnostics;
    using System.Windows.Forms;
    using Microsoft.Win32;

    using Valnenix.BrandConfig.BrandResourceWrapper;
    using Valnenix.BrandSpecificServices.Services;
    using Valnenix.CLM.CLS;
    using Valnenix.CLM.CLS.Exceptions;
    using Valnenix.CLM.CLS.Interfaces;
    using Valnenix.CLM.GUI;
    using Valnenix.CLM.Interfaces;
    using Valnenix.CLM.SharedTypes.ClientErrorCodes;
    using Valnenix.CLM.SharedTypes.PowerControlsAgents;
    using Valnenix.CLM.Tokeniser;
    using Valnenix.Controls;
    using Valnenix.Controls.Licensing;
    using Valnenix.Diagnostics;
    using Valnenix.OEM.CLM.Core;
    using Valnenix.OEM.CLM.OEM;
    using ApplicationId = Valnenix.CLM.SharedTypes.ApplicationIds.ApplicationId;

    /// <summary>
    /// The licensing core behind LicensingWrapper. Each check builds the security object that
    /// fits the license in the registry (none: NoLicenseSecurity; a license key or file:
    /// LocalSecurity, or RemoteSecurity when the license names a license server), runs it, and
    /// maps its outcome to a ClientErrorCode. Feature checks (agents, servers, databases) are only
    /// answered once the license as a whole passes.
    /// </summary>
    internal class Licensing : IDisposable
    {
        /// <summary>
        /// Registry value (under the licensing root of the current user) holding the license key
        /// or license file path, and the value holding the licenses entered before.
        /// </summary>
        internal const string LicenseValueName = "License";
        /// <summary>
        /// Read and written by RegistryHistoryProvider through the license-history registry
        /// service, not through ConfigRegistry.
        /// </summary>
        internal const string LicenseHistoryValueName = "History";
        /// <summary>
        /// The value OutageLogger uses under the path from _registryRootPathProvider once a
        /// heartbeat is running.
        /// </summary>
        internal const string OutageValueName = "OutageStart";

        private readonly ClientIdentifier _clientIdentifier;
        private readonly OasConnectInfo _oasConnectInfo;
        private readonly string _executableDirectoryPath;
        private readonly EncryptionDictionary _encryptionMap;
        private readonly EnforcementDictionary _enforcementMap;
        private readonly IAgentNameProvider _agentNameProvider;
        private readonly RegistryRootPathProvider _registryRootPathProvider;
        /// <summary>
        /// Created on first use by ClsAccessor and then reused for every remote check and the
        /// license dialog. It stays null until then, so the IsConnectedToServer-style properties
        /// read false.
        /// </summary>
        private IClsAccessor _clsAccessor;
        /// <summary>
        /// At most one heartbeat runs. ToggleHeartBeat creates and clears it.
        /// </summary>
        private HeartBeat _heartBeat;

        internal Licensing(
            ClientIdentifier clientIdentifier,
            OasConnectInfo oasConnectInfo,
            string executableDirectoryPath,
            EncryptionDictionary encryptionMap,
            EnforcementDictionary enforcementMap,
            IAgentNameProvider agentNameProvider,
            RegistryRootPathProvider registryRootPathProvider)
        {
            // Missing collaborators get defaults, except oasConnectInfo and
            // registryRootPathProvider. CreateSecurity (for an empty license) and ToggleHeartBeat
            // call GetPath on registryRootPathProvider, so those paths need it set.
            _clientIdentifier = clientIdentifier ?? new ClientIdentifier();
            _oasConnectInfo = oasConnectInfo;
            _executableDirectoryPath = executableDirectoryPath;
            _encryptionMap = encryptionMap ?? new EncryptionDictionary();
            _enforcementMap = enforcementMap ?? new EnforcementDictionary();
            // This comes after _encryptionMap is assigned, so a default AgentNameProvider gets the
            // same map, even a defaulted one.
            _agentNameProvider = agentNameProvider ?? new AgentNameProvider(_encryptionMap);
            _registryRootPathProvider = registryRootPathProvider;
        }

        #region Registry

        private static IRegistryService ConfigRegistry
        {
            // A new service is built on each access, over HKEY_CURRENT_USER with
            // ApplicationId.None.
            get { return new RegistryServiceFactory().CreateRegistryConfigService(ApplicationId.None, Registry.CurrentUser); }
        }

        /// <summary>
        /// The region saved by the last license request, or the first region when none was saved.
        /// considerServerSetting is accepted for callers that would prefer a license server's
        /// setting; no such setting is kept on the client, so the saved request region decides.
        /// </summary>
        internal static ServerLocation TryReadServerLocation(bool considerServerSetting)
        {
            // The list must hold at least one location, since locations[0] is the fallback.
            var locations = LocationDetail.GetPossibleLocations();
            try
            {
                // The value's name comes from expanding a tokenised string, not from a constant.
                object saved = ConfigRegistry.ReadData<object>(Expander.ExpandTokenisedString(TokenisedStrings.STR_REGISTRY_LOCATION_KEY_NAME));
                // Only a boxed int inside the list's range is used. With three locations, a saved
                // 2 gives locations[2], while 3, -1 or a string "1" fall through to the first
                // location.
                if (saved is int && (int)saved >= 0 && (int)saved < locations.Count)
                {
                    return locations[(int)saved].Location;
                }
            }
            catch (Exception e)
            {
                // A failed read is logged as a warning and does not stop the call.
                Logger.Write("Licensing::TryReadServerLocation - " + e.Message, TraceLevel.Warning);
            }
            return locations[0].Location;
        }

        public bool GetLicenseStringFromRegistry(out string licenseString)
        {
            // A value that is not a string (binary or multi-string, say) reads as null and counts
            // as no license.
            licenseString = ConfigRegistry.ReadData<object>(LicenseValueName) as string;
            if (string.IsNullOrEmpty(licenseString))
            {
                // Callers get an empty string rather than null, so CreateSecurity can call Trim on
                // it.
                licenseString = string.Empty;
                return false;
            }
            return true;
        }

        private string LicenseString
        {
            get
            {
                string licenseString;
                // The bool is ignored; no license gives an empty string.
                GetLicenseStringFromRegistry(out licenseString);
                return licenseString;
            }
        }

        private static bool UseLicenseKeyCode
        {
            // Re-read on every access, so a change in the configuration applies to the next check.
            get { return new ConfigFeaturesReader().UseLicenseKeyCode(); }
        }

        #endregion

        #region Security selection

        private IClsAccessor ClsAccessor
        {
            // Built once from the client identifier and connection info, and then shared.
            get { return _clsAccessor ?? (_clsAccessor = new ClsAccessor(_clientIdentifier, _oasConnectInfo)); }
        }

        private string ExecutableDirectory
        {
            // A null or empty path given to the constructor falls back to the application's base
            // directory.
            get { return string.IsNullOrEmpty(_executableDirectoryPath) ? AppDomain.CurrentDomain.BaseDirectory : _executableDirectoryPath; }
        }

        private IOEMLicenseChecker GetOemLicensee(IWin32Window parentWindow, ILicenseDataProvider licenseDataProvider, out OEMCheckInformation oemCheckInformation)
        {
            oemCheckInformation = new OEMCheckInformation(parentWindow, ExecutableDirectory, licenseDataProvider);
            // The OEM licensee is picked from the agent name provider's OEM dictionary, with the
            // check information just built.
            return oemCheckInformation.GetOEMLicensee(_agentNameProvider.OemDict);
        }

        /// <summary>
        /// The security object for the license held in the registry.
        /// </summary>
        private ISecurity CreateSecurity(IWin32Window parentWindow)
        {
            // Read once so the empty test and every security object below use the same license
            // string.
            string licenseString = LicenseString;
            bool useKeyCode = UseLicenseKeyCode;
            ILicenseDataProvider licenseDataProvider = LicenseDataProviderFactory.GetDataProvider(useKeyCode, licenseString, _encryptionMap, _enforcementMap);
            OEMCheckInformation oemCheckInformation;
            IOEMLicenseChecker oemLicensee = GetOemLicensee(parentWindow, licenseDataProvider, out oemCheckInformation);
            string optionValue = Expander.ExpandTokenisedString(TokenisedStrings.STR_REGISTRY_OPTION_VALUE);

            // A string of only whitespace counts as no license as well.
            if (string.IsNullOrEmpty(licenseString.Trim()))
            {
                return new NoLicenseSecurity(licenseDataProvider, _agentNameProvider, oemLicensee, _clientIdentifier, _registryRootPathProvider.GetPath(), optionValue);
            }

            // The saved request region picks the service that LocalSecurity and RemoteSecurity
            // talk to.
            ServerLocation location = TryReadServerLocation(false);
            var localSecurity = new LocalSecurity(licenseDataProvider, oemLicensee, _clientIdentifier.ApplicationId, optionValue, new ServiceFacade(location), useKeyCode);
            // LocalSecurity is built first to learn whether the license names a license server. If
            // it doesn't, it is returned as is.
            if (!localSecurity.IsClsEnabled)
            {
                return localSecurity;
            }

            // The local object is released before the remote one is built. RemoteSecurity gets a
            // new data provider built with the key-code flag false, whatever UseLicenseKeyCode
            // says.
            localSecurity.Dispose();
            // The shared accessor takes the current parent window on each remote check, so any
            // dialogs it shows are owned by that window.
            ClsAccessor.ParentWindow = parentWindow;
            return new RemoteSecurity(
                parentWindow,
                LicenseDataProviderFactory.GetDataProvider(false, licenseString, _encryptionMap, _enforcementMap),
                ClsAccessor,
                true,
                _agentNameProvider,
                oemLicensee,
                location);
        }

        /// <summary>
        /// Runs a check against a fresh security object; a LicensingException becomes its code
        /// (Fail when it carries none).
        /// </summary>
        private ClientErrorCode Run(IWin32Window parentWindow, string name, Func<ISecurity, ClientErrorCode> check)
        {
            try
            {
                // The security object is disposed when the check returns or throws.
                using (ISecurity security = CreateSecurity(parentWindow))
                {
                    return check(security);
                }
            }
            catch (LicensingException e)
            {
                Logger.Write(string.Format("Licensing::{0} - {1}", name, e.Message), TraceLevel.Error);
                // Only LicensingException is caught; other exceptions reach the caller. An
                // exception with ErrorCode 0 gives Fail, and any other value is cast to
                // ClientErrorCode as is.
                return e.ErrorCode == 0 ? ClientErrorCode.Fail : (ClientErrorCode)e.ErrorCode;
            }
        }

        /// <summary>
        /// Whether the license as a whole allows the product to run: the OEM check the brand names,
        /// the license source's health, a seat on a license server, online activation and the
        /// subscription or trial period.
        /// </summary>
        private ClientErrorCode Evaluate(ISecurity security, IWin32Window parentWindow)
        {
            string errorMessage;
            // The OEM check comes first, so an OEM failure is reported even when no license is
            // present.
            if (!IsOemOkayToRun(security, parentWindow, out errorMessage))
            {
                Logger.Write("Licensing::Evaluate - OEM check failed: " + errorMessage, TraceLevel.Warning);
                return ClientErrorCode.FailOEM;
            }

            // A missing license is allowed through only in free trial mode. It then goes on
            // through the status and period checks below.
            if (security is NoLicenseSecurity && !security.IsFreeTrial())
            {
                return ClientErrorCode.MissingLicenseFile;
            }

            switch (security.Status)
            {
                case SecurityStatus.Healthy:
                    break;
                case SecurityStatus.LocalLicenseNotAccessible:
                    return ClientErrorCode.MissingLicenseFile;
                case SecurityStatus.LocalLicenseChecksumFail:
                case SecurityStatus.LocalLicenseBad:
                    // The same two statuses are reported as a bad key or a bad file, depending on
                    // the current key-code setting.
                    return UseLicenseKeyCode ? ClientErrorCode.InvalidLicenseKey : ClientErrorCode.InvalidLicenseFile;
                case SecurityStatus.LocalHaspFail:
                    return ClientErrorCode.InvalidHaspKey;
                default:
                    Logger.Write("Licensing::Evaluate - " + security.ErrorMessageWithCode, TraceLevel.Warning);
                    return ClientErrorCode.Fail;
            }

            // CheckSeat's outcome is not inspected here. A LicensingException it throws is turned
            // into a code by Run.
            security.CheckSeat();

            bool online;
            // The online branch is taken only when the query passes and reports online. A failed
            // query falls back to the local period check below.
            if (security.CheckIfLicenseIsOnline(out online) == ClientErrorCode.Pass && online)
            {
                ClientErrorCode activation = security.CheckOnlineActivation();
                if (activation != ClientErrorCode.Pass)
                {
                    return activation;
                }

                double onlineDaysRemaining;
                DateTime? startDate, expirationDate;
                bool onlineUnlimited;
                ClientErrorCode period = security.GetOnlineExpirationInfo(out onlineDaysRemaining, out startDate, out expirationDate, out onlineUnlimited);
                if (period != ClientErrorCode.Pass)
                {
                    return period;
                }
                // For example, 0.5 days left gives Pass, while 0 or a negative count gives
                // SubscriptionExpired unless the license is unlimited.
                return onlineUnlimited || onlineDaysRemaining > 0 ? ClientErrorCode.Pass : ClientErrorCode.SubscriptionExpired;
            }

            double daysRemaining;
            bool unlimited, defaultLicense, trialLicenseError;
            // On failure, ExpiryFailure picks the code from the two flags the call filled in.
            if (!security.GetDaysRemaining(out daysRemaining, out unlimited, out defaultLicense, out trialLicenseError))
            {
                return ExpiryFailure(defaultLicense, trialLicenseError);
            }
            // A default license passes the period check but still counts as having no license.
            if (defaultLicense)
            {
                return ClientErrorCode.MissingLicenseFile;
            }
            return unlimited || daysRemaining > 0 ? ClientErrorCode.Pass : ClientErrorCode.SubscriptionExpired;
        }

        private static ClientErrorCode ExpiryFailure(bool defaultLicense, bool trialLicenseError)
        {
            // A trial error wins over defaultLicense. With neither flag set, the result is
            // SubscriptionExpired.
            if (trialLicenseError)
            {
                return ClientErrorCode.TrialLicenseError;
            }
            return defaultLicense ? ClientErrorCode.MissingLicenseFile : ClientErrorCode.SubscriptionExpired;
        }

        /// <summary>
        /// The OEM licensee decides only where the brand names an OEM license check.
        /// </summary>
        private bool IsOemOkayToRun(ISecurity security, IWin32Window parentWindow, out string errorMessage)
        {
            errorMessage = string.Empty;
            // A brand that names no OEM check lets every license run.
            if (string.IsNullOrEmpty(BrandSpecific.OemLicenseCheckToApply))
            {
                return true;
            }
            OEMCheckInformation oemCheckInformation;
            // A second OEM licensee is built here from the data provider of the security object
            // under test, not the one built in CreateSecurity.
            IOEMLicenseChecker oemLicensee = GetOemLicensee(parentWindow, security.LicenseReader.LicenseDataProvider, out oemCheckInformation);
            return oemLicensee.IsOkayToRun(oemCheckInformation, out errorMessage);
        }

        /// <summary>
        /// Runs a feature check once the license as a whole passes.
        /// </summary>
        private ClientErrorCode RunFeature(IWin32Window parentWindow, string name, Func<ISecurity, ClientErrorCode> check)
        {
            return Run(parentWindow, name, security =>
            {
                ClientErrorCode general = Evaluate(security, parentWindow);
                // The feature check runs only when the whole license gives Pass. Otherwise the
                // general code is returned unchanged.
                return general != ClientErrorCode.Pass ? general : check(security);
            });
        }

        #endregion

        #region Checks

        public ClientErrorCode GeneralLicenseCheck(IWin32Window parentWindow)
        {
            return Run(parentWindow, "GeneralLicenseCheck", security => Evaluate(security, parentWindow));
        }

        public ClientErrorCode FreeTrialModeCheck(IWin32Window parentWindow, out bool isFreeTrial)
        {
            // Out parameters can't be assigned inside a lambda, so a local carries the value out.
            // It stays false when Run fails by exception.
            bool freeTrial = false;
            ClientErrorCode result = Run(parentWindow, "FreeTrialModeCheck", security =>
            {
                freeTrial = security.IsFreeTrial();
                return ClientErrorCode.Pass;
            });
            isFreeTrial = freeTrial;
            return result;
        }

        public ClientErrorCode IsAValidOemPath(IWin32Window parentWindow, string sourcePath, out string errorMessage)
        {
            errorMessage = string.Empty;
            // Without a brand OEM check, any path is accepted and no security object is built.
            if (string.IsNullOrEmpty(BrandSpecific.OemLicenseCheckToApply))
            {
                return ClientErrorCode.Pass;
            }

            string message = string.Empty;
            ClientErrorCode result = Run(parentWindow, "IsAValidOemPath", security =>
            {
                OEMCheckInformation oemCheckInformation;
                IOEMLicenseChecker oemLicensee = GetOemLicensee(parentWindow, security.LicenseReader.LicenseDataProvider, out oemCheckInformation);
                return oemLicensee.IsAValidOEMPath(oemCheckInformation, sourcePath, out message) ? ClientErrorCode.Pass : ClientErrorCode.FailOEM;
            });
            errorMessage = message;
            return result;
        }

        public ClientErrorCode CheckAgentKey(IWin32Window parentWindow, PowerControlsAgent agent)
        {
            return RunFeature(parentWindow, "CheckAgentKey",
                security => security.CheckAgentKey(agent, false) ? ClientErrorCode.Pass : ClientErrorCode.AgentNotAvailable);
        }

        public ClientErrorCode GetAgentNameByKey(IWin32Window parentWindow, PowerControlsAgent agent, out string agentName)
        {
            string name = string.Empty;
            // This uses Run, not RunFeature, so the name is looked up even when the license as a
            // whole would fail.
            ClientErrorCode result = Run(parentWindow, "GetAgentNameByKey",
                security => security.GetAgentNameByKey(agent, out name) ? ClientErrorCode.Pass : ClientErrorCode.Fail);
            agentName = name;
            return result;
        }

        public ClientErrorCode CheckExchangeServerName(IWin32Window parentWindow, string serverName)
        {
            return RunFeature(parentWindow, "CheckExchangeServerName",
                security => security.CheckExchangeServerName(serverName) ? ClientErrorCode.Pass : ClientErrorCode.ServerNotLicensed);
        }

        public ClientErrorCode CheckSharePointDatabase(IWin32Window parentWindow, string databaseName, Guid identifier)
        {
            return RunFeature(parentWindow, "CheckSharePointDatabase",
                security => security.CheckSharePointDatabase(databaseName, identifier) ? ClientErrorCode.Pass : ClientErrorCode.DatabaseNotLicensed);
        }

        /// <summary>
        /// Throws LicensingException when the license can't be read.
        /// </summary>
        public string GetProductEdition(IWin32Window parentWindow)
        {
            // This does not go through Run, so a LicensingException reaches the caller. An
            // unreadable license throws InvalidLicenseFile here.
            using (ISecurity security = CreateSecurity(parentWindow))
            {
                if (!security.IsLocalLicenseAbleToBeQueried)
                {
                    throw new LicensingException((int)ClientErrorCode.InvalidLicenseFile, "The license can't be read.");
                }
                return security.GetProductEdition();
            }
        }

        public MailboxEnforcementType GetMailboxLimit(IWin32Window parentWindow, out int mailboxLimit, out bool enforced)
        {
            // Like GetProductEdition, this skips Run and Evaluate, so exceptions pass straight to
            // the caller.
            using (ISecurity security = CreateSecurity(parentWindow))
            {
                return security.GetMailboxLimit(out mailboxLimit, out enforced);
            }
        }

        public TerabyteEnforcementType GetTerabyteLimit(IWin32Window parentWindow, out decimal terabyteLimit, out bool enforced)
        {
            using (ISecurity security = CreateSecurity(parentWindow))
            {
                return security.GetTerabyteLimit(out terabyteLimit, out enforced);
            }
        }

        /// <summary>
        /// Days remaining and expiry of the license: from the online service for an online license,
        /// else from the license and the subscription or trial store. hasActualExpirationDate says
        /// expirationDateOffAgentKey holds the date the license expires on.
        /// </summary>
        public ClientErrorCode GetExpirationInfo(IWin32Window parentWindow, out double daysRemaining, out DateTime? lastTimeStamp, out DateTime? expirationDateOffAgentKey, out bool unlimited, out bool defaultLicense, out bool hasActualExpirationDate)
        {
            // These defaults are what the out parameters get when Run ends by exception before the
            // check assigns them.
            double days = 0;
            DateTime? expiration = null;
            bool isUnlimited = false, isDefault = false;
            ClientErrorCode result = Run(parentWindow, "GetExpirationInfo", security =>
            {
                bool online;
                if (security.CheckIfLicenseIsOnline(out online) == ClientErrorCode.Pass && online)
                {
                    DateTime? startDate;
                    // Only this online branch can fill an expiration date; defaultLicense stays
                    // false on it.
                    return security.GetOnlineExpirationInfo(out days, out startDate, out expiration, out isUnlimited);
                }

                bool trialLicenseError;
                if (!security.GetDaysRemaining(out days, out isUnlimited, out isDefault, out trialLicenseError))
                {
                    // A license that can't be used gives the general check's reason (which
                    // returns before any seat or online call for it).
                    return security.Status == SecurityStatus.Healthy ? ExpiryFailure(isDefault, trialLicenseError) : Evaluate(security, parentWindow);
                }
                return ClientErrorCode.Pass;
            });

            daysRemaining = days;
            // lastTimeStamp is always null here.
            lastTimeStamp = null;
            expirationDateOffAgentKey = expiration;
            unlimited = isUnlimited;
            defaultLicense = isDefault;
            // True only when the online call returned a date. The local branch never sets
            // expiration.
            hasActualExpirationDate = expiration.HasValue;
            return result;
        }

        public bool GetHaspKeyId(bool readFromHasp, out string id)
        {
            // No parent window is given, so a remote security object has no owner for any dialog
            // it shows.
            using (ISecurity security = CreateSecurity(null))
            {
                return security.GetHaspKeyId(readFromHasp, out id);
            }
        }

        public bool TestLicenseFile(string filePath)
        {
            // The given file path or key is tested without touching the registry, and the data
            // provider is disposed afterwards.
            using (ILicenseDataProvider licenseDataProvider = LicenseDataProviderFactory.GetDataProvider(UseLicenseKeyCode, filePath, _encryptionMap, _enforcementMap))
            {
                return licenseDataProvider.IsHealthy;
            }
        }

        public bool IsConnectedToServer
        {
            // False until a check or the license dialog has created the accessor.
            get { return _clsAccessor != null && _clsAccessor.IsConnectedToServer; }
        }

        public bool IsExchangeQuotaLicensingEnabled
        {
            get { return _clsAccessor != null && _clsAccessor.IsExchangeQuotaLicensingEnabled; }
        }

        public bool IsSharePointQuotaLicensingEnabled
        {
            get { return _clsAccessor != null && _clsAccessor.IsSharePointQuotaLicensingEnabled; }
        }

        #endregion

        #region Online license

        public ClientErrorCode ActivateLicense(IWin32Window parentWindow, bool displayConfirmationDialog)
        {
            ClientErrorCode result = Run(parentWindow, "ActivateLicense", security => security.ActivateLicense());
            // Any code other than Pass shows the message, including codes that came from a caught
            // LicensingException.
            if (displayConfirmationDialog && result != ClientErrorCode.Pass)
            {
                MessageBox.Show(parentWindow,
                    Expander.ExpandTokenisedString(TokenisedStrings.STR_LIC_INFO_ACTIVATION_REQUIRED),
                    Expander.ExpandTokenisedString(TokenisedStrings.STR_ERR_CAPTION_GENERIC),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return result;
        }

        public ClientErrorCode CheckOnlineActivation(IWin32Window parentWindow)
        {
            return Run(parentWindow, "CheckOnlineActivation", security => security.CheckOnlineActivation());
        }

        public ClientErrorCode CheckOnlineMailboxLimit(IWin32Window parentWindow, List<Guid> mailboxIds, out bool isEnforcementActivated, out int maxMailboxesForLicense, out int currentUsedLicenses, out List<Guid> unlicensedMailboxIds)
        {
            bool activated = false;
            int max = 0, used = 0;
            List<Guid> unlicensed = null;
            ClientErrorCode result = Run(parentWindow, "CheckOnlineMailboxLimit",
                security => security.CheckOnlineMailboxLimit(mailboxIds, out activated, out max, out used, out unlicensed));
            isEnforcementActivated = activated;
            maxMailboxesForLicense = max;
            currentUsedLicenses = used;
            unlicensedMailboxIds = unlicensed;
            return result;
        }

        public ClientErrorCode RegisterOnlineMailboxes(IWin32Window parentWindow, List<Guid> unlicensedMailboxIds, out int maxMailboxesForLicense, out int currentUsedLicenses)
        {
            int max = 0, used = 0;
            ClientErrorCode result = Run(parentWindow, "RegisterOnlineMailboxes",
                security => security.RegisterOnlineMailboxes(unlicensedMailboxIds, out max, out used));
            maxMailboxesForLicense = max;
            currentUsedLicenses = used;
            return result;
        }

        public ClientErrorCode GetGracePeriodStartDateAsString(IWin32Window parentWindow, out string startDateString)
        {
            string start = string.Empty;
            ClientErrorCode result = Run(parentWindow, "GetGracePeriodStartDateAsString", security => security.GetGracePeriodStartDateAsString(out start));
            startDateString = start;
            return result;
        }

        public ClientErrorCode GetGracePeriodTotalLength(IWin32Window parentWindow, out int gracePeriodTotalLength)
        {
            // -1 is what the caller sees when the check never assigned the length.
            int length = -1;
            ClientErrorCode result = Run(parentWindow, "GetGracePeriodTotalLength", security => security.GetGracePeriodTotalLength(out length));
            gracePeriodTotalLength = length;
            return result;
        }

        public ClientErrorCode GetGracePeriodRemainingDaysCount(IWin32Window parentWindow, out double gracePeriodRemainingDaysCount)
        {
            // The same -1 default applies to the remaining days.
            double remaining = -1.0;
            ClientErrorCode result = Run(parentWindow, "GetGracePeriodRemainingDaysCount", security => security.GetGracePeriodRemainingDaysCount(out remaining));
            gracePeriodRemainingDaysCount = remaining;
            return result;
        }

        public ClientErrorCode GetGracePeriodStatus(IWin32Window parentWindow)
        {
            return Run(parentWindow, "GetGracePeriodStatus", security => security.GetGracePeriodStatus());
        }

        public ClientErrorCode GetGracePeriodFullInformation(IWin32Window parentWindow, out int gracePeriodLength, out double remainingGracePeriod, out string startDateString)
        {
            int length = -1;
            double remaining = -1.0;
            string start = string.Empty;
            ClientErrorCode result = Run(parentWindow, "GetGracePeriodFullInformation", security => security.GetGracePeriodFullInformation(out length, out remaining, out start));
            gracePeriodLength = length;
            remainingGracePeriod = remaining;
            startDateString = start;
            return result;
        }

        public ClientErrorCode CheckIfLicenseIsOnline(IWin32Window parentWindow, out bool enforced)
        {
            bool online = false;
            ClientErrorCode result = Run(parentWindow, "CheckIfLicenseIsOnline", security => security.CheckIfLicenseIsOnline(out online));
            enforced = online;
            return result;
        }

        public ClientErrorCode CheckTerabyteLimit(IWin32Window parentWindow, Guid databaseGuid, ulong databaseSize)
        {
            // Capacity checks use RunFeature, so they are answered only for a license that passes
            // Evaluate.
            return RunFeature(parentWindow, "CheckTerabyteLimit", security => security.CheckTerabyteLimit(databaseGuid, databaseSize));
        }

        public ClientErrorCode CheckSpDatabase(IWin32Window parentWindow, Guid databaseId, ulong databaseSize, out SizeFormat totalCapacity, out SizeFormat currentlyUsedCapacity, out SizeFormat additionalNeededCapacity)
        {
            // The capacity figures stay null when the whole-license check fails, because the
            // feature call never runs then.
            SizeFormat total = null, used = null, needed = null;
            ClientErrorCode result = RunFeature(parentWindow, "CheckSpDatabase",
                security => security.CheckSpDatabase(databaseId, databaseSize, out total, out used, out needed));
            totalCapacity = total;
            currentlyUsedCapacity = used;
            additionalNeededCapacity = needed;
            return result;
        }

        public ClientErrorCode ProcessSpDatabase(IWin32Window parentWindow, Guid databaseId, ulong databaseSize)
        {
            return RunFeature(parentWindow, "ProcessSpDatabase", security => security.ProcessSpDatabase(databaseId, databaseSize));
        }

        /// <summary>
        /// Starts the heartbeat to the online license service for the license in the registry, or
        /// stops it. Outages (beats that fail) are kept under the licensing root of the current
        /// user until a beat gets through.
        /// </summary>
        public ClientErrorCode ToggleHeartBeat(IWin32Window parentWindow, bool isEnabled)
        {
            if (!isEnabled)
            {
                // Disabling is repeatable; with no heartbeat running, it just returns Pass.
                if (_heartBeat != null)
                {
                    _heartBeat.Dispose();
                    _heartBeat = null;
                }
                return ClientErrorCode.Pass;
            }

            // An existing heartbeat is kept as is, even if the registry license has changed since
            // it started.
            if (_heartBeat != null)
            {
                return ClientErrorCode.Pass;
            }

            string licenseString;
            if (!GetLicenseStringFromRegistry(out licenseString))
            {
                // Without a license in the registry no heartbeat starts, and the caller gets
                // MissingLicenseFile.
                return ClientErrorCode.MissingLicenseFile;
            }

            string outagePath = _registryRootPathProvider.GetPath();
            // The key is created, or opened if it exists, before OutageLogger gets its path. The
            // handle is closed at once.
            Registry.CurrentUser.CreateSubKey(outagePath).Close();
            _heartBeat = new HeartBeat(licenseString, new OutageLogger(outagePath, OutageValueName), new ServiceFacade(TryReadServerLocation(false)));
            return ClientErrorCode.Pass;
        }

        #endregion

        #region Dialogs

        /// <summary>
        /// The license information window for the license in the registry. A license accepted
        /// with OK that differs from the one held is saved, and licenseHasChanged is set.
        /// </summary>
        public DialogResult ShowLicenseDialog(IWin32Window parentWindow, out ClientErrorCode oasAgentStateOnExit, out bool licenseHasChanged)
        {
            // Read before the dialog opens, so the license shown and the one accepted can be
            // compared.
            string licenseString = LicenseString;
            licenseHasChanged = false;
            // The dialog's model uses the shared accessor, which takes the current parent window
            // the same way CreateSecurity does.
            ClsAccessor.ParentWindow = parentWindow;

            var model = new LicenseInformationModel(
                licenseString,
                _encryptionMap,
                _enforcementMap,
                ClsAccessor,
                _agentNameProvider,
                _clientIdentifier.ApplicationId,
                _registryRootPathProvider,
                new RegistryHistoryProvider(new RegistryServiceFactory().CreateRegistryLicenseHistoryService(_clientIdentifier.ApplicationId, Registry.CurrentUser), LicenseHistoryValueName));

            DialogResult result;
            using (var view = new LicenseInformationForm(model))
            {
                result = view.ShowDialog(parentWindow);
                // The registry is written only on OK with a different license. A null license from
                // the view is saved as an empty string.
                if (result == DialogResult.OK && view.LicenseString != licenseString)
                {
                    ConfigRegistry.SaveData(LicenseValueName, view.LicenseString ?? string.Empty);
                    licenseHasChanged = true;
                }
            }

            // Read from the model after the dialog has closed.
            oasAgentStateOnExit = model.OASAgentStateOnLastDisplay;
            return result;
        }

        /// <summary>
        /// The license request: the user gives their details and region and agrees to the privacy
        /// statement, and the request goes to the online license service of that region.
        /// </summary>
        public DialogResult ShowLicensePrivacyDisclosureDialog(IWin32Window parentWindow)
        {
            using (var request = new LicenseCodeRequest(ConfigRegistry))
            {
                DialogResult result = request.ShowDialog(parentWindow);
                if (result != DialogResult.OK)
                {
                    return result;
                }

                try
                {
                    // The region comes from the dialog, not from TryReadServerLocation.
                    var response = new OnlineLicenseService(new ServiceFacade(request.CustomerLocation)).RequestLicense(request.GatheredCustomerData);
                    if (response != null && response.IsSuccessful)
                    {
                        // A successful request returns the dialog's OK result.
                        return result;
                    }
                    Logger.Write("Licensing::ShowLicensePrivacyDisclosureDialog - the license request was refused.", TraceLevel.Error);
                }
                catch (Exception e)
                {
                    Logger.Write("Licensing::ShowLicensePrivacyDisclosureDialog - " + e.Message, TraceLevel.Error);
                }

                MessageBox.Show(parentWindow,
                    Expander.ExpandTokenisedString(TokenisedStrings.STR_ERR_LIC_NOCONNECTION),
                    Expander.ExpandTokenisedString(TokenisedStrings.STR_ERR_CAPTION_GENERIC),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                // A refusal, a null response or an exception shows the no-connection message and
                // returns Abort.
                return DialogResult.Abort;
            }
        }

        #endregion

        public void Dispose()
        {
            // The heartbeat is stopped before the accessor is released. Both fields are cleared,
            // so a second Dispose does nothing more.
            ToggleHeartBeat(null, false);
            if (_clsAccessor != null)
            {
                _clsAccessor.Dispose();
                _clsAccessor = null;
            }
        }
    }

    /// <summary>
    /// Combo box history kept as one multi-string registry value.
    /// </summary>
    internal class RegistryHistoryProvider : IHistoryComboBoxProvider
    {
        private readonly IRegistryService registryService;
        private readonly string valueName;
        /// <summary>
        /// Loaded from the registry on first use and then held in memory. Later registry changes
        /// are not seen.
        /// </summary>
        private StringCollection strings;

        internal RegistryHistoryProvider(IRegistryService registryService, string valueName)
        {
            this.registryService = registryService;
            this.valueName = valueName;
        }

        public StringCollection Strings
        {
            get
            {
                if (strings == null)
                {
                    strings = new StringCollection();
                    // A missing value, or one that is not a string array, gives an empty
                    // collection.
                    var saved = registryService.ReadData<object>(valueName) as string[];
                    if (saved != null)
                    {
                        strings.AddRange(saved);
                    }
                }
                return strings;
            }
        }

        public void Save()
        {
            // Reading Strings loads the stored list if it was never read, so saving an untouched
            // provider writes back what was stored.
            var values = new string[Strings.Count];
            Strings.CopyTo(values, 0);
            registryService.SaveData(valueName, values);
        }
    }
}
