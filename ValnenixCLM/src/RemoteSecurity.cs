using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Valnenix.CLM.CLS;
using Valnenix.CLM.CLS.Exceptions;
using Valnenix.CLM.CLS.Interfaces;
using Valnenix.CLM.Interfaces;
using Valnenix.CLM.Tokeniser;
using Valnenix.Controls.Licensing;
using Valnenix.OEM.CLM.OEM;
using Valnenix.Diagnostics;
using QuotaErrorCode = Valnenix.CLM.CLS.Definitions.QuotaErrorCode;

namespace Valnenix.CLM
{
    /// <summary>
    /// Class wrapping all of CLM licensing and checking code needed by the client side of CLM. Using this class
    /// PC desktops can be shown whether they have been licensed for the Exchange server name or SharePoint
    /// database they want to process for migration. This is done through the public interface defined in the
    /// abstract base class. It communicates internally with the LicenseReader class.  This class is intended
    /// for connection to a remote LicenseService.
    /// </summary>
    internal class RemoteSecurity : AbstractSecurity
    {
        #region Fields

        /// <summary>
        /// Remote License Service client instance
        /// </summary>
        private readonly IClsAccessor _clsAccessor;

        /// <summary>
        /// License retriever
        /// </summary>
        private readonly LicenseReader _remoteLicenseReader;

        /// <summary>
        /// The dispose flag
        /// </summary>
        private bool _disposed;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor taking the License Service client
        /// </summary>
        /// <param name="parentWindow">The parent window - must not be null</param>
        /// <param name="licenseDataProvider">Provides data for license readers to use</param>
        /// <param name="clsAccessor">The License Service client</param>
        /// <param name="autoReconnect">true to allow LicenseService client to autoReconnect</param>
        /// <param name="agentNameProvider">Agent names provider - must not be null.</param>
        /// <param name="oemValidAgentChecker">OEM valid agent checker - must not be null.</param>
        /// <param name="location">The server location.</param>
        public RemoteSecurity(IWin32Window parentWindow, ILicenseDataProvider licenseDataProvider, IClsAccessor clsAccessor, bool autoReconnect, IAgentNameProvider agentNameProvider, IOemValidAgentChecker oemValidAgentChecker, ServerLocation location)
            : base(licenseDataProvider, agentNameProvider, oemValidAgentChecker, new ServiceFacade(location), false)
        {
            Logger.MethodStart("RemoteSecurity::RemoteSecurity", licenseDataProvider, clsAccessor, autoReconnect, agentNameProvider, oemValidAgentChecker);
            _clsAccessor = clsAccessor;

            // Work out the settings and environment hash for the OEM
            var oemCheckInformation = new OEMCheckInformation(parentWindow, Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), licenseDataProvider);
            // The OEM licensee must be resolved before the remote provider is built, because the
            // provider is created with it.
            var oemLicensee = oemCheckInformation.GetOEMLicensee(agentNameProvider.OemDict);

            var remoteLicenseDataProvider = new RemoteLicenseDataProvider(clsAccessor, autoReconnect, oemLicensee);
            // This reader is the one exposed through the LicenseReader property, and this class
            // owns it and disposes it.
            _remoteLicenseReader = new LicenseReader(remoteLicenseDataProvider, agentNameProvider, oemValidAgentChecker);

            Logger.MethodEnd("RemoteSecurity::RemoteSecurity");
        }

        /// <summary>
        /// Finaliser
        /// </summary>
        ~RemoteSecurity()
        {
            Dispose(false);
        }
        #endregion

        #region Operations
        
        /// <summary>
        /// Class specific dispose
        /// </summary>
        /// <param name="disposing">Whether deterministic disposing is happening</param>
        protected override void Dispose(bool disposing)
        {
            Logger.MethodStart("RemoteSecurity::Dispose", disposing);

            // The reader is disposed at most once, and only on a deterministic dispose. From the
            // finaliser, only the flag is set, since the reader may already have been finalised.
            if (!_disposed)
            {
                if (disposing)
                {
                    _remoteLicenseReader.Dispose();
                }

                _disposed = true;
            }

            // Call base class dispose function
            base.Dispose(disposing);

            Logger.MethodEnd("RemoteSecurity::Dispose");
        }

