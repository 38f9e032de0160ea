/*
 * Computes local license expiry and days remaining on top of AbstractSecurity, optionally backed
 * by a Hasp hardware key. The constructor decides once whether the key is healthy by opening a
 * HaspWrapper when LocalHardwareEnforcementActive holds. Status and ErrorMessageWithCode report
 * that flag only after the base status. GetDaysRemaining takes the check time from the key clock
 * or the system clock, then goes through GetExpirationDate. GetExpirationDate reads the
 * subscription length from the license and the install and last-run times from the registry,
 * license or key, and for time-limited licenses writes the updated last-run time back to the
 * registry. Every public method and property except ServerAddress throws ObjectDisposedException
 * once Dispose has run.
 */
using Valnenix.CLM.CLS;
using Valnenix.CLM.CLS.Exceptions;
using Valnenix.CLM.CLS.Hasp;
using Valnenix.CLM.CLS.Interfaces;
using Valnenix.CLM.Interfaces;
using Valnenix.CLM.LicensorService;
using ApplicationId = Valnenix.CLM.SharedTypes.ApplicationIds.ApplicationId;
using Valnenix.CLM.SharedTypes.Rules;
using Valnenix.CLM.Tokeniser;
using Valnenix.Diagnostics;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Security.Cryptography;

namespace Valnenix.CLM
{
    /// <summary>
    /// LocalSecurity class carries out the local security operations of the CLM license.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "The coupling stems from the security software")]
    internal class LocalSecurity : AbstractSecurity
    {
        #region Fields

        /// <summary>
        /// Set only when InitialiseHasp found a key, and null otherwise or after disposal. Each use
        /// below is guarded by a null check, either directly or through
        /// CheckHaspMatchesLocalLicense.
        /// </summary>
        private HaspWrapper haspWrapper = null;
        /// <summary>
        /// Filled by the HaspWrapper constructor's out parameter and read only to format the
        /// message in ErrorMessageWithCode. It stays 0 when no wrapper was constructed.
        /// </summary>
        private int haspErrorCode = 0;
        private const string LIC_UNLIMITED = "UNLIMITED";
        /// <summary>
        /// False until the constructor shows the key is usable or not needed. It also stays false
        /// when the license data provider was unhealthy, which makes Status report LocalHaspFail
        /// whenever base.Status is Healthy.
        /// </summary>
        private bool haspKeyHealthy = false;
        private bool disposed = false;
        /// <summary>
        /// Registry node option passed, together with _applicationId, to every
        /// SubscriptionRegistryFunctions read and write in this class.
        /// </summary>
        private string registryOptionValue = "";
        private readonly ApplicationId _applicationId;

        #endregion Fields

        #region Constructors

        /// <overloads>Creates a new instance of the LocalSecurity class.</overloads>
        /// <summary>
        /// LocalSecurity constructor.
        /// </summary>
        /// <param name="licenseDataProvider">License data provider</param>
        /// <param name="oemValidAgentChecker">OEM valid agent checker</param>
        /// <param name="applicationId">Application Id</param>
        /// <param name="registryOptionValue">The registry node option for the license monitor</param>
        /// <param name="client">Client used to make server licensing calls</param>
        /// <param name="useLicenseCodes">Bool indicating we're using license codes to unlock features</param>
        public LocalSecurity(ILicenseDataProvider licenseDataProvider, IOemValidAgentChecker oemValidAgentChecker, ApplicationId applicationId, string registryOptionValue, ILicensorService client, bool useLicenseCodes)
            : base(licenseDataProvider, new AgentNameProvider(licenseDataProvider.EncryptionMap), oemValidAgentChecker, client, useLicenseCodes)
        {
            // The registry option and application id are stored before the health check, so they
            // are set even on the early return below.
            Logger.MethodStart("LocalSecurity::LocalSecurity", licenseDataProvider, oemValidAgentChecker);
            this.registryOptionValue = registryOptionValue;
            _applicationId = applicationId;

            // An unhealthy provider returns early with haspKeyHealthy left false and no
            // HaspWrapper opened.
            if (!licenseDataProvider.IsHealthy)
            {
                Logger.MethodEnd("LocalSecurity::LocalSecurity", "License data provider not healthy.");
                return;
            }

            // Only hardware enforcement needs a key. If InitialiseHasp finds none, haspKeyHealthy
            // stays false and Status later reports LocalHaspFail.
            if (LocalHardwareEnforcementActive)
            {
                if (InitialiseHasp())
                {
                    haspKeyHealthy = true;
                }
            }
            else
            {
                //no hasp key required
                haspKeyHealthy = true;
            }

            Logger.MethodEnd("LocalSecurity::LocalSecurity");
        }

