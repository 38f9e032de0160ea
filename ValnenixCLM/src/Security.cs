/*
 * Answers licensing questions for the product by combining a local license reader with an online
 * licensing service reached through the injected client. Most public queries first ask
 * LicenseReader for the license ID and whether the license is online. They then either read the
 * local license data or build an OnlineLicenseService around the shared client for that one call.
 * Enforcement flags are worked out once and cached; they drive the Exchange server and SharePoint
 * database permission checks. Agent activation states read from the server are kept in a
 * dictionary that GetPcexAgentsDetails resets, and database and mailbox IDs are turned into
 * HMAC-SHA1 based GUIDs, keyed with a salt from the license, before they are sent.
 */
namespace Valnenix.CLM
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ServiceModel;
    using System.Text;
    using CLS;
    using CLS.Exceptions;
    using CLS.Interfaces;
    using Interfaces;
    using Tokeniser;
    using LicensorService;
    using SharedTypes;
    using SharedTypes.ClientErrorCodes;
    using SharedTypes.PowerControlsAgents;
    using SharedTypes.Rules;

    using Diagnostics;

    /// <summary>
    /// Holds the state that both the local and online paths share: the reader built by
    /// LicenseReaderFactory, the licensing client, the flag choosing license-code mode, and two
    /// caches filled on first use. Subclasses supply the abstract members and may override
    /// LicenseReader, Status, ErrorMessageWithCode and the two quota checks. The base quota checks
    /// grant nothing, so without an override only the static lists in the license can grant server
    /// or database access. The caches are plain fields with no locking.
    /// </summary>
    internal abstract class AbstractSecurity : ISecurity, IDisposable
    {
#pragma warning disable 649

        /// <summary>
        /// The factor for calculating a day value in ticks.
        /// </summary>
        internal const long TicksPerDay = 864000000000L;  // 1 day = 864000000000 ticks
        /// <summary>
        /// Whether this object has been disposed.
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// The local license reader.
        /// </summary>
        private ILicenseReader _licenseReader;
        /// <summary>
        /// The license string used to create the local license reader.
        /// </summary>
        private readonly string _licenseString;
        /// <summary>
        /// The string to initialize enforceable agent objects with.
        /// </summary>
        private readonly string _agentLetters;
        /// <summary>
        /// The license server client.
        /// </summary>
        private readonly ILicensorService _client;
        /// <summary>
        /// Uses license codes.
        /// </summary>
        private readonly bool _useLicenseCodes;
        /// <summary>
        /// This member is used by the child class Security, which inherits from here.
        /// </summary>
        protected IOemValidAgentChecker OemValidAgentChecker;
        /// <summary>
        /// Cache of agent activation states read from the license server.
        /// </summary>
        private Dictionary<int, bool> agentsCache;
        /// <summary>
        /// Enforcements cache
        /// </summary>
        private Enforcements enforcementsCache;
#pragma warning restore 649

        /// <summary>
        /// This and the four abstract methods after it are supplied by each concrete subclass; no
        /// member of this class calls any of them.
        /// </summary>
        public abstract bool GetDaysRemaining(out double daysRemaining, out bool unlimited, out bool defaultLicense, out bool trialLicenseError);

        public abstract bool GetExpirationDate(out DateTime expirationDate, out bool unlimited, out bool defaultLicense, out bool trialLicenseError);

        public abstract bool CheckHaspMatchesLocalLicense(out int haspErrorCode);

        public abstract bool GetHaspKeyId(bool readFromHasp, out string id);

        public abstract void CheckSeat();

        /// <summary>
        /// Whenever it returns, the return value is true, so the only answer is in active, which
        /// carries the ExchangeServer flag from the cached enforcements. The first call may read
        /// the flags from the license or the server.
        /// </summary>
        protected bool IsServerEnforcementActive(out bool active)
        {
            Logger.MethodStart("AbstractSecurity::IsServerEnforcementActive");
            ThrowIfDisposed();
            GetEnforcements();
            active = IsEnforced(Enforcements.ExchangeServer);
            Logger.MethodEnd("AbstractSecurity::IsServerEnforcementActive", true);
            return true;
        }

        /// <summary>
        /// Matches serverName against the Exchange server names listed in the license. Both sides
        /// are lowercased with the current culture. The caller's name matches either whole or, when
        /// it has a dot after its first character, by its part before that dot, so
        /// "MAIL01.corp.example" can match a listed "mail01".
        /// </summary>
        private bool CheckExchangeServerNameStatic(string serverName)
        {
            Logger.MethodStart("AbstractSecurity::CheckExchangeServerNameStatic");
            ThrowIfDisposed();
            var returnValue = false;
            try
            {
                // If the count cannot be read, no entries are examined and the method falls
                // through to the not-found log and returns false.
                if (LicenseReader.GetExchangeServerCount(out var exchangeServerCount, out _))
                {
                    var serverNameToLower = serverName.ToLower(CultureInfo.CurrentCulture);
                    string serverNameWithoutDomain = null;
                    // A name with no dot, or one that starts with a dot, gets no short form, and
                    // serverNameWithoutDomain stays null, so only the full-name comparison can
                    // match.
                    var indexOfFirstDot = serverNameToLower.IndexOf('.');
                    if (indexOfFirstDot >= 1)
                    {
                        serverNameWithoutDomain = serverNameToLower.Remove(indexOfFirstDot);
                    }

                    for (var index = 0; index < exchangeServerCount; index++)
                    {
                        if (LicenseReader.GetExchangeServerName(index, out var exchangeServerName))
                        {
                            // Each licensed entry must contain ". ", and only the text after its
                            // first occurrence is compared; an entry such as "2.
                            // Mail01.corp.example" becomes "mail01.corp.example". An entry without
                            // the separator ends the whole search with false, even if a later
                            // entry would have matched.
                            var indexOfFirstSeperator = exchangeServerName.IndexOf(". ", StringComparison.Ordinal);

                            if (indexOfFirstSeperator == -1)
                            {
                                Logger.Write(
                                    string.Format(CultureInfo.InvariantCulture,
                                        "Bad exchange server name: {0}", exchangeServerName),
                                    TraceLevel.Error);
                                return false;
                            }
                            indexOfFirstSeperator += ". ".Length;
                            exchangeServerName = exchangeServerName.Substring(indexOfFirstSeperator).ToLower(CultureInfo.CurrentCulture);

                            // && binds tighter than ||, so this is a full-name match, or a
                            // short-name match when a short form exists. Example: caller
                            // "Mail01.corp.example" against entry text "mail01" matches through
                            // the short form "mail01".
                            if (exchangeServerName == serverNameToLower ||
                                !string.IsNullOrEmpty(serverNameWithoutDomain) && exchangeServerName == serverNameWithoutDomain)
                            {
                                Logger.Write(
                                    string.Format(CultureInfo.InvariantCulture,
                                        "Exchange Server match found {0}", serverName),
                                    TraceLevel.Info);
                                // returnValue is set before returning so the finally block logs
                                // true; every path that returns false leaves it false.
                                returnValue = true;
                                return true;
                            }
                        }
                    }
                }
                Logger.Write(
                    string.Format(CultureInfo.InvariantCulture,
                        "Exchange Server match not found {0}", serverName),
                    TraceLevel.Info);
                return false;
            }
            finally
            {
                Logger.MethodEnd("AbstractSecurity::CheckExchangeServerNameStatic", returnValue);
            }
        }

        /// <summary>
        /// Looks for identifier among the SharePoint database GUID strings listed in the license.
        /// The raw GUID is compared here, whereas the online database paths hash it first;
        /// databaseName is only logged. An entry that cannot be read or parsed is skipped rather
        /// than ending the search.
        /// </summary>
        private bool CheckSharePointDatabaseStatic(string databaseName, Guid identifier)
        {
            Logger.MethodStart("AbstractSecurity::CheckSharePointDatabaseStatic", databaseName, identifier);
            var returnValue = false;
            try
            {
                // There is no explicit disposal check here, but the LicenseReader getter throws
                // ObjectDisposedException before any entry is read.
                if (LicenseReader.GetSharePointDatabaseCount(out var sharePointDatabaseCount, out _))
                {
                    for (var index = 0; index < sharePointDatabaseCount; index++)
                    {
                        // Both calls sit in one condition, so GuidMatches runs only for entries
                        // the reader could return.
                        if (
                            LicenseReader.GetSharePointDatabaseGuid(index, out var sharePointDatabaseGuid) &&
                            GuidMatches(sharePointDatabaseGuid, identifier))
                        {
                            Logger.Write("Static enforcement database match found.", TraceLevel.Info);
                            returnValue = true;
                            return returnValue;
                        }
                    }
                }
                Logger.Write("No static enforcement database match found.", TraceLevel.Info);
                return returnValue;
            }
            finally
            {
                Logger.MethodEnd("AbstractSecurity::CheckSharePointDatabaseStatic", returnValue);
            }
        }

        /// <summary>
        /// The base version denies: it logs an error and returns false. So with only quota server
        /// enforcement active and no override, CheckExchangeServerName refuses every server name.
        /// </summary>
        protected virtual bool CheckExchangeServerNameQuota(string serverName)
        {
            Logger.MethodStart("AbstractSecurity::CheckExchangeServerNameQuota", serverName);
            Logger.Write("Unexpected invocation of LocalSecurity::CheckExchangeServerNameQuota - quota licensing should never be enabled in a local license.", TraceLevel.Error);
            return false;
        }

        /// <summary>
        /// The base version denies in the same way for databases, so quota-only database
        /// enforcement refuses every database unless a subclass overrides this check.
        /// </summary>
        protected virtual bool CheckSharePointDatabaseQuota(string databaseName, Guid identifier)
        {
            Logger.MethodStart("AbstractSecurity::CheckSharePointDatabaseQuota", databaseName, identifier);
            Logger.Write("Unexpected invocation of LocalSecurity::CheckSharePointDatabaseQuota - quota licensing should never be enabled in a local license.", TraceLevel.Error);
            return false;
        }

        /// <summary>
        /// Builds the local reader once from the three providers. The license string and agent
        /// letters are copied out here: LicenseString returns the stored copy, and _agentLetters
        /// seeds each Agent built while reading the agent list. useLicenseCodes defaults to false,
        /// and in that mode the enforcement and agent checks read the local license even for an
        /// online ID.
        /// </summary>
        internal AbstractSecurity(ILicenseDataProvider licenseDataProvider, IAgentNameProvider agentNameProvider, IOemValidAgentChecker oemValidAgentChecker, ILicensorService client, bool useLicenseCodes = false)
        {
            Logger.MethodStart("AbstractSecurity::AbstractSecurity", licenseDataProvider, agentNameProvider, oemValidAgentChecker);

            _client = client;
            _licenseReader = null;
            _useLicenseCodes = useLicenseCodes;
            // The factory is given the same useLicenseCodes flag, so the reader and this class
            // work in the same mode.
            _licenseReader = LicenseReaderFactory.GetLicenseReader(licenseDataProvider, agentNameProvider, oemValidAgentChecker, useLicenseCodes);
            _licenseString = licenseDataProvider.LicenseString;
            _agentLetters = agentNameProvider.AgentLetters;
            OemValidAgentChecker = oemValidAgentChecker;

            Logger.MethodEnd("AbstractSecurity::AbstractSecurity");
        }

        /// <summary>
        /// The finalizer passes false, so it only marks the object disposed and leaves the reader
        /// alone; other managed objects may already have been finalized when it runs.
        /// </summary>
        ~AbstractSecurity()
        {
            Dispose(false);
        }

        /// <summary>
        /// After the first call, _disposed makes later calls do nothing. Only the explicit path
        /// (disposing true) disposes and drops the reader, but both paths set _disposed, so
        /// ThrowIfDisposed rejects any later use.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            Logger.MethodStart("AbstractSecurity::Dispose(bool)", disposing);
            if (_disposed == false)
            {
                if (disposing && _licenseReader != null)
                {
                    _licenseReader.Dispose();
                    _licenseReader = null;
                }

                _disposed = true;
            }
            Logger.MethodEnd("AbstractSecurity::Dispose(bool)");
        }

        #region    Local license reader
        /// <summary>
        /// Gets the underlying license reader.
        /// </summary>
        protected ILicenseReader LocalLicenseReader
        {
            // Returns the field built in the constructor even when a subclass overrides
            // LicenseReader to point at another reader; GetVersionCompatibility reads local
            // version data through it.
            get
            {
                ThrowIfDisposed();
                return _licenseReader;
            }
        }
        #endregion
        #region    Piece out the local values in one place
        /// <summary>
        /// Gets a value indicating whether the local license has active server enforcements.
        /// </summary>
        protected bool IsStaticServerEnforcementActive
        {
            // Each of these four properties tests one flag of the enforcement value. The value is
            // cached by GetEnforcements, so only the first read may go to the license or the
            // server.
            get
            {
                Logger.MethodStart("AbstractSecurity::IsStaticServerEnforcementActive");
                ThrowIfDisposed();
                var returnValue = IsEnforced(Enforcements.ExchangeServer);
                Logger.MethodEnd("AbstractSecurity::IsStaticServerEnforcementActive", returnValue);
                return returnValue;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the local license has active database enforcements.
        /// </summary>
        protected bool IsStaticDatabaseEnforcementActive
        {
            get
            {
                Logger.MethodStart("AbstractSecurity::IsStaticDatabaseEnforcementActive");
                ThrowIfDisposed();
                var returnValue = IsEnforced(Enforcements.SharePointDatabase);
                Logger.MethodEnd("AbstractSecurity::IsStaticDatabaseEnforcementActive", returnValue);
                return returnValue;
            }
        }

        /// <summary>
        /// Gets a value indicating whether quota server enforcement is active.
        /// </summary>
        protected bool IsQuotaServerEnforcementActive
        {
            get
            {
                Logger.MethodStart("AbstractSecurity::IsQuotaServerEnforcementActive");
                ThrowIfDisposed();
                var returnValue = IsEnforced(Enforcements.QuotaExchangeServer);
                Logger.MethodEnd("AbstractSecurity::IsQuotaServerEnforcementActive", returnValue);
                return returnValue;
            }
        }

        /// <summary>
        /// Gets a value indicating whether quota database enforcement is active.
        /// </summary>
        protected bool IsQuotaDatabaseEnforcementActive
        {
            get
            {
                Logger.MethodStart("AbstractSecurity::IsQuotaDatabaseEnforcementActive");
                ThrowIfDisposed();
                var returnValue = IsEnforced(Enforcements.QuotaSharePointDatabase);
                Logger.MethodEnd("AbstractSecurity::IsQuotaDatabaseEnforcementActive", returnValue);
                return returnValue;
            }
        }
        #endregion
        #region    Other local checks

        /// <summary>
        /// Reports a clock that appears to have been moved back: true when the time now is earlier
        /// than the install time or the last run time, with a separate error log for each. Example:
        /// last run at 12:00 and clock now at 11:00 gives true from the last-run test alone. Both
        /// inputs are compared with DateTime.Now, so they are read as local times. The object's
        /// disposal state is not checked.
        /// </summary>
        public bool HasSystemClockBeenAltered(DateTime installTime, DateTime lastRunTime)
        {
            Logger.MethodStart("AbstractSecurity::HasSystemClockBeenAltered");

            var returnCode = false;
            var currentTime = DateTime.Now;

            if (currentTime < installTime || currentTime < lastRunTime)
            {
                if (currentTime < installTime)
                {
                    Logger.Write(
                        string.Format("{0} - Failure:currentTime < installTime", "AbstractSecurity::HasSystemClockBeenAltered"),
                        TraceLevel.Error);
                    returnCode = true;
                }

                if (currentTime < lastRunTime)
                {
                    Logger.Write(
                        string.Format("{0} - Failure:currentTime < lastRunTime", "AbstractSecurity::HasSystemClockBeenAltered"),
                        TraceLevel.Error);
                    returnCode = true;
                }
            }

            return returnCode;
        }

        #endregion
        /// <summary>
        /// Throws if this object has already been disposed.
        /// </summary>
        private void ThrowIfDisposed()
        {
            // Called at the top of most public members, so use after Dispose fails at once with
            // ObjectDisposedException rather than later on a null reader.
            if (_disposed)
            {
                Logger.Write("attempted to use disposed AbstractSecurity object");
                throw new ObjectDisposedException("AbstractSecurity");
            }
        }

        /// <summary>
        /// Compares a packed GUID against a packed GUID string to see if
        /// they have are the same.
        /// </summary>
        /// <param name="guidString">The GUID string.</param>
        /// <param name="guidToCheck">The GUID to check against the string.</param>
        /// <returns>True if the guid string and the guid are the same, false otherwise.</returns>
        private static bool GuidMatches(string guidString, Guid guidToCheck)
        {
            // Parses the license's GUID string and tests it for equality. Guid accepts several
            // text forms, with or without hyphens and braces, so the stored format need not match
            // the caller's. A string that does not parse is logged and counts as no match.
            Logger.MethodStart("AbstractSecurity.GuidMatches", guidString, guidToCheck);
            var bReturn = false;
            try
            {
                var SharePointGuid = new Guid(guidString);
                bReturn = SharePointGuid.CompareTo(guidToCheck) == 0;
            }
            catch (FormatException e)
            {
                Logger.Write("threw converting string to guid: " + e.Message);
            }
            Logger.MethodEnd("AbstractSecurity.GuidMatches", bReturn);
            return bReturn;
        }

        /// <summary>
        /// Gets the security licence status based on the local license data.
        /// </summary>
        /// <value>A value indicating the security status.</value>
        private SecurityStatus LocalStatus
        {
            get
            {
                // Maps the provider state onto the status enum. Unknown and not-accessible files
                // look the same to callers, read errors become checksum failures, and content or
                // version-compatibility failures become a bad license. Any state not listed falls
                // back to Fail with a warning. The field is read directly, so callers must check
                // disposal first, as Status and ErrorMessageWithCode do.
                switch (_licenseReader.LicenseDataProvider.Status)
                {
                    case LicenseDataProviderState.NotAccessible:
                    case LicenseDataProviderState.Unknown:
                        return SecurityStatus.LocalLicenseNotAccessible;
                    case LicenseDataProviderState.ReadError:
                        return SecurityStatus.LocalLicenseChecksumFail;
                    case LicenseDataProviderState.ContentFail:
                    case LicenseDataProviderState.VersionCompatibilityFail:
                        return SecurityStatus.LocalLicenseBad;
                    case LicenseDataProviderState.Healthy:
                        return SecurityStatus.Healthy;
                    default:
                        Logger.Write("AbstractSecurity::LocalStatus - status requested when status unknown", TraceLevel.Warning);
                        return SecurityStatus.Fail;
                }
            }
        }

        /// <summary>
        /// Derives the GUID that is sent to the server for a database. The license salt is encoded
        /// as UTF-16 (Encoding.Unicode) and used as the HMAC-SHA1 key, and the first 16 of the 20
        /// hash bytes become the new GUID. The same ID and salt always give the same result, so the
        /// server can recognise a database across calls without being sent its real ID.
        /// </summary>
        private Guid HashGuid(Guid databaseId)
        {
            var salt = Encoding.Unicode.GetBytes(LicenseReader.GetSaltForGuidHash());
            var guidHash = new GuidHash();
            return guidHash.HashGuid(salt, databaseId);
        }

        private List<Guid> HashGuids(List<Guid> guids)
        {
            // A null list throws ArgumentException; an empty list gives an empty result.
            if (guids == null)
            {
                throw new ArgumentException("List of guids to hash cannot be empty!");
            }

            var hashedGuids = new List<Guid>();
            // Entries are hashed in order, so each output GUID sits at the same index as its
            // input.
            guids.ForEach(x => hashedGuids.Add(HashGuid(x)));
            return hashedGuids;
        }

        /// <summary>
        /// Returns the enforcement flags, reading them only while the cache still holds None. A
        /// computed result of None is stored as None, which is the same as "not yet read", so a
        /// license with no enforcements repeats the read on every call.
        /// </summary>
        private Enforcements GetEnforcements()
        {
            Logger.MethodStart("AbstractSecurity::GetEnforcements");

            var returnCode = Enforcements.None;
            if (enforcementsCache != Enforcements.None)
            {
                Logger.MethodEnd("AbstractSecurity::GetEnforcements");
                return enforcementsCache;
            }

            // Because && binds tighter than ||, the local license value is used when license codes
            // are off, or when the ID is readable and the license is local. Otherwise the flags
            // come from the server for a non-blank ID, and a blank ID leaves the result at None.
            if (
                    LicenseReader.GetLicenseId(out var licenseId, out var isOnlineLicense)
                    && !isOnlineLicense || !_useLicenseCodes
                    )
            {
                returnCode = LicenseReader.LicenseDataProvider.Enforcement;
            }
            else
            {
                if (!string.IsNullOrEmpty(licenseId.Trim()))
                {
                    returnCode = GetOnlineEnforcements(licenseId);
                }
            }

            // The cache is written even for None, but GetEnforcements only returns a cached value
            // when it is not None.
            enforcementsCache = returnCode;
            Logger.MethodEnd("AbstractSecurity::GetEnforcements");

            return returnCode;
        }

        /// <summary>
        /// Asks the online service for the enforcement flags of licenseId and turns the integer it
        /// returns into the Enforcements value.
        /// </summary>
        private Enforcements GetOnlineEnforcements(string licenseId)
        {
            Logger.MethodStart("AbstractSecurity::GetOnlineEnforcements");

            // The result starts at FlagsMask. A Pass with a value replaces it with the server's
            // flags, and a missing value gives None. A non-Pass code that still carries a value
            // keeps FlagsMask.
            var enforcements = Enforcements.FlagsMask;

            var onlineLicenseService = new OnlineLicenseService(_client);
            if (onlineLicenseService.TryGetEnforcementsInformation(licenseId, out int? enforcementsInt) == ClientErrorCode.Pass &&
                enforcementsInt != null)
            {
                enforcements = (Enforcements)enforcementsInt.Value;
            }
            else if (!enforcementsInt.HasValue)
            {
                enforcements = Enforcements.None;
            }

            Logger.MethodEnd("AbstractSecurity::GetOnlineEnforcements");

            return enforcements;
        }

        #region ISecurity Implementation

        /// <summary>
        /// Underlying license reader for this instance. Note that this will return a different license
        /// reader than the reader used if we are doing local-only validation.
        /// </summary>
        public virtual ILicenseReader LicenseReader
        {
            // Subclasses may override this to substitute another reader. CheckAgentKey with
            // forceLocal set, IsLocalLicenseAbleToBeQueried, IsClsEnabled and LocalLicenseReader
            // read the field instead, so they bypass an override.
            get
            {
                ThrowIfDisposed();
                return _licenseReader;
            }
        }

        /// <summary>
        /// A value indicating whether or not the local license reader is able to acquire license data.
        /// </summary>
        public bool IsLocalLicenseAbleToBeQueried
        {
            // Reports the health of the data provider of the reader built in the constructor, not
            // that of any overriding reader.
            get
            {
                ThrowIfDisposed();
                return _licenseReader.LicenseDataProvider.IsHealthy;
            }
        }

        public bool IsClsEnabled
        {
            // A failed read of the flag counts as disabled; otherwise the reader's flag is
            // returned. The finally block logs the value on both paths.
            get
            {
                Logger.MethodStart("AbstractSecurity::IsClsEnabled");
                ThrowIfDisposed();
                var returnValue = false;
                try
                {
                    if (!_licenseReader.IsClsEnabled(out var clsEnabled))
                    {
                        return false;
                    }

                    returnValue = clsEnabled;
                    return returnValue;
                }
                finally
                {
                    Logger.MethodEnd("AbstractSecurity::IsClsEnabled", returnValue);
                }
            }
        }

        /// <summary>
        /// Returns the stored edition text up to its first space, and an empty string when there is
        /// no space. Example: "Enterprise (Site)" gives "Enterprise", while "Enterprise" alone
        /// gives "".
        /// </summary>
        public string GetProductEdition()
        {
            Logger.MethodStart("AbstractSecurity::GetProductEdition");
            ThrowIfDisposed();

            var edition = LicenseReader.LicenseDataProvider.GetValue("Edition", "", true, false);

            var parenIndex = edition.IndexOf(' ');
            if (parenIndex != -1)
            {
                edition = edition.Substring(0, parenIndex);
            }
            else
            {
                edition = "";
            }

            Logger.MethodEnd("AbstractSecurity::GetProductEdition", edition);
            return edition;
        }


        public ClientErrorCode GetVersionCompatibility(out ReadOnlyCollection<string> versionCompatibility)
        {
            Logger.MethodStart("AbstractSecurity.GetVersionCompatibility");
            ThrowIfDisposed();

            var result = ClientErrorCode.Fail;
            versionCompatibility = null;

            try
            {
                // An online license asks the server for the compatibility list and returns the
                // server's code. Otherwise the list comes from the provider of the
                // constructor-built reader. Any exception thrown on either path is logged and
                // gives Fail.
                if (LicenseReader.GetLicenseId(out var licenseId, out var isLicenseOnline) && isLicenseOnline)
                {
                    var onlineLicenseService = new OnlineLicenseService(_client);
                    result = onlineLicenseService.GetVersionCompatibility(licenseId, out versionCompatibility);
                }
                else
                {
                    versionCompatibility = LocalLicenseReader.LicenseDataProvider.VersionCompatibility;
                }
            }
            catch (Exception ex)
            {
                Logger.Write(ex.Message, TraceLevel.Error);
                return ClientErrorCode.Fail;
            }
            finally
            {
                Logger.MethodEnd("AbstractSecurity.GetVersionCompatibility");
            }

            return result;
        }

        /// <summary>
        /// Reports the mailbox limit and whether it is enforced, along with the kind of enforcement
        /// that supplied it. When the license ID cannot be read, the result is None with a limit of
        /// 0 and enforced false.
        /// </summary>
        public MailboxEnforcementType GetMailboxLimit(out int mailboxLimit, out bool enforced)
        {
            Logger.MethodStart("AbstractSecurity::GetMailboxLimit");
            ThrowIfDisposed();
            var mailboxEnforcementType = MailboxEnforcementType.None;
            mailboxLimit = 0;
            enforced = false;
            if (LicenseReader.GetLicenseId(out var licenseId, out var isLicenseOnline))
            {
                if (isLicenseOnline)
                {
                    // An empty list is passed, so nothing is hashed or checked and the call only
                    // reads the limit and the activation flag from the server.
                    if (CheckOnlineMailboxLimit(new List<Guid>(), 
                        out var online, 
                        out var onlineMailboxLimit, 
                        out _, 
                        out _) == ClientErrorCode.Pass)
                    {
                        if (online)
                        {
                            mailboxLimit = onlineMailboxLimit;
                            enforced = true;
                        }

                        // A Pass gives OnlineMailboxEnforcement even when enforcement is not
                        // activated, and in that case the limit stays 0 and enforced stays false.
                        mailboxEnforcementType = MailboxEnforcementType.OnlineMailboxEnforcement;
                    }
                }
                else
                {
                    // The reader fills mailboxLimit and enforced directly, and the type becomes
                    // LocalMailboxEnforcement only when that read succeeds.
                    if (LicenseReader.GetExchangeMailboxLimit(out mailboxLimit, out enforced))
                    {
                        mailboxEnforcementType = MailboxEnforcementType.LocalMailboxEnforcement;
                    }
                }
            }
            Logger.MethodEnd("AbstractSecurity::GetMailboxLimit", mailboxEnforcementType);
            return mailboxEnforcementType;
        }

        /// <summary>
        /// Pass means an online license. Fail means a readable local license, and
        /// InvalidLicenseFile means the license ID could not be read. 'enforced' mirrors the
        /// online flag.
        /// </summary>
        public ClientErrorCode CheckIfLicenseIsOnline(out bool enforced)
        {
            Logger.MethodStart("AbstractSecurity::CheckIfLicenseIsOnline");
            ThrowIfDisposed();

            var returnCode = ClientErrorCode.InvalidLicenseFile;
            enforced = false;

            if (LicenseReader.GetLicenseId(out var licenseId, out var isLicenseOnline))
            {
                enforced = isLicenseOnline;

                if (isLicenseOnline)
                {
                    returnCode = ClientErrorCode.Pass;
                }
                else
                {
                    returnCode = ClientErrorCode.Fail;
                }
            }
            else
            {
                returnCode = ClientErrorCode.InvalidLicenseFile;
            }
         
            Logger.MethodEnd("AbstractSecurity::CheckIfLicenseIsOnline", returnCode);
            return returnCode;
        }

        /// <summary>
        /// An unreadable ID gives Fail with a null count. An online license returns the server's
        /// count and code; a local one returns the reader's count with Pass or Fail. The finally
        /// block logs on every return path.
        /// </summary>
        public ClientErrorCode GetLicensedSqlInstanceCount(out int? licensedSqlInstances)
        {
            Logger.MethodStart("AbstractSecurity::GetLicensedSqlInstances");
            ThrowIfDisposed();
            licensedSqlInstances = null;

            try
            {
                if (!LicenseReader.GetLicenseId(out var licenseId, out var isLicenseOnline))
                {
                    return ClientErrorCode.Fail;
                }

                if (isLicenseOnline)
                {
                    var onlineLicenseService = new OnlineLicenseService(_client);
                    return onlineLicenseService.TryGetLicensedSqlInstanceCount(licenseId, out licensedSqlInstances);
                }

                return LicenseReader.GetLicensedSqlInstanceCount(out licensedSqlInstances) ?
                    ClientErrorCode.Pass :
                    ClientErrorCode.Fail;
            }
            finally
            {
                Logger.MethodEnd("AbstractSecurity::GetLicensedSqlInstances");
            }
        }

        /// <summary>
        /// Reports the SharePoint terabyte limit and how it is enforced. When the license ID cannot
        /// be read, the result is None with a limit of 0 and enforced false.
        /// </summary>
        public TerabyteEnforcementType GetTerabyteLimit(out decimal terabyteLimit, out bool enforced)
        {
            Logger.MethodStart("AbstractSecurity::GetTerabyteLimit");
            ThrowIfDisposed();
            var terabyteEnforcementType = TerabyteEnforcementType.None;
            terabyteLimit = 0;
            enforced = false;
            if (LicenseReader.GetLicenseId(out var licenseId, out var isLicenseOnline))
            {
                if (isLicenseOnline)
                {
                    // Only the total capacity is looked at; the used and remaining figures are
                    // discarded.
                    var returnCode = GetOnlineTerabyteEnforcementInformation(out var totalCapacity, out _, out _);
                    if (returnCode == ClientErrorCode.Pass && totalCapacity != null)
                    {
                        terabyteLimit = 0;
                        // For an online license the limit is reported as 0, and enforced comes
                        // from the Terabyte enforcement flag. The type is
                        // OnlineTerabyteEnforcement only when the server returned a total
                        // capacity.
                        enforced = IsEnforced(Enforcements.Terabyte);
                        terabyteEnforcementType = TerabyteEnforcementType.OnlineTerabyteEnforcement;
                    }

                    if (returnCode == ClientErrorCode.OnlineLicenseNoCommunication)
                    {
                        enforced = true;
                    }
                }
                else if (LicenseReader.GetSharePointTerabyteLimit(out terabyteLimit, out enforced))
                {
                    // The reader has already filled terabyteLimit and enforced; the type becomes
                    // LocalTerabyteEnforcement only when the limit is enforced.
                    if (enforced)
                    {
                        terabyteEnforcementType = TerabyteEnforcementType.LocalTerabyteEnforcement;
                    }
                }
            }
            Logger.MethodEnd("AbstractSecurity::GetTerabyteLimit");
            return terabyteEnforcementType;
        }

        /// <summary>
        /// Only online licenses have data here. Any other case gives Fail with 0 days, null
        /// dates and not unlimited.
        /// </summary>
        public ClientErrorCode GetOnlineExpirationInfo(out double daysRemaining, out DateTime? startDate,
            out DateTime? expirationDate, out bool isLicenseUnlimited)
        {
            Logger.MethodStart("AbstractSecurity.GetDaysRemainingOnline");
            ThrowIfDisposed();
            daysRemaining = 0d;
            isLicenseUnlimited = false;
            startDate = null;
            expirationDate = null;

            try
            {
                if (LicenseReader.GetLicenseId(out var licenseId, out var isLicenseOnline))
                {
                    if (isLicenseOnline)
                    {
                        var onlineLicenseService = new OnlineLicenseService(_client);
                        var returnCode = onlineLicenseService.TryGetOnlinePeriodEnforcementInformation(licenseId,
                            out double? remaining, out startDate, out expirationDate, out isLicenseUnlimited);
                        // A missing remaining-days value becomes 0. The start date, expiration
                        // date and unlimited flag are passed through exactly as the service set
                        // them.
                        daysRemaining = remaining ?? 0d;
                        return returnCode;
                    }

                    Logger.Write(string.Format("{0} - LicenseId not found in license file.", "AbstractSecurity.GetDaysRemainingOnline"), TraceLevel.Error);
                }
                else
                {
                    Logger.Write(string.Format("{0} - Error reading LicenseId from license file.", "AbstractSecurity.GetDaysRemainingOnline"), TraceLevel.Error);
                }

                return ClientErrorCode.Fail;
            }
            finally
            {
                Logger.MethodEnd("AbstractSecurity.GetDaysRemainingOnline");
            }
        }

        /// <summary>
        /// -1, -1.0 and an empty string are the "unknown" values, used on error and for any field
        /// the server leaves empty. A local license throws inside the try and so comes back as
        /// Fail.
        /// </summary>
        public ClientErrorCode GetGracePeriodFullInformation(out int gracePeriodLength, out double remainingGracePeriod,
            out string startDateString)
        {
            Logger.MethodStart("AbstractSecurity.GetGracePeriodStatus");

            var returnCode = ClientErrorCode.Fail;
            gracePeriodLength = -1;
            remainingGracePeriod = -1.0;
            startDateString = string.Empty;
            // The outputs are given their defaults before the disposal check. The check sits
            // outside the try, so ObjectDisposedException reaches the caller rather than being
            // turned into Fail.
            ThrowIfDisposed();

            try
            {
                if (LicenseReader.GetLicenseId(out var licenseId, out var isLicenseOnline))
                {
                    if (isLicenseOnline)
                    {
                        var onlineLicenseService = new OnlineLicenseService(_client);
                        returnCode = onlineLicenseService.TryGetOnlineGracePeriodInformation(licenseId,
                            out int? length, out double? remaining, out DateTime? startDate);
                        // Each field falls back on its own. A Fail code or a missing value gives
                        // the unknown value for that field only, so a partial answer can still
                        // pass the other fields through. The start date uses the current culture's
                        // short date format.
                        gracePeriodLength = returnCode == ClientErrorCode.Fail || !length.HasValue
                            ? -1
                            : length.Value;
                        remainingGracePeriod =
                            returnCode == ClientErrorCode.Fail || !remaining.HasValue ? -1.0 : remaining.Value;
                        startDateString = returnCode == ClientErrorCode.Fail || !startDate.HasValue
                            ? string.Empty
                            : startDate.Value.ToShortDateString();
                    }
                    else
                    {
                        throw new LicensingException(string.Format("{0} - LicenseId not found in license file.", "AbstractSecurity.GetGracePeriodStatus"));
                    }
                }
                else
                {
                    throw new LicensingException(string.Format("{0} - Error reading LicenseId from license file.", "AbstractSecurity.GetGracePeriodStatus"));
                }
            }
            catch (Exception exc)
            {
                Logger.Write(exc.Message, TraceLevel.Error);
                returnCode = ClientErrorCode.Fail;
            }
            finally
            {
                Logger.MethodEnd("AbstractSecurity.GetGracePeriodStatus");
            }

            return returnCode;
        }

        /// <summary>
        /// Returns the current status of the security manager. Status may be invalid license, valid license with existing expiry or grace deadline, or valid license with expired grace deadline.
        /// </summary>
        public virtual SecurityStatus Status
        {
            get
            {
                // The base status comes from the local license data alone; subclasses may override
                // this to report other states.
                ThrowIfDisposed();

                return LocalStatus;
            }
        }

        /// <summary>
        /// Property gets the error message from a bad license status, including the license code
        /// </summary>
        public virtual string ErrorMessageWithCode
        {
            get
            {
                ThrowIfDisposed();
                // Each bad status formats a tokenised message, with a tokenised error code as its
                // first argument. Healthy, and any other status including Fail, return an empty
                // string with a warning.
                switch (LocalStatus)
                {
                    case SecurityStatus.LocalLicenseNotAccessible:
                        return string.Format(CultureInfo.CurrentCulture,
                            Expander.ExpandTokenisedString(TokenisedStrings.STR_ERR_LIC_FILE_NOT_ACCESSIBLE),
                            Expander.ExpandTokenisedString(TokenisedStrings.STR_ERR_LIC_CODE_FILE_NOT_FOUND));
                    case SecurityStatus.LocalLicenseChecksumFail:
                        return string.Format(CultureInfo.CurrentCulture,
                            Expander.ExpandTokenisedString(TokenisedStrings.STR_ERR_LIC_INVALID),
                            Expander.ExpandTokenisedString(TokenisedStrings.STR_ERR_LIC_CODE_INVALID_CHECKSUM));
                    case SecurityStatus.LocalLicenseBad:
                        return string.Format(CultureInfo.CurrentCulture,
                            Expander.ExpandTokenisedString(TokenisedStrings.STR_ERR_LIC_INVALID),
                            Expander.ExpandTokenisedString(TokenisedStrings.STR_ERR_LIC_CODE_FILE_IS_BAD));
                    case SecurityStatus.Healthy:
                        Logger.Write("AbstractSecurity::ErrorMessageWithCode message requested when status healthy", TraceLevel.Warning);
                        return "";
                    default:
                        Logger.Write("AbstractSecurity::ErrorMessageWithCode - ErrorMessageWithCode message requested when status unknown", TraceLevel.Warning);
                        return "";
                }
            }
        }

        /// <summary>
        /// Given a key, return the Agent name.
        /// </summary>
        /// <param name="agentKey">The specified key.</param>
        /// <param name="agentName">The specified agent name.</param>
        public bool GetAgentNameByKey(PowerControlsAgent agentKey, out string agentName)
        {
            // Passes the key to the current reader and returns its result and name unchanged; this
            // method only adds the disposal check and logging.
            Logger.MethodStart("AbstractSecurity::GetAgentNameByKey", agentKey);
            ThrowIfDisposed();
            agentName = "";
            try
            {
                return LicenseReader.GetAgentNameByKey(agentKey, out agentName);
            }
            finally
            {
                Logger.MethodEnd("AbstractSecurity::GetAgentNameByKey");
            }
        }

        /// <summary>
        /// Queries the license to test if the agent key is present.
        /// </summary>
        /// <param name="agentId">The specified agent key.</param>
        /// <param name="forceLocal">Forces the check to use the local license reader even when the license is online.</param>
        public bool CheckAgentKey(PowerControlsAgent agentId, bool forceLocal)
        {
            // Tests whether an agent is licensed, either from the license's agent list or from the
            // activation mask on the server.
            Logger.MethodStart("AbstractSecurity::CheckAgentKey", agentId);
            ThrowIfDisposed();
            var returnCode = false;
            try
            {
                // forceLocal picks the reader built in the constructor, which bypasses any
                // subclass override of LicenseReader.
                var reader = forceLocal ? _licenseReader : LicenseReader;
                var isLicenseOnline = false;
                string licenseId;
                // The local check runs when license codes are off, or when the ID is readable and
                // the license is local. Otherwise the server is asked for a non-blank ID, and a
                // blank ID leaves the result false.
                if ((reader.GetLicenseId(out licenseId, out isLicenseOnline) && !isLicenseOnline) || !_useLicenseCodes)
                {
                    returnCode = CheckAgentKeyForLocalLicense(agentId, reader);
                }
                else if (!string.IsNullOrEmpty(licenseId.Trim()))
                {
                    var onlineLicenseService = new OnlineLicenseService(_client);
                    int? activatedAgents;
                    activatedAgents = null;
                    var returnValue = onlineLicenseService.TryGetAgentsInformationFromLas(licenseId, out activatedAgents);
                    if (returnValue == ClientErrorCode.Pass && activatedAgents.HasValue)
                    {
                        // The server's activation value is a bit mask, and the agent is licensed
                        // when its own bit overlaps it. Example: if the agent's numeric value were
                        // 4 and the mask 5 (binary 101), 4 & 5 = 4 gives true; a mask of 3 gives 0
                        // and false.
                        returnCode = (new AgentNameProvider().GetNumericRepresentationForAgentID(agentId) & activatedAgents.Value) != 0;
                    }
                    else
                    {
                        Logger.Write(string.Format("Failed to retrieve list of agents from LAS: {0}",
                                returnValue.ToString()),
                            TraceLevel.Error);
                        returnCode = false;
                    }
                }
            }
            finally
            {
                Logger.MethodEnd("AbstractSecurity::CheckAgentKey", returnCode);
            }
            return returnCode;
        }

        /// <summary>
        /// Checks the agent key against the given local license reader.
        /// </summary>
        /// <param name="agentId">The specified agent key.</param>
        /// <param name="licenseReader">The license reader to check against.</param>
        private bool CheckAgentKeyForLocalLicense(PowerControlsAgent agentId, ILicenseReader licenseReader)
        {
            // A null reader gives false. In license-code mode, a healthy provider lets the reader
            // decide; an unhealthy one logs the agent name and gives false.
            Logger.MethodStart("AbstractSecurity:CheckAgentKeyForLocal", agentId);
            if (licenseReader == null)
            {
                Logger.Write("Empty license reader", TraceLevel.Error);
                return false;
            }

            var returnValue = false;
            if (_useLicenseCodes)
            {
                if (licenseReader.LicenseDataProvider.IsHealthy)
                {
                    returnValue = LicenseReader.CheckAgentKey(agentId);
                }
                else
                {
                    var agentName = string.Empty;
                    try
                    {
                        LicenseReader.GetAgentNameByKey(agentId, out agentName);
                    }
                    finally
                    {
                        Logger.Write(string.Format("Failed to check agent {0}, because of a problem with the license key.", agentName),
                            TraceLevel.Error);
                        returnValue = false;
                    }
                }
            }
            else
            {
                ReadOnlyCollection<string> listOfAgents;
                // Without license codes, the agent is present when any name in the license's agent
                // list builds an Agent whose ID equals agentId.
                if (!licenseReader.GetListOfAgents(out listOfAgents))
                {
                    Logger.Write("Failed to retrieve list of agents.", TraceLevel.Error);
                    returnValue = false;
                }
                // The whole list is scanned; a name that does not build an Agent is skipped rather
                // than failing the check.
                foreach (var agentName in listOfAgents)
                {
                    bool initialised;
                    // _agentLetters, taken from the name provider at construction, is what lets
                    // Agent turn a listed name into an ID.
                    var agent = new Agent(agentName, _agentLetters, out initialised);
                    if (initialised && agent.AgentID == agentId)
                    {
                        returnValue = true;
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Returns the names and status of the PCEX agents as reported by the reader.
        /// </summary>
        public ReadOnlyCollection<string> GetPcexAgentsDetails()
        {
            Logger.MethodStart("AbstractSecurity:GetPcexAgentsDetails");
            ThrowIfDisposed();

            var isOnlineLicense = false;
            var licenseId = string.Empty;
            ReadOnlyCollection<string> agentDetails = null;
            // GetLicenseId is only called in license-code mode, because && stops at a false
            // _useLicenseCodes.
            if (_useLicenseCodes && LicenseReader.GetLicenseId(out licenseId, out isOnlineLicense) && isOnlineLicense)
            {
                // The cache is dropped first, so the first status lookup made by the reader
                // reloads activation states from the server instead of reusing old ones.
                if (agentsCache != null)
                {
                    agentsCache.Clear();
                    agentsCache = null;
                }

                // CheckAgentKeyWithCache is handed to the reader as the status callback, so
                // lookups for many agents cost one server call.
                agentDetails = LicenseReader.GetPcexAgentNamesAndStatus(CheckAgentKeyWithCache);
            }
            else
            {
                // Local licenses and non-code mode pass no callback.
                agentDetails = LicenseReader.GetPcexAgentNamesAndStatus(null);
            }

            Logger.MethodEnd("AbstractSecurity:GetPcexAgentsDetails");
            return agentDetails;
        }

        /// <summary>
        /// Loads the cache on first use or when forced, then looks up the agent by its numeric ID.
        /// An agent absent from the cache counts as not enabled.
        /// </summary>
        private bool CheckAgentKeyWithCache(PowerControlsAgent agentId, bool forceReadFromDB)
        {
            Logger.MethodStart("AbstractSecurity:CheckAgentKeyWithCache", agentId, forceReadFromDB);
            var isEnabled = false;

            if ((agentsCache == null) || forceReadFromDB)
            {
                ReadAgentsFromLasAndFillCacheDictionary();
            }

            if (agentsCache.ContainsKey((int)agentId))
            {
                isEnabled = agentsCache[(int)agentId];
            }

            Logger.MethodEnd("AbstractSecurity:CheckAgentKeyWithCache");
            return isEnabled;
        }

        /// <summary>
        /// Fills the agent cache with the activation state of each known agent, using the mask
        /// returned by the server.
        /// </summary>
        private void ReadAgentsFromLasAndFillCacheDictionary()
        {
            Logger.MethodStart("AbstractSecurity:ReadAgentsFromLasAndFillCacheDictionary");
            var onlineLicenseService = new OnlineLicenseService(_client);
            int? activatedAgents;
            activatedAgents = null;
            var licenseId = string.Empty;
            var isOnlineLicense = false;
            // The cache is replaced by a new empty dictionary before anything is read. After a
            // failed read it is therefore empty but not null, and later lookups return false
            // without retrying until a forced read or GetPcexAgentsDetails clears it.
            agentsCache = new Dictionary<int, bool>();
            // The server is asked only when the provider is healthy and the ID is readable and
            // online; otherwise a warning is logged and the cache stays empty.
            if (LicenseReader.LicenseDataProvider.IsHealthy
                && LicenseReader.GetLicenseId(out licenseId, out isOnlineLicense)
                && isOnlineLicense)
            {
                var returnValue = onlineLicenseService.TryGetAgentsInformationFromLas(licenseId, out activatedAgents);
                if (returnValue == ClientErrorCode.Pass && activatedAgents.HasValue)
                {
                    var agentProvider = new AgentNameProvider();
                    // Altiris is added ahead of the reader's PCEX agents, so it gets a cached
                    // state too.
                    List<AgentInfo> agentList = new List<AgentInfo>
                    {
                        new AgentInfo(agentProvider.GetAgentName(PowerControlsAgent.Altiris),
                            PowerControlsAgent.Altiris)
                    };
                    agentList.AddRange(LicenseReader.GetPcexAgents());

                    foreach (var agent in agentList)
                    {
                        // An agent is active when its numeric bit overlaps the server's mask, the
                        // same test that CheckAgentKey uses.
                        var agentActivated =
                            (agentProvider.GetNumericRepresentationForAgentID(agent.AgentID) & activatedAgents.Value) !=
                            0;

                        // Dictionary.Add throws on a repeated key, so the combined agent list must
                        // not contain the same agent ID twice.
                        agentsCache.Add((int)agent.AgentID, agentActivated);
                    }
                }
                else
                {
                    Logger.Write("Reading agents from LAS failed or there were no agents entry", TraceLevel.Warning);
                    return;
                }
            }
            else
            {
                Logger.Write("License reader is not healthy or the license is not online type", TraceLevel.Warning);
            }
        }

        /// <summary>
        /// Gets the Exchange server name permitted by the license.
        /// Compares a server name to see if we are allowed to use Valnenix
        /// Power Controls for it. This is an express check.
        /// </summary>
        /// <param name="serverName">The server name to check the license for.</param>
        public bool CheckExchangeServerName(string serverName)
        {
            // Grants the server when neither server enforcement is active. Otherwise it tries the
            // static list and then the quota check, and either one granting is enough. Example:
            // with only static enforcement active, a server missing from the license list is
            // denied. The enforcement properties read the cached flags, so the repeated property
            // calls cost no extra reads.
            Logger.MethodStart("AbstractSecurity::CheckExchangeServerName", serverName);
            ThrowIfDisposed();
            var returnCode = false;
            try
            {
                if (!IsStaticServerEnforcementActive && !IsQuotaServerEnforcementActive)
                {
                    // No server enforcements in effect, always return true.
                    Logger.Write("No static or quota server enforcement active - permission granted.", TraceLevel.Info);
                    returnCode = true;
                    return returnCode;
                }

                if (IsStaticServerEnforcementActive && CheckExchangeServerNameStatic(serverName))
                {
                    returnCode = true;
                    return returnCode;
                }

                if (IsQuotaServerEnforcementActive && CheckExchangeServerNameQuota(serverName))
                {
                    returnCode = true;
                    return returnCode;
                }

                Logger.Write("Permission denied.", TraceLevel.Info);
                return returnCode;
            }
            finally
            {
                Logger.MethodEnd("AbstractSecurity::CheckExchangeServerName", returnCode);
            }
        }

        /// <summary>
        /// Gets the SharePoint database name permitted by the license.
        /// Compares a database type to see if we are allowed to use Valnenix Power Controls for it.
        /// </summary>
        public bool CheckSharePointDatabase(string databaseName, Guid identifier)
        {
            // Follows the same order as CheckExchangeServerName. The static check compares
            // identifier unhashed against the license list, and the quota check receives it
            // unchanged.
            Logger.MethodStart("AbstractSecurity::CheckSharePointDatabase", databaseName, identifier);
            ThrowIfDisposed();
            var returnCode = false;
            try
            {
                if (!IsStaticDatabaseEnforcementActive && !IsQuotaDatabaseEnforcementActive)
                {
                    // No database enforcements in effect, always return true.
                    Logger.Write("No static or quota database enforcement active - permission granted.", TraceLevel.Info);
                    returnCode = true;
                    return returnCode;
                }

                if (IsStaticDatabaseEnforcementActive && CheckSharePointDatabaseStatic(databaseName, identifier))
                {
                    returnCode = true;
                    return returnCode;
                }

                if (IsQuotaDatabaseEnforcementActive && CheckSharePointDatabaseQuota(databaseName, identifier))
                {
                    returnCode = true;
                    return returnCode;
                }

                Logger.Write("Permission denied.", TraceLevel.Info);

                return returnCode;
            }
            finally
            {
                Logger.MethodEnd("AbstractSecurity::CheckSharePointDatabase", returnCode);
            }
        }

        /// <summary>
        /// Checks the online license activation.
        /// </summary>
        public ClientErrorCode CheckOnlineActivation()
        {
            // ActivationRequired is kept when the ID cannot be read or an exception is caught. A
            // local license gives Pass, and an online one returns the server's status for its ID.
            Logger.MethodStart("AbstractSecurity::CheckOnlineActivation");
            ThrowIfDisposed();
            var returnCode = ClientErrorCode.ActivationRequired;
            try
            {
                if (LicenseReader.GetLicenseId(out var licenseId, out var isOnlineLicense))
                {
                    if (isOnlineLicense)
                    {
                        var onlineLicenseService = new OnlineLicenseService(_client);
                        returnCode = onlineLicenseService.CheckStatus(licenseId);
                    }
                    else
                    {
                        returnCode = ClientErrorCode.Pass;
                    }
                }
            }
            catch (Exception exc)
            {
                Logger.Write(string.Format("{0} - Failed: {1}", "AbstractSecurity::CheckOnlineActivation", exc.Message),
                    TraceLevel.Error);
            }
            finally
            {
                Logger.MethodEnd("AbstractSecurity::CheckOnlineActivation", returnCode);
            }
            return returnCode;
        }

        /// <summary>
        /// Checks the state if online license for Exchange server
        /// </summary>
        public ClientErrorCode CheckOnlineMailboxLimit(List<Guid> mailboxIds,
            out bool isEnforcementActivated,
            out int maxMailboxesForLicense,
            out int currentUsedLicenses,
            out List<Guid> unlicensedMailboxIds)
        {
            Logger.MethodStart("AbstractSecurity.CheckOnlineMailboxLimit");
            ThrowIfDisposed();

            // These defaults are what the caller sees on Fail, including when the license is local
            // or the ID cannot be read, since those cases throw inside the try.
            maxMailboxesForLicense = 0;
            currentUsedLicenses = 0;
            isEnforcementActivated = false;
            unlicensedMailboxIds = null;

            try
            {
                if (LicenseReader.GetLicenseId(out var licenseId, out var isOnlineLicense))
                {
                    if (isOnlineLicense)
                    {
                        // Throws for a null list, which the catch below turns into Fail.
                        var hashedMailboxIds = HashGuids(mailboxIds);
                        var onlineLicenseService = new OnlineLicenseService(_client);

                        return onlineLicenseService.CheckOnlineMailboxLicenseStatus(licenseId, 
                                hashedMailboxIds,
                                out isEnforcementActivated,
                                out maxMailboxesForLicense, 
                                out currentUsedLicenses,
                                out unlicensedMailboxIds);
                    }
                    else
                    {
                        throw new LicensingException(
                            string.Format("{0} - LicenseId not found in license file.", "AbstractSecurity.CheckOnlineMailboxLimit"));
                    }
                }
                else
                {
                    throw new LicensingException(
                        string.Format("{0} - Error reading LicenseId from license file.", "AbstractSecurity.CheckOnlineMailboxLimit"));
                }
            }
            catch (Exception exc)
            {
                Logger.Write(exc.Message, TraceLevel.Error);
                return ClientErrorCode.Fail;
            }
            finally
            {
                Logger.MethodEnd("AbstractSecurity.CheckOnlineMailboxLimit");
            }
        }

        /// <summary>
        /// Registers mailboxes with license server.
        /// </summary>
        /// <param name="unlicensedMailboxIds">List of mailbox IDs.</param>
        /// <param name="maxMailboxesForLicense">Maximum number of mailboxes for user's license.</param>
        /// <param name="currentUsedLicenses">Number of already used licenses on other servers.</param>
        public ClientErrorCode RegisterOnlineMailboxes(List<Guid> unlicensedMailboxIds, out int maxMailboxesForLicense, out int currentUsedLicenses)
        {
            Logger.MethodStart("AbstractSecurity.RegisterOnlineMailboxes");
            ThrowIfDisposed();
            maxMailboxesForLicense = 0;
            currentUsedLicenses = 0;

            try
            {
                if (LicenseReader.GetLicenseId(out var licenseId, out var isOnlineLicense))
                {
                    if (isOnlineLicense)
                    {
                        var onlineLicenseService = new OnlineLicenseService(_client);
                        // The IDs are sent to the server as given, whereas CheckOnlineMailboxLimit
                        // hashes its IDs before sending. A local license or an unreadable ID
                        // throws inside the try and comes back as Fail with both counts at 0.
                        return onlineLicenseService.RegisterOnlineMailboxes(licenseId, 
                            unlicensedMailboxIds, 
                            out maxMailboxesForLicense,
                            out currentUsedLicenses);
                    }
                    else
                    {
                        throw new LicensingException(
                            string.Format("{0} - LicenseId not found in license file.", "AbstractSecurity.RegisterOnlineMailboxes"));
                    }
                }
                else
                {
                    throw new LicensingException(
                        string.Format("{0} - Error reading LicenseId from license file.", "AbstractSecurity.RegisterOnlineMailboxes"));
                }
            }
            catch (Exception exc)
            {
                Logger.Write(exc.Message, TraceLevel.Error);
                return ClientErrorCode.Fail;
            }
            finally
            {
                Logger.MethodEnd("AbstractSecurity.RegisterOnlineMailboxes");
            }
        }

        /// <summary>
        /// Online licenses only. A local license or an unreadable ID throws inside the try and
        /// comes back as Fail with an empty string.
        /// </summary>
        public ClientErrorCode GetGracePeriodStartDateAsString(out string startDateString)
        {
            Logger.MethodStart("AbstractSecurity.GetGracePeriodStartDateAsString");
            var returnCode = ClientErrorCode.Fail;
            startDateString = string.Empty;
            // The disposal check sits outside the try, so ObjectDisposedException reaches the
            // caller instead of becoming Fail.
            ThrowIfDisposed();

            try
            {
                if (LicenseReader.GetLicenseId(out var licenseId, out var isLicenseOnline))
                {
                    if (isLicenseOnline)
                    {
                        var onlineLicenseService = new OnlineLicenseService(_client);
                        returnCode = onlineLicenseService.GetGracePeriodStartDateAsString(licenseId, out startDateString);
                    }
                    else
                    {
                        throw new LicensingException(
                            string.Format("{0} - LicenseId not found in license file.", "AbstractSecurity.GetGracePeriodStartDateAsString"));
                    }
                }
                else
                {
                    throw new LicensingException(
                        string.Format("{0} - Error reading LicenseId from license file.", "AbstractSecurity.GetGracePeriodStartDateAsString"));
                }
            }
            catch (Exception exc)
            {
                Logger.Write(exc.Message, TraceLevel.Error);
                return ClientErrorCode.Fail;
            }
            finally
            {
                Logger.MethodEnd("AbstractSecurity.GetGracePeriodStartDateAsString");
            }

            return returnCode;
        }

        /// <summary>
        /// Returns the total grace period length for an online license, with the service's code.
        /// </summary>
        public ClientErrorCode GetGracePeriodTotalLength(out int gracePeriodTotalLength)
        {
            Logger.MethodStart("AbstractSecurity.GetGracePeriodTotalLength");
            var returnCode = ClientErrorCode.Fail;
            // -1 is kept when the license is local or the ID cannot be read, because those cases
            // throw inside the try and return Fail. For an online license the service's value and
            // code are passed through.
            gracePeriodTotalLength = -1;
            ThrowIfDisposed();

            try
            {
                if (LicenseReader.GetLicenseId(out var licenseId, out var isLicenseOnline))
                {
                    if (isLicenseOnline)
                    {
                        var onlineLicenseService = new OnlineLicenseService(_client);
                        returnCode = onlineLicenseService.GetGracePeriodTotalLength(licenseId, out gracePeriodTotalLength);
                    }
                    else
                    {
                        throw new LicensingException(
                            string.Format("{0} - LicenseId not found in license file.", "AbstractSecurity.GetGracePeriodTotalLength"));
                    }
                }
                else
                {
                    throw new LicensingException(
                        string.Format("{0} - Error reading LicenseId from license file.", "AbstractSecurity.GetGracePeriodTotalLength"));
                }
            }
            catch (Exception exc)
            {
                Logger.Write(exc.Message, TraceLevel.Error);
                return ClientErrorCode.Fail;
            }
            finally
            {
                Logger.MethodEnd("AbstractSecurity.GetGracePeriodTotalLength");
            }

            return returnCode;
        }

        /// <summary>
        /// Returns the grace period days still remaining for an online license, with the service's
        /// code.
        /// </summary>
        public ClientErrorCode GetGracePeriodRemainingDaysCount(out double gracePeriodRemainingDaysCount)
        {
            Logger.MethodStart("AbstractSecurity.GetGracePeriodRemainingDaysCount");
            var returnCode = ClientErrorCode.Fail;
            // -1.0 is kept when the license is local or the ID cannot be read; those cases return
            // Fail. For an online license the service's value and code are passed through.
            gracePeriodRemainingDaysCount = -1.0;
            ThrowIfDisposed();

            try
            {
                if (LicenseReader.GetLicenseId(out var licenseId, out var isLicenseOnline))
                {
                    if (isLicenseOnline)
                    {
                        var onlineLicenseService = new OnlineLicenseService(_client);
                        returnCode = onlineLicenseService.GetGracePeriodRemainingDaysCount(licenseId, out gracePeriodRemainingDaysCount);
                    }
                    else
                    {
                        throw new LicensingException(
                            string.Format("{0} - LicenseId not found in license file.", "AbstractSecurity.GetGracePeriodRemainingDaysCount"));
                    }
                }
                else
                {
                    throw new LicensingException(
                        string.Format("{0} - Error reading LicenseId from license file.", "AbstractSecurity.GetGracePeriodRemainingDaysCount"));
                }
            }
            catch (Exception exc)
            {
                Logger.Write(exc.Message, TraceLevel.Error);
                return ClientErrorCode.Fail;
            }
            finally
            {
                Logger.MethodEnd("AbstractSecurity.GetGracePeriodRemainingDaysCount");
            }

            return returnCode;
        }

        /// <summary>
        /// Online licenses only. Local licenses give Fail.
        /// </summary>
        public ClientErrorCode GetGracePeriodStatus()
        {
            Logger.MethodStart("AbstractSecurity.GetGracePeriodStatus");
            var returnCode = ClientErrorCode.Fail;
            // As in the other grace period members, disposal is checked outside the try, so it
            // throws rather than returning Fail.
            ThrowIfDisposed();

            try
            {
                if (LicenseReader.GetLicenseId(out var licenseId, out var isLicenseOnline))
                {
                    if (isLicenseOnline)
                    {
                        var onlineLicenseService = new OnlineLicenseService(_client);
                        returnCode = onlineLicenseService.GetGracePeriodStatus(licenseId);
                    }
                    else
                    {
                        throw new LicensingException(
                            string.Format("{0} - LicenseId not found in license file.", "AbstractSecurity.GetGracePeriodStatus"));
                    }
                }
                else
                {
                    throw new LicensingException(
                        string.Format("{0} - Error reading LicenseId from license file.", "AbstractSecurity.GetGracePeriodStatus"));
                }
            }
            catch (Exception exc)
            {
                Logger.Write(exc.Message, TraceLevel.Error);
                return ClientErrorCode.Fail;
            }
            finally
            {
                Logger.MethodEnd("AbstractSecurity.GetGracePeriodStatus");
            }

            return returnCode;
        }

        /// <summary>
        /// Pass only when the file reports the limit as enforced and the database fits within
        /// it. Every other case gives Fail.
        /// </summary>
        public ClientErrorCode CheckTerabyteLimit(Guid databaseGuid, ulong databaseSize)
        {
            Logger.MethodStart("AbstractSecurity.CheckTerabyteLimit");
            ThrowIfDisposed();

            var returnVal = ClientErrorCode.Fail;

            if (LicenseReader.GetLicenseId(out var licenseId, out var isLicenseOnline))
            {
                // From here on, isLicenseOnline holds the enforced flag returned by
                // GetSharePointTerabyteLimit rather than the online flag.
                if (LicenseReader.GetSharePointTerabyteLimit(out var terabyteLimit, out isLicenseOnline))
                {
                    // CompareBytes converts the size to terabytes before comparing it with the
                    // limit.
                    if (isLicenseOnline && CompareBytes(terabyteLimit, databaseSize))
                    {
                        returnVal = ClientErrorCode.Pass;
                    }
                }
                else
                {
                    Logger.Write(
                        string.Format("{0} - Error reading terabyte limit from license file.", "AbstractSecurity.CheckTerabyteLimit"),
                        TraceLevel.Error);
                }
            }
            else
            {
                Logger.Write(string.Format("{0} - Error reading LicenseId from license file.", "AbstractSecurity.CheckTerabyteLimit"),
                    TraceLevel.Error);
            }

            Logger.MethodEnd("AbstractSecurity.CheckTerabyteLimit", returnVal);
            return returnVal;
        }

        public ClientErrorCode GetOnlineTerabyteEnforcementInformation(out SizeFormat totalCapacity, out SizeFormat currentlyUsedCapacity,
            out SizeFormat remainingCapacity)
        {
            // This method has no catch block, so an exception thrown here or by the service goes
            // to the caller after the finally block has logged.
            Logger.MethodStart("AbstractSecurity.GetOnlineTerabyteEnforcementInformation");
            ThrowIfDisposed();
            totalCapacity = null;
            currentlyUsedCapacity = null;
            remainingCapacity = null;
            var returnCode = ClientErrorCode.Fail;

            try
            {
                if (LicenseReader.GetLicenseId(out var licenseId, out var isLicenseOnline))
                {
                    if (isLicenseOnline)
                    {
                        var onlineLicenseService = new OnlineLicenseService(_client);
                        returnCode = onlineLicenseService.TryGetOnlineTerabyteEnforcementInformation(licenseId,
                            out ulong? licTotalCapacity, out ulong? licCurrentlyUsedCapacity, out ulong? licRemainingCapacity);
                        // A lost connection is turned into a CommunicationException, which leaves
                        // this method, so callers that do not catch it see an exception rather
                        // than a code.
                        if (returnCode == ClientErrorCode.OnlineLicenseNoCommunication)
                        {
                            throw new CommunicationException("Unable to connect to LAS");
                        }

                        // The capacities are converted only when all three are present. Otherwise
                        // all three stay null and the server's code is returned unchanged.
                        if (licTotalCapacity.HasValue && licCurrentlyUsedCapacity.HasValue && licRemainingCapacity.HasValue)
                        {
                            totalCapacity = SizeFormat.ConvertFromBytes(licTotalCapacity.Value);
                            currentlyUsedCapacity = SizeFormat.ConvertFromBytes(licCurrentlyUsedCapacity.Value);
                            remainingCapacity = SizeFormat.ConvertFromBytes(licRemainingCapacity.Value);
                        }
                    }
                    else
                    {
                        Logger.Write(string.Format("{0} - LicenseId not found in license file.", "AbstractSecurity.GetOnlineTerabyteEnforcementInformation"), TraceLevel.Error);
                    }
                }
                else
                {
                    Logger.Write(string.Format("{0} - Error reading LicenseId from license file.", "AbstractSecurity.GetOnlineTerabyteEnforcementInformation"), TraceLevel.Error);
                }
            }
            finally
            {
                Logger.MethodEnd("AbstractSecurity.GetOnlineTerabyteEnforcementInformation");
            }
            return returnCode;
        }

        /// <summary>
        /// Reports whether a SharePoint database of the given size fits the online terabyte
        /// capacity, without registering it. An already registered database at its current size
        /// needs no capacity figures. Every failure becomes Fail.
        /// </summary>
        public ClientErrorCode CheckSpDatabase(Guid databaseId, ulong databaseSize, out SizeFormat totalCapacity, out SizeFormat currentlyUsedCapacity,
            out SizeFormat additionalNeededCapacity)
        {
            Logger.MethodStart("AbstractSecurity.CheckSPDatabase");
            totalCapacity = null;
            currentlyUsedCapacity = null;
            additionalNeededCapacity = null;

            ClientErrorCode returnCode;
            try
            {
                // There is no explicit disposal check, but the LicenseReader getter throws
                // ObjectDisposedException inside the try, and the catch below turns that into
                // Fail.
                if (!LicenseReader.GetLicenseId(out var licenseId, out var isLicenseOnline))
                {
                    throw new LicensingException(
                        string.Format("{0} - Error reading LicenseId from license file.", "AbstractSecurity.CheckSPDatabase"));
                }

                if (!isLicenseOnline)
                {
                    throw new LicensingException(
                        string.Format("{0} - LicenseId not found in license file.", "AbstractSecurity.CheckSPDatabase"));
                }

                var onlineLicenseService = new OnlineLicenseService(_client);
                // The hashed ID is sent, so the server sees the same derived GUID that
                // ProcessSpDatabase registers. resultSize is the size figure that the check
                // returns.
                var result = onlineLicenseService.TryCheckSpDatabase(licenseId, HashGuid(databaseId), databaseSize, out var resultSize);

                // A database already registered at its size can be opened without any capacity
                // figures, so all three outputs stay null.
                if (result == TbEnforcementResults.RegisteredSpDatabase)
                {
                    returnCode = ClientErrorCode.TBEnforcementSPDatabaseCanBeOpened;
                }
                else
                {
                    if (onlineLicenseService.TryGetOnlineTerabyteEnforcementInformation(licenseId,
                            out ulong? licTotalCapacity, out ulong? licCurrentlyUsedCapacity, 
                            out ulong? licRemainingCapacity) != ClientErrorCode.Pass)
                    {
                        throw new LicensingException("Error getting online terabyte info");
                    }

                    // .Value throws when the server omits a capacity, and the catch below turns
                    // that into Fail.
                    totalCapacity = SizeFormat.ConvertFromBytes(licTotalCapacity.Value);
                    currentlyUsedCapacity = SizeFormat.ConvertFromBytes(licCurrentlyUsedCapacity.Value);

                    switch (result)
                    {
                        case TbEnforcementResults.RegisteredSpDatabaseButBigger:
                            {
                                // A lifted comparison with a null side is false, which sends the
                                // case to the else branch. There, resultSize.Value throws on null
                                // and the catch gives Fail. Example: 100 bytes remaining against a
                                // returned size of 150 needs 50 more, so the limit would be
                                // exceeded.
                                if (licRemainingCapacity < resultSize)
                                {
                                    additionalNeededCapacity = SizeFormat.ConvertFromBytes(resultSize.Value - licRemainingCapacity.Value);
                                    returnCode = ClientErrorCode.TBEnforcementSPDatabaseWillExceedLimit;
                                }
                                else
                                {
                                    // Here the capacity is enough, and the whole returned size is
                                    // reported as the extra capacity that registering or updating
                                    // would use.
                                    additionalNeededCapacity = SizeFormat.ConvertFromBytes(resultSize.Value);
                                    returnCode = ClientErrorCode.TBEnforcementSPDatabaseCanBeOpenedIfRegisteredOrUpdated;
                                }

                                break;
                            }

                        // This case is reached only after the capacity query above has passed;
                        // otherwise that query's failure has already given Fail.
                        case TbEnforcementResults.NoCommunication:
                            returnCode = ClientErrorCode.OnlineLicenseNoCommunication;
                            break;

                        default:
                            {
                                if (result == TbEnforcementResults.UnregisteredSpDatabase)
                                {
                                    // Example: 1,000 bytes remaining and a database of 1,500 bytes
                                    // reports 500 more needed and WillExceedLimit. A database of
                                    // 800 bytes reports 800 and can be opened once registered.
                                    if (licRemainingCapacity < databaseSize)
                                    {
                                        additionalNeededCapacity = SizeFormat.ConvertFromBytes(databaseSize - licRemainingCapacity.Value);
                                        returnCode = ClientErrorCode.TBEnforcementSPDatabaseWillExceedLimit;
                                    }
                                    else
                                    {
                                        additionalNeededCapacity = SizeFormat.ConvertFromBytes(databaseSize);
                                        returnCode = ClientErrorCode.TBEnforcementSPDatabaseCanBeOpenedIfRegisteredOrUpdated;
                                    }

                                    break;
                                }

                                // Any result other than the handled ones is rejected, and the
                                // catch below reports it as Fail.
                                throw new ArgumentException($"Invalid ClientErrorCode returned - {result}");
                            }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Write(e.Message, TraceLevel.Error);
                returnCode = ClientErrorCode.Fail;
            }
            finally
            {
                Logger.MethodEnd("AbstractSecurity.CheckSPDatabase");
            }
            return returnCode;
        }

        /// <summary>
        /// Registers a new database, or updates one registered with a smaller size. Any other
        /// result from the check, including a database already registered at its size, gives
        /// Fail. Communication failures give OnlineLicenseNoCommunication.
        /// </summary>
        public ClientErrorCode ProcessSpDatabase(Guid databaseId, ulong databaseSize)
        {
            // Unlike CheckSpDatabase, this member changes what the server has recorded. It runs
            // the same check first and then registers or updates the database using the hashed ID.
            Logger.MethodStart("AbstractSecurity.ProcessSPDatabase");

            try
            {
                if (!LicenseReader.GetLicenseId(out var licenseId, out var isLicenseOnline))
                {
                    throw new LicensingException(
                        string.Format("{0} - Error reading LicenseId from license file.", "AbstractSecurity.ProcessSPDatabase"));
                }

                if (!isLicenseOnline)
                {
                    throw new LicensingException(
                        string.Format("{0} - LicenseId not found in license file.", "AbstractSecurity.ProcessSPDatabase"));
                }

                var licenseGuid = HashGuid(databaseId);
                OnlineLicenseService onlineLicenseService = new OnlineLicenseService(_client);

                // The check's result decides the action; its size figure is not needed here and is
                // discarded.
                var result = onlineLicenseService.TryCheckSpDatabase(licenseId, licenseGuid, databaseSize, out var _);

                switch (result)
                {
                    // A database the server does not know is registered at databaseSize; success
                    // gives Pass and a lost connection gives OnlineLicenseNoCommunication.
                    case TbEnforcementResults.UnregisteredSpDatabase:
                    {
                        TbEnforcementResults resultAddItem =
                            onlineLicenseService.TryRegisterOnlineSpDatabase(licenseId, licenseGuid, databaseSize,
                                out var _, out var _, out var _);

                        if (resultAddItem == TbEnforcementResults.NoCommunication)
                        {
                            return ClientErrorCode.OnlineLicenseNoCommunication;
                        }

                        return resultAddItem == TbEnforcementResults.Success ? ClientErrorCode.Pass : ClientErrorCode.Fail;
                    }

                    // A database registered with a smaller size is updated to databaseSize, and
                    // the results map to codes the same way as for registration.
                    case TbEnforcementResults.RegisteredSpDatabaseButBigger:
                    {
                        TbEnforcementResults resultModifySize = onlineLicenseService.TryUpdateOnlineSpDatabase(licenseId, licenseGuid,
                            databaseSize, out var _, out var _, out var _);

                        if (resultModifySize == TbEnforcementResults.NoCommunication)
                        {
                            return ClientErrorCode.OnlineLicenseNoCommunication;
                        }

                        return resultModifySize == TbEnforcementResults.Success ? ClientErrorCode.Pass : ClientErrorCode.Fail;
                    }

                    // An already registered database at its size, a lost connection during the
                    // check, and any other result all give Fail.
                    default:
                        return ClientErrorCode.Fail;
                }
            }
            catch (Exception e)
            {
                Logger.Write(e.Message, TraceLevel.Error);
                return ClientErrorCode.Fail;
            }
            finally
            {
                Logger.MethodEnd("AbstractSecurity.ProcessSPDatabase");
            }
        }

        /// <summary>
        /// Converts bytes to terabytes by dividing by 1024 four times (1,099,511,627,776 bytes per
        /// terabyte), rounds to two decimals away from zero, and passes when the result is at most
        /// the limit. Example: 1,649,267,441,664 bytes is 1.5 and fits a limit of 2. A size working
        /// out to 2.004 rounds to 2.00 and fits, while 2.005 rounds to 2.01 and does not.
        /// </summary>
        private bool CompareBytes(decimal terabyteLimit, ulong databaseSize)
        {
            decimal sqlMaxSize = (decimal)databaseSize / 1024.0m / 1024.0m / 1024.0m / 1024.0m;
            decimal result = Math.Round(sqlMaxSize, 2, MidpointRounding.AwayFromZero);

            return result <= terabyteLimit;
        }

        /// <summary>
        /// The license string used to create the local license reader.
        /// </summary>
        public string LicenseString
        {
            get
            {
                ThrowIfDisposed();
                return _licenseString;
            }
        }

        /// <summary>
        /// Activates only online licenses. A local license or an unreadable ID comes back as
        /// Fail. This member does not check for disposal.
        /// </summary>
        public ClientErrorCode ActivateLicense()
        {
            Logger.MethodStart("AbstractSecurity.ActivateLicense");
            try
            {
                // There is no explicit disposal check, but the LicenseReader getter throws
                // ObjectDisposedException inside the try, and the catch turns it into Fail.
                if (!LicenseReader.GetLicenseId(out var licenseId, out var isLicenseOnline))
                {
                    throw new LicensingException(
                        string.Format("{0} - Error reading LicenseId from license file.", "AbstractSecurity.ActivateLicense"));
                }

                if (!isLicenseOnline)
                {
                    throw new LicensingException(
                        string.Format("{0} - LicenseId not found in license file.", "AbstractSecurity.ActivateLicense"));
                }

                var onlineLicenseService = new OnlineLicenseService(_client);

                return onlineLicenseService.TryActivateLicense(licenseId);
            }
            catch (Exception exc)
            {
                Logger.Write(exc.Message, TraceLevel.Error);
                return ClientErrorCode.Fail;
            }
            finally
            {
                Logger.MethodEnd("AbstractSecurity.ActivateLicense");
            }
        }

        /// <summary>
        /// Reports a free trial only when the agent checker allows free-trial mode and the current
        /// reader is exactly a NoLicenseReader.
        /// </summary>
        public bool IsFreeTrial()
        {
            Logger.MethodStart("AbstractSecurity.IsFreeTrial");
            // GetType is compared exactly, so a subclass of NoLicenseReader does not count. &&
            // stops early, so the reader is not touched when free-trial mode is off.
            var isFreeTrial = OemValidAgentChecker.HasFreeTrialMode && LicenseReader.GetType() == typeof(NoLicenseReader);
            Logger.MethodEnd("AbstractSecurity.IsFreeTrial", isFreeTrial);
            return isFreeTrial;
        }
        #region    IDisposable implementation

        /// <summary>
        /// This method frees up any resources that we're using.
        /// After this method is called, this object cannot be used.
        /// </summary>
        public void Dispose()
        {
            // Finalization is suppressed because the explicit path has already released the
            // reader.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// True when any bit of enforcement is set in the enforcement flags. Example: with a value
        /// that combines two flags, either one being set is enough.
        /// </summary>
        public bool IsEnforced(Enforcements enforcement)
        {
            Logger.MethodStart("AbstractSecurity::GetEnforcements", enforcement.ToString());
            // A cached value other than None is returned without touching the reader, so the
            // result is still available after disposal; otherwise the LicenseReader getter throws.
            var returnValue = (GetEnforcements() & enforcement) != 0;
            Logger.MethodEnd("AbstractSecurity::GetEnforcements");
            return returnValue;
        }

        /// <summary>
        /// Gets the primary CLM service address
        /// </summary>
        public abstract string ServerAddress { get; }
        #endregion
    }
}