        /// <summary>
        /// Check whether the Exchange server name is licensed.  Checks local Exchange server name license via the license service.
        /// If not present and empty license slots exist user is asked if access should be permitted
        /// and then access is added to license and checked again.
        /// </summary>
        /// <param name="serverName">Name of Exchange server to check</param>
        /// <returns>true if server name licensed and hence processing is allowed</returns>
        protected override bool CheckExchangeServerNameQuota(string serverName)
        {
            Logger.MethodStart("RemoteSecurity::CheckExchangeServerNameQuota", serverName);
            ThrowIfDisposed();

            bool hasQuota = false;       // Assume failure to get quota
            int vacantSlots;             // Number of vacant license quota slots

            // Access is denied by default: hasQuota becomes true only on a granted code, so every
            // path through a failure returns false.
            try
            {
                // The loop exits through break, return or an exception. A LicensingException from
                // the quota call is caught below and retried without limit or delay. Only one
                // thrown by ConnectAndGetReady escapes to the outer handler, which logs it and
                // returns false.
                while (true)
                {
                    // Check whether the client is connected to the server 
                    if (!_clsAccessor.IsReadyForChecks)
                    {
                        // The service must be connected before every attempt, including retries,
                        // because a failed call may have left the accessor not ready.
                        _clsAccessor.ConnectAndGetReady();
                    }

                    try
                    {
                        QuotaErrorCode qec = _clsAccessor.IsServerQuotaLicensed(serverName, out vacantSlots);
                        // some extra checking on returned code to allow for a short or FQDN server name appearing in the licence file
                        switch (qec)
                        {
                            case QuotaErrorCode.SQE_NOT_PRESENT_SLOTS_EMPTY:
                            case QuotaErrorCode.SQE_NOT_PRESENT_NOSLOTS_EMPTY:
                            case QuotaErrorCode.SQE_PRESENT_NO_PERM:
                                // A miss under a fully qualified name is retried once under its
                                // short name, so a licence entry for "mail01" also covers
                                // "mail01.corp.example". Only these three codes trigger the retry;
                                // a granted result is never re-queried.
                                int nameSeparatorIndex = serverName.IndexOf('.');  // Point in server name at which domain suffix starts, if any

                                // An index of 0 (a leading dot) or -1 (no dot) leaves the name
                                // unchanged and skips the retry. The short name then replaces
                                // serverName for the rest of the method, including the name
                                // offered to the user for adding.
                                if (nameSeparatorIndex >= 1)
                                {
                                    // (Note, a server name whose separator is in first char is unlikely to be in any license)
                                    serverName = serverName.Remove(nameSeparatorIndex);     // Chop off the domain suffix
                                    // This overwrites both qec and vacantSlots, so the second
                                    // switch acts only on the short-name result. For example, a
                                    // full-name SLOTS_EMPTY followed by a short-name PRESENT_PERM
                                    // grants access without any prompt.
                                    qec = _clsAccessor.IsServerQuotaLicensed(serverName, out vacantSlots);  // Retry licence check with short name
                                }
                                break;
                        }

                        switch (qec)
                        {
                            case QuotaErrorCode.SQE_PRESENT_PERM:
                                // Server is in licence file so it is OK.
                                Logger.Write("Server present in quota license - permission granted.", TraceLevel.Info);
                                hasQuota = true;
                                break;

                            case QuotaErrorCode.SQE_PRESENT_NO_PERM:
                                Logger.Write("Server not present in quota license, access denied - permission denied.", TraceLevel.Info);
                                break;

                            case QuotaErrorCode.SQE_NOT_PRESENT_NOSLOTS_EMPTY:
                                Logger.Write("Server not present in quota license, no empty slots available - permission denied.", TraceLevel.Info);
                                break;

                            case QuotaErrorCode.SQE_NOT_PRESENT_SLOTS_EMPTY:
                                Logger.Write("Server not present in quota license, empty slots available.", TraceLevel.Info);
                                // The server wasn't in the licence file but there are empty slots available
                                // so ask the user if this server should be added.
                                return QueryUserAddServer(serverName, vacantSlots);

                            default:
                                // Erm? unexpected result
                                Logger.Write("Unexpected error code returned from IsServerLicensed quota command - permission denied.", TraceLevel.Error);
                                break;
                        }
                        // Every switch result other than the prompt case leaves the retry loop
                        // here, so any non-granting code becomes a plain false with no retry.
                        break;
                    }
                    catch (LicensingException)
                    {
                        // Retry
                        continue;
                    }
                }
            }
            catch (LicensingException e)
            {
                Logger.Write(string.Format(CultureInfo.InvariantCulture, "CheckExchangeServerQuota failed: {0}", e.Message), TraceLevel.Error);
            }
            finally
            {
                Logger.MethodEnd("RemoteSecurity::CheckExchangeServerNameQuota", hasQuota);
            }

            return hasQuota;
        }

