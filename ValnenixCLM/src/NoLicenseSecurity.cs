/*
 * Supplies an AbstractSecurity for running without a license. It reports a healthy status, an
 * empty server address and a matching hardware key, hands out a NoLicenseReader, and does nothing
 * in CheckSeat. Only when the OEM agent checker reports a free trial mode does it compute an
 * expiry. It reads the subscription length from the reader and the install and last-run times from
 * the registry, derives an end date, stamps a new last-run time and writes it back.
 * GetDaysRemaining then turns that date into whole days.
 */
using System;
using System.Linq;
using Valnenix.CLM.CLS;
using Valnenix.CLM.CLS.Interfaces;
using Valnenix.CLM.Interfaces;
using Valnenix.Diagnostics;

namespace Valnenix.CLM
{
    internal class NoLicenseSecurity : AbstractSecurity
    {
        private readonly IAgentNameProvider _agentNameProvider;
        private readonly ClientIdentifier _clientIdentifier;
        private readonly string _registryOptionValue;
        private readonly string _registryRootPath;

        public NoLicenseSecurity(
            ILicenseDataProvider licenseDataProvider,
            IAgentNameProvider agentNameProvider,
            IOemValidAgentChecker oemValidAgentChecker,
            ClientIdentifier clientIdentifier,
            string registryRootPath,
            string registryOptionValue) :
            base(licenseDataProvider, agentNameProvider, oemValidAgentChecker, null, false)
        {
            _agentNameProvider = agentNameProvider;
            // The free-trial checks below read this base-class property.
            OemValidAgentChecker = oemValidAgentChecker;
            _clientIdentifier = clientIdentifier;
            _registryRootPath = registryRootPath;
            _registryOptionValue = registryOptionValue;
        }

        /// <summary>
        /// A new NoLicenseReader is built on each access, including the GetSubscriptionLength call
        /// in GetExpirationDate.
        /// </summary>
        public override ILicenseReader LicenseReader
        {
            get
            {
                //return the "No License Reader"
                return new NoLicenseReader(_agentNameProvider, OemValidAgentChecker, _clientIdentifier);
            }
        }

        public override string ServerAddress
        {
            get { return String.Empty; }
        }

        public override SecurityStatus Status
        {
            get { return SecurityStatus.Healthy; }
        }

        public override bool CheckHaspMatchesLocalLicense(out int haspErrorCode)
        {
            haspErrorCode = 0;
            return true;
        }

        public override void CheckSeat()
        {
        }

        /// <summary>
        /// Returns true only in trial mode when GetExpirationDate succeeds; otherwise daysRemaining
        /// stays 0. Outside trial mode it marks the license as default and limited without touching
        /// the registry.
        /// </summary>
        public override bool GetDaysRemaining(out double daysRemaining, out bool unlimited, out bool defaultLicense, out bool trialLicenseError)
        {
            Logger.MethodStart("NoLicenseSecurity::GetDaysRemaining");

            var retVal = false;
            daysRemaining = 0;
            trialLicenseError = false;

            if (OemValidAgentChecker.HasFreeTrialMode)
            {                
                DateTime expiryDate;
                // This call also writes an updated last-run time to the registry.
                if (GetExpirationDate(out expiryDate, out unlimited, out defaultLicense, out trialLicenseError))
                {
                    // compare local time to expiration date
                    var now = DateTime.Now.ToLocalTime();
                    long tickDifference = expiryDate.Ticks - now.Ticks;
                    // Partial days round up: an expiry 36 hours away gives 1.5 and so 2 days, and
                    // one 36 hours past gives -1.5, which becomes -1.
                    daysRemaining = Math.Ceiling(tickDifference / (double)TimeSpan.TicksPerDay);
                    retVal = true;
                }
            }
            else
            {
                defaultLicense = true;
                unlimited = false;
            }
            
            Logger.MethodEnd("NoLicenseSecurity::GetDaysRemaining", retVal);
            return retVal;
        }

        /// <summary>
        /// Returns false on any read failure and outside trial mode. In trial mode the final result
        /// is whether the registry write succeeded, so a computed expirationDate can still come
        /// with false.
        /// </summary>
        public override bool GetExpirationDate(
            out DateTime expirationDate, out bool unlimited, out bool defaultLicense, out bool trialLicenseError)
        {
            Logger.MethodStart("NoLicenseSecurity::GetExpirationDate");
            if (OemValidAgentChecker.HasFreeTrialMode)
            {
                var rit = new SubscriptionRegistryFunctions.RegistryInstallAndLastRunTime();
                DateTime lastrun, now;
                // Every output gets a value first so each early return leaves them defined; now
                // and lastrun are then passed by ref to the registry read.
                now = lastrun = expirationDate = DateTime.Now;
                defaultLicense = trialLicenseError = unlimited = false;

                uint subscriptionLength;
                bool unlimitedSoftware, defaultSoftware;
                if (!LicenseReader.GetSubscriptionLength(out subscriptionLength, out unlimitedSoftware, out defaultSoftware))
                {
                    Logger.MethodEnd("NoLicenseSecurity::GetExpirationDate", "Failed to read subscription length from license.");
                    return false;
                }

                // Get the installation time stamp from the last time a run at first arrival.
                if (!SubscriptionRegistryFunctions.GetInstallAndLastRunTimesUtcForSoftwareLicense(ref rit,
                                                                                                    ref now,
                                                                                                    ref lastrun,
                                                                                                    out trialLicenseError,
                                                                                                    _clientIdentifier.ApplicationId,
                                                                                                    _registryOptionValue))
                {
                    Logger.MethodEnd("NoLicenseSecurity::GetExpirationDate", "failed to retrieve last run times for software license");
                    return false;
                }

                // transform to local time
                now = now.ToLocalTime();
                lastrun = lastrun.ToLocalTime();

                // A failed clock check returns false before the end date is computed or anything
                // is written. Otherwise the end date is the local now plus subscriptionLength
                // times TicksPerDay.
                if (HasSystemClockBeenAltered(now, lastrun))
                    return false;        

                // successfully read registry data for installation and run times
                // calculate (local time!) license end from softwarelicense subscription length
                expirationDate = new DateTime(now.Ticks + (TicksPerDay * subscriptionLength));

                // set time stamps: we are logged in and running
                rit.stLastRunTime.SetNowUtc();

                // The end date is logged before the registry write, so it appears even when the
                // write fails.
                Logger.MethodEnd("NoLicenseSecurity::GetExpirationDate", expirationDate);

                // write updated registry data for installation and run times
                return SubscriptionRegistryFunctions.EncodeAndWriteOptions(rit, _clientIdentifier.ApplicationId, _registryOptionValue);
            }
            else
            {
                // Outside trial mode the license is reported as default and limited, expiring now,
                // and false is returned.
                expirationDate = DateTime.Now;
                unlimited = false;
                defaultLicense = true;
                trialLicenseError = false;
                Logger.MethodEnd("NoLicenseSecurity::GetExpirationDate", false);
                return false;
            }
        }

        /// <summary>
        /// Reports no hardware key id, whatever readFromHasp says.
        /// </summary>
        public override bool GetHaspKeyId(bool readFromHasp, out string id)
        {
            id = String.Empty;
            return false;
        }
    }
}