        /// <summary>
        /// Finaliser for LocalSecurity.
        /// </summary>
        ~LocalSecurity()
        {
            // The finaliser passes false, so haspWrapper is not disposed here; only the disposed
            // flag and the base cleanup run.
            Dispose(false);
        }

        #endregion Constructors

        #region Methods

        #region IDisposable Members

        /// <summary>
        /// Implements IDisposable.
        /// </summary>
        /// <param name="disposing">Indicates that managed objects should be disposed</param>
        protected override void Dispose(bool disposing)
        {
            const string METHOD_NAME = "LocalSecurity::Dispose(bool)";
            Logger.MethodStart(METHOD_NAME);
            // Guarding on disposed makes repeated calls leave this class's own state alone, while
            // base.Dispose is still called every time.
            if (!disposed)
            {
                // The managed wrapper is released only on explicit disposal, not from the
                // finaliser.
                if (disposing)
                {
                    if (null != haspWrapper)
                    {
                        haspWrapper.Dispose();
                        haspWrapper = null;
                    }
                }
                disposed = true;
            }
            base.Dispose(disposing);
            Logger.MethodEnd(METHOD_NAME);
        }

        /// <summary>
        /// Called by the public members before they touch any state, so use after Dispose fails
        /// with ObjectDisposedException instead of reaching a released HaspWrapper.
        /// </summary>
        private void ThrowIfDisposed()
        {
            if (disposed)
            {
                Logger.Write("attempted to use disposed LocalSecurity object");
                throw new ObjectDisposedException("LocalSecurity");
            }
        }

        #endregion IDisposable Members

        /// <summary>
        /// The attempt to create the Hasp wrapper can cause a Windows message beep.  This 
        /// can happen when Hasp key related functions are provided with an invalid parameter
        /// value.
        /// </summary>
        private bool InitialiseHasp()
        {
            const string METHOD_NAME = "LocalSecurity::InitialiseHasp";
            Logger.MethodStart(METHOD_NAME);
            // keyFound stays false if the HaspWrapper constructor throws, and the exception then
            // leaves both InitialiseHasp and the LocalSecurity constructor.
            bool keyFound = false;
            try
            {
                haspWrapper = new HaspWrapper(HaspWrapper.EnforcementType.hardware, out keyFound, out haspErrorCode);
            }
            finally
            {
                // A wrapper opened without a key is disposed at once, so haspWrapper is non-null
                // only when a key was found; the null checks elsewhere rely on this.
                if (!keyFound && null != haspWrapper)
                {
                    haspWrapper.Dispose();
                    haspWrapper = null;
                }
            }
            Logger.MethodEnd(METHOD_NAME, keyFound);
            return keyFound;
        }