        /// <summary>
        /// Check whether a SharePoint user content database is licensed.  Checks local SharePoint database license via the license service.
        /// If not present and empty license slots exist user is asked if access should be permitted
        /// and then access is added to license and checked again.
        /// </summary>
        /// <param name="databaseName">Name of the SharePoint database</param>
        /// <param name="identifier">Unique identifier for database (or Guid.Empty if unknown)</param>
        /// <returns>true if database licensed and hence processing is allowed</returns>
        protected override bool CheckSharePointDatabaseQuota(string databaseName, Guid identifier)
        {
            Logger.MethodStart("RemoteSecurity::CheckSharePointDatabaseQuota", databaseName, identifier);
            ThrowIfDisposed();

            bool hasQuota = false;       // Assume failure to get quota
            int vacantSlots;             // Number of vacant license quota slots

            try
            {
                // The same connect-and-retry pattern applies as for servers. A LicensingException
                // from the quota call is retried indefinitely, and one from connecting ends the
                // check with false. There is no short-name fallback for databases.
                while (true)
                {
                    // Check whether the client is connected to the server 
                    if (!_clsAccessor.IsReadyForChecks)
                    {
                        _clsAccessor.ConnectAndGetReady();
                    }

                    try
                    {
                        QuotaErrorCode qec = _clsAccessor.IsDatabaseQuotaLicensed(databaseName, identifier, out vacantSlots);

                        switch (qec)
                        {
                            case QuotaErrorCode.DQE_PRESENT_PERM:
                                // Database is in licence file so it is OK.
                                Logger.Write("Database present in quota license - permission granted.", TraceLevel.Info);
                                hasQuota = true;
                                break;

                            case QuotaErrorCode.DQE_PRESENT_NO_PERM:
                                Logger.Write("Database not present in quota license, access denied - permission denied.", TraceLevel.Info);
                                break;

                            case QuotaErrorCode.DQE_NOT_PRESENT_NOSLOTS_EMPTY:
                                Logger.Write("Database not present in quota license, no empty slots available - permission denied.", TraceLevel.Info);
                                break;

                            case QuotaErrorCode.DQE_NOT_PRESENT_SLOTS_EMPTY:
                                Logger.Write("Database not present in quota license, empty slots available.", TraceLevel.Info);
                                // The database wasn't in the licence file but there are empty slots available
                                // so ask the user if this database should be added.
                                return QueryUserAddDatabase(databaseName, identifier, vacantSlots);

                            default:
                                // Erm? unexpected result
                                Logger.Write("Unexpected error code returned from IsDbaseLicensed quota command - permission denied.", TraceLevel.Error);
                                break;
                        }
                        break;
                    }
                    catch (LicensingException)
                    {
                        // Retry
                        continue;
                    }
                }
            }
            catch (LicensingException e)
            {
                Logger.Write(string.Format(CultureInfo.InvariantCulture, "CheckSharePointDatabaseQuota failed: {0}", e.Message), TraceLevel.Error);
            }
            finally
            {
                Logger.MethodEnd("RemoteSecurity::CheckSharePointDatabaseQuota", hasQuota);
            }

            return hasQuota;
        }

