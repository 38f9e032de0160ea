// Stand-in for the trial/subscription store, which keeps the install and last-run times of a
// subscription or trial encoded in the registry. The encoding is not available here, so no times
// can be read or written: reading reports a trial error and writing fails, which leaves every
// subscription and trial expiry check failed.
using System;
using ApplicationId = Valnenix.CLM.SharedTypes.ApplicationIds.ApplicationId;

namespace Valnenix.CLM.CLS
{
    public static class SubscriptionRegistryFunctions
    {
        /// <summary>
        /// Install and last-run times as they are kept in the store.
        /// </summary>
        public class RegistryInstallAndLastRunTime
        {
            public RegistryTime stInstallTime = new RegistryTime();
            public RegistryTime stLastRunTime = new RegistryTime();
        }

        public class RegistryTime
        {
            public DateTime Utc { get; private set; }

            public void SetNowUtc()
            {
                Utc = DateTime.UtcNow;
            }
        }

        public static bool GetInstallAndLastRunTimesUtcForSoftwareLicense(ref RegistryInstallAndLastRunTime encodedTimes, ref DateTime installTime, ref DateTime lastRunTime, out bool trialLicenseError, ApplicationId applicationId, string optionValue)
        {
            trialLicenseError = true;
            return false;
        }

        public static bool EncodeAndWriteOptions(RegistryInstallAndLastRunTime encodedTimes, ApplicationId applicationId, string optionValue)
        {
            return false;
        }
    }
}