        /// <summary>
        /// Get local expiry time.
        /// </summary>
        /// <param name="encodedTimes">Encoded times</param>
        /// <param name="installTime">Install time</param>
        /// <param name="lastRunTime">Last run time</param>
        /// <param name="terminationTime">Termination time</param>
        /// <param name="unlimited">Output value for if license is unlimited</param>
        /// <param name="defaultLicense">Is a default license</param>
        /// <param name="trialLicenseError">Indicates that there is a trial license error</param>
        /// <returns>True if successful</returns>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "See issue 2 at http://blog.example/casting-errors/")]
        private bool GetExpirationTimeLocal(out SubscriptionRegistryFunctions.RegistryInstallAndLastRunTime encodedTimes,
                                            out DateTime installTime, out DateTime lastRunTime, out DateTime terminationTime, out bool unlimited,
                                            out bool defaultLicense, out bool trialLicenseError)
        {
            const string METHOD_NAME = "LocalSecurity::GetExpirationTimeLocal";
            Logger.MethodStart(METHOD_NAME);

            // All outputs get values first because C# requires out parameters to be assigned on
            // every return path. The early failure returns therefore leave the times at
            // DateTime.Now and the flags false.
            encodedTimes = new SubscriptionRegistryFunctions.RegistryInstallAndLastRunTime();
            installTime = lastRunTime = terminationTime = DateTime.Now;
            unlimited = false;
            defaultLicense = false;
            trialLicenseError = false;

            //in this context integer is from the license file
            uint subscriptionLength;
            bool isUnlimited, isDefault;
            // A false here means the subscription data could not be read from the license, and
            // every output keeps its default.
            if (!LicenseReader.GetSubscriptionLength(out subscriptionLength, out isUnlimited, out isDefault))
            {
                Logger.MethodEnd(METHOD_NAME, "Failed to read subscription length from license.");
                return false;
            }

            //unlimited and default licenses do not need further processing
            if (isUnlimited)
            {
                // An unlimited license skips all date work. It still fails when hardware
                // enforcement is active and no key was opened, though unlimited is already
                // reported as true.
                unlimited = true;
                if (LocalHardwareEnforcementActive && null == haspWrapper)
                {
                    Logger.MethodEnd(METHOD_NAME, "Hasp key failure.");
                    return false;
                }

                Logger.MethodEnd(METHOD_NAME, true);
                return true;
            }

            // A default license sets defaultLicense but returns false, so callers must check the
            // flag rather than the return value to tell it apart from a read failure.
            if (isDefault)
            {
                defaultLicense = true;
                Logger.MethodEnd(METHOD_NAME, "default license");
                return false;
            }

            // The registry times come back in UTC and are converted to local time, so the
            // terminationTime computed below is a local time too.
            if (GetInstallAndLastRunTimesUtcForSoftwareLicense(ref encodedTimes, ref installTime, ref lastRunTime, out trialLicenseError))
            {
                installTime = installTime.ToLocalTime();
                lastRunTime = lastRunTime.ToLocalTime();
            }
            else
            {
                Logger.MethodEnd(METHOD_NAME, "failed to retrieve last run times for software license");
                return false;
            }

            // Under hardware enforcement the key's install date replaces the registry or license
            // value, while lastRunTime still comes from the registry. Without hardware
            // enforcement, SoftwareKeySubscriptionRegistry must be enforced or the call fails.
            if (LocalHardwareEnforcementActive)
            {
                //read the install date from the Hasp key
                if (null == haspWrapper)
                {
                    Logger.MethodEnd(METHOD_NAME, "Hasp key failure.");
                    return false;
                }

                if (!haspWrapper.GetInstallDate(out installTime))
                {
                    Logger.MethodEnd(METHOD_NAME, "Failed to get install date from Hasp key.");
                    return false;
                }
                installTime = installTime.ToLocalTime();
            }
            else if (!IsEnforced(Enforcements.SoftwareKeySubscriptionRegistry))
            {
                Logger.MethodEnd(METHOD_NAME, "no software enforcement");
                return false;
            }

            // For example, a subscription length of 30 adds 30 times TicksPerDay ticks to
            // installTime. The DateTime(long) constructor gives the result Kind Unspecified.
            terminationTime = new DateTime(installTime.Ticks + (TicksPerDay * subscriptionLength));
            Logger.MethodEnd(METHOD_NAME, true);
            return true;
        }