        /// <summary>
        /// Asks the user to confirm whether the specified Exchange Server should be added to licence,
        /// and if they answer Yes attempts to add server to license file.
        /// </summary>
        /// <param name="serverName">Name of Exchange server to check</param>
        /// <param name="vacantSlots">Number of vacant quota slots</param>
        /// <returns></returns>
        private bool QueryUserAddServer(string serverName, int vacantSlots)
        {
            Logger.MethodStart("RemoteSecurity::QueryUserAddServer", serverName);

            bool hasQuota = false;       // Assume failure to get quota

            try
            {
                // prompt the user as to whether they wish to add the new server name to the slots available
                string caption = Expander.ExpandTokenisedString(TokenisedStrings.STR_LIC_QUOTA_PCEX_CAPTION_ADD);
                string heading = Expander.ExpandTokenisedString(TokenisedStrings.STR_LIC_QUOTA_PCEX_HEADING_ADD);
                // The format arguments are the server name and then the slot count. The expanded
                // tokenised string must use placeholders {0} and {1} to match.
                string message = string.Format(CultureInfo.CurrentCulture, Expander.ConvertToLf(Expander.ExpandTokenisedString(TokenisedStrings.STR_LIC_QUOTA_PCEX_ADD)),
                                                                            serverName, vacantSlots);
                DialogResult dr;
                using (QuotaMessageBox quotaForm = new QuotaMessageBox(caption, heading, message, MessageBoxIcon.Asterisk))
                {
                    dr = quotaForm.ShowDialog(_clsAccessor.ParentWindow);
                }
                
                // Any result other than Yes, including closing the dialog, counts as declining and
                // leaves hasQuota false with no call to the service.
                if (DialogResult.Yes != dr)
                {
                    Logger.Write("User chose not to attempt to add exchange server to license.", TraceLevel.Info);
                }
                else
                {
                    // The add request is only sent after the user confirms. Its LicensingException
                    // retries follow the same unbounded pattern as the quota checks.
                    while (true)
                    {
                        // Check whether the client is connected to the server 
                        if (!_clsAccessor.IsReadyForChecks)
                        {
                            _clsAccessor.ConnectAndGetReady();
                        }

                        try
                        {
                            QuotaErrorCode qec = _clsAccessor.AddServerToQuotaLicense(serverName);

                            // Every non-granting code, including unexpected ones, shows the
                            // failure box before being logged. The user therefore sees one error
                            // dialog per failed add, and is never shown one on success.
                            if (qec != QuotaErrorCode.SQE_PRESENT_PERM)
                            {
                                // Display message box reporting problem
                                string prompt = string.Format(CultureInfo.CurrentCulture, Expander.ExpandTokenisedString(TokenisedStrings.STR_LIC_QUOTA_PCEX_ADD_FAIL), serverName);
                                string title = Expander.ExpandTokenisedString(TokenisedStrings.STR_LIC_CAPTION_QUOTA_PCEX_ADD_FAIL);
                                MessageBox.Show(_clsAccessor.ParentWindow, prompt, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }

                            switch (qec)
                            {
                                case QuotaErrorCode.SQE_PRESENT_PERM:
                                    // Server has been added.
                                    Logger.Write("Server successfully added to quota license - permission granted.", TraceLevel.Info);
                                    hasQuota = true;
                                    break;

                                case QuotaErrorCode.SQE_PRESENT_NO_PERM:
                                    Logger.Write("User attempted to add server to license but access denied - permission denied.", TraceLevel.Warning);
                                    break;

                                case QuotaErrorCode.SQE_NOT_PRESENT_NOSLOTS_EMPTY:
                                    Logger.Write("User attempted to add server to license but slots were full - permission denied.", TraceLevel.Warning);
                                    break;

                                case QuotaErrorCode.SQE_QUOTA_MANAGEMENT_FAILED:
                                    Logger.Write("User attempted to add server to license but operation failed - permission denied.", TraceLevel.Error);
                                    break;

                                default:
                                    // Erm? unexpected result
                                    Logger.Write("Unexpected error code returned from AddDServerToQuotaLicense quota command - permission denied.", TraceLevel.Error);
                                    break;
                            }
                            break;
                        }
                        catch (LicensingException)
                        {
                            // Retry
                            continue;
                        }
                    }
                }
            }
            catch (LicensingException e)
            {
                Logger.Write(string.Format(CultureInfo.InvariantCulture, "QueryUserAddServer failed: {0}", e.Message), TraceLevel.Error);
            }
            finally
            {
                Logger.MethodEnd("RemoteSecurity::QueryUserAddServer", hasQuota);
            }

            return hasQuota;
        }

        /// <summary>
        /// Asks the user to confirm whether the specified SharePoint database should be added to licence,
        /// and if they answer Yes attempts to add database to license file.
        /// </summary>
        /// <param name="databaseName">Name of the SharePoint database</param>
        /// <param name="identifier">Unique identifier for database (or Guid.Empty if unknown)</param>
        /// <param name="vacantSlots">Number of vacant quota slots</param>
        /// <returns></returns>
        private bool QueryUserAddDatabase(string databaseName, Guid identifier, int vacantSlots)
        {
            Logger.MethodStart("RemoteSecurity::QueryUserAddDatabase", databaseName, identifier);

            bool hasQuota = false;       // Assume failure to get quota

            try
            {
                // prompt the user as to whether they wish to add the new database to the slots available
                string caption = Expander.ExpandTokenisedString(TokenisedStrings.STR_LIC_QUOTA_PCSP_CAPTION_ADD);
                string heading = Expander.ExpandTokenisedString(TokenisedStrings.STR_LIC_QUOTA_PCSP_HEADING_ADD);
                // The format arguments are the name, the identifier and the slot count, in that
                // order. The tokenised string's placeholders must match this order.
                string message = string.Format(CultureInfo.CurrentCulture, Expander.ConvertToLf(Expander.ExpandTokenisedString(TokenisedStrings.STR_LIC_QUOTA_PCSP_ADD)),
                                                                            databaseName, identifier, vacantSlots); ;
                DialogResult licenseChoice;
                using (QuotaMessageBox quotaForm = new QuotaMessageBox(caption, heading, message, MessageBoxIcon.Asterisk))
                {
                    licenseChoice = quotaForm.ShowDialog(_clsAccessor.ParentWindow);
                }
                // Declining or closing the dialog returns false without contacting the service.
                if (DialogResult.Yes != licenseChoice)
                {
                    Logger.Write("User chose not to attempt to add SharePoint database to license.", TraceLevel.Info);
                }
                else
                {
                    while (true)
                    {
                        // Check whether the client is connected to the server 
                        if (!_clsAccessor.IsReadyForChecks)
                        {
                            _clsAccessor.ConnectAndGetReady();
                        }

                        try
                        {
                            QuotaErrorCode qec = _clsAccessor.AddDatabaseToQuotaLicense(databaseName, identifier);

                            // The failure dialog appears for any code other than DQE_PRESENT_PERM,
                            // before the switch logs the specific reason.
                            if (qec != QuotaErrorCode.DQE_PRESENT_PERM)
                            {
                                // Display message box reporting problem
                                string prompt = string.Format(CultureInfo.CurrentCulture, Expander.ExpandTokenisedString(TokenisedStrings.STR_LIC_QUOTA_PCSP_ADD_FAIL), databaseName, identifier);
                                string title = Expander.ExpandTokenisedString(TokenisedStrings.STR_LIC_CAPTION_QUOTA_PCSP_ADD_FAIL);
                                MessageBox.Show(_clsAccessor.ParentWindow, prompt, title, MessageBoxButtons.OK, MessageBoxIcon.Error); 
                            }

                            switch (qec)
                            {
                                case QuotaErrorCode.DQE_PRESENT_PERM:
                                    // Database has been added.
                                    Logger.Write("Database successfully added to quota license - permission granted.", TraceLevel.Info);
                                    hasQuota = true;
                                    break;

                                case QuotaErrorCode.DQE_PRESENT_NO_PERM:
                                    Logger.Write("User attempted to add database to license but access denied - permission denied.", TraceLevel.Warning);
                                    break;

                                case QuotaErrorCode.DQE_NOT_PRESENT_NOSLOTS_EMPTY:
                                    Logger.Write("User attempted to add database to license but slots were full - permission denied.", TraceLevel.Warning);
                                    break;

                                case QuotaErrorCode.DQE_QUOTA_MANAGEMENT_FAILED:
                                    Logger.Write("User attempted to add database to license but operation failed - permission denied.", TraceLevel.Error);
                                    break;

                                default:
                                    // Erm? unexpected result
                                    Logger.Write("Unexpected error code returned from AddDatabaseToQuotaLicense quota command - permission denied.", TraceLevel.Error);
                                    break;
                            }
                            break;
                        }
                        catch (LicensingException)
                        {
                            // Retry
                            continue;
                        }
                    }
                }
            }
            catch (LicensingException e)
            {
                Logger.Write(string.Format(CultureInfo.InvariantCulture, "QueryUserAddDatabase failed: {0}", e.Message), TraceLevel.Error);
            }
            finally
            {
                Logger.MethodEnd("RemoteSecurity::QueryUserAddDatabase", hasQuota);
            }

            return hasQuota;
        }
        #endregion

        #region IAGVSecurity interface properties

        /// <summary>
        /// Gets a reference to the license reader interface
        /// </summary>
        public override ILicenseReader LicenseReader
        {
            get
            {
                return _remoteLicenseReader;
            }
        }

        #endregion

        #region IAGVSecurity interface functions

        /// <summary>
        /// Check how many days remain in user license.  Resets days remaining to zero if not licensed.
        /// </summary>
        /// <param name="daysRemaining">Number of days remaining in license</param>
        /// <param name="unlimited">True for unlimited license true, false otherwise</param>
        /// <param name="defaultLicense">True when getting a default trial license</param>
        /// <param name="trialLicenseError">True when trial license expired or corrupted</param>
        /// <returns>true if successful</returns>
        public override bool GetDaysRemaining(out double daysRemaining, out bool unlimited, out bool defaultLicense, out bool trialLicenseError)
        {
            Logger.MethodStart("RemoteSecurity::GetDaysRemaining");
            ThrowIfDisposed();

            bool success = false;       // assume failure to get days

            // Initialise out parameters in case of failure
            daysRemaining = 0.0;
            unlimited = false;
            defaultLicense = false;
            trialLicenseError = false;

            try
            {
                // get the license expiry date
                while (true)
                {
                    if (!_clsAccessor.IsReadyForChecks)
                    {
                        _clsAccessor.ConnectAndGetReady();
                    }
                    try
                    {
                        // The service fills daysRemaining and unlimited directly, so a retried
                        // call overwrites any partial values from the failed attempt.
                        _clsAccessor.GetDaysRemaining(out daysRemaining, out unlimited);

                        success = true;
                        break;
                    }
                    catch (LicensingException)
                    {
                        // Retry
                        continue;
                    }
                }
            }
            catch (LicensingException e)
            {
                Logger.Write(string.Format(CultureInfo.InvariantCulture, "GetDaysRemaining failed: {0}", e.Message), TraceLevel.Error);
            }
            finally
            {
                Logger.MethodEnd("RemoteSecurity::GetDaysRemaining", success);
            }

            return success;
        }

        /// <summary>
        /// Gets the license expiry date.
        /// </summary>
        /// <param name="expirationDate">date of expiry</param>
        /// <param name="unlimited">True for unlimited license true, false otherwise</param>
        /// <param name="defaultLicense">True when getting a default trial license</param>
        /// <param name="trialLicenseError">True when a trial license has expired or been corrupted</param>
        /// <returns>true if on success</returns>
        public override bool GetExpirationDate(out DateTime expirationDate, out bool unlimited, out bool defaultLicense, out bool trialLicenseError)
        {
            Logger.MethodStart("RemoteSecurity::GetExpirationDate");
            ThrowIfDisposed();

            // This value is also what the caller gets on failure, for an unlimited licence, or for
            // a default licence, since those paths never replace it.
            expirationDate = DateTime.Now;  // out parameter must be set before exits

            // get the expiry date based on days remaining in the license.
            bool success;
            double daysRemaining;

            success = GetDaysRemaining(out daysRemaining, out unlimited, out defaultLicense, out trialLicenseError);

            // Only process expiry date when a valid non-default license is returned
            if (success && !unlimited && !defaultLicense)
            {
                // add the days remaining to the expiry date - if they are unlimited then dont bother as they dont expire anyway
                expirationDate = DateTime.Now.AddDays(daysRemaining);
            }

            Logger.MethodEnd("RemoteSecurity::GetExpirationDate", success);
            return success;
        }

        /// <summary>
        /// Check that HASP (USB Dongle) is matching what was expected at initialisation.
        /// Note: remote HASPs aren't currently supported so this function just reports success
        /// </summary>
        /// <param name="haspErrorCode">error code returned by HASP API in case of failure</param>
        /// <returns>true if no mismatch</returns>
        public override bool CheckHaspMatchesLocalLicense(out int haspErrorCode)
        {
            Logger.MethodStart("RemoteSecurity::CheckHaspMatchesLocalLicense");
            ThrowIfDisposed();

            // Master client not supported so assume success
            haspErrorCode = 0;

            Logger.MethodEnd("RemoteSecurity::CheckHaspMatchesLocalLicense", true);
            return true;
        }

        /// <summary>
        /// Check whether the client PC has an available seat on the remote license service
        /// The user is prompted to retry or cancel if no seat is available.
        /// </summary>
        public override void CheckSeat()
        {
            Logger.MethodStart("RemoteSecurity::CheckSeat");
            ThrowIfDisposed();

            try
            {
                while (true)
                {
                    // Check whether the client is connected to the server 
                    if (!_clsAccessor.IsReadyForChecks)
                    {
                        _clsAccessor.ConnectAndGetReady();
                    }

                    // This is declared outside the try so the no-seat message can use it. It is
                    // only read after DoesClientHaveSeat has returned, because the catch path
                    // always continues the loop.
                    int maxSeats;   // Maximum number of seats permitted for module
                    try
                    {
                        int usedSeats; // Number of seats currently used
                        // Check the client has a seat
                        if (_clsAccessor.DoesClientHaveSeat(out usedSeats, out maxSeats))
                        {
                            // Has seat
                            return;
                        }
                    }
                    catch (LicensingException)
                    {
                        // Retry
                        continue;
                    }

                    // Errr we couldn't get a seat so tell the user
                    string title = Expander.ExpandTokenisedString(TokenisedStrings.STR_CLS_NO_SEAT_CAPTION);
                    string heading = Expander.ExpandTokenisedString(TokenisedStrings.STR_CLS_NO_SEAT_CAPTION);
                    // The message shows only the maximum seat count. The used-seat count is not
                    // shown to the user.
                    string message = string.Format(CultureInfo.CurrentCulture, Expander.ExpandTokenisedString(TokenisedStrings.STR_CLS_NO_SEAT), maxSeats);

                    using (var licenseMessageForm = new LicensingMessageBox(title, heading, message, MessageBoxIcon.Information))
                    {
                        // OK means cancel and ends the check by throwing, which propagates out of
                        // CheckSeat since this method has no catch. Any other dialog result loops
                        // back to reconnect and ask for a seat again.
                        if (DialogResult.OK == licenseMessageForm.ShowDialog(_clsAccessor.ParentWindow))
                        {
                            // Cancel checking and terminate the application
                            throw new LicensingException(3, "User cancelled.");
                        }
                    }
                }
            }
            finally
            {
                Logger.MethodEnd("RemoteSecurity::CheckSeat");
            }
        }

        /// <summary>
        /// Gets the unique identifier for the hardware device providing security services.  Remote HASPs aren't
        /// supported so no identifier is available and false is always returned.
        /// The returned out parameter id should be ignored if false is returned.
        /// </summary>
        /// <param name="readFromHasp">Controls whether to forcibly read ID from the hardware (or use cached ID stored in the file)</param>
        /// <param name="id">Unique identifier for hardware device (Should be ignored if false is returned)</param>
        /// <returns>True on success</returns>
        public override bool GetHaspKeyId(bool readFromHasp, out string id)
        {
            Logger.MethodStart("RemoteSecurity::GetHaspKeyId", readFromHasp);
            ThrowIfDisposed();

            // The id is always empty and the result always false, so callers must not use the id.
            id = "";
            return false;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets a message with a suitable generic security system message including error code if applicable
        /// to describe the licensing problem (if any) that has occurred.
        /// </summary>
        public override string ErrorMessageWithCode
        {
            get
            {
                ThrowIfDisposed();

                // Get base class status
                if (SecurityStatus.Healthy != base.Status)
                {
                    return base.ErrorMessageWithCode;
                }

                // Check whether the client is connected to the server 
                if (!_clsAccessor.IsReadyForChecks)
                {
                    return "Server Not Accessible";
                }

                // Erm? We weren't in error status but we have been asked for an error message, and we're not disconnected from the server
                Logger.Write("RemoteSecurity::ErrorMessageWithCode message requested when status healthy.", TraceLevel.Warning);
                // A healthy status with a ready connection has no error to describe, so this
                // returns an empty string rather than a message.
                return "";
            }
        }

        /// <summary>
        /// Gets the current security status.
        /// </summary>
        public override SecurityStatus Status
        {
            get
            {
                ThrowIfDisposed();

                // Get base class state
                var status = base.Status;
                // Base class problems are reported first. Connection state is only checked when
                // the base reports Healthy.
                if (status != SecurityStatus.Healthy)
                    return status;

                // Check whether the client is connected to the server 
                return _clsAccessor.IsReadyForChecks
                    ? SecurityStatus.Healthy
                    : SecurityStatus.ServerNotAccessible;
            }
        }

        /// <summary>
        /// Gets the network address of the license server from which license data is being read.
        /// </summary>
        public override string ServerAddress
        {
            get
            {
                return _clsAccessor.ServerAddress;
            }
        }
        #endregion

        #region Other functions

        /// <summary>
        /// Throws a dispose exception if disposed
        /// </summary>
        private void ThrowIfDisposed()
        {
            // Public members call this first. Dispose itself does not, so disposing twice is
            // allowed.
            if (_disposed)
            {
                Logger.Write("attempted to use _disposed RemoteSecurity object");
                throw new ObjectDisposedException("RemoteSecurity");
            }
        }
        #endregion
    }
}
