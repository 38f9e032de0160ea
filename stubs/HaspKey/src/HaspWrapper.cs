// Stand-in for the hardware key (HASP dongle) API, which is not available here and has no device
// to talk to: the key is always absent. Opening reports keyFound = false with the API's
// "key not found" status, and every read fails.
using System;

namespace Valnenix.CLM.CLS.Hasp
{
    public class HaspWrapper : IDisposable
    {
        /// <summary>
        /// The API's status for "no key attached".
        /// </summary>
        public const int KeyNotFoundStatus = 7;

        public enum EnforcementType
        {
            hardware,
            software
        }

        public HaspWrapper(EnforcementType enforcementType, out bool keyFound, out int errorCode)
        {
            keyFound = false;
            errorCode = KeyNotFoundStatus;
        }

        public bool GetId(out uint id)
        {
            id = 0;
            return false;
        }

        public bool GetSln(out string sln)
        {
            sln = string.Empty;
            return false;
        }

        public bool GetInstallDate(out DateTime installDate)
        {
            installDate = DateTime.MinValue;
            return false;
        }

        public bool GetCurrentTimeUTC(out DateTime currentTime)
        {
            currentTime = DateTime.MinValue;
            return false;
        }

        public void Dispose()
        {
        }
    }
}