        /// <summary>
        /// Reads the install and last-run times from the registry node for this application. When
        /// SoftwareKeySubscriptionLicense is enforced, installTime is then overwritten by the
        /// license file's start date, while lastRunTime and encodedTimes keep the registry values.
        /// A failed start-date read turns a successful registry read into false.
        /// </summary>
        private bool GetInstallAndLastRunTimesUtcForSoftwareLicense(ref SubscriptionRegistryFunctions.RegistryInstallAndLastRunTime encodedTimes,
            ref DateTime installTime, ref DateTime lastRunTime, out bool trialLicenseError)
        {
            var retVal = SubscriptionRegistryFunctions.GetInstallAndLastRunTimesUtcForSoftwareLicense(ref encodedTimes, ref installTime, ref lastRunTime, out trialLicenseError, _applicationId, registryOptionValue);
            if (retVal && IsEnforced(Enforcements.SoftwareKeySubscriptionLicense))
            {
                //secure mode - get start date from license file
                if (!LocalLicenseReader.GetStartDate(out installTime))
                {
                    Logger.Write("Failed to read start date from license file.", TraceLevel.Error);
                    retVal = false;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Defaults to the system clock in UTC. Under hardware enforcement the key must match the
        /// license by SLN, and the key's own clock then supplies the time.
        /// CheckHaspMatchesLocalLicense throws LicensingException when no wrapper is open, so this
        /// method can throw rather than return false.
        /// </summary>
        private bool GetLicensingCheckTimeUTC(out DateTime licensingTime)
        {
            const string METHOD_NAME = "LocalSecurity::GetLicensingCheckTimeUTC";
            Logger.MethodStart(METHOD_NAME);

            licensingTime = DateTime.Now.ToUniversalTime();

            if (LocalHardwareEnforcementActive)
            {
                int errorCode;
                if (!CheckHaspMatchesLocalLicense(out errorCode))
                {
                    Logger.MethodEnd(METHOD_NAME, false);
                    return false;
                }

                if (!haspWrapper.GetCurrentTimeUTC(out licensingTime))
                {
                    Logger.MethodEnd(METHOD_NAME, false);
                    return false;
                }
            }

            Logger.MethodEnd(METHOD_NAME, licensingTime);
            return true;
        }

        /// <summary>
        /// Get days remaining on license.
        /// </summary>
        /// <param name="timeUsedForLicensingCheckUTC">Time used for licensing check UTC</param>
        /// <param name="daysLeft">Parameter to receive days left</param>
        /// <param name="unlimited">Output value for if license is unlimited</param>
        /// <param name="defaultLicense">Is a default license</param>
        /// <param name="trialLicenseError">Is a trial license error</param>
        /// <returns>True if successful</returns>
        private bool GetDaysRemainingOnLicense(DateTime timeUsedForLicensingCheckUTC, out double daysLeft, out bool unlimited,
                                               out bool defaultLicense, out bool trialLicenseError)
        {
            const string METHOD_NAME = "LocalSecurity::GetDaysRemainingOnLicense";
            Logger.MethodStart(METHOD_NAME);

            daysLeft = 0.0;
            unlimited = defaultLicense = false;

            DateTime expirationDate;
            // GetExpirationDate also runs the clock check and writes the last-run time to the
            // registry, so asking for days remaining has that side effect.
            if (!GetExpirationDate(out expirationDate, out unlimited, out defaultLicense, out trialLicenseError))
            {
                return false;
            }

            // Unlimited and default licenses leave daysLeft at 0.0 and still return true.
            if (!(unlimited || defaultLicense))
            {
                // expirationDate is local, so the UTC check time is converted to local before
                // subtracting. For example, 36 hours of remaining ticks give daysLeft 1.5, and an
                // expired license gives a negative value.
                long remaining = expirationDate.Ticks - timeUsedForLicensingCheckUTC.ToLocalTime().Ticks;
                daysLeft = remaining * 1.0 / TimeSpan.TicksPerDay;
            }
            Logger.MethodEnd(METHOD_NAME, true);
            return true;
        }

        /// <summary>
        /// Do get Hasp key id.
        /// </summary>
        /// <param name="readFromHasp">True to read the id from the Hasp key, false to read it from the license</param>
        /// <param name="id">Output value of Hasp key id</param>
        /// <returns>True if successfull</returns>
        private bool DoGetHaspKeyId(bool readFromHasp, out string id)
        {
            const string METHOD_NAME = "LocalSecurity::DoGetHaspKeyId";
            Logger.MethodStart(METHOD_NAME, readFromHasp);

            id = "";
            bool ok = false;

            try
            {
                // Both id sources need a healthy license and hardware enforcement; otherwise the
                // result is false with id left empty.
                if (!LocalLicenseReader.LicenseDataProvider.IsHealthy)
                {
                    Logger.Write("Invalid file.", TraceLevel.Info);
                    return ok;
                }

                if (!LocalHardwareEnforcementActive)
                {
                    Logger.Write("No hardware enforcement.", TraceLevel.Info);
                    return ok;
                }

                if (readFromHasp)
                {
                    ok = GetHaspKeyIdFromHasp(out id);
                }
                else
                {
                    ok = GetHaspKeyIdFromLicense(out id);
                }
                return ok;
            }
            finally
            {
                // The finally block logs ok on every exit, including the early returns.
                Logger.MethodEnd(METHOD_NAME, ok);
            }
        }

        /// <summary>
        /// Get Hasp key id from Hasp.
        /// </summary>
        /// <param name="id">Output value of id</param>
        /// <returns>True if successful</returns>
        private bool GetHaspKeyIdFromHasp(out string id)
        {
            const string METHOD_NAME = "LocalSecurity::GetHaspKeyIdFromHasp";
            Logger.MethodStart(METHOD_NAME);

            id = "";

            if (null == haspWrapper)
            {
                Logger.Write("hasp wrapper null");
                Logger.MethodEnd(METHOD_NAME, false);
                return false;
            }

            uint uid;
            // The numeric key id is formatted with the invariant culture, so for example 4021
            // becomes "4021" whatever the current culture is.
            if (haspWrapper.GetId(out uid))
            {
                id = uid.ToString(CultureInfo.InvariantCulture);
                Logger.MethodEnd(METHOD_NAME, id);
                return true;
            }
            Logger.MethodEnd(METHOD_NAME, false);
            return false;
        }

        /// <summary>
        /// Get Hasp key id from license.
        /// </summary>
        /// <param name="id">Output value of id</param>
        /// <returns>True if successful</returns>
        private bool GetHaspKeyIdFromLicense(out string id)
        {
            const string METHOD_NAME = "LocalSecurity::GetHaspKeyIdFromLicense";
            Logger.MethodStart(METHOD_NAME);

            id = "";

            // Reads the id stored in the license through LocalLicenseReader without any key
            // access, though DoGetHaspKeyId still requires hardware enforcement before calling
            // this.
            bool retval = LocalLicenseReader.GetHaspKeyId(out id);

            Logger.MethodEnd(METHOD_NAME, retval);
            return retval;
        }

        #region Properties

        private bool LocalHardwareEnforcementActive
        {
            get
            {
                // Evaluated from the current enforcements on every access. Hardware enforcement
                // counts only when HardwareKeySubscription is set and AperioDesktop is not.
                bool isAperioDesktop = IsEnforced(Enforcements.AperioDesktop);
                return IsEnforced(Enforcements.HardwareKeySubscription) && !isAperioDesktop;
            }
        }

        #endregion Properties

        #region ILocalSecurity members

        /// <summary>
        /// Get local expiration date.
        /// </summary>
        /// <param name="expirationDate">Output value of expiration date</param>
        /// <param name="unlimited">Output value for if license is unlimited</param>
        /// <param name="defaultLicense">Is a default license</param>
        /// <param name="trialLicenseError">Is a trial license error</param>
        /// <returns>True if successful</returns>
        public override bool GetExpirationDate(out DateTime expirationDate, out bool unlimited, out bool defaultLicense, out bool trialLicenseError)
        {
            const string METHOD_NAME = "LocalSecurity::GetExpirationDate";
            Logger.MethodStart(METHOD_NAME);
            // ThrowIfDisposed runs after MethodStart, so a call on a disposed object logs a start
            // without a matching end.
            ThrowIfDisposed();

            SubscriptionRegistryFunctions.RegistryInstallAndLastRunTime encodedTimes;
            DateTime installTime; DateTime lastRunTime;
            if (!GetExpirationTimeLocal(out encodedTimes, out installTime, out lastRunTime, out expirationDate, out unlimited, out defaultLicense, out trialLicenseError))
            {
                Logger.MethodEnd(METHOD_NAME, "Failed to get timer period");
                return false;
            }

            if (defaultLicense)
            {
                Logger.MethodEnd(METHOD_NAME, "Default license");
                return true;
            }

            if (unlimited)
            {
                Logger.MethodEnd(METHOD_NAME, "Unlimited license");
                return true;
            }

            // If HasSystemClockBeenAltered reports a change, the method fails without updating or
            // writing the last-run time. Otherwise the last-run time in encodedTimes is set to the
            // current UTC time before being written.
            if (HasSystemClockBeenAltered(installTime, lastRunTime))
            { return false; } 
            
            //update the encoded times
            encodedTimes.stLastRunTime.SetNowUtc();

            Logger.MethodEnd(METHOD_NAME, expirationDate);
            // The return value is that of the registry write, so a failed write makes the whole
            // call false even though expirationDate is already set.
            return SubscriptionRegistryFunctions.EncodeAndWriteOptions(encodedTimes,_applicationId,registryOptionValue);
        }

        /// <summary>
        /// Gets days remaining on local subscription.
        /// </summary>
        /// <param name="daysRemaining">Output value for days remaining</param>
        /// <param name="unlimited">Output value for if license is unlimited</param>
        /// <param name="defaultLicense">Is a default license</param>
        /// <param name="trialLicenseError">Is a trial license error</param>
        /// <returns>True if successful</returns>
        [SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", MessageId = "Valnenix.CLM.LocalSecurity.GetExpirationTimeLocal(System.UInt32&,System.DateTime&,System.DateTime&)", Justification = "does not need localisation")]
        public override bool GetDaysRemaining(out double daysRemaining, out bool unlimited, out bool defaultLicense, out bool trialLicenseError)
        {
            const string METHOD_NAME = "LocalSecurity::GetDaysRemaining";
            Logger.MethodStart(METHOD_NAME);
            ThrowIfDisposed();

            // Outputs are cleared first, so a false return from the check-time step leaves zero
            // days and all flags false.
            daysRemaining = 0.0;
            unlimited = defaultLicense = trialLicenseError = false;
            DateTime licensingTime;
            // The check time is taken before the expiry is computed. Under hardware enforcement,
            // this is also where the key-to-license SLN match is enforced.
            if (!GetLicensingCheckTimeUTC(out licensingTime))
            {
                Logger.MethodEnd(METHOD_NAME, false);
                return false;
            }

            if (!GetDaysRemainingOnLicense(licensingTime, out daysRemaining, out unlimited, out defaultLicense, out trialLicenseError))
            {
                Logger.MethodEnd(METHOD_NAME, false);
                return false;
            }

            Logger.MethodEnd(METHOD_NAME, true);
            return true;
        }

        public override bool CheckHaspMatchesLocalLicense(out int errorCode)
        {
            const string METHOD_NAME = "LocalSecurity::CheckHaspMatchesLocalLicense";
            Logger.MethodStart(METHOD_NAME);
            ThrowIfDisposed();

            // errorCode is changed only on the null-wrapper path; every other exit keeps this
            // initial value.
            errorCode = -2147442682;

            bool ok = false;

            try
            {
                // Without hardware enforcement there is nothing to compare, so the check passes.
                if (!LocalHardwareEnforcementActive)
                {
                    Logger.Write("No hardware enforcement.", TraceLevel.Info);
                    ok = true;
                    return ok;
                }

                string idLicense = "";
                string idHasp;

                // A missing wrapper or an unreadable key SLN is raised as a LicensingException
                // rather than returned as false.
                if (null == haspWrapper)
                {
                    errorCode = -3;
                    string msg = "Hasp wrapper null.";
                    Logger.Write(msg, TraceLevel.Error);
                    throw new LicensingException(6, msg);
                }

                if (!haspWrapper.GetSln(out idHasp))
                {
                    string msg = "Failed to get SLN from Hasp.";
                    Logger.Write(msg, TraceLevel.Error);
                    throw new LicensingException(6, msg);
                }

                if (!LocalLicenseReader.GetSln(out idLicense)
                    && !haspWrapper.GetSln(out idHasp))
                {
                    string msg = "Failed to get SLN from license.";
                    Logger.Write(msg, TraceLevel.Error);
                    throw new LicensingException(6, msg);
                }

                // String == is an ordinal, case-sensitive comparison, so for example "AB12" and
                // "ab12" count as a mismatch. A mismatch returns false without any exception.
                ok = (idLicense == idHasp);
                return ok;
            }
            finally
            {
                Logger.MethodEnd(METHOD_NAME, ok);
            }
        }

        #endregion ILocalSecurity members

        #region ISecurity Members

        public override bool GetHaspKeyId(bool readFromHasp, out string id)
        {
            const string METHOD_NAME = "LocalSecurity::GetHaspKeyId";
            Logger.MethodStart(METHOD_NAME, readFromHasp);
            ThrowIfDisposed();

            id = "";

            // Delegates to DoGetHaspKeyId after the dispose check, where readFromHasp picks the
            // key or the license as the id source.
            bool ok = DoGetHaspKeyId(readFromHasp, out id);
            Logger.MethodEnd(METHOD_NAME, ok);
            return ok;
        }

        #region ISecurity Properties

        /// <summary>
        /// Provides a full error message just before status is called 
        /// if status is not healthy.
        /// </summary>
        public override string ErrorMessageWithCode
        {
            get
            {
                ThrowIfDisposed();
                // Base errors take precedence; the Hasp message is returned only when the base
                // status is healthy and the key was not.
                if (SecurityStatus.Healthy != base.Status)
                {
                    return base.ErrorMessageWithCode;
                }

                if (!haspKeyHealthy)
                {
                    // The tokenised text is expanded and then formatted with haspErrorCode, which
                    // is 0 if no HaspWrapper was ever constructed.
                    return String.Format(CultureInfo.CurrentCulture, Expander.ExpandTokenisedString(TokenisedStrings.STR_ERR_HASP_FAIL_CODE), haspErrorCode);
                }

                // A call made while healthy returns an empty string after logging a warning.
                Logger.Write("LocalSecurity::ErrorMessageWithCode message requested when status healthy", TraceLevel.Warning);
                return "";
            }
        }

        public override SecurityStatus Status
        {
            get
            {
                ThrowIfDisposed();

                // Uses the same precedence as ErrorMessageWithCode, so the two report the same
                // failure.
                if (SecurityStatus.Healthy != base.Status)
                {
                    return base.Status;
                }

                if (!haspKeyHealthy)
                {
                    return SecurityStatus.LocalHaspFail;
                }

                return SecurityStatus.Healthy;
            }
        }

        #endregion ISecurity Properties

        /// <summary>
        /// Only required by activation hubs
        /// </summary>
        public override void CheckSeat()
        {
            const string METHOD_NAME = "LocalSecurity::CheckSeat";
            Logger.MethodStart(METHOD_NAME);
            // Only logs and checks for disposal; no seat check is performed here.
            ThrowIfDisposed();
            Logger.MethodEnd(METHOD_NAME);
        }

        public override string ServerAddress
        {
            get
            {
                // Always empty for this class, and unlike the other public members this does not
                // check for disposal.
                return "";
            }
        }



        #endregion ISecurity Members

        #endregion Methods
    }
}
